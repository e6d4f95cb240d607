// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint): not the real library.
// The chart object model, as far as the add-in's shape-describing code reads it. The model never
// creates charts (Shape.HasChart is always msoFalse, Shape.Chart throws), so these only hold values.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class Chart
    {
        internal Chart() { }

        public string AlternativeText { get; internal set; }
        public ChartGroup Area3DGroup { get; internal set; }
        public bool AutoScaling { get; internal set; }
        public Walls BackWall { get; internal set; }
        public ChartGroup Bar3DGroup { get; internal set; }
        public int BarShape { get; internal set; }
        public int CategoryLabelLevel { get; internal set; }
        public ChartArea ChartArea { get; internal set; }
        public object ChartColor { get; internal set; }
        public object ChartData { get; internal set; }
        public object ChartStyle { get; internal set; }
        public ChartTitle ChartTitle { get; internal set; }
        public int ChartType { get; internal set; }
        public ChartGroup Column3DGroup { get; internal set; }
        public Corners Corners { get; internal set; }
        public object DataTable { get; internal set; }
        public int DepthPercent { get; internal set; }
        public int DisplayBlanksAs { get; internal set; }
        public int Elevation { get; internal set; }
        public Floor Floor { get; internal set; }
        public ChartFormat Format { get; internal set; }
        public int GapDepth { get; internal set; }
        public bool HasDataTable { get; internal set; }
        public bool HasHiddenContent { get; internal set; }
        public bool HasLegend { get; internal set; }
        public bool HasPivotFields { get; internal set; }
        public bool HasTitle { get; internal set; }
        public int HeightPercent { get; internal set; }
        public Legend Legend { get; internal set; }
        public ChartGroup Line3DGroup { get; internal set; }
        public string Name { get; internal set; }
        public int Perspective { get; internal set; }
        public ChartGroup Pie3DGroup { get; internal set; }
        public PlotArea PlotArea { get; internal set; }
        public int PlotBy { get; internal set; }
        public bool PlotVisibleOnly { get; internal set; }
        public object RightAngleAxes { get; internal set; }
        public object Rotation { get; internal set; }
        public int SeriesNameLevel { get; internal set; }
        public Shapes Shapes { get; internal set; }
        public bool ShowAllFieldButtons { get; internal set; }
        public bool ShowAxisFieldButtons { get; internal set; }
        public bool ShowDataLabelsOverMaximum { get; internal set; }
        public bool ShowLegendFieldButtons { get; internal set; }
        public bool ShowReportFilterFieldButtons { get; internal set; }
        public bool ShowValueFieldButtons { get; internal set; }
        public Walls SideWall { get; internal set; }
        public int Subtype { get; internal set; }
        public ChartGroup SurfaceGroup { get; internal set; }
        public string Title { get; internal set; }
        public int Type { get; internal set; }
        public Walls Walls { get; internal set; }
    }

    public class Corners
    {
        internal Corners() { }

        public string Name { get; internal set; }
    }

    public class ChartArea
    {
        internal ChartArea() { }

        public object AutoScaleFont { get; internal set; }
        public ChartBorder Border { get; internal set; }
        public ChartFillFormat Fill { get; internal set; }
        public ChartFont Font { get; internal set; }
        public ChartFormat Format { get; internal set; }
        public double Height { get; internal set; }
        public Interior Interior { get; internal set; }
        public double Left { get; internal set; }
        public string Name { get; internal set; }
        public bool Shadow { get; internal set; }
        public double Top { get; internal set; }
        public double Width { get; internal set; }
    }

    public class ChartTitle
    {
        internal ChartTitle() { }

        public object AutoScaleFont { get; internal set; }
        public ChartBorder Border { get; internal set; }
        public string Caption { get; internal set; }
        public object Characters { get; internal set; }
        public ChartFillFormat Fill { get; internal set; }
        public ChartFont Font { get; internal set; }
        public ChartFormat Format { get; internal set; }
        public string Formula { get; internal set; }
        public string FormulaLocal { get; internal set; }
        public string FormulaR1C1 { get; internal set; }
        public string FormulaR1C1Local { get; internal set; }
        public double Height { get; internal set; }
        public object HorizontalAlignment { get; internal set; }
        public bool IncludeInLayout { get; internal set; }
        public Interior Interior { get; internal set; }
        public double Left { get; internal set; }
        public string Name { get; internal set; }
        public object Orientation { get; internal set; }
        public int Position { get; internal set; }
        public int ReadingOrder { get; internal set; }
        public bool Shadow { get; internal set; }
        public string Text { get; internal set; }
        public double Top { get; internal set; }
        public object VerticalAlignment { get; internal set; }
        public double Width { get; internal set; }
    }

    public class ChartGroup
    {
        internal ChartGroup() { }

        public int AxisGroup { get; internal set; }
        public int BubbleScale { get; internal set; }
        public int DoughnutHoleSize { get; internal set; }
        public DownBars DownBars { get; internal set; }
        public DropLines DropLines { get; internal set; }
        public int FirstSliceAngle { get; internal set; }
        public int GapWidth { get; internal set; }
        public bool Has3DShading { get; internal set; }
        public bool HasDropLines { get; internal set; }
        public bool HasHiLoLines { get; internal set; }
        public bool HasRadarAxisLabels { get; internal set; }
        public bool HasSeriesLines { get; internal set; }
        public bool HasUpDownBars { get; internal set; }
        public HiLoLines HiLoLines { get; internal set; }
        public int Index { get; internal set; }
        public int Overlap { get; internal set; }
        public TickLabels RadarAxisLabels { get; internal set; }
        public int SecondPlotSize { get; internal set; }
        public SeriesLines SeriesLines { get; internal set; }
        public bool ShowNegativeBubbles { get; internal set; }
        public int SizeRepresents { get; internal set; }
        public int SplitType { get; internal set; }
        public object SplitValue { get; internal set; }
        public int Subtype { get; internal set; }
        public int Type { get; internal set; }
        public UpBars UpBars { get; internal set; }
        public bool VaryByCategories { get; internal set; }
    }

    public class ChartFormat
    {
        internal ChartFormat() { }

        public MsoAutoShapeType AutoShapeType { get; internal set; }
        public Microsoft.Office.Core.FillFormat Fill { get; internal set; }
        public GlowFormat Glow { get; internal set; }
        public LineFormat Line { get; internal set; }
        public Microsoft.Office.Core.ShadowFormat Shadow { get; internal set; }
        public SoftEdgeFormat SoftEdge { get; internal set; }
        public Microsoft.Office.Core.TextFrame2 TextFrame2 { get; internal set; }
        public ThreeDFormat ThreeD { get; internal set; }
    }

    public class ChartFillFormat
    {
        internal ChartFillFormat() { }

        public ChartColorFormat BackColor { get; internal set; }
        public ChartColorFormat ForeColor { get; internal set; }
        public int GradientColorType { get; internal set; }
        public int GradientStyle { get; internal set; }
        public int GradientVariant { get; internal set; }
        public int Pattern { get; internal set; }
        public int PresetGradientType { get; internal set; }
        public int PresetTexture { get; internal set; }
        public int TextureType { get; internal set; }
        public int Type { get; internal set; }
        public MsoTriState Visible { get; internal set; }
    }

    public class ChartColorFormat
    {
        internal ChartColorFormat() { }

        public int RGB { get; internal set; }
    }

    public class ChartBorder
    {
        internal ChartBorder() { }

        public object Color { get; internal set; }
        public object LineStyle { get; internal set; }
        public object Weight { get; internal set; }
    }

    public class ChartFont
    {
        internal ChartFont() { }

        public object Background { get; internal set; }
        public object Bold { get; internal set; }
        public object Color { get; internal set; }
        public object FontStyle { get; internal set; }
        public object Italic { get; internal set; }
        public object Name { get; internal set; }
        public object OutlineFont { get; internal set; }
        public object Shadow { get; internal set; }
        public object Size { get; internal set; }
        public object Strikethrough { get; internal set; }
        public object Subscript { get; internal set; }
        public object Superscript { get; internal set; }
        public object Underline { get; internal set; }
    }

    public class Legend
    {
        internal Legend() { }

        public object AutoScaleFont { get; internal set; }
        public ChartBorder Border { get; internal set; }
        public ChartFillFormat Fill { get; internal set; }
        public ChartFont Font { get; internal set; }
        public ChartFormat Format { get; internal set; }
        public double Height { get; internal set; }
        public bool IncludeInLayout { get; internal set; }
        public Interior Interior { get; internal set; }
        public double Left { get; internal set; }
        public string Name { get; internal set; }
        public int Position { get; internal set; }
        public bool Shadow { get; internal set; }
        public double Top { get; internal set; }
        public double Width { get; internal set; }
    }

    public class PlotArea
    {
        internal PlotArea() { }

        public ChartBorder Border { get; internal set; }
        public ChartFillFormat Fill { get; internal set; }
        public ChartFormat Format { get; internal set; }
        public double Height { get; internal set; }
        public double InsideHeight { get; internal set; }
        public double InsideLeft { get; internal set; }
        public double InsideTop { get; internal set; }
        public double InsideWidth { get; internal set; }
        public Interior Interior { get; internal set; }
        public double Left { get; internal set; }
        public string Name { get; internal set; }
        public int Position { get; internal set; }
        public double Top { get; internal set; }
        public double Width { get; internal set; }
    }

    public class Walls
    {
        internal Walls() { }

        public ChartBorder Border { get; internal set; }
        public ChartFillFormat Fill { get; internal set; }
        public ChartFormat Format { get; internal set; }
        public Interior Interior { get; internal set; }
        public string Name { get; internal set; }
        public object PictureType { get; internal set; }
        public object PictureUnit { get; internal set; }
        public int Thickness { get; internal set; }
    }

    public class Floor
    {
        internal Floor() { }

        public ChartBorder Border { get; internal set; }
        public ChartFillFormat Fill { get; internal set; }
        public ChartFormat Format { get; internal set; }
        public Interior Interior { get; internal set; }
        public string Name { get; internal set; }
    }

    public class UpBars
    {
        internal UpBars() { }

        public ChartBorder Border { get; internal set; }
        public ChartFillFormat Fill { get; internal set; }
        public ChartFormat Format { get; internal set; }
        public Interior Interior { get; internal set; }
        public string Name { get; internal set; }
    }

    public class DownBars
    {
        internal DownBars() { }

        public ChartBorder Border { get; internal set; }
        public ChartFillFormat Fill { get; internal set; }
        public ChartFormat Format { get; internal set; }
        public Interior Interior { get; internal set; }
        public string Name { get; internal set; }
    }

    public class DropLines
    {
        internal DropLines() { }

        public ChartBorder Border { get; internal set; }
        public ChartFormat Format { get; internal set; }
        public string Name { get; internal set; }
    }

    public class HiLoLines
    {
        internal HiLoLines() { }

        public ChartBorder Border { get; internal set; }
        public ChartFormat Format { get; internal set; }
        public string Name { get; internal set; }
    }

    public class SeriesLines
    {
        internal SeriesLines() { }

        public ChartBorder Border { get; internal set; }
        public ChartFormat Format { get; internal set; }
        public string Name { get; internal set; }
    }

    public class Interior
    {
        internal Interior() { }

        public object Color { get; internal set; }
        public object InvertIfNegative { get; internal set; }
        public object Pattern { get; internal set; }
        public object PatternColor { get; internal set; }
    }

    public class TickLabels
    {
        internal TickLabels() { }

        public int Alignment { get; internal set; }
        public int Depth { get; internal set; }
        public ChartFont Font { get; internal set; }
        public ChartFormat Format { get; internal set; }
        public bool MultiLevel { get; internal set; }
        public string Name { get; internal set; }
        public string NumberFormat { get; internal set; }
        public bool NumberFormatLinked { get; internal set; }
        public object NumberFormatLocal { get; internal set; }
        public int Offset { get; internal set; }
        public int Orientation { get; internal set; }
        public int ReadingOrder { get; internal set; }
    }
}
