// The short host example: it does PowerPoint's part for the add-in. It creates the PowerPoint
// stand-in with one open presentation, the VSTO factory and the add-in, runs the VSTO start-up
// order, creates the ribbon, and shows a window with the ribbon's buttons (a click raises the
// control's Click) and the active presentation's slides and shapes as text; a click on a slide or
// a shape selects it, and PowerPoint's slide-show actions (start, next, previous, end) are offered.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Tools;
using Microsoft.Office.Tools.Ribbon;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

static class Program
{
    class Services : IServiceProvider
    {
        public PowerPoint.Application App;
        public object GetService(Type type) => type == typeof(PowerPoint.Application) ? App : null;
    }

    static Form window;

    // Host.exe [--comaddin ProgId]...: other COM add-ins that PowerPoint has loaded and connected.
    [STAThread]
    static void Main(string[] args)
    {
        var app = new PowerPoint.Application();
        for (int i = 0; i + 1 < args.Length; i += 2)
            if (args[i] == "--comaddin") app.COMAddIns.Add(args[i + 1]);
        var pres = app.Presentations.Add();
        pres.Slides.AddSlide(1, pres.SlideMaster.CustomLayouts[1]);

        IEntryPoint addIn = new Rain.ThisAddIn(new Factory(), new Services { App = app });
        addIn.Initialize();
        addIn.InitializeDataBindings();
        RibbonBase[] ribbons = addIn.CreateRibbonObjects();
        Try("Startup", addIn.FinishInitialization);
        foreach (var ribbon in ribbons) Try("Load", ribbon.PerformLoad);

        var text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, WordWrap = false };
        var buttons = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
        var form = window = new Form { Text = "PowerPoint (host example)", Width = 1100, Height = 700 };
        form.Controls.Add(text);
        form.Controls.Add(buttons);
        // PowerPoint's own slide-show actions on the active presentation (its events reach the add-in).
        var show = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
        foreach (var (label, act) in new (string, Action<PowerPoint.Presentation>)[] { ("Slide show", p => p.SlideShowSettings.Run()),
            ("Next", p => p.SlideShowWindow.View.Next()), ("Previous", p => p.SlideShowWindow.View.Previous()), ("End show", p => p.SlideShowWindow.View.Exit()) })
        {
            var button = new Button { Text = label, AutoSize = true };
            button.Click += (o, e) => Try(label, () => act(app.ActivePresentation));
            show.Controls.Add(button);
        }
        form.Controls.Add(show);
        // The ribbon's labels, visibility (of tabs and groups too) and enabled state are read again
        // after each click and whenever they change (a login, for one, ends after the click that
        // started it).
        string shown = null;
        Action refresh = null;
        refresh = () =>
        {
            string description = Describe(app);
            if (text.Text != description) text.Text = description;
            // As PowerPoint does, only visible tabs and groups are shown.
            var tabs = ribbons.SelectMany(r => r.Tabs).Where(t => t.Visible);
            string now = string.Join("|", tabs.Select(t => t.Label + ":" + string.Join(",", t.Groups.Where(g => g.Visible).Select(g => g.Label + ":" + string.Join(",", g.Items.Select(State))))));
            if (now == shown) return;
            shown = now;
            buttons.Controls.Clear();
            foreach (var tab in tabs)
                foreach (var group in tab.Groups.Where(g => g.Visible))
                {
                    var box = new FlowLayoutPanel { AutoSize = true, BorderStyle = BorderStyle.FixedSingle };
                    box.Controls.Add(new Label { Text = tab.Label + ": " + group.Label, AutoSize = true });
                    foreach (var control in group.Items) AddButton(box, control, refresh);
                    buttons.Controls.Add(box);
                }
        };
        // PowerPoint's selection: a click on a slide's or a shape's line selects it, as a click in
        // PowerPoint does (a shape of another slide after going to that slide).
        text.MouseClick += (s, e) =>
        {
            int line = text.GetLineFromCharIndex(text.SelectionStart);
            object item = line < lines.Count ? lines[line] : null;
            if (item is PowerPoint.Shape shape && app.ActiveWindow.View.Slide != shape.Parent) item = shape.Parent;
            if (item is PowerPoint.Slide slide) Try("select slide", slide.Select);
            else if (item is PowerPoint.Shape picked) Try("select shape", () => picked.Select());
            refresh();
        };
        refresh();
        new Timer { Interval = 500, Enabled = true }.Tick += (s, e) => refresh();
        form.FormClosed += (s, e) =>
        {
            foreach (var ribbon in ribbons) Try("Close", ribbon.PerformClose);
            Try("Shutdown", addIn.OnShutdown);
        };
        Application.Run(form);
    }

    static string State(RibbonControl c) =>
        c.Label + c.Visible + c.Enabled + string.Concat((c is RibbonSplitButton sp ? sp.Items : c is RibbonMenu m ? m.Items : Enumerable.Empty<RibbonControl>()).Select(State));

    static void AddButton(Control box, RibbonControl control, Action refresh)
    {
        if (!control.Visible) return;
        Action click = control is RibbonButton b ? b.PerformClick : control is RibbonSplitButton s ? s.PerformClick : (Action)null;
        if (click != null)
        {
            var button = new Button { Text = control.Label, AutoSize = true, Enabled = control.Enabled };
            button.Click += (o, e) =>
            {
                Try(control.Name, click);
                // Mono leaves the window disabled when a modal dialog hides instead of closing.
                window.Enabled = true;
                refresh();
            };
            box.Controls.Add(button);
        }
        var items = control is RibbonSplitButton sp ? sp.Items : control is RibbonMenu m ? m.Items : null;
        if (items != null) foreach (var item in items) AddButton(box, item, refresh);
    }

    // Office reports an add-in's failing event handler and goes on; so does this host.
    static void Try(string what, Action action)
    {
        try { action(); } catch (Exception ex) { Console.Error.WriteLine(what + ": " + ex.GetType().Name + ": " + ex.Message); }
    }

    // What each line of the description shows (a presentation, a slide or a shape).
    static readonly List<object> lines = new List<object>();

    static string Describe(PowerPoint.Application app)
    {
        var sb = new StringBuilder();
        lines.Clear();
        foreach (PowerPoint.Presentation pres in app.Presentations)
        {
            sb.AppendLine("Presentation " + pres.Name);
            lines.Add(pres);
            if (pres.SlideShowWindow != null)
            {
                sb.AppendLine($"  Slide show at slide {pres.SlideShowWindow.View.Slide.SlideIndex} ({pres.SlideShowWindow.View.State})");
                lines.Add(pres);
            }
            foreach (PowerPoint.Slide slide in pres.Slides)
            {
                sb.AppendLine($"  Slide {slide.SlideIndex} (id {slide.SlideID})");
                lines.Add(slide);
                foreach (PowerPoint.Shape shape in slide.Shapes)
                {
                    string t = shape.HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue ? shape.TextFrame.TextRange.Text : "";
                    sb.AppendLine($"    {shape.Name} [{shape.Left:0},{shape.Top:0} {shape.Width:0}x{shape.Height:0}] {t.Replace("\r", " / ")}");
                    lines.Add(shape);
                }
            }
        }
        return sb.ToString().Replace("\n", Environment.NewLine);
    }
}
