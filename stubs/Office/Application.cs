// Stand-in for Office core's object model (Microsoft.Office.Core): not the real library.
// What the host application exposes through Office core: COM add-ins (those the host loads),
// language settings and the command bars' update event.
using System.Collections.Generic;
using System.Globalization;

namespace Microsoft.Office.Core
{
    public class COMAddIns
    {
        internal readonly List<COMAddIn> List = new List<COMAddIn>();

        internal COMAddIns() { }

        public int Count => List.Count;

        /// <summary>For the host: a COM add-in loaded and connected beside this one.</summary>
        public void Add(string progId)
        {
            List.Add(new COMAddIn { ProgId = progId, Connect = true });
        }

        /// <summary>By 1-based index or ProgId.</summary>
        public COMAddIn Item(ref object Index)
        {
            if (Index is string progId) return List.Find(a => a.ProgId == progId);
            return List[System.Convert.ToInt32(Index) - 1];
        }

        public COMAddIn Item(int Index)
        {
            object i = Index;
            return Item(ref i);
        }
    }

    public class COMAddIn
    {
        public string ProgId { get; internal set; }
        public bool Connect { get; internal set; }
    }

    public class LanguageSettings
    {
        internal LanguageSettings() { }

        /// <summary>The language id (LCID); the user interface language is the current UI culture's.</summary>
        public int this[MsoAppLanguageID id] => CultureInfo.CurrentUICulture.LCID;
    }

    public delegate void _CommandBarsEvents_OnUpdateEventHandler();

    public class CommandBars
    {
        internal CommandBars() { }

        /// <summary>Raised when the application's state changes (here: when the selection changes).</summary>
        public event _CommandBarsEvents_OnUpdateEventHandler OnUpdate;

        internal void RaiseOnUpdate()
        {
            OnUpdate?.Invoke();
        }
    }
}
