using System;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using Xunit;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Rain.Tests
{
    // The add-in started once for the whole run, as the host example starts it: VSTO's Globals can
    // be set only once per process.
    public class AddInFixture
    {
        public readonly PowerPoint.Application App = new PowerPoint.Application();
        public readonly PowerPoint.Presentation Pres;
        public readonly RibbonBase[] Ribbons;

        // Under Mono the start-up ends where it creates the WPF overlay windows, which can't be
        // loaded there (see PLAN.md); everything before that has run.
        public readonly Exception StartupStoppedBy;

        private class Services : IServiceProvider
        {
            private readonly PowerPoint.Application _app;
            public Services(PowerPoint.Application app) { _app = app; }
            public object GetService(Type type) => type == typeof(PowerPoint.Application) ? _app : null;
        }

        public AddInFixture()
        {
            Pres = App.Presentations.Add();
            Pres.Slides.AddSlide(1, Pres.SlideMaster.CustomLayouts[1]);
            IEntryPoint addIn = new ThisAddIn(new Factory(), new Services(App));
            addIn.Initialize();
            addIn.InitializeDataBindings();
            Ribbons = addIn.CreateRibbonObjects();
            try { addIn.FinishInitialization(); }
            catch (TypeLoadException e) { StartupStoppedBy = e; }
        }
    }

    [CollectionDefinition("AddIn")]
    public class AddInCollection : ICollectionFixture<AddInFixture> { }
}
