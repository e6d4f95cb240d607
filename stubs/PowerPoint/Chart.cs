// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint): not the real library.
// The chart object model, as far as the add-in's shape-describing code reads it. The model never
// creates charts (Shape.HasChart is always msoFalse, Shape.Chart throws), so these are only types.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    /// <summary>
    /// Every property in this file is a getter with no setter or initializer, so each reads as
    /// null, zero or false, unlike PowerPoint's Chart, whose properties report the chart and many
    /// of which can be set.
    /// </summary>
    public class Chart
    {
        public string AlternativeText { get; }
        public ChartGroup Area3DGroup { get; }
        public bool AutoScaling { get; }
        public Walls BackWall { get; }
        public ChartGroup Bar3DGroup { get; }
        public int BarShape { get; }
        public int CategoryLabelLevel { get; }
        public ChartArea ChartArea { get; }
        public object ChartColor { get; }
        public object ChartData { get; }
        public object ChartStyle { get; }
        public ChartTitle ChartTitle { get; }
        /// <summary>
        /// ChartType is a plain int here; in the interop it belongs to the XlChartType enumeration,
        /// just as BarShape, DisplayBlanksAs and PlotBy belong to their own Xl enumerations.
        /// </summary>
        public int ChartType { get; }
        public ChartGroup Column3DGroup { get; }
        public Corners Corners { get; }
        public object DataTable { get; }
        public int DepthPercent { get; }
        public int DisplayBlanksAs { get; }
        public int Elevation { get; }
        public Floor Floor { get; }
        public ChartFormat Format { get; }
        public int GapDepth { get; }
        public bool HasDataTable { get; }
        public bool HasHiddenContent { get; }
        public bool HasLegend { get; }
        public bool HasPivotFields { get; }
        public bool HasTitle { get; }
        public int HeightPercent { get; }
        public Legend Legend { get; }
        public ChartGroup Line3DGroup { get; }
        public string Name { get; }
        public int Perspective { get; }
        public ChartGroup Pie3DGroup { get; }
        public PlotArea PlotArea { get; }
        public int PlotBy { get; }
        public bool PlotVisibleOnly { get; }
        public object RightAngleAxes { get; }
        public object Rotation { get; }
        public int SeriesNameLevel { get; }
        public Shapes Shapes { get; }
        public bool ShowAllFieldButtons { get; }
        public bool ShowAxisFieldButtons { get; }
        public bool ShowDataLabelsOverMaximum { get; }
        public bool ShowLegendFieldButtons { get; }
        public bool ShowReportFilterFieldButtons { get; }
        public bool ShowValueFieldButtons { get; }
        public Walls SideWall { get; }
        public int Subtype { get; }
        public ChartGroup SurfaceGroup { get; }
        public string Title { get; }
        public int Type { get; }
        public Walls Walls { get; }
    }

    /// <summary>What the chart's parts have in common.</summary>
    public class ChartItem
    {
        public ChartBorder Border { get; }
        public ChartFormat Format { get; }
        public string Name { get; }
    }

    /// <summary>
    /// ChartItem, ChartFilledItem and ChartBoxItem are bases of this stub only; PowerPoint's
    /// interop declares each chart part as its own interface, with no shared base type.
    /// </summary>
    public class ChartFilledItem : ChartItem
    {
        public ChartFillFormat Fill { get; }
        public Interior Interior { get; }
    }

    public class ChartBoxItem : ChartFilledItem
    {
        public double Height { get; }
        public double Left { get; }
        public double Top { get; }
        public double Width { get; }
    }

    public class Corners
    {
        public string Name { get; }
    }

    public class ChartArea : ChartBoxItem
    {
        public object AutoScaleFont { get; }
        public ChartFont Font { get; }
        public bool Shadow { get; }
    }

    public class ChartTitle : ChartBoxItem
    {
        public object AutoScaleFont { get; }
        public string Caption { get; }
        public object Characters { get; }
        public ChartFont Font { get; }
        public string Formula { get; }
        public string FormulaLocal { get; }
        public string FormulaR1C1 { get; }
        public string FormulaR1C1Local { get; }
        public object HorizontalAlignment { get; }
        public bool IncludeInLayout { get; }
        public object Orientation { get; }
        public int Position { get; }
        public int ReadingOrder { get; }
        public bool Shadow { get; }
        public string Text { get; }
        public object VerticalAlignment { get; }
    }

    public class ChartGroup
    {
        public int AxisGroup { get; }
        public int BubbleScale { get; }
        public int DoughnutHoleSize { get; }
        public DownBars DownBars { get; }
        public DropLines DropLines { get; }
        public int FirstSliceAngle { get; }
        public int GapWidth { get; }
        public bool Has3DShading { get; }
        public bool HasDropLines { get; }
        public bool HasHiLoLines { get; }
        public bool HasRadarAxisLabels { get; }
        public bool HasSeriesLines { get; }
        public bool HasUpDownBars { get; }
        public HiLoLines HiLoLines { get; }
        public int Index { get; }
        public int Overlap { get; }
        public TickLabels RadarAxisLabels { get; }
        public int SecondPlotSize { get; }
        public SeriesLines SeriesLines { get; }
        public bool ShowNegativeBubbles { get; }
        public int SizeRepresents { get; }
        public int SplitType { get; }
        public object SplitValue { get; }
        public int Subtype { get; }
        public int Type { get; }
        public UpBars UpBars { get; }
        public bool VaryByCategories { get; }
    }

    public class ChartFormat
    {
        public MsoAutoShapeType AutoShapeType { get; }
        public Microsoft.Office.Core.FillFormat Fill { get; }
        public GlowFormat Glow { get; }
        public LineFormat Line { get; }
        public Microsoft.Office.Core.ShadowFormat Shadow { get; }
        public SoftEdgeFormat SoftEdge { get; }
        public Microsoft.Office.Core.TextFrame2 TextFrame2 { get; }
        public ThreeDFormat ThreeD { get; }
    }

    public class ChartFillFormat
    {
        public ChartColorFormat BackColor { get; }
        public ChartColorFormat ForeColor { get; }
        public int GradientColorType { get; }
        public int GradientStyle { get; }
        public int GradientVariant { get; }
        public int Pattern { get; }
        public int PresetGradientType { get; }
        public int PresetTexture { get; }
        public int TextureType { get; }
        public int Type { get; }
        public MsoTriState Visible { get; }
    }

    public class ChartColorFormat
    {
        public int RGB { get; }
    }

    public class ChartBorder
    {
        public object Color { get; }
        public object LineStyle { get; }
        public object Weight { get; }
    }

    public class ChartFont
    {
        public object Background { get; }
        public object Bold { get; }
        public object Color { get; }
        public object FontStyle { get; }
        public object Italic { get; }
        public object Name { get; }
        public object OutlineFont { get; }
        public object Shadow { get; }
        public object Size { get; }
        public object Strikethrough { get; }
        public object Subscript { get; }
        public object Superscript { get; }
        public object Underline { get; }
    }

    public class Legend : ChartBoxItem
    {
        public object AutoScaleFont { get; }
        public ChartFont Font { get; }
        public bool IncludeInLayout { get; }
        public int Position { get; }
        public bool Shadow { get; }
    }

    public class PlotArea : ChartBoxItem
    {
        public double InsideHeight { get; }
        public double InsideLeft { get; }
        public double InsideTop { get; }
        public double InsideWidth { get; }
        public int Position { get; }
    }

    public class Walls : ChartFilledItem
    {
        public object PictureType { get; }
        public object PictureUnit { get; }
        public int Thickness { get; }
    }

    public class Floor : ChartFilledItem { }
    public class UpBars : ChartFilledItem { }
    public class DownBars : ChartFilledItem { }
    public class DropLines : ChartItem { }
    public class HiLoLines : ChartItem { }
    public class SeriesLines : ChartItem { }

    public class Interior
    {
        public object Color { get; }
        public object InvertIfNegative { get; }
        public object Pattern { get; }
        public object PatternColor { get; }
    }

    public class TickLabels
    {
        public int Alignment { get; }
        public int Depth { get; }
        public ChartFont Font { get; }
        public ChartFormat Format { get; }
        public bool MultiLevel { get; }
        public string Name { get; }
        public string NumberFormat { get; }
        public bool NumberFormatLinked { get; }
        public object NumberFormatLocal { get; }
        public int Offset { get; }
        public int Orientation { get; }
        public int ReadingOrder { get; }
    }
}
