using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using Newtonsoft.Json.Linq;
using Xunit;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace Rain.Tests
{
    // The add-in started once for the whole run, as the host example starts it: VSTO's Globals can
    // be set only once per process. It lives on its own thread with a message loop, as in
    // PowerPoint; tests hand it work with Run (wait for the result) or Post (a click that may open
    // a modal window). The server stand-in is started beside it.
    public class AddInFixture : IDisposable
    {
        public PowerPoint.Application App;
        public PowerPoint.Presentation Pres;
        public RibbonBase[] Ribbons;
        public ThisAddIn AddIn;

        // Under Mono the start-up ends where it creates the WPF overlay windows, which can't be
        // loaded there (README, "Known limits under Mono"); everything before that has run.
        public Exception StartupStoppedBy;

        private Control _ui;
        private readonly Process _server;

        private class Services : IServiceProvider
        {
            private readonly PowerPoint.Application _app;
            public Services(PowerPoint.Application app) { _app = app; }
            public object GetService(Type type) => type == typeof(PowerPoint.Application) ? _app : null;
        }

        public AddInFixture()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "stubs", "server", "server.js"))) dir = Path.GetDirectoryName(dir);
            _server = Process.Start(new ProcessStartInfo("node", "stubs/server/server.js --library tests/library.json --help-url http://help.example/centre --conflict \"iSpring Free\"") { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true });
            _server.OutputDataReceived += (s, e) => { };
            _server.BeginOutputReadLine();
            WaitFor(() => { try { Stub("GET", ""); return true; } catch (WebException) { return false; } }, "the server stand-in");

            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                _ui = new Control();
                _ui.CreateControl();
                App = new PowerPoint.Application();
                Pres = App.Presentations.Add();
                Pres.Slides.AddSlide(1, Pres.SlideMaster.CustomLayouts[1]);
                IEntryPoint addIn = AddIn = new ThisAddIn(new Factory(), new Services(App));
                addIn.Initialize();
                addIn.InitializeDataBindings();
                Ribbons = addIn.CreateRibbonObjects();
                try { addIn.FinishInitialization(); }
                catch (TypeLoadException e) { StartupStoppedBy = e; }
                foreach (RibbonBase ribbon in Ribbons) ribbon.PerformLoad();
                ready.Set();
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
        }

        public void Dispose()
        {
            // A window left open (a task pane, say) would keep the runner from unloading the tests.
            Run(Application.ExitThread);
            try { _server.Kill(); } catch (InvalidOperationException) { }
        }

        public void Run(Action action) => _ui.Invoke(action);

        public T Run<T>(Func<T> func) => (T)_ui.Invoke(func);

        public void Post(Action action) => _ui.BeginInvoke(action);

        // A ribbon button's click as the ribbon raises it, on the add-in's thread.
        public void Click(string name) => Post(((RibbonButton)Ribbons.SelectMany(r => r.Tabs).SelectMany(t => t.Groups).SelectMany(g => g.Items)
            .SelectMany(c => c is RibbonSplitButton s ? s.Items.Prepend(c) : new[] { c }).First(c => c.Name == name)).PerformClick);

        // The server stand-in's /stub/ requests (the phone's and the companion windows' part).
        public static JToken Stub(string method, string path)
        {
            using (var client = new WebClient())
            {
                string url = "http://127.0.0.1:5380/stub/" + path;
                return JToken.Parse(method == "GET" ? client.DownloadString(url) : client.UploadString(url, "{}"));
            }
        }

        public static void WaitFor(Func<bool> done, string what, int seconds = 20)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                if (clock.Elapsed.TotalSeconds > seconds) throw new TimeoutException("Waited in vain for " + what);
                Thread.Sleep(50);
            }
        }

        // A window of the add-in that is open now, found by its type.
        public T OpenForm<T>() where T : Form => Run(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible));

        public T Find<T>(Form form, string name) where T : Control => Run(() => (T)form.Controls.Find(name, true).Single());

        // Signs in (when signed out) as a user does: Log in, then the phone scans the QR code.
        public void SignIn()
        {
            if (AddIn.IsLogin) return;
            Click("loginBtn");
            WaitFor(() => Stub("GET", "")["logins"].Any() && OpenForm<Rain.Login.QRLoginForm>() != null, "the login window's QR code");
            Stub("POST", "scan");
            WaitFor(() => AddIn.IsLogin && OpenForm<Rain.Login.QRLoginForm>() == null, "the QR login");
        }

        // The message box the add-in shows (Mono's message box window): its text; it is answered
        // with its first button (OK, Yes).
        public string AnswerMessageBox()
        {
            Form box = null;
            WaitFor(() => (box = Run(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == "MessageBoxForm"))) != null, "a message box");
            return Run(() =>
            {
                System.Reflection.FieldInfo Field(string name) => box.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                ((Button[])Field("buttons").GetValue(box))[0].PerformClick();
                return (string)Field("msgbox_text").GetValue(box);
            });
        }
    }

    [CollectionDefinition("AddIn")]
    public class AddInCollection : ICollectionFixture<AddInFixture> { }
}
