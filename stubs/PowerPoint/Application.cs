// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint): not the real library.
// The host application: its presentations, windows, selection and events. Events are raised by
// the members that do the thing (see each Raise/On... caller).
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public delegate void EApplication_SlideShowBeginEventHandler(SlideShowWindow Wn);
    public delegate void EApplication_SlideShowNextSlideEventHandler(SlideShowWindow Wn);
    public delegate void EApplication_SlideShowNextClickEventHandler(SlideShowWindow Wn, Effect nEffect);
    public delegate void EApplication_SlideShowEndEventHandler(Presentation Pres);
    public delegate void EApplication_WindowSelectionChangeEventHandler(Selection Sel);
    public delegate void EApplication_SlideSelectionChangedEventHandler(SlideRange SldRange);
    public delegate void EApplication_NewPresentationEventHandler(Presentation Pres);
    public delegate void EApplication_AfterNewPresentationEventHandler(Presentation Pres);
    public delegate void EApplication_PresentationOpenEventHandler(Presentation Pres);
    public delegate void EApplication_AfterPresentationOpenEventHandler(Presentation Pres);
    public delegate void EApplication_WindowActivateEventHandler(Presentation Pres, DocumentWindow Wn);
    public delegate void EApplication_WindowDeactivateEventHandler(Presentation Pres, DocumentWindow Wn);
    public delegate void EApplication_PresentationBeforeCloseEventHandler(Presentation Pres, ref bool Cancel);
    public delegate void EApplication_PresentationCloseEventHandler(Presentation Pres);
    public delegate void EApplication_AfterShapeSizeChangeEventHandler(Shape shp);

    public class Application
    {
        internal readonly List<DocumentWindow> WindowList = new List<DocumentWindow>();
        private DocumentWindow _active;

        public Application()
        {
            Presentations = new Presentations(this);
        }

        public event EApplication_SlideShowBeginEventHandler SlideShowBegin;
        public event EApplication_SlideShowNextSlideEventHandler SlideShowNextSlide;
        public event EApplication_SlideShowNextClickEventHandler SlideShowNextClick;
        public event EApplication_SlideShowEndEventHandler SlideShowEnd;
        public event EApplication_WindowSelectionChangeEventHandler WindowSelectionChange;
        public event EApplication_SlideSelectionChangedEventHandler SlideSelectionChanged;
        public event EApplication_NewPresentationEventHandler NewPresentation;
        public event EApplication_AfterNewPresentationEventHandler AfterNewPresentation;
        public event EApplication_PresentationOpenEventHandler PresentationOpen;
        public event EApplication_AfterPresentationOpenEventHandler AfterPresentationOpen;
        public event EApplication_WindowActivateEventHandler WindowActivate;
        public event EApplication_WindowDeactivateEventHandler WindowDeactivate;
        public event EApplication_PresentationBeforeCloseEventHandler PresentationBeforeClose;
        public event EApplication_PresentationCloseEventHandler PresentationClose;
        public event EApplication_AfterShapeSizeChangeEventHandler AfterShapeSizeChange;

        public Presentations Presentations { get; }

        /// <summary>The presentation of the active document window; throws when there is none, as the host does.</summary>
        public Presentation ActivePresentation => (_active ?? throw new InvalidOperationException("No presentation is active.")).Presentation;

        /// <summary>
        /// A missing window gives InvalidOperationException here, as ActivePresentation does, while
        /// PowerPoint's interop reports such failures as a COMException.
        /// </summary>
        public DocumentWindow ActiveWindow => _active ?? throw new InvalidOperationException("No document window is active.");

        /// <summary>The model opens no protected view windows, so there is never an active one.</summary>
        public ProtectedViewWindow ActiveProtectedViewWindow => throw new InvalidOperationException("No protected view window is active.");

        /// <summary>
        /// Version is fixed, and Path below gives the running program's folder, whereas PowerPoint
        /// reports the version and the installation folder of the application itself.
        /// </summary>
        public string Version => "16.0";

        /// <summary>The folder of the running program.</summary>
        public string Path => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>No native window exists in the model.</summary>
        public int HWND => 0;

        /// <summary>
        /// WindowState changes only when it is set or when Activate restores it; no real window
        /// lies behind it, unlike PowerPoint, where it follows the application window.
        /// </summary>
        public PpWindowState WindowState { get; set; } = PpWindowState.ppWindowNormal;

        public COMAddIns COMAddIns { get; } = new COMAddIns();
        public CommandBars CommandBars { get; } = new CommandBars();
        public LanguageSettings LanguageSettings { get; } = new LanguageSettings();

        /// <summary>
        /// Activate here only restores a minimized state, while PowerPoint's Activate also brings
        /// the application window to the front.
        /// </summary>
        public void Activate()
        {
            if (WindowState == PpWindowState.ppWindowMinimized) WindowState = PpWindowState.ppWindowNormal;
        }

        internal void AddWindow(DocumentWindow wnd)
        {
            WindowList.Add(wnd);
            ActivateWindow(wnd);
        }

        internal void RemoveWindow(DocumentWindow wnd)
        {
            WindowList.Remove(wnd);
            if (_active == wnd)
            {
                _active = null;
                if (WindowList.Count > 0) ActivateWindow(WindowList[WindowList.Count - 1]);
            }
        }

        /// <summary>Makes the window active: WindowDeactivate for the old one, then WindowActivate.</summary>
        internal void ActivateWindow(DocumentWindow wnd)
        {
            if (_active == wnd) return;
            DocumentWindow old = _active;
            _active = wnd;
            if (old != null) Raise(WindowDeactivate, old.Presentation, old);
            Raise(WindowActivate, wnd.Presentation, wnd);
        }

        private DocumentWindow WindowOf(Presentation pres)
        {
            if (_active != null && _active.Presentation == pres) return _active;
            return WindowList.Find(w => w.Presentation == pres);
        }

        /// <summary>Selects shapes in their presentation's window and raises WindowSelectionChange.</summary>
        internal void SelectShapes(List<Shape> shapes, bool replace)
        {
            if (shapes.Count == 0) return;
            Slide slide = shapes[0].Parent as Slide;
            DocumentWindow wnd = slide == null ? null : WindowOf(slide.Presentation);
            if (wnd == null) return;
            wnd.View.SetSlide(slide);
            List<Shape> list = new List<Shape>();
            if (!replace && wnd.Selection.Type == PpSelectionType.ppSelectionShapes) list.AddRange(wnd.Selection.ShapeList);
            foreach (Shape s in shapes) if (!list.Contains(s)) list.Add(s);
            wnd.Selection.SetShapes(slide, list);
            RaiseSelectionChange(wnd);
        }

        internal void SelectText(Shape shape, TextRange range)
        {
            Slide slide = shape.Parent as Slide;
            DocumentWindow wnd = slide == null ? null : WindowOf(slide.Presentation);
            if (wnd == null) return;
            wnd.View.SetSlide(slide);
            wnd.Selection.SetText(slide, shape, range);
            RaiseSelectionChange(wnd);
        }

        /// <summary>Selects slides in their presentation's window: SlideSelectionChanged, then WindowSelectionChange.</summary>
        internal void SelectSlides(List<Slide> slides)
        {
            if (slides.Count == 0) return;
            DocumentWindow wnd = WindowOf(slides[0].Presentation);
            if (wnd == null) return;
            wnd.View.SetSlide(slides[0]);
            wnd.Selection.SetSlides(slides);
            Raise(SlideSelectionChanged, new SlideRange(slides));
            RaiseSelectionChange(wnd);
        }

        /// <summary>A deleted shape leaves the selection.</summary>
        internal void Deselect(Shape shape)
        {
            foreach (DocumentWindow w in WindowList)
            {
                if (w.Selection.ShapeList.Contains(shape))
                {
                    List<Shape> rest = new List<Shape>(w.Selection.ShapeList);
                    rest.Remove(shape);
                    if (rest.Count > 0) w.Selection.SetShapes(w.Selection.Slide, rest);
                    else w.Selection.SetSlides(new List<Slide> { w.Selection.Slide });
                    RaiseSelectionChange(w);
                }
            }
        }

        internal void RaiseSelectionChange(DocumentWindow wnd)
        {
            if (wnd == _active) Raise(WindowSelectionChange, wnd.Selection);
            CommandBars.RaiseOnUpdate();
        }

        internal void OnNewPresentation(Presentation pres) => Raise(NewPresentation, pres);

        internal void OnAfterNewPresentation(Presentation pres) => Raise(AfterNewPresentation, pres);

        internal void OnPresentationOpen(Presentation pres) => Raise(PresentationOpen, pres);

        internal void OnAfterPresentationOpen(Presentation pres) => Raise(AfterPresentationOpen, pres);

        /// <summary>PresentationBeforeClose (a handler may cancel), then PresentationClose; true when it may close.</summary>
        internal bool OnPresentationClosing(Presentation pres)
        {
            object[] args = { pres, false };
            Raise(PresentationBeforeClose, args);
            if ((bool)args[1]) return false;
            Raise(PresentationClose, pres);
            return true;
        }

        /// <summary>
        /// Raises an event to each handler in turn. As with a COM event, a handler's exception does
        /// not reach PowerPoint's caller: it is printed and the next handler runs.
        /// </summary>
        private static void Raise(Delegate handlers, params object[] args)
        {
            if (handlers == null) return;
            foreach (Delegate handler in handlers.GetInvocationList())
            {
                try
                {
                    handler.DynamicInvoke(args);
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    Console.Error.WriteLine("PowerPoint event handler " + handler.Method.Name + ": " + e.InnerException);
                }
            }
        }

        internal void OnAfterShapeSizeChange(Shape shape) => Raise(AfterShapeSizeChange, shape);

        internal void OnSlideShowBegin(SlideShowWindow wnd) => Raise(SlideShowBegin, wnd);

        internal void OnSlideShowNextSlide(SlideShowWindow wnd) => Raise(SlideShowNextSlide, wnd);

        internal void OnSlideShowNextClick(SlideShowWindow wnd, Effect effect) => Raise(SlideShowNextClick, wnd, effect);

        internal void OnSlideShowEnd(SlideShowWindow wnd) => Raise(SlideShowEnd, wnd.Presentation);
    }

    public class ProtectedViewWindow
    {
        public MsoTriState Active => MsoTriState.msoFalse;
    }
}
