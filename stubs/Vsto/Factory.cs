// Stand-in for the VSTO runtime (Microsoft.Office.Tools.Factory): not the real library.
// The host creates one Factory and hands it to the add-in's constructor.
using System;
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools
{
    public class Factory
    {
        private readonly RibbonFactory _ribbonFactory = new RibbonFactory();

        public RibbonFactory GetRibbonFactory()
        {
            return _ribbonFactory;
        }

        public CustomTaskPaneCollection CreateCustomTaskPaneCollection(IServiceProvider hostItemProvider, IServiceProvider serviceProvider, string primaryCookie, string identifier, object containerComponent)
        {
            return new CustomTaskPaneCollection();
        }
    }
}
