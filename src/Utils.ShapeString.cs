/*
 * Builds one brace-delimited text description of a PowerPoint shape as comma-separated key:value
 * pairs, with unquoted keys and values. The shape's general properties are written first. Then one
 * section is added for each feature the shape reports having: chart, SmartArt, table and text
 * frame. Nested objects such as fill, glow, shadow, chart parts and fonts are turned into text by
 * the Get...String helpers of Utils. Shapes inside a chart or a SmartArt node go back through
 * GetShapeString, so the result nests to whatever depth the shape tree has.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.IO.Compression;
using System.Text;
using Microsoft.CSharp.RuntimeBinder;
using Application = Microsoft.Office.Interop.PowerPoint.Application;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;

namespace Rain
{
    partial class Utils
    {

        /// <summary>
        /// The whole description is built in one StringBuilder, and each section appends its own
        /// opening and closing brackets, so the order of appends decides the nesting. Recursive
        /// calls return finished strings, which are appended whole with a trailing comma.
        /// </summary>
        private static string GetShapeString(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            var SBU = new StringBuilder();
            // Opens the outer object, whose brace is closed only by the final append at the end of
            // the method. The enum and MsoTriState values are concatenated as text, so flags
            // appear under their enum names, for example msoTrue.
            SBU.Append("{id:" + shape.Id + ",name:" + shape.Name + ",type:" + shape.Type + ",visible:" + shape.Visible + ",haschart:" 
                      + shape.HasChart + ",hassmartart:" + shape.HasSmartArt + ",hastable:" + shape.HasTable + ",hastextframe:" + shape.HasTextFrame + ",parent:" + shape.Parent
                      + ",child:" + shape.Child + ",left:" + shape.Left + ",top:" + shape.Top + ",width:" + shape.Width + ",height:" + shape.Height
                      + ",zorderpostion:" + shape.ZOrderPosition + ",fill:" + GetFillString(shape.Fill) 
                      + ",glow:" + GetGlowString(shape.Glow) + ",reflection:" + GetReflectionString(shape.Reflection) + ",rotation:" + shape.Rotation
                      + ",shadow:" + GetShadowString(shape.Shadow));
            // The chart section is written only when HasChart is msoTrue. This keeps shapes
            // without a chart from touching the Chart property.
            if (shape.HasChart == MsoTriState.msoTrue)
            {
                SBU.Append(",chart:{alternativetext:" + shape.Chart.AlternativeText);
                // Each getter wrapped this way can throw for some charts, for example a 3D group
                // on a chart without one. A throw writes the key with the value null, so the rest
                // of the description is still produced.
                try { SBU.Append(",area3dgroup:" + GetChartGroupString(shape.Chart.Area3DGroup)); }
                catch(Exception e) { SBU.Append(",area3dgroup:" + "null"); }
                SBU.Append(",autoscaling:" + shape.Chart.AutoScaling);
                try { SBU.Append(",backwall:" + GetWallsString(shape.Chart.BackWall)); }
                catch (Exception e) { SBU.Append(",backwall:" + "null"); }
                try { SBU.Append(",bar3dgroup:" + GetChartGroupString(shape.Chart.Bar3DGroup)); }
                catch (Exception e) { SBU.Append(",bar3dgroup:" + "null"); }
                SBU.Append(",barshape:" + shape.Chart.BarShape);
                SBU.Append(",categorylabellevel:" + shape.Chart.CategoryLabelLevel);
                SBU.Append(",chartarea:" + GetChartAreaString(shape.Chart.ChartArea));
                SBU.Append(",chartcolor:" + shape.Chart.ChartColor);
                // Records the hash of the ChartData wrapper object, not a digest of the chart's
                // data values.
                SBU.Append(",chartdatahash:" + shape.Chart.ChartData.GetHashCode());
                SBU.Append(",chartstyle:" + shape.Chart.ChartStyle);
                SBU.Append(",charttitle:" + GetChartTitleString(shape.Chart.ChartTitle));
                SBU.Append(",charttype:" + shape.Chart.ChartType);
                try { SBU.Append(",column3dgroup:" + GetChartGroupString(shape.Chart.Column3DGroup)); }
                catch (Exception e) { SBU.Append(",column3dgroup:" + "null"); }
                SBU.Append(",corners:" + shape.Chart.Corners.Name);
                try { SBU.Append(",datatable:" + shape.Chart.DataTable); }
                catch (Exception e) { SBU.Append(",datatable:" + "null"); }
                shape.Chart.ChartData.GetHashCode();
                // These properties are read without a try, so an exception here leaves the chart
                // section and the method.
                SBU.Append(",depthpercent:" + shape.Chart.DepthPercent + ",displayblanksas:" + shape.Chart.DisplayBlanksAs + ",elevation:" + shape.Chart.Elevation
                    + ",floor:" + GetFloorString(shape.Chart.Floor)
                    + ",format:" + GetFormatString(shape.Chart.Format) + ",gapdepth:" + shape.Chart.GapDepth + ",hasdatatable:" + shape.Chart.HasDataTable
                    + ",hashiddencontent:" + shape.Chart.HasHiddenContent + ",haslegend:" + shape.Chart.HasLegend + ",haspivotfields:" + shape.Chart.HasPivotFields
                    + ",hastitle:" + shape.Chart.HasTitle + ",heightpercent:" + shape.Chart.HeightPercent);
                try { SBU.Append(",legend:" + GetLegendString(shape.Chart.Legend)); }
                catch (Exception e) { SBU.Append(",legend:" + "null"); }
                try { SBU.Append(",line3dgroup:" + GetChartGroupString(shape.Chart.Line3DGroup)); }
                catch (Exception e) { SBU.Append(",line3dgroup:" + "null"); }
                SBU.Append(",name:" + shape.Chart.Name + ",perspective:" + shape.Chart.Perspective);
                try { SBU.Append(",pie3dgroup:" + GetChartGroupString(shape.Chart.Pie3DGroup)); }
                catch (Exception e) { SBU.Append(",pie3dgroup:" + "null"); }
                SBU.Append(",plotarea:" + GetPlotAreaString(shape.Chart.PlotArea)
                    + ",plotby:" + shape.Chart.PlotBy + ",plotvisibleonly:" + shape.Chart.PlotVisibleOnly
                    + ",rightangleaxes:" + shape.Chart.RightAngleAxes + ",rotation:" + shape.Chart.Rotation + ",seriesnamelevel:" + shape.Chart.SeriesNameLevel + ",shapes:[");
                // Every shape in the chart's Shapes collection is described in full through the
                // same method and followed by a comma.
                foreach (Microsoft.Office.Interop.PowerPoint.Shape chartshape in shape.Chart.Shapes)
                {
                    SBU.Append(GetShapeString(chartshape) + ",");
                }
                // Drops the comma left after the last element, so two shapes give "[{...},{...}]".
                // With no shapes the last character is '[', nothing is removed, and the list reads
                // "[]".
                if (SBU[SBU.Length - 1] == ',')
                    SBU.Remove(SBU.Length - 1, 1);
                SBU.Append("]");
                try { SBU.Append(",showallfiedlbuttons:" + shape.Chart.ShowAllFieldButtons); }
                catch (Exception e) { SBU.Append(",showallfiedlbuttons:" + "null"); }
                try { SBU.Append(",showaxisfieldbuttons:" + shape.Chart.ShowAxisFieldButtons); }
                catch (Exception e) { SBU.Append(",showaxisfieldbuttons:" + "null"); }
                try { SBU.Append(",showdatalavelsovermaximum:" + shape.Chart.ShowDataLabelsOverMaximum); }
                catch (Exception e) { SBU.Append(",showdatalavelsovermaximum:" + "null"); }
                try { SBU.Append(",showlegendfieldbuttons:" + shape.Chart.ShowLegendFieldButtons); }
                catch (Exception e) { SBU.Append(",showlegendfieldbuttons:" + "null"); }
                try { SBU.Append(",showreportfilterfieldbuttons:" + shape.Chart.ShowReportFilterFieldButtons); }
                catch (Exception e) { SBU.Append(",showreportfilterfieldbuttons:" + "null"); }
                try { SBU.Append(",showvaluefieldbuttons:" + shape.Chart.ShowValueFieldButtons); }
                catch (Exception e) { SBU.Append(",showvaluefieldbuttons:" + "null"); }
                try { SBU.Append(",sidewall:" + GetWallsString(shape.Chart.SideWall)); }
                catch (Exception e) { SBU.Append(",sidewall:" + "null"); }
                SBU.Append(",subtype:" + shape.Chart.Subtype);
                try { SBU.Append(",surfacegroup:" + GetChartGroupString(shape.Chart.SurfaceGroup)); }
                catch (Exception e) { SBU.Append(",surfacegroup:" + "null"); }
                SBU.Append(",title:" + shape.Chart.Title + ",type:" + shape.Chart.Type);
                // The chart object's closing brace is appended in both branches, so the braces
                // stay balanced whether or not Walls throws.
                try { SBU.Append(",walls:" + GetWallsString(shape.Chart.Walls) + "}"); }
                catch (Exception e) { SBU.Append(",walls:" + "null" + "}"); }
            }
            // AllNodes walks the SmartArt nodes at every level as one flat list. The depth of each
            // node is kept only in its level value, not in the nesting of the output.
            if (shape.HasSmartArt == MsoTriState.msoTrue)
            {
                SBU.Append(",smartart:{nodes:[");
                foreach (Microsoft.Office.Core.SmartArtNode node in shape.SmartArt.AllNodes)
                {
                    // Each node entry opens here, and it is closed by the "]}," appended after its
                    // shapes list.
                    SBU.Append("{level:" + node.Level + ",textframe2:" + GetTextFrame2String(node.TextFrame2) + ",type:" + node.Type.ToString());
                    SBU.Append(",shapes:[");
                    foreach (Microsoft.Office.Core.Shape nodeshape in node.Shapes)
                    {
                        SBU.Append(GetShapeString(nodeshape) + ",");
                    }
                    // Same trailing-comma trim as for the chart shapes, applied to each node's own
                    // shapes list.
                    if (SBU[SBU.Length - 1] == ',')
                        SBU.Remove(SBU.Length - 1, 1);
                    SBU.Append("]},");
                }
                // Trims the comma after the last node entry. With no nodes the list stays "[]".
                if (SBU[SBU.Length - 1] == ',')
                    SBU.Remove(SBU.Length - 1, 1);
                SBU.Append("]}");
            }
            if (shape.HasTable == MsoTriState.msoTrue)
            {
                SBU.Append(",table:{cells:[");
                // Table rows, columns and cells are 1-based collections, so both loops run from 1
                // up to Count inclusive. A 2-row, 3-column table gives six cell entries in row
                // order: (1,1), (1,2), (1,3), (2,1) and so on.
                for (int r = 1; r <= shape.Table.Rows.Count; r++)
                {
                    for (int c = 1; c <= shape.Table.Columns.Count; c++)
                    {
                        // The background, banding, style and direction values belong to the whole
                        // table, so they are repeated unchanged in every cell entry. Only height,
                        // width, shape and borders differ from cell to cell.
                        SBU.Append("{background:" + "{fill:" + GetFillString(shape.Table.Background.Fill)
                            + ",reflection:" + GetReflectionString(shape.Table.Background.Reflection)
                            + ",shadow:" + GetShadowString(shape.Table.Background.Shadow) + "}"
                            + ",firstcol:" + shape.Table.FirstCol + ",firstrow:" + shape.Table.FirstRow + ",horizbanding:" + shape.Table.HorizBanding + ",lastcol:" + shape.Table.LastCol
                            + ",lastrow:" + shape.Table.LastRow + ",style:{id:" + shape.Table.Style.Id + ",name:" + shape.Table.Style.Name + "}"
                            + ",tabledirection:" + shape.Table.TableDirection + ",title:" + shape.Table.Title + ",vertbanding:" + shape.Table.VertBanding
                            + ",height:" + shape.Table.Rows[r].Height + ",width:" + shape.Table.Columns[c].Width + ",shape:" + shape.Table.Rows[r].Cells[c].Shape + ",borders:[");
                        // Each border of the cell is written as "border:" plus its line
                        // description, followed by a comma.
                        foreach (Microsoft.Office.Interop.PowerPoint.LineFormat line in shape.Table.Rows[r].Cells[c].Borders)
                        {
                            SBU.Append("border:" + GetLineString(line) + ",");
                        }
                        // Removes the last character without checking it; this is the comma left
                        // after the final border.
                        SBU.Remove(SBU.Length - 1, 1);
                        // Closes the borders list and the cell object, and leaves a comma for the
                        // next cell.
                        SBU.Append("]},");
                    }
                }
                // Trims the comma after the final cell before the cells list and the table object
                // are closed.
                if (SBU[SBU.Length - 1] == ',')
                    SBU.Remove(SBU.Length - 1, 1);
                SBU.Append("]}");
            }
            // The whole text frame section is one append, so any property getter that throws here
            // ends the method with no partial output.
            if (shape.HasTextFrame == MsoTriState.msoTrue)
            {
                shape.TextFrame.GetHashCode();
                // Text, bound, font, indent and paragraph values are read from the TextRange of
                // the entire frame. The closing "}}}" ends paragraphformat, textrange and
                // textframe in that order.
                SBU.Append(",textframe:{autosize:" + shape.TextFrame.AutoSize + ",horizontalanchor:" + shape.TextFrame.HorizontalAnchor
                   + ",verticleanchor:" + shape.TextFrame.VerticalAnchor + ",marginleft:" + shape.TextFrame.MarginLeft
                   + ",margintop:" + shape.TextFrame.MarginTop + ",marginright:" + shape.TextFrame.MarginRight + ",marginbottom:" + shape.TextFrame.MarginBottom
                   + ",orientation:" + shape.TextFrame.Orientation + ",wordwrap:" + shape.TextFrame.WordWrap
                   + ",textrange:{text:" + shape.TextFrame.TextRange.Text + ",boundleft:" + shape.TextFrame.TextRange.BoundLeft
                   + ",boundtop:" + shape.TextFrame.TextRange.BoundTop + ",boundwidth:" + shape.TextFrame.TextRange.BoundWidth + ",boundheight:" + shape.TextFrame.TextRange.BoundHeight
                   + ",count:" + shape.TextFrame.TextRange.Count + ",Font:" + GetFontString(shape.TextFrame.TextRange.Font)
                   + ",indentlevel:" + shape.TextFrame.TextRange.IndentLevel + ",length:" + shape.TextFrame.TextRange.Length 
                   + ",paragraphformat:{alignment:" + shape.TextFrame.TextRange.ParagraphFormat.Alignment 
                   + ",baselinealignment:" + shape.TextFrame.TextRange.ParagraphFormat.BaseLineAlignment
                   + ",bullet:{character:" + shape.TextFrame.TextRange.ParagraphFormat.Bullet.Character + ",font:" + GetFontString(shape.TextFrame.TextRange.ParagraphFormat.Bullet.Font)
                   + ",number:" + shape.TextFrame.TextRange.ParagraphFormat.Bullet.Number + ",relativesize:" + shape.TextFrame.TextRange.ParagraphFormat.Bullet.RelativeSize
                   + ",startvalue:" + shape.TextFrame.TextRange.ParagraphFormat.Bullet.StartValue + ",style:" + shape.TextFrame.TextRange.ParagraphFormat.Bullet.Style
                   + ",type:" + shape.TextFrame.TextRange.ParagraphFormat.Bullet.Type + ",usetextcolor:" + shape.TextFrame.TextRange.ParagraphFormat.Bullet.UseTextColor
                   + ",usetextfont:" + shape.TextFrame.TextRange.ParagraphFormat.Bullet.UseTextFont + ",visible:" + shape.TextFrame.TextRange.ParagraphFormat.Bullet.Visible + "}"
                   + ",fareastlinebreakcontrol:" + shape.TextFrame.TextRange.ParagraphFormat.FarEastLineBreakControl + ",hangingpunctuation:" 
                   + shape.TextFrame.TextRange.ParagraphFormat.HangingPunctuation
                   + ",lineruleafter:" + shape.TextFrame.TextRange.ParagraphFormat.LineRuleAfter + ",linerulebefore:" + shape.TextFrame.TextRange.ParagraphFormat.LineRuleBefore
                   + ",linerulewithin:" + shape.TextFrame.TextRange.ParagraphFormat.LineRuleWithin + ",spaceafter:" + shape.TextFrame.TextRange.ParagraphFormat.SpaceAfter
                   + ",spacebefore:" + shape.TextFrame.TextRange.ParagraphFormat.SpaceBefore + ",spacewithin:" + shape.TextFrame.TextRange.ParagraphFormat.SpaceWithin
                   + ",textdirection:" + shape.TextFrame.TextRange.ParagraphFormat.TextDirection + ",wordwrap:" + shape.TextFrame.TextRange.ParagraphFormat.WordWrap + "}}}");
            }
            // Closes the outer object opened by the first append. The sections above each add
            // their own closing brackets, so this single brace completes the string for every
            // combination of features.
            SBU.Append("}");
            return SBU.ToString();
        }
    }
}
