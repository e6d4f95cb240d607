// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint): not the real library.
// Presentations, their page setup, master, designs and layouts. Nothing is read from or written to
// a file: SaveCopyAs keeps a copy of the model under the path, and Open gives that copy back (or an
// empty presentation named after an unknown path).
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class Presentations : ModelCollection<Presentation>
    {
        private readonly Application _app;
        private static readonly Dictionary<string, Presentation> Kept = new Dictionary<string, Presentation>(StringComparer.OrdinalIgnoreCase);
        private int _untitled;

        internal Presentations(Application app) : base(new List<Presentation>(), (p, n) => p.Name == n || p.FullName == n)
        {
            _app = app;
        }

        /// <summary>A new presentation (one master with its layouts, no slides): NewPresentation, its window (WindowActivate), then AfterNewPresentation.</summary>
        public Presentation Add(MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            _untitled++;
            Presentation pres = new Presentation(_app, "Presentation" + _untitled, "");
            pres.CreateDefaultMaster();
            List.Add(pres);
            _app.OnNewPresentation(pres);
            if (WithWindow != MsoTriState.msoFalse) pres.OpenWindow();
            _app.OnAfterNewPresentation(pres);
            return pres;
        }

        /// <summary>Opens what was saved under the path in this process, or an empty presentation of that name: PresentationOpen, its window (WindowActivate), then AfterPresentationOpen.</summary>
        public Presentation Open(string FileName, MsoTriState ReadOnly = MsoTriState.msoFalse, MsoTriState Untitled = MsoTriState.msoFalse, MsoTriState WithWindow = MsoTriState.msoTrue)
        {
            string full = System.IO.Path.GetFullPath(FileName);
            Presentation open = List.Find(p => string.Equals(p.FullName, full, StringComparison.OrdinalIgnoreCase));
            if (open != null) return open;
            Presentation pres;
            if (Kept.TryGetValue(full, out Presentation saved))
            {
                pres = saved.CopyFor(_app, System.IO.Path.GetFileName(full), System.IO.Path.GetDirectoryName(full));
            }
            else
            {
                // An unknown path gives a new presentation here, with one master and no slides,
                // while PowerPoint's Open fails when no file exists at the path.
                pres = new Presentation(_app, System.IO.Path.GetFileName(full), System.IO.Path.GetDirectoryName(full));
                pres.CreateDefaultMaster();
            }
            if (Untitled == MsoTriState.msoTrue)
            {
                _untitled++;
                pres.SetName("Presentation" + _untitled, "");
            }
            pres.ReadOnly = ReadOnly;
            pres.Saved = MsoTriState.msoTrue;
            List.Add(pres);
            _app.OnPresentationOpen(pres);
            if (WithWindow != MsoTriState.msoFalse) pres.OpenWindow();
            _app.OnAfterPresentationOpen(pres);
            return pres;
        }

        internal static void Keep(string fullName, Presentation pres)
        {
            Kept[fullName] = pres.CopyFor(null, System.IO.Path.GetFileName(fullName), System.IO.Path.GetDirectoryName(fullName));
        }
    }

    public class Presentation
    {
        private readonly List<DocumentWindow> _windows = new List<DocumentWindow>();
        internal readonly List<Design> DesignList = new List<Design>();
        private int _nextSlideId = 256;

        internal Presentation(Application app, string name, string path)
        {
            Application = app;
            Name = name;
            Path = path;
            Slides = new Slides(this);
            PageSetup = new PageSetup();
            SlideShowSettings = new SlideShowSettings(this);
        }

        public Application Application { get; }
        public string Name { get; private set; }
        public string Path { get; private set; }
        public string FullName => string.IsNullOrEmpty(Path) ? Name : System.IO.Path.Combine(Path, Name);
        public Slides Slides { get; }
        public PageSetup PageSetup { get; private set; }
        public Tags Tags { get; private set; } = new Tags();
        public MsoTriState Saved { get; set; } = MsoTriState.msoTrue;
        public MsoTriState ReadOnly { get; internal set; } = MsoTriState.msoFalse;
        public bool Final { get; set; }
        public SlideShowSettings SlideShowSettings { get; }

        /// <summary>The running slide show of this presentation, or null.</summary>
        public SlideShowWindow SlideShowWindow { get; internal set; }

        public Master SlideMaster => DesignList.Count > 0 ? DesignList[0].SlideMaster : null;
        public Designs Designs => new Designs(DesignList);
        public DocumentWindows Windows => new DocumentWindows(_windows);

        internal int NewSlideId() => _nextSlideId++;

        internal void SetName(string name, string path)
        {
            Name = name;
            Path = path;
        }

        internal void CreateDefaultMaster()
        {
            Design d = new Design(this, "Office Theme");
            DesignList.Add(d);
            Master m = d.SlideMaster;
            m.Shapes.AddPlaceholder(PpPlaceholderType.ppPlaceholderTitle, 48, 30, PageSetup.SlideWidth - 96, 80);
            m.Shapes.AddPlaceholder(PpPlaceholderType.ppPlaceholderBody, 48, 130, PageSetup.SlideWidth - 96, PageSetup.SlideHeight - 170);
            m.CustomLayouts.Add(1).Name = "Title and Content";
            CustomLayout blank = m.CustomLayouts.Add(2);
            blank.Name = "Blank";
            foreach (Shape s in new List<Shape>(blank.Shapes.List)) s.Delete();
        }

        internal void OpenWindow()
        {
            DocumentWindow w = new DocumentWindow(this);
            _windows.Add(w);
            Application.AddWindow(w);
        }

        /// <summary>Keeps a copy under the path; the presentation keeps its own name.</summary>
        public void SaveCopyAs(string FileName, PpSaveAsFileType FileFormat = PpSaveAsFileType.ppSaveAsDefault, MsoTriState EmbedTrueTypeFonts = MsoTriState.msoTriStateMixed)
        {
            // FileFormat and EmbedTrueTypeFonts are ignored here, while PowerPoint writes the copy
            // in the format that FileFormat names.
            Presentations.Keep(System.IO.Path.GetFullPath(FileName), this);
        }

        /// <summary>Raises PresentationBeforeClose (a handler may cancel) and PresentationClose, then ends its show and windows.</summary>
        public void Close()
        {
            if (!Application.OnPresentationClosing(this)) return;
            SlideShowWindow?.View.Exit();
            foreach (DocumentWindow w in new List<DocumentWindow>(_windows))
            {
                _windows.Remove(w);
                Application.RemoveWindow(w);
            }
            Application.Presentations.List.Remove(this);
        }

        /// <summary>A deep copy (page setup, masters, layouts, slides, tags) for another application or for keeping.</summary>
        internal Presentation CopyFor(Application app, string name, string path)
        {
            Presentation p = new Presentation(app, name, path);
            p.PageSetup = PageSetup.Clone();
            p.Tags = Tags.Clone();
            p.Final = Final;
            Dictionary<CustomLayout, CustomLayout> layouts = new Dictionary<CustomLayout, CustomLayout>();
            foreach (Design d in DesignList)
            {
                Design nd = new Design(p, d.Name);
                p.DesignList.Add(nd);
                d.SlideMaster.CopyInto(nd.SlideMaster, layouts);
            }
            foreach (Slide s in Slides.List)
            {
                Slide ns = s.CopyFor(p, layouts.TryGetValue(s.CustomLayout, out CustomLayout l) ? l : p.SlideMaster.CustomLayouts.List[0]);
                p.Slides.List.Add(ns);
            }
            return p;
        }
    }

    public class PageSetup
    {
        private float _width = 960f;
        private float _height = 540f;
        private MsoOrientation _orientation = MsoOrientation.msoOrientationHorizontal;
        private PpSlideSizeType _size = PpSlideSizeType.ppSlideSizeOnScreen;

        public float SlideWidth { get => _width; set => _width = value; }
        /// <summary>
        /// Read-only here, so the height changes only through SlideOrientation or SlideSize; in
        /// PowerPoint, SlideHeight can be set directly like SlideWidth.
        /// </summary>
        public float SlideHeight => _height;

        /// <summary>Turning the page swaps width and height.</summary>
        public MsoOrientation SlideOrientation
        {
            get => _orientation;
            set
            {
                if (value == _orientation) return;
                _orientation = value;
                float w = _width;
                _width = _height;
                _height = w;
            }
        }

        /// <summary>A preset size, laid out for the current orientation.</summary>
        public PpSlideSizeType SlideSize
        {
            get => _size;
            set
            {
                _size = value;
                // Every preset except ppSlideSizeOnScreen16x10 gives 720 by 540 points here; in
                // PowerPoint each preset has its own size, such as 720 by 405 for
                // ppSlideSizeOnScreen16x9.
                float w = 720f, h = value == PpSlideSizeType.ppSlideSizeOnScreen16x10 ? 450f : 540f;
                if (_orientation == MsoOrientation.msoOrientationVertical) { _width = h; _height = w; }
                else { _width = w; _height = h; }
            }
        }

        internal PageSetup Clone() => (PageSetup)MemberwiseClone();
    }

    public class Designs : ModelCollection<Design>
    {
        internal Designs(List<Design> list) : base(list, (d, n) => d.Name == n) { }
    }

    public class Design
    {
        internal readonly Presentation Presentation;

        internal Design(Presentation pres, string name)
        {
            Presentation = pres;
            Name = name;
            SlideMaster = new Master(this);
        }

        public string Name { get; set; }
        public Master SlideMaster { get; }
    }

    public class Master
    {
        internal Master(Design design)
        {
            Design = design;
            Shapes = new Shapes(this);
            CustomLayouts = new CustomLayouts(this);
            Background = new ShapeRange(new List<Shape> { new Shape(null, MsoShapeType.msoAutoShape, 0, 0, 0, 0) { Name = "Background" } });
        }

        public Design Design { get; }
        public string Name => Design.Name;
        public Shapes Shapes { get; }
        public CustomLayouts CustomLayouts { get; }
        public ShapeRange Background { get; }
        internal float Width => Design.Presentation.PageSetup.SlideWidth;
        internal float Height => Design.Presentation.PageSetup.SlideHeight;
        internal Application Application => Design.Presentation.Application;

        internal void CopyInto(Master target, Dictionary<CustomLayout, CustomLayout> layouts)
        {
            foreach (Shape s in Shapes.List) target.Shapes.Insert(s.CloneTo(target.Shapes));
            foreach (CustomLayout l in CustomLayouts.List)
            {
                CustomLayout nl = new CustomLayout(target) { Name = l.Name, DisplayMasterShapes = l.DisplayMasterShapes, FollowMasterBackground = l.FollowMasterBackground };
                foreach (Shape s in l.Shapes.List) nl.Shapes.Insert(s.CloneTo(nl.Shapes));
                target.CustomLayouts.List.Add(nl);
                layouts[l] = nl;
            }
        }
    }

    public class CustomLayouts : ModelCollection<CustomLayout>
    {
        private readonly Master _master;

        internal CustomLayouts(Master master) : base(new List<CustomLayout>(), (l, n) => l.Name == n)
        {
            _master = master;
        }

        /// <summary>A new layout at the 1-based index, with a title and a body placeholder from the master.</summary>
        public CustomLayout Add(int Index)
        {
            CustomLayout l = new CustomLayout(_master) { Name = "Custom Layout" };
            float w = _master.Width, h = _master.Height;
            l.Shapes.AddPlaceholder(PpPlaceholderType.ppPlaceholderTitle, w * 0.05f, h * 0.05f, w * 0.9f, h * 0.15f);
            l.Shapes.AddPlaceholder(PpPlaceholderType.ppPlaceholderBody, w * 0.05f, h * 0.25f, w * 0.9f, h * 0.65f);
            List.Insert(Math.Max(0, Math.Min(Index - 1, List.Count)), l);
            return l;
        }
    }

    public class CustomLayout
    {
        internal readonly Master Master;

        internal CustomLayout(Master master)
        {
            Master = master;
            Shapes = new Shapes(this);
            Background = new ShapeRange(new List<Shape> { new Shape(null, MsoShapeType.msoAutoShape, 0, 0, 0, 0) { Name = "Background" } });
        }

        public string Name { get; set; }
        public Shapes Shapes { get; }
        public ShapeRange Background { get; }
        public MsoTriState DisplayMasterShapes { get; set; } = MsoTriState.msoTrue;
        public MsoTriState FollowMasterBackground { get; set; } = MsoTriState.msoTrue;
        public Design Design => Master.Design;
        public float Width => Master.Width;
        public float Height => Master.Height;
        internal Application Application => Master.Application;

        /// <summary>Removes the layout; a layout that slides use can't be deleted.</summary>
        public void Delete()
        {
            if (Master.Design.Presentation.Slides.List.Exists(s => s.CustomLayout == this)) throw new InvalidOperationException("The layout is in use.");
            Master.CustomLayouts.List.Remove(this);
        }
    }
}
