// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint): not the real library.
// Slides, slide ranges, notes pages, transitions and the animation timeline. Export writes a blank
// picture of the asked size.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class Slides : ModelCollection<Slide>
    {
        internal readonly Presentation Presentation;

        internal Slides(Presentation pres) : base(new List<Slide>(), (s, n) => s.Name == n)
        {
            Presentation = pres;
        }

        /// <summary>Inserts a new slide using the layout at the 1-based index; the slides after it move up one.</summary>
        public Slide AddSlide(int Index, CustomLayout pCustomLayout)
        {
            Slide s = new Slide(Presentation, pCustomLayout);
            foreach (Shape p in pCustomLayout.Shapes.List)
            {
                if (p.PlaceholderFormat == null) continue;
                Shape c = p.CloneTo(s.Shapes);
                c.TextFrame.DeleteText();
                s.Shapes.Insert(c);
            }
            Insert(Index, s);
            return s;
        }

        internal void Insert(int index, Slide s)
        {
            // Indexes outside 1 to Count+1 are clamped to the nearest end here, unlike PowerPoint,
            // which raises an error for such an index.
            List.Insert(Math.Max(0, Math.Min(index - 1, List.Count)), s);
            Presentation.Saved = MsoTriState.msoFalse;
        }
    }

    public class Slide
    {
        internal readonly Presentation Presentation;
        private SlideRange _notes;

        internal Slide(Presentation pres, CustomLayout layout)
        {
            Presentation = pres;
            CustomLayout = layout;
            SlideID = pres != null ? pres.NewSlideId() : 0;
            Name = "Slide" + SlideID;
            Shapes = new Shapes(this);
            Background = new ShapeRange(new List<Shape> { new Shape(null, MsoShapeType.msoAutoShape, 0, 0, 0, 0) { Name = "Background" } });
        }

        public int SlideID { get; }
        internal string Name { get; set; }
        public Shapes Shapes { get; }
        public Tags Tags { get; private set; } = new Tags();
        public ShapeRange Background { get; }
        public MsoTriState FollowMasterBackground { get; set; } = MsoTriState.msoTrue;
        public MsoTriState DisplayMasterShapes { get; set; } = MsoTriState.msoTrue;
        public SlideShowTransition SlideShowTransition { get; private set; } = new SlideShowTransition();
        public TimeLine TimeLine { get; } = new TimeLine();
        private PpSlideLayout _layoutType;

        /// <summary>Setting ppLayoutBlank removes the slide's empty placeholders.</summary>
        public PpSlideLayout Layout
        {
            get => _layoutType;
            set
            {
                _layoutType = value;
                ApplyLayout(value);
            }
        }

        internal Application Application => Presentation?.Application;

        /// <summary>The presentation (for a notes page: the slide it belongs to).</summary>
        public object Parent => (object)NotesOf ?? Presentation;

        internal Slide NotesOf;

        /// <summary>1-based position in the presentation.</summary>
        public int SlideIndex => NotesOf != null ? NotesOf.SlideIndex : Presentation.Slides.List.IndexOf(this) + 1;

        public CustomLayout CustomLayout { get; }

        public Master Master => CustomLayout.Master;

        public MsoTriState HasNotesPage => NotesOf == null ? MsoTriState.msoTrue : MsoTriState.msoFalse;

        /// <summary>The notes page: one slide with a body placeholder for the notes text.</summary>
        public SlideRange NotesPage
        {
            get
            {
                if (_notes == null)
                {
                    Slide n = new Slide(null, CustomLayout) { NotesOf = this, Name = "Notes" };
                    n.Shapes.AddPlaceholder(PpPlaceholderType.ppPlaceholderBody, 54, 400, 432, 324);
                    _notes = new SlideRange(new List<Slide> { n });
                }
                return _notes;
            }
        }

        public void Select()
        {
            Application?.SelectSlides(new List<Slide> { this });
        }

        public void Delete()
        {
            Presentation.Slides.List.Remove(this);
            Presentation.Saved = MsoTriState.msoFalse;
            foreach (DocumentWindow w in Presentation.Application.WindowList)
            {
                if (w.Presentation == Presentation) w.OnSlideDeleted(this);
            }
        }

        /// <summary>Writes a blank white picture; without a size, the slide's size in pixels at 96 dpi.</summary>
        public void Export(string FileName, string FilterName, int ScaleWidth = 0, int ScaleHeight = 0)
        {
            float sw = Presentation.PageSetup.SlideWidth, sh = Presentation.PageSetup.SlideHeight;
            int w = ScaleWidth > 0 ? ScaleWidth : (int)Math.Round(sw * 96f / 72f);
            int h = ScaleHeight > 0 ? ScaleHeight : (ScaleWidth > 0 ? (int)Math.Round(ScaleWidth * sh / sw) : (int)Math.Round(sh * 96f / 72f));
            using (Bitmap bmp = new Bitmap(Math.Max(1, w), Math.Max(1, h)))
            {
                using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.White);
                // Through a managed stream, so the file is where the add-in's own file calls look
                // (MONO_IOMAP maps their Windows paths; libgdiplus writes the path as given).
                using (System.IO.Stream file = System.IO.File.Create(FileName)) bmp.Save(file, Format(FilterName));
            }
        }

        private static ImageFormat Format(string filter)
        {
            switch ((filter ?? "").ToUpperInvariant())
            {
                case "JPG":
                case "JPEG": return ImageFormat.Jpeg;
                case "BMP": return ImageFormat.Bmp;
                case "GIF": return ImageFormat.Gif;
                default: return ImageFormat.Png;
            }
        }

        /// <summary>Empty placeholders go when the slide becomes blank.</summary>
        internal void ApplyLayout(PpSlideLayout layout)
        {
            if (layout != PpSlideLayout.ppLayoutBlank) return;
            foreach (Shape s in new List<Shape>(Shapes.List))
            {
                if (s.PlaceholderFormat != null && s.HasTextFrame == MsoTriState.msoTrue && s.TextFrame.HasText == MsoTriState.msoFalse) s.Delete();
            }
        }

        internal Slide CopyFor(Presentation pres, CustomLayout layout)
        {
            Slide s = new Slide(pres, layout);
            s.Tags = Tags.Clone();
            s.FollowMasterBackground = FollowMasterBackground;
            s.DisplayMasterShapes = DisplayMasterShapes;
            s.SlideShowTransition = SlideShowTransition.Clone();
            s._layoutType = _layoutType;
            foreach (Shape sh in Shapes.List) s.Shapes.Insert(sh.CloneTo(s.Shapes));
            if (_notes != null)
            {
                Slide n = s.NotesPage[1];
                n.Shapes.List.Clear();
                foreach (Shape sh in _notes[1].Shapes.List) n.Shapes.Insert(sh.CloneTo(n.Shapes));
            }
            return s;
        }
    }

    public class SlideRange : ModelCollection<Slide>
    {
        internal SlideRange(List<Slide> list) : base(list, (s, n) => s.Name == n) { }

        private Slide First => List.Count > 0 ? List[0] : throw new InvalidOperationException("The range is empty.");

        public int SlideIndex => First.SlideIndex;
    }

    public class SlideShowTransition
    {
        public MsoTriState Hidden { get; set; } = MsoTriState.msoFalse;
        public PpEntryEffect EntryEffect { get; set; } = PpEntryEffect.ppEffectNone;
        public float Duration { get; set; }

        internal SlideShowTransition Clone() => (SlideShowTransition)MemberwiseClone();
    }

    public class TimeLine
    {
        internal TimeLine() { }

        public Sequence MainSequence { get; } = new Sequence();
        public Sequences InteractiveSequences { get; } = new Sequences();
    }

    public class Sequences : ModelCollection<Sequence>
    {
        internal Sequences() : base(new List<Sequence>()) { }
    }

    /// <summary>Animation effects of a slide, in the order they play.</summary>
    public class Sequence : ModelCollection<Effect>
    {
        internal Sequence() : base(new List<Effect>()) { }

        public Effect AddEffect(Shape Shape, MsoAnimEffect effectId, int Level = 0, MsoAnimTriggerType trigger = MsoAnimTriggerType.msoAnimTriggerOnPageClick, int Index = -1)
        {
            Effect e = new Effect(this, Shape, effectId);
            e.Timing.TriggerType = trigger;
            if (Index < 1 || Index > List.Count) List.Add(e);
            else List.Insert(Index - 1, e);
            return e;
        }

        /// <summary>Number of clicks the sequence takes (effects started on a click).</summary>
        internal int ClickCount()
        {
            int n = 0;
            foreach (Effect e in List) if (e.Timing.TriggerType == MsoAnimTriggerType.msoAnimTriggerOnPageClick) n++;
            return n;
        }

        /// <summary>The first effect of the given click (1-based).</summary>
        internal Effect EffectOfClick(int click)
        {
            int n = 0;
            foreach (Effect e in List)
            {
                if (e.Timing.TriggerType == MsoAnimTriggerType.msoAnimTriggerOnPageClick) n++;
                if (n == click) return e;
            }
            return null;
        }
    }

    public class Effect
    {
        private readonly Sequence _sequence;

        internal Effect(Sequence sequence, Shape shape, MsoAnimEffect type)
        {
            _sequence = sequence;
            Shape = shape;
            EffectType = type;
        }

        public Shape Shape { get; }
        public MsoAnimEffect EffectType { get; set; }
        public int Index => _sequence.List.IndexOf(this) + 1;
        public string DisplayName => (Shape?.Name ?? "") + ": " + EffectType.ToString().Replace("msoAnimEffect", "");
        /// <summary>
        /// Paragraph is always 0 and cannot be set in this stub, unlike PowerPoint, where an
        /// effect's Paragraph is read/write.
        /// </summary>
        public int Paragraph { get; }
        /// <summary>
        /// Exit is always msoFalse and cannot be set in this stub, unlike PowerPoint, where Exit is
        /// read/write and turns the effect into an exit effect.
        /// </summary>
        public MsoTriState Exit { get; } = MsoTriState.msoFalse;
        public Timing Timing { get; } = new Timing();
        public EffectParameters EffectParameters { get; } = new EffectParameters();
    }

    public class Timing
    {
        internal Timing() { }

        public MsoAnimTriggerType TriggerType { get; set; } = MsoAnimTriggerType.msoAnimTriggerOnPageClick;
        /// <summary>
        /// Duration is fixed at 0.5 and read-only in this stub, and RepeatCount, AutoReverse and
        /// Speed below are fixed the same way; in PowerPoint all four can be set.
        /// </summary>
        public float Duration { get; } = 0.5f;
        public int RepeatCount { get; } = 1;
        public MsoTriState AutoReverse { get; } = MsoTriState.msoFalse;
        public int Speed { get; }
    }

    public class EffectParameters
    {
        internal EffectParameters() { }

        /// <summary>
        /// Direction is always 0 and read-only in this stub, unlike PowerPoint, where an effect's
        /// direction can be set.
        /// </summary>
        public int Direction { get; }
    }
}
