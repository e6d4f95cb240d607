// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint): not the real library.
// Document windows with their view, panes and selection. There is no screen: a window has a fixed
// place and size in points, and no native handle.
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class DocumentWindows : ModelCollection<DocumentWindow>
    {
        internal DocumentWindows(List<DocumentWindow> list) : base(list) { }
    }

    public class DocumentWindow
    {
        private readonly List<Pane> _panes = new List<Pane>();

        internal DocumentWindow(Presentation pres)
        {
            Presentation = pres;
            View = new View(this);
            Selection = new Selection();
            _panes.Add(new Pane(this, PpViewType.ppViewThumbnails));
            _panes.Add(new Pane(this, PpViewType.ppViewSlide));
            _panes.Add(new Pane(this, PpViewType.ppViewNotesPage));
            ActivePane = _panes[1];
            if (pres.Slides.Count > 0) View.SetSlide(pres.Slides.List[0]);
        }

        internal Presentation Presentation { get; }
        public View View { get; }
        public Selection Selection { get; }
        public PpViewType ViewType { get; set; } = PpViewType.ppViewNormal;
        public PpWindowState WindowState { get; set; } = PpWindowState.ppWindowNormal;
        public Panes Panes => new Panes(_panes);
        public Pane ActivePane { get; internal set; }

        /// <summary>No native window exists in the model.</summary>
        public int HWND => 0;

        /// <summary>
        /// Left and Top stay 0, and Width and Height stay 1024 by 768 points. They have no setters
        /// here, whereas PowerPoint's window can be moved and resized through these properties.
        /// </summary>
        public float Left { get; }
        public float Top { get; }
        public float Width { get; } = 1024f;
        public float Height { get; } = 768f;

        /// <summary>Percent of the window's width the thumbnail pane takes.</summary>
        public int SplitHorizontal { get; } = 15;

        public void Activate()
        {
            if (WindowState == PpWindowState.ppWindowMinimized) WindowState = PpWindowState.ppWindowNormal;
            Presentation.Application.ActivateWindow(this);
        }

        /// <summary>Screen pixels (96 dpi) of a slide point, for a slide shown at the view's zoom right of the thumbnails.</summary>
        public int PointsToScreenPixelsX(float Points)
        {
            return (int)Math.Round((Left + Width * SplitHorizontal / 100f + Points * View.Zoom / 100f) * 96f / 72f);
        }

        public int PointsToScreenPixelsY(float Points)
        {
            return (int)Math.Round((Top + Points * View.Zoom / 100f) * 96f / 72f);
        }

        /// <summary>
        /// The body is empty: nothing scrolls and View.Slide is unchanged. PowerPoint would scroll
        /// the window until the given rectangle shows.
        /// </summary>
        public void ScrollIntoView(float Left, float Top, float Width, float Height, MsoTriState Start = MsoTriState.msoTrue)
        {
        }

        internal void OnSlideDeleted(Slide slide)
        {
            if (View.Slide != slide) return;
            int i = Math.Min(slide.SlideIndex, Presentation.Slides.Count);
            if (Presentation.Slides.Count == 0) View.SetSlide(null);
            else View.SetSlide(Presentation.Slides.List[Math.Max(0, i - 1)]);
            Selection.Unselect();
        }
    }

    public class Panes : ModelCollection<Pane>
    {
        internal Panes(List<Pane> list) : base(list) { }
    }

    public class Pane
    {
        private readonly DocumentWindow _window;

        internal Pane(DocumentWindow window, PpViewType type)
        {
            _window = window;
            ViewType = type;
        }

        public PpViewType ViewType { get; }

        public void Activate()
        {
            _window.ActivePane = this;
        }
    }

    /// <summary>What the document window shows: one slide at a zoom.</summary>
    public class View
    {
        private readonly DocumentWindow _window;
        private Slide _slide;

        internal View(DocumentWindow window)
        {
            _window = window;
        }

        /// <summary>The slide being edited; throws when the presentation has none.</summary>
        public Slide Slide
        {
            get
            {
                if (_slide == null || !_window.Presentation.Slides.List.Contains(_slide))
                {
                    if (_window.Presentation.Slides.Count == 0) throw new InvalidOperationException("There is no slide in the view.");
                    _slide = _window.Presentation.Slides.List[0];
                }
                return _slide;
            }
        }

        public int Zoom { get; set; } = 60;

        internal void SetSlide(Slide slide)
        {
            _slide = slide;
        }
    }

    public class Selection
    {
        internal List<Shape> ShapeList = new List<Shape>();
        private List<Slide> _slides = new List<Slide>();
        private TextRange _text;

        internal Selection() { }

        public PpSelectionType Type { get; private set; } = PpSelectionType.ppSelectionNone;

        internal Slide Slide => _slides.Count > 0 ? _slides[0] : null;

        public ShapeRange ShapeRange
        {
            get
            {
                if (Type != PpSelectionType.ppSelectionShapes && Type != PpSelectionType.ppSelectionText) throw new InvalidOperationException("No shape is selected.");
                return new ShapeRange(new List<Shape>(ShapeList));
            }
        }

        public SlideRange SlideRange
        {
            get
            {
                if (Type == PpSelectionType.ppSelectionNone) throw new InvalidOperationException("Nothing is selected.");
                return new SlideRange(new List<Slide>(_slides));
            }
        }

        /// <summary>The selected text, or all the text of the one selected shape.</summary>
        public TextRange TextRange
        {
            get
            {
                if (Type == PpSelectionType.ppSelectionText) return _text;
                if (Type == PpSelectionType.ppSelectionShapes && ShapeList.Count == 1 && ShapeList[0].HasTextFrame == MsoTriState.msoTrue) return ShapeList[0].TextFrame.TextRange;
                throw new InvalidOperationException("No text is selected.");
            }
        }

        public void Unselect()
        {
            Type = PpSelectionType.ppSelectionNone;
            ShapeList = new List<Shape>();
            _slides = new List<Slide>();
            _text = null;
        }

        internal void SetShapes(Slide slide, List<Shape> shapes)
        {
            Type = PpSelectionType.ppSelectionShapes;
            ShapeList = shapes;
            _slides = new List<Slide> { slide };
            _text = null;
        }

        internal void SetText(Slide slide, Shape shape, TextRange range)
        {
            Type = PpSelectionType.ppSelectionText;
            ShapeList = new List<Shape> { shape };
            _slides = new List<Slide> { slide };
            _text = range;
        }

        internal void SetSlides(List<Slide> slides)
        {
            Type = PpSelectionType.ppSelectionSlides;
            ShapeList = new List<Shape>();
            _slides = slides;
            _text = null;
        }
    }
}
