// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint): not the real library.
// The slide show: settings, show windows and the view that steps through slides and clicks. Run
// raises SlideShowBegin then SlideShowNextSlide; Next/Previous/GotoSlide raise SlideShowNextClick
// or SlideShowNextSlide; Exit raises SlideShowEnd. Nothing is drawn.
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class SlideShowSettings
    {
        private readonly Presentation _pres;

        internal SlideShowSettings(Presentation pres)
        {
            _pres = pres;
        }

        public PpSlideShowRangeType RangeType { get; set; } = PpSlideShowRangeType.ppShowAll;
        public int StartingSlide { get; set; } = 1;
        public MsoTriState ShowPresenterView { get; set; } = MsoTriState.msoTrue;

        /// <summary>Starts the show (or returns the running one): SlideShowBegin, then SlideShowNextSlide for the first slide.</summary>
        public SlideShowWindow Run()
        {
            if (_pres.SlideShowWindow != null) return _pres.SlideShowWindow;
            if (_pres.Slides.Count == 0) throw new InvalidOperationException("The presentation has no slides to show.");
            SlideShowWindow wnd = new SlideShowWindow(_pres);
            _pres.SlideShowWindow = wnd;
            int start = RangeType == PpSlideShowRangeType.ppShowSlideRange ? Math.Max(1, Math.Min(StartingSlide, _pres.Slides.Count)) : 1;
            wnd.View.Start(start);
            _pres.Application.OnSlideShowBegin(wnd);
            if (_pres.SlideShowWindow == wnd) _pres.Application.OnSlideShowNextSlide(wnd);
            return wnd;
        }
    }

    /// <summary>A full-screen show window: the slide's size in points at the screen's origin.</summary>
    public class SlideShowWindow
    {
        internal SlideShowWindow(Presentation pres)
        {
            Presentation = pres;
            View = new SlideShowView(this);
        }

        public Presentation Presentation { get; }
        public SlideShowView View { get; }

        /// <summary>No native window exists in the model.</summary>
        public int HWND => 0;

        public float Left => 0f;
        public float Top => 0f;
        public float Width => Presentation.PageSetup.SlideWidth;
        public float Height => Presentation.PageSetup.SlideHeight;

        public void Activate()
        {
        }
    }

    public class SlideShowView
    {
        private readonly SlideShowWindow _wnd;
        private Slide _slide;
        private int _click;

        internal SlideShowView(SlideShowWindow wnd)
        {
            _wnd = wnd;
        }

        private List<Slide> Slides => _wnd.Presentation.Slides.List;

        public Slide Slide => _slide;
        public PpSlideShowState State { get; private set; } = PpSlideShowState.ppSlideShowRunning;

        internal void Start(int index)
        {
            int i = index - 1;
            while (i < Slides.Count - 1 && Slides[i].SlideShowTransition.Hidden == MsoTriState.msoTrue) i++;
            _slide = Slides[i];
            _click = 0;
        }

        /// <summary>Clicks done so far on the current slide.</summary>
        public int GetClickIndex() => _click;

        /// <summary>Clicks the current slide's animations take.</summary>
        public int GetClickCount() => _slide.TimeLine.MainSequence.ClickCount();

        private void Show(Slide slide, int click)
        {
            _slide = slide;
            _click = click;
            State = PpSlideShowState.ppSlideShowRunning;
            _wnd.Presentation.Application.OnSlideShowNextSlide(_wnd);
        }

        /// <summary>The next click of the slide (SlideShowNextClick), else the next shown slide (SlideShowNextSlide); after the last slide the show is done, and one more Next ends it.</summary>
        public void Next()
        {
            if (State == PpSlideShowState.ppSlideShowDone)
            {
                Exit();
                return;
            }
            if (_click < GetClickCount())
            {
                _click++;
                _wnd.Presentation.Application.OnSlideShowNextClick(_wnd, _slide.TimeLine.MainSequence.EffectOfClick(_click));
                return;
            }
            for (int i = Slides.IndexOf(_slide) + 1; i < Slides.Count; i++)
            {
                if (Slides[i].SlideShowTransition.Hidden != MsoTriState.msoTrue)
                {
                    Show(Slides[i], 0);
                    return;
                }
            }
            State = PpSlideShowState.ppSlideShowDone;
        }

        /// <summary>Undoes a click, else goes to the previous shown slide with its clicks done.</summary>
        public void Previous()
        {
            if (State == PpSlideShowState.ppSlideShowDone)
            {
                State = PpSlideShowState.ppSlideShowRunning;
                return;
            }
            if (_click > 0)
            {
                _click--;
                return;
            }
            for (int i = Slides.IndexOf(_slide) - 1; i >= 0; i--)
            {
                if (Slides[i].SlideShowTransition.Hidden != MsoTriState.msoTrue)
                {
                    Show(Slides[i], Slides[i].TimeLine.MainSequence.ClickCount());
                    return;
                }
            }
        }

        /// <summary>Shows the slide at the 1-based index from its first click (SlideShowNextSlide).</summary>
        public void GotoSlide(int Index)
        {
            if (Index < 1 || Index > Slides.Count) throw new ArgumentOutOfRangeException(nameof(Index));
            Show(Slides[Index - 1], 0);
        }

        public void Last()
        {
            GotoSlide(Slides.Count);
        }

        /// <summary>Ends the show: SlideShowEnd.</summary>
        public void Exit()
        {
            if (_wnd.Presentation.SlideShowWindow != _wnd) return;
            State = PpSlideShowState.ppSlideShowDone;
            _wnd.Presentation.SlideShowWindow = null;
            _wnd.Presentation.Application.OnSlideShowEnd(_wnd);
        }
    }
}
