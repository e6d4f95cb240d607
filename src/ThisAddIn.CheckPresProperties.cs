/*
 * Checks whether a PowerPoint presentation can be edited, returning it when it can and null with
 * flags saying why when it cannot. The COM checks run on the add-in's dispatcher thread. A call
 * from any other thread re-runs the same method through Dispatcher.Invoke and copies the flags
 * back. A prompt can be shown for the final and read-only cases.
 */
using System;
using Microsoft.Office.Tools.Ribbon;
using System.Windows.Forms;
using Rain.Lesson;
using System.ComponentModel;
using Microsoft.Win32;
using Microsoft.Office.Interop.PowerPoint;

namespace Rain
{
    [Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObject(0)]
    [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn
    {
        #region Main
        /// <summary>
        /// Returns pres when it is neither final nor read-only, and null otherwise. A null pres
        /// gives null with both flags false.
        /// </summary>
        private static Microsoft.Office.Interop.PowerPoint.Presentation CheckPresProperties(out bool isFinal, out bool isReadOnly,
            Microsoft.Office.Interop.PowerPoint.Presentation pres, bool showErr = true)
        {
            isFinal = false;
            isReadOnly = false;
            if (pres != null)
            {
                if (Rain.Globals.ThisAddIn.Dispatcher.CheckAccess())
                {
                    try
                    {
                        if (pres.Final)
                        {
                            if (showErr)
                                MessageBoxManager.Show_InvokeRequired(
                                    RainData.Properties.Resources.String_PPT_ERRORMSG_FINALPRESENTATION, RainData.Properties.Resources.String_GENERAL_PROMPT,
                                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                            pres = null;
                            isFinal = true;
                        }
                        else if (pres.ReadOnly != Microsoft.Office.Core.MsoTriState.msoFalse)
                        {
                            if (showErr)
                                MessageBoxManager.Show_InvokeRequired(
                                    RainData.Properties.Resources.String_PPT_ERRORMSG_READONLYPRESENTATION,
                                    RainData.Properties.Resources.String_GENERAL_PROMPT,
                                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                            pres = null;
                            isReadOnly = true;
                        }
                        else
                        {
                            try
                            {
                                // Writing Saved back to itself changes nothing but throws when the
                                // presentation cannot be modified, so a throw here is handled like
                                // the read-only case.
                                pres.Saved = pres.Saved;
                            }
                            catch
                            {
                                if (showErr)
                                    MessageBoxManager.Show_InvokeRequired(
                                        RainData.Properties.Resources.String_PPT_ERRORMSG_READONLYPRESENTATION,
                                        RainData.Properties.Resources.String_GENERAL_PROMPT,
                                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
                                pres = null;
                                isReadOnly = true;
                            }
                        }
                    }
                    catch
                    {
                        // Any other COM failure gives null with both flags still false, which
                        // tells it apart from the final and read-only cases.
                        pres = null;
                    }
                }
                else
                {
                    // Out parameters cannot be used inside a lambda, so these locals carry the
                    // flags out. pres is captured, so the result assigned inside the lambda is the
                    // value returned below.
                    bool isFinal1 = false;
                    bool isReadOnly1 = false;
                    Rain.Globals.ThisAddIn.Dispatcher.Invoke(
                                 new Action(
                                     () =>
                                     {
                                         try
                                         {
                                             pres = CheckPresProperties(out isFinal1, out isReadOnly1, pres, showErr);
                                         }
                                         catch
                                         {
                                         }
                                     }), new object[0]);
                    isFinal = isFinal1;
                    isReadOnly = isReadOnly1;
                }
            }

            return pres;
        }
        #endregion
    }
}
