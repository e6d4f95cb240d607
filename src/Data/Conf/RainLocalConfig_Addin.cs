/*
 * Copies the four board display settings from the add-in's in-memory local configuration into the
 * application's user settings, each turned into a string. It writes them to disk only when at
 * least one value differs from what is already stored. Any exception during reading, comparing or
 * saving is swallowed.
 */
namespace Rain.Data.Conf
{
    public class RainLocalConfig_Addin
    {
        internal static void SaveBoardConfig()
        {
            // A failure anywhere in this block is caught by the empty catch below, so the caller
            // gets no sign that saving failed.
            try
            {
                // Set when any of the four settings changes; the Save call at the end runs only
                // when it is true, so an unchanged configuration causes no disk write.
                bool s = false;

                string _BTNTYPE = Rain.Globals.ThisAddIn.LocalConfig.BoardConfig.PotBtnType_Display.ToString();
                // The comparison is between strings, so a value that ToString renders the same way
                // as the stored text counts as unchanged and is not rewritten.
                if (_BTNTYPE != Rain.Properties.Settings.Default.BOARDSETTING_BTNTYPE)
                {
                    Rain.Properties.Settings.Default.BOARDSETTING_BTNTYPE = _BTNTYPE;
                    s = true;
                }

                string _DIRECTION = Rain.Globals.ThisAddIn.LocalConfig.BoardConfig.PotFrameAngle_Display.ToString();
                if (_DIRECTION != Rain.Properties.Settings.Default.BOARDSETTING_DIRECTION)
                {
                    Rain.Properties.Settings.Default.BOARDSETTING_DIRECTION = _DIRECTION;
                    s = true;
                }

                // The eraser threshold is stored as the text form of the value, so it must be
                // parsed back when it is read.
                string _ERASERTHRESHOLD = Rain.Globals.ThisAddIn.LocalConfig.BoardConfig.PotEraserThreshold_Display.ToString();
                if (_ERASERTHRESHOLD != Rain.Properties.Settings.Default.BOARDSETTING_ERASERTHRESHOLD)
                {
                    Rain.Properties.Settings.Default.BOARDSETTING_ERASERTHRESHOLD = _ERASERTHRESHOLD;
                    s = true;
                }

                string _PENSIZE = Rain.Globals.ThisAddIn.LocalConfig.BoardConfig.PotPenSize_Display.ToString();
                if (_PENSIZE != Rain.Properties.Settings.Default.BOARDSETTING_PENSIZE)
                {
                    Rain.Properties.Settings.Default.BOARDSETTING_PENSIZE = _PENSIZE;
                    s = true;
                }

                // Save is called once for all four assignments rather than once per setting.
                if (s)
                {
                    Rain.Properties.Settings.Default.Save();
                }
            }
            catch
            {

            }
        }
    }
}
