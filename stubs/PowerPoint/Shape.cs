// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint): not the real library.
// Shapes in memory: text boxes, auto shapes, pictures, media, tables, freeforms, placeholders and
// groups, with their tags and formats. Export writes a blank picture of the asked size.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class Shape
    {
        internal Shapes Owner;
        internal Shape Group;
        internal readonly List<Shape> Items = new List<Shape>();
        internal string PicturePath;
        internal List<PointF> Points;
        private float _left, _top, _width, _height;
        private TextFrame _textFrame, _noTextFrame;
        private Tags _tags;
        private Table _table;
        private readonly Hyperlink _clickLink = new Hyperlink();
        private readonly Hyperlink _overLink = new Hyperlink();
        private bool _raisingSize;

        internal Shape(Shapes owner, MsoShapeType type, float left, float top, float width, float height)
        {
            Owner = owner;
            Type = type;
            _left = left;
            _top = top;
            _width = width;
            _height = height;
            Id = owner != null ? owner.NewId() : 0;
            if (type == MsoShapeType.msoAutoShape || type == MsoShapeType.msoTextBox || type == MsoShapeType.msoPlaceholder
                || type == MsoShapeType.msoFreeform)
            {
                _textFrame = new TextFrame(this);
            }
            if (type == MsoShapeType.msoTextBox || type == MsoShapeType.msoPlaceholder)
            {
                Fill.Visible = MsoTriState.msoFalse;
                Line.Visible = MsoTriState.msoFalse;
            }
        }

        public int Id { get; internal set; }
        public string Name { get; set; }
        public MsoShapeType Type { get; internal set; }
        public MsoAutoShapeType AutoShapeType { get; set; } = MsoAutoShapeType.msoShapeNotPrimitive;
        public string AlternativeText { get; set; } = "";
        public string Title { get; set; } = "";
        public float Rotation { get; set; }
        public MsoTriState Visible { get; set; } = MsoTriState.msoTrue;
        public MsoTriState LockAspectRatio { get; set; } = MsoTriState.msoFalse;
        public MsoTriState Child => Group != null ? MsoTriState.msoTrue : MsoTriState.msoFalse;

        internal Application Application => Owner?.Application;

        /// <summary>The slide, layout or master the shape is on.</summary>
        public object Parent => Owner?.Parent;

        public Shape ParentGroup => Group;

        public float Left
        {
            get => Type == MsoShapeType.msoGroup ? GroupBounds().Left : _left;
            set
            {
                float d = value - Left;
                if (Type == MsoShapeType.msoGroup) foreach (Shape s in Items) s.Left += d;
                else _left = value;
                _table?.Layout();
            }
        }

        public float Top
        {
            get => Type == MsoShapeType.msoGroup ? GroupBounds().Top : _top;
            set
            {
                float d = value - Top;
                if (Type == MsoShapeType.msoGroup) foreach (Shape s in Items) s.Top += d;
                else _top = value;
                _table?.Layout();
            }
        }

        public float Width
        {
            get => Type == MsoShapeType.msoGroup ? GroupBounds().Width : _width;
            set
            {
                float old = Width;
                if (old == value) return;
                if (Type == MsoShapeType.msoGroup && old > 0)
                {
                    float l = Left, k = value / old;
                    foreach (Shape s in Items) { s.Left = l + (s.Left - l) * k; s.Width = s.Width * k; }
                }
                else if (_table != null && old > 0)
                {
                    for (int i = 0; i < _table.ColumnWidths.Count; i++) _table.ColumnWidths[i] *= value / old;
                    _table.Layout();
                }
                else _width = value;
                if (LockAspectRatio == MsoTriState.msoTrue && old > 0 && Type != MsoShapeType.msoGroup) _height = _height * value / old;
                _textFrame?.OnTextChanged();
                RaiseSizeChange();
            }
        }

        public float Height
        {
            get => Type == MsoShapeType.msoGroup ? GroupBounds().Height : _height;
            set
            {
                float old = Height;
                if (old == value) return;
                if (Type == MsoShapeType.msoGroup && old > 0)
                {
                    float t = Top, k = value / old;
                    foreach (Shape s in Items) { s.Top = t + (s.Top - t) * k; s.Height = s.Height * k; }
                }
                else if (_table != null && old > 0)
                {
                    for (int i = 0; i < _table.RowHeights.Count; i++) _table.RowHeights[i] *= value / old;
                    _table.Layout();
                }
                else _height = value;
                if (LockAspectRatio == MsoTriState.msoTrue && old > 0 && Type != MsoShapeType.msoGroup) _width = _width * value / old;
                RaiseSizeChange();
            }
        }

        internal void SetHeightQuiet(float height)
        {
            if (Type != MsoShapeType.msoGroup) _height = height;
        }

        internal void SetWidthQuiet(float width)
        {
            if (Type != MsoShapeType.msoGroup) _width = width;
        }

        private void RaiseSizeChange()
        {
            if (_raisingSize) return;
            _raisingSize = true;
            try { Application?.OnAfterShapeSizeChange(this); }
            finally { _raisingSize = false; }
        }

        internal RectangleF GroupBounds()
        {
            return Items.Count == 0 ? new RectangleF(_left, _top, _width, _height) : Bounds(Items);
        }

        /// <summary>The smallest rectangle holding the points, or the shapes.</summary>
        internal static RectangleF Bounds(IEnumerable<PointF> points)
        {
            float l = float.MaxValue, t = float.MaxValue, r = float.MinValue, b = float.MinValue;
            foreach (PointF p in points)
            {
                l = Math.Min(l, p.X); t = Math.Min(t, p.Y); r = Math.Max(r, p.X); b = Math.Max(b, p.Y);
            }
            return new RectangleF(l, t, r - l, b - t);
        }

        internal static RectangleF Bounds(List<Shape> shapes)
        {
            return Bounds(shapes.SelectMany(s => new[] { new PointF(s.Left, s.Top), new PointF(s.Left + s.Width, s.Top + s.Height) }));
        }

        /// <summary>1-based place in the z-order of the slide (group items share their group's place).</summary>
        public int ZOrderPosition
        {
            get
            {
                Shape top = this;
                while (top.Group != null) top = top.Group;
                return Owner == null ? 0 : Owner.List.IndexOf(top) + 1;
            }
        }

        public MsoTriState HasTextFrame => _textFrame != null ? MsoTriState.msoTrue : MsoTriState.msoFalse;
        // A shape that holds no text (a picture, a group) answers an empty text frame: the add-in reads
        // TextFrame.HasText of every shape on a slide, its pictures and groups too.
        public TextFrame TextFrame => _textFrame ?? (_noTextFrame ?? (_noTextFrame = new TextFrame(this)));
        public TextFrame2 TextFrame2 => new TextFrame2(TextFrame);

        public MsoTriState HasTable => _table != null ? MsoTriState.msoTrue : MsoTriState.msoFalse;
        public Table Table => _table ?? throw new InvalidOperationException("This shape is not a table.");
        /// <summary>
        /// HasChart and HasSmartArt are always msoFalse here, and Chart and SmartArt always throw;
        /// in PowerPoint a chart or SmartArt shape answers msoTrue and gives its object.
        /// </summary>
        public MsoTriState HasChart => MsoTriState.msoFalse;
        public Chart Chart => throw new InvalidOperationException("This shape is not a chart.");
        public MsoTriState HasSmartArt => MsoTriState.msoFalse;
        public SmartArt SmartArt => throw new InvalidOperationException("This shape is not a SmartArt graphic.");

        public PlaceholderFormat PlaceholderFormat { get; internal set; }

        public FillFormat Fill { get; private set; } = new FillFormat();
        public LineFormat Line { get; private set; } = new LineFormat();
        public ShadowFormat Shadow { get; private set; } = new ShadowFormat();
        public GlowFormat Glow { get; private set; } = new GlowFormat();
        public ReflectionFormat Reflection { get; } = new ReflectionFormat();
        public Adjustments Adjustments { get; private set; } = new Adjustments();
        /// <summary>
        /// ShapeNodes here can only move a node; PowerPoint's ShapeNodes also counts, inserts and
        /// deletes nodes.
        /// </summary>
        public ShapeNodes Nodes => new ShapeNodes(this);

        public Tags Tags => _tags ?? (_tags = new Tags());

        public ActionSettings ActionSettings => new ActionSettings(_clickLink, _overLink);

        public GroupShapes GroupItems => Type == MsoShapeType.msoGroup ? new GroupShapes(Items) : throw new InvalidOperationException("This shape is not a group.");

        internal void MakeTable(int rows, int columns)
        {
            _table = new Table(this, rows, columns);
        }

        public void Delete()
        {
            if (Group != null)
            {
                Group.Items.Remove(this);
                Group = null;
            }
            else
            {
                Owner?.List.Remove(this);
            }
            Application?.Deselect(this);
        }

        public void Copy()
        {
            // Copy keeps a deep copy in OfficeClipboard inside this process and leaves the system
            // clipboard alone, while PowerPoint's Copy puts the shape on the system clipboard.
            OfficeClipboard.SetShapes(new List<Shape> { this });
        }

        public void Select(MsoTriState Replace = MsoTriState.msoTrue)
        {
            Application?.SelectShapes(new List<Shape> { this }, Replace != MsoTriState.msoFalse);
        }

        public void ZOrder(MsoZOrderCmd ZOrderCmd)
        {
            List<Shape> list = Group != null ? Group.Items : Owner?.List;
            if (list == null) return;
            list.Remove(this);
            // Only msoSendToBack moves the shape to the back, and every other command brings it to
            // the front; in PowerPoint, msoBringForward and msoSendBackward move the shape one
            // step.
            if (ZOrderCmd == MsoZOrderCmd.msoSendToBack) list.Insert(0, this);
            else list.Add(this);
        }

        /// <summary>Breaks the group up; its shapes take its place in the z-order.</summary>
        public ShapeRange Ungroup()
        {
            if (Type != MsoShapeType.msoGroup) throw new InvalidOperationException("This shape is not a group.");
            List<Shape> items = new List<Shape>(Items);
            List<Shape> list = Group != null ? Group.Items : Owner.List;
            int at = list.IndexOf(this);
            list.RemoveAt(at);
            foreach (Shape s in items)
            {
                s.Group = Group;
            }
            list.InsertRange(at, items);
            Items.Clear();
            Application?.Deselect(this);
            return new ShapeRange(items);
        }

        /// <summary>Writes a blank picture the size of the shape (in pixels at 96 dpi) unless a size is given.</summary>
        public void Export(string PathName, PpShapeFormat Filter, int ScaleWidth = 0, int ScaleHeight = 0, PpExportMode ExportMode = PpExportMode.ppRelativeToSlide)
        {
            // Filter and ExportMode are ignored, so the file is always PNG here, while PowerPoint
            // writes the format that Filter names.
            int w = ScaleWidth > 0 ? ScaleWidth : Math.Max(1, (int)Math.Round(Width * 96f / 72f));
            int h = ScaleHeight > 0 ? ScaleHeight : Math.Max(1, (int)Math.Round(Height * 96f / 72f));
            using (Bitmap bmp = new Bitmap(w, h, PixelFormat.Format32bppArgb))
            {
                // Through a managed stream, as Slide.Export does.
                using (System.IO.Stream file = System.IO.File.Create(PathName)) bmp.Save(file, ImageFormat.Png);
            }
        }

        /// <summary>A deep copy of the shape for the given shape collection (new id, same name, tags and text).</summary>
        internal Shape CloneTo(Shapes owner)
        {
            Shape c = new Shape(owner, Type, _left, _top, _width, _height);
            c.Name = Name;
            c.AutoShapeType = AutoShapeType;
            c.AlternativeText = AlternativeText;
            c.Title = Title;
            c.Rotation = Rotation;
            c.Visible = Visible;
            c.LockAspectRatio = LockAspectRatio;
            c.PicturePath = PicturePath;
            c.Points = Points == null ? null : new List<PointF>(Points);
            c.PlaceholderFormat = PlaceholderFormat == null ? null : new PlaceholderFormat(PlaceholderFormat.Type);
            c.Fill = Fill.Clone();
            c.Line = Line.Clone();
            c.Shadow = Shadow.Clone();
            c.Glow = Glow.Clone();
            c.Adjustments = Adjustments.Clone();
            c._clickLink.Address = _clickLink.Address;
            c._clickLink.SubAddress = _clickLink.SubAddress;
            if (_tags != null) c._tags = _tags.Clone();
            if (_textFrame != null) c._textFrame.CopyFrom(_textFrame);
            if (_table != null) c._table = _table.CloneFor(c);
            foreach (Shape s in Items)
            {
                Shape sc = s.CloneTo(owner);
                sc.Group = c;
                c.Items.Add(sc);
            }
            return c;
        }
    }

    public class PlaceholderFormat
    {
        internal PlaceholderFormat(PpPlaceholderType type)
        {
            Type = type;
        }

        public PpPlaceholderType Type { get; }
    }

    /// <summary>The shapes of a slide, layout, master or notes page.</summary>
    public class Shapes : ModelCollection<Shape>
    {
        internal readonly object Owner;
        private int _nextId = 2;

        internal Shapes(object owner) : base(new List<Shape>(), (s, n) => s.Name == n)
        {
            Owner = owner;
        }

        internal int NewId() => _nextId++;

        internal object Parent => Owner;

        internal Application Application
        {
            get
            {
                switch (Owner)
                {
                    case Slide s: return s.Application;
                    case CustomLayout l: return l.Application;
                    case Master m: return m.Application;
                }
                return null;
            }
        }

        private Shape Add(Shape s, string kind)
        {
            s.Name = kind + " " + s.Id;
            List.Add(s);
            return s;
        }

        public Shape AddTextbox(MsoTextOrientation Orientation, float Left, float Top, float Width, float Height)
        {
            Shape s = new Shape(this, MsoShapeType.msoTextBox, Left, Top, Width, Height);
            s.TextFrame.Orientation = Orientation;
            s.TextFrame.AutoSize = PpAutoSize.ppAutoSizeShapeToFitText;
            s.TextFrame.WordWrap = MsoTriState.msoTrue;
            return Add(s, "TextBox");
        }

        public Shape AddShape(MsoAutoShapeType Type, float Left, float Top, float Width, float Height)
        {
            Shape s = new Shape(this, MsoShapeType.msoAutoShape, Left, Top, Width, Height);
            s.AutoShapeType = Type;
            s.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
            s.TextFrame.TextRange.ParagraphFormat.Alignment = PpParagraphAlignment.ppAlignCenter;
            return Add(s, Type == MsoAutoShapeType.msoShapeOval ? "Oval" : "Rectangle");
        }

        /// <summary>A picture from a file; without a size, the image's own size (pixels at 96 dpi) is used.</summary>
        public Shape AddPicture(string FileName, MsoTriState LinkToFile, MsoTriState SaveWithDocument, float Left, float Top, float Width = -1, float Height = -1)
        {
            if (!System.IO.File.Exists(FileName)) throw new System.IO.FileNotFoundException("Picture not found.", FileName);
            if (Width < 0 || Height < 0)
            {
                using (Image img = Image.FromFile(FileName))
                {
                    float w = img.Width * 72f / 96f, h = img.Height * 72f / 96f;
                    if (Width < 0 && Height < 0) { Width = w; Height = h; }
                    else if (Width < 0) Width = h > 0 ? Height * w / h : w;
                    else Height = w > 0 ? Width * h / w : h;
                }
            }
            Shape s = new Shape(this, MsoShapeType.msoPicture, Left, Top, Width, Height);
            s.PicturePath = FileName;
            s.LockAspectRatio = MsoTriState.msoTrue;
            s.Fill.Visible = MsoTriState.msoFalse;
            s.Line.Visible = MsoTriState.msoFalse;
            return Add(s, "Picture");
        }

        /// <summary>A media (audio or video) object from a file.</summary>
        public Shape AddMediaObject2(string FileName, MsoTriState LinkToFile = MsoTriState.msoFalse, MsoTriState SaveWithDocument = MsoTriState.msoTrue, float Left = 0, float Top = 0)
        {
            if (!System.IO.File.Exists(FileName)) throw new System.IO.FileNotFoundException("Media not found.", FileName);
            // The media shape is always 320 by 180 points, and the call takes no Width or Height,
            // while PowerPoint's AddMediaObject2 accepts both.
            Shape s = new Shape(this, MsoShapeType.msoMedia, Left, Top, 320, 180);
            s.PicturePath = FileName;
            s.Fill.Visible = MsoTriState.msoFalse;
            s.Line.Visible = MsoTriState.msoFalse;
            List.Add(s);
            s.Name = System.IO.Path.GetFileNameWithoutExtension(FileName);
            return s;
        }

        public Shape AddTable(int NumRows, int NumColumns, float Left = 0, float Top = 0, float Width = -1, float Height = -1)
        {
            if (Width < 0) Width = 100 * NumColumns;
            if (Height < 0) Height = 30 * NumRows;
            Shape s = new Shape(this, MsoShapeType.msoTable, Left, Top, Width, Height);
            s.MakeTable(NumRows, NumColumns);
            return Add(s, "Table");
        }

        public FreeformBuilder BuildFreeform(MsoEditingType EditingType, float X1, float Y1)
        {
            return new FreeformBuilder(this, X1, Y1);
        }

        internal Shape AddFreeform(List<PointF> points)
        {
            RectangleF r = Shape.Bounds(points);
            Shape s = new Shape(this, MsoShapeType.msoFreeform, r.Left, r.Top, r.Width, r.Height);
            s.Points = points;
            return Add(s, "Freeform");
        }

        internal Shape AddPlaceholder(PpPlaceholderType type, float Left, float Top, float Width, float Height)
        {
            Shape s = new Shape(this, MsoShapeType.msoPlaceholder, Left, Top, Width, Height);
            s.PlaceholderFormat = new PlaceholderFormat(type);
            if (type == PpPlaceholderType.ppPlaceholderTitle)
            {
                s.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
                s.TextFrame.TextRange.Font.Size = 44;
            }
            return Add(s, type == PpPlaceholderType.ppPlaceholderTitle ? "Title" : "Content Placeholder");
        }

        internal Shape Insert(Shape s)
        {
            List.Add(s);
            return s;
        }

        /// <summary>Pastes what was copied: shapes copied in the model, else a picture or text from the system clipboard.</summary>
        public ShapeRange Paste()
        {
            List<Shape> pasted = new List<Shape>();
            // Shapes copied in this process come first, then copied text, and the system clipboard
            // only after both; PowerPoint's Paste reads the system clipboard alone.
            if (OfficeClipboard.Shapes != null)
            {
                foreach (Shape s in OfficeClipboard.Shapes)
                {
                    pasted.Add(Insert(s.CloneTo(this)));
                }
            }
            else if (OfficeClipboard.Text != null)
            {
                Shape s = AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, 0, 0, 400, 40);
                s.TextFrame.TextRange.Paste();
                pasted.Add(s);
            }
            else
            {
                Shape s = PasteFromSystemClipboard();
                if (s == null) throw new InvalidOperationException("The clipboard is empty or its content can't be pasted here.");
                pasted.Add(s);
            }
            return new ShapeRange(pasted);
        }

        private Shape PasteFromSystemClipboard()
        {
            try
            {
                if (System.Windows.Forms.Clipboard.ContainsImage())
                {
                    using (Image img = System.Windows.Forms.Clipboard.GetImage())
                    {
                        string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
                        img.Save(path, ImageFormat.Png);
                        return AddPicture(path, MsoTriState.msoFalse, MsoTriState.msoTrue, 0, 0);
                    }
                }
                if (System.Windows.Forms.Clipboard.ContainsText())
                {
                    Shape s = AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, 0, 0, 400, 40);
                    s.TextFrame.TextRange.Text = System.Windows.Forms.Clipboard.GetText();
                    return s;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>Pastes the copied shapes as one picture each (a blank image file of their size).</summary>
        public ShapeRange PasteSpecial(PpPasteDataType DataType = PpPasteDataType.ppPasteDefault, MsoTriState DisplayAsIcon = MsoTriState.msoFalse)
        {
            if (DataType != PpPasteDataType.ppPastePNG || OfficeClipboard.Shapes == null) return Paste();
            List<Shape> pasted = new List<Shape>();
            foreach (Shape src in OfficeClipboard.Shapes)
            {
                string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
                src.Export(path, PpShapeFormat.ppShapeFormatPNG);
                pasted.Add(AddPicture(path, MsoTriState.msoFalse, MsoTriState.msoTrue, src.Left, src.Top, src.Width, src.Height));
            }
            return new ShapeRange(pasted);
        }

        /// <summary>Shapes by index, name, or an array of them; Type.Missing (or nothing) gives all.</summary>
        public ShapeRange Range(object Index = null)
        {
            List<Shape> list = new List<Shape>();
            if (Index == null || Index == System.Type.Missing)
            {
                list.AddRange(List);
            }
            else if (Index is Array arr)
            {
                foreach (object o in arr) Pick(o, list);
            }
            else
            {
                Pick(Index, list);
            }
            return new ShapeRange(list);
        }

        private void Pick(object o, List<Shape> list)
        {
            if (o is string name)
            {
                foreach (Shape s in List) if (s.Name == name && !list.Contains(s)) list.Add(s);
            }
            else
            {
                Shape s = this[o];
                if (!list.Contains(s)) list.Add(s);
            }
        }

        public MsoTriState HasTitle => TitleShape() != null ? MsoTriState.msoTrue : MsoTriState.msoFalse;

        public Shape Title => TitleShape() ?? throw new InvalidOperationException("There is no title placeholder.");

        private Shape TitleShape()
        {
            return List.Find(s => s.PlaceholderFormat != null && s.PlaceholderFormat.Type == PpPlaceholderType.ppPlaceholderTitle);
        }

        public Placeholders Placeholders => new Placeholders(List.FindAll(s => s.PlaceholderFormat != null));
    }

    public class Placeholders : ModelCollection<Shape>
    {
        internal Placeholders(List<Shape> list) : base(list) { }
    }

    public class GroupShapes : ModelCollection<Shape>
    {
        internal GroupShapes(List<Shape> list) : base(list, (s, n) => s.Name == n) { }
    }

    /// <summary>Several shapes of one slide, worked on together.</summary>
    public class ShapeRange : ModelCollection<Shape>
    {
        internal ShapeRange(List<Shape> list) : base(list, (s, n) => s.Name == n) { }

        private Shape First => List.Count > 0 ? List[0] : throw new InvalidOperationException("The range is empty.");

        private RectangleF Bounds()
        {
            return List.Count == 0 ? RectangleF.Empty : Shape.Bounds(List);
        }

        public float Left
        {
            get => Bounds().Left;
            set { float d = value - Left; foreach (Shape s in List) s.Left += d; }
        }

        public float Top
        {
            get => Bounds().Top;
            set { float d = value - Top; foreach (Shape s in List) s.Top += d; }
        }

        /// <summary>
        /// Width and Height of a range are read-only here, while PowerPoint's ShapeRange lets both
        /// be set to resize its shapes.
        /// </summary>
        public float Width => Bounds().Width;

        public float Height => Bounds().Height;

        public string Name => First.Name;

        public FillFormat Fill => First.Fill;

        /// <summary>The first shape's tags; Add and Delete apply to every shape of the range.</summary>
        public Tags Tags => new Tags(List);

        public MsoTriState Visible
        {
            get
            {
                if (List.Count == 0) return MsoTriState.msoFalse;
                MsoTriState v = List[0].Visible;
                foreach (Shape s in List) if (s.Visible != v) return MsoTriState.msoTriStateMixed;
                return v;
            }
            set { foreach (Shape s in List) s.Visible = value; }
        }

        /// <summary>Makes one group shape of the range, at the z-order place of its topmost shape.</summary>
        public Shape Group()
        {
            if (List.Count < 2) throw new InvalidOperationException("A group needs at least two shapes.");
            Shapes owner = List[0].Owner;
            int at = 0;
            foreach (Shape s in List) at = Math.Max(at, owner.List.IndexOf(s));
            Shape g = new Shape(owner, MsoShapeType.msoGroup, 0, 0, 0, 0);
            g.Name = "Group " + g.Id;
            List<Shape> ordered = new List<Shape>(List);
            ordered.Sort((a, b) => owner.List.IndexOf(a).CompareTo(owner.List.IndexOf(b)));
            owner.List.Insert(at + 1, g);
            foreach (Shape s in ordered)
            {
                owner.List.Remove(s);
                s.Group = g;
                g.Items.Add(s);
            }
            return g;
        }
    }

    /// <summary>Name/value tags; names are kept in capitals and found without regard to case.</summary>
    public class Tags
    {
        private readonly List<KeyValuePair<string, string>> _items = new List<KeyValuePair<string, string>>();
        private readonly List<Shape> _shapes;

        internal Tags() { }

        internal Tags(List<Shape> shapes)
        {
            _shapes = shapes;
        }

        private List<KeyValuePair<string, string>> Items => _shapes != null ? (_shapes.Count > 0 ? _shapes[0].Tags._items : _items) : _items;

        public int Count => Items.Count;

        public string this[string Name]
        {
            get
            {
                string key = (Name ?? "").ToUpperInvariant();
                foreach (KeyValuePair<string, string> kv in Items) if (kv.Key == key) return kv.Value;
                return "";
            }
        }

        public void Add(string Name, string Value)
        {
            if (_shapes != null)
            {
                foreach (Shape s in _shapes) s.Tags.Add(Name, Value);
                return;
            }
            string key = (Name ?? "").ToUpperInvariant();
            int i = _items.FindIndex(kv => kv.Key == key);
            if (i >= 0) _items[i] = new KeyValuePair<string, string>(key, Value ?? "");
            else _items.Add(new KeyValuePair<string, string>(key, Value ?? ""));
        }

        public void Delete(string Name)
        {
            if (_shapes != null)
            {
                foreach (Shape s in _shapes) s.Tags.Delete(Name);
                return;
            }
            string key = (Name ?? "").ToUpperInvariant();
            _items.RemoveAll(kv => kv.Key == key);
        }

        internal Tags Clone()
        {
            Tags t = new Tags();
            t._items.AddRange(_items);
            return t;
        }
    }

    public class Adjustments
    {
        /// <summary>
        /// Every shape here starts with one adjustment of 0.16667, whatever its type; in PowerPoint
        /// the number and values of adjustments depend on the auto shape type, and a plain
        /// rectangle has none.
        /// </summary>
        private readonly List<float> _values = new List<float> { 0.16667f };

        public int Count => _values.Count;

        public float this[int Index]
        {
            get => _values[Index - 1];
            set => _values[Index - 1] = value;
        }

        internal Adjustments Clone()
        {
            Adjustments a = new Adjustments();
            a._values.Clear();
            a._values.AddRange(_values);
            return a;
        }
    }

    public class FreeformBuilder
    {
        private readonly Shapes _shapes;
        private readonly List<PointF> _points = new List<PointF>();

        internal FreeformBuilder(Shapes shapes, float x, float y)
        {
            _shapes = shapes;
            _points.Add(new PointF(x, y));
        }

        /// <summary>
        /// SegmentType and EditingType are ignored, and each node is a straight corner point; in
        /// PowerPoint a curve segment also takes the control points X2, Y2, X3 and Y3.
        /// </summary>
        public void AddNodes(MsoSegmentType SegmentType, MsoEditingType EditingType, float X1, float Y1)
        {
            _points.Add(new PointF(X1, Y1));
        }

        public Shape ConvertToShape()
        {
            return _shapes.AddFreeform(new List<PointF>(_points));
        }
    }

    /// <summary>The nodes of a freeform; moving one reshapes the freeform's bounds.</summary>
    public class ShapeNodes
    {
        private readonly Shape _shape;

        internal ShapeNodes(Shape shape)
        {
            _shape = shape;
        }

        public void SetPosition(int Index, float X1, float Y1)
        {
            if (_shape.Points == null) throw new InvalidOperationException("This shape has no nodes.");
            _shape.Points[Index - 1] = new PointF(X1, Y1);
            RectangleF r = Shape.Bounds(_shape.Points);
            _shape.Left = r.Left;
            _shape.Top = r.Top;
            _shape.Width = r.Width;
            _shape.Height = r.Height;
        }
    }

    /// <summary>What Copy/Cut put aside for Paste: shapes (deep copies), or text with its formats.</summary>
    internal static class OfficeClipboard
    {
        internal static List<Shape> Shapes;
        internal static string Text;
        internal static List<CharFormat> TextFormats;

        internal static void SetShapes(List<Shape> shapes)
        {
            Clear();
            Shapes = new List<Shape>();
            foreach (Shape s in shapes) Shapes.Add(s.CloneTo(null));
        }

        internal static void SetText(TextRange range)
        {
            Clear();
            Text = range.Text;
            TextFormats = new List<CharFormat>();
            for (int i = range.S; i < range.S + range.L; i++) TextFormats.Add(range.Store.Chars[i].Clone());
        }

        private static void Clear()
        {
            Shapes = null;
            Text = null;
            TextFormats = null;
        }
    }
}
