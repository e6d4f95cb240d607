/*
 * Holds process-wide singletons for the add-in: the add-in instance and the Office tools factory,
 * each of which can be assigned only once, plus a ribbon collection built lazily from that
 * factory. Factory must be assigned before Ribbons is first read, because the collection is
 * created from it.
 */
namespace Rain
{
    using System;
    
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "16.0.0.0")]
    internal sealed partial class Globals
    {
        
        private static global::Microsoft.Office.Tools.Factory _factory;
        
        private static ThisAddIn _ThisAddIn;
        
        private static ThisRibbonCollection _ThisRibbonCollection;
        
        private Globals()
        {
        }
        
        internal static ThisAddIn ThisAddIn
        {
            get
            {
                return Globals._ThisAddIn;
            }
            set
            {
                // Once a non-null value is stored, any further assignment, even of the same value,
                // throws NotSupportedException. Assigning null while unset leaves the slot open.
                if ((Globals._ThisAddIn == null))
                {
                    Globals._ThisAddIn = value;
                }
                else
                {
                    throw new System.NotSupportedException();
                }
            }
        }
        
        internal static global::Microsoft.Office.Tools.Factory Factory
        {
            get
            {
                return _factory;
            }
            set
            {
                // Same one-time rule as ThisAddIn: after a non-null factory is stored,
                // reassignment throws.
                if ((_factory == null))
                {
                    _factory = value;
                }
                else
                {
                    throw new System.NotSupportedException();
                }
            }
        }
        
        internal static ThisRibbonCollection Ribbons
        {
            get
            {
                // Created on the first read and cached, so every later read returns the same
                // collection.
                if ((Globals._ThisRibbonCollection == null))
                {
                    Globals._ThisRibbonCollection = new ThisRibbonCollection(_factory.GetRibbonFactory());
                }
                return Globals._ThisRibbonCollection;
            }
        }
    }
}
