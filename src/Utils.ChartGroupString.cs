/*
 * Builds brace-wrapped, comma-separated key:value text snapshots of PowerPoint chart parts: chart
 * groups, floors, down and up bars, and walls. Each method reads the interop properties one after
 * another and joins them under lowercase keys. Nested objects such as borders, fills, formats and
 * interiors are turned into text by other Utils helpers. GetChartGroupString inlines the text of
 * its down bars, up bars, drop lines, hi-lo lines, radar axis labels and series lines.
 */
using Microsoft.Office.Interop.PowerPoint;
using System;

namespace Rain
{
    partial class Utils
    {
        private static string GetChartGroupString(ChartGroup cg)
        {
            // Every property and sub-object is read here, whatever the Has* flags say. With no
            // try/catch, an exception from any getter or nested helper goes straight to the
            // caller.
            return "{axisgroup:" + cg.AxisGroup + ",bubblescale:" + cg.BubbleScale + ",doughnutholesize:" + cg.DoughnutHoleSize
                + ",downbars:" + Utils.GetDownBarsString(cg.DownBars)
                + ",firstsliceangle:" + cg.FirstSliceAngle + ",gapwidth:" + cg.GapWidth
                + ",droplines:" + Utils.GetDropLinesString(cg.DropLines) + ",has3dshading:"
                + cg.Has3DShading + ",hasdroplines:" + cg.HasDropLines + ",hashilolines:"
                + cg.HasHiLoLines + ",hasradaraxislabels:" + cg.HasRadarAxisLabels + ",hasserieslines:"
                + cg.HasSeriesLines + ",hasupdownbars:" + cg.HasUpDownBars
                + ",hilolines:" + Utils.GetHiloLinesString(cg.HiLoLines) + ",index:" + cg.Index + ",overlap:" + cg.Overlap
                + ",radaraxislabels:" + Utils.GetTickLabelsString(cg.RadarAxisLabels) + ",secondplotsize:" + cg.SecondPlotSize
                + ",serieslines:" + Utils.GetSeriesLinesString(cg.SeriesLines) + ",shownegativebubbles:" + cg.ShowNegativeBubbles + ",sizeprepresents:" + cg.SizeRepresents + ",splittype:" + cg.SplitType + ",splitvalue:"
                + cg.SplitValue + ",subtype:" + cg.Subtype
                + ",type:" + cg.Type + ",upbars:" + Utils.GetUpBarsString(cg.UpBars)
                + ",varybycategories:" + cg.VaryByCategories + "}";
        }

        private static string GetFloorString(Floor f)
        {
            // If anything throws while the floor is read, the result is null instead of an
            // exception. A caller that concatenates it gets empty text, since C# string
            // concatenation treats null as "".
            try
            {
                return "{border:" + Utils.GetBorderString(f.Border) + ",fill:" + Utils.GetFillString(f.Fill) + ",format:" + Utils.GetFormatString(f.Format)
                    + ",interior:" + Utils.GetInteriorString(f.Interior) + ",name:" + f.Name + "}";
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string GetDownBarsString(DownBars db)
        {
            // Uses the same five keys as the floor text, but an exception here reaches the caller.
            return "{border:" + Utils.GetBorderString(db.Border) + ",fill:" + Utils.GetFillString(db.Fill) + ",format:" + Utils.GetFormatString(db.Format)
                    + ",interior:" + Utils.GetInteriorString(db.Interior) + ",name:" + db.Name + "}";
        }

        private static string GetUpBarsString(UpBars ub)
        {
            return "{border:" + Utils.GetBorderString(ub.Border) + ",fill:" + Utils.GetFillString(ub.Fill) + ",format:" + Utils.GetFormatString(ub.Format)
                    + ",interior:" + Utils.GetInteriorString(ub.Interior) + ",name:" + ub.Name + "}";
        }

        private static string GetWallsString(Walls w)
        {
            // Walls add picture type, picture unit and thickness after the shared border, fill,
            // format, interior and name keys.
            return "{border:" + Utils.GetBorderString(w.Border) + ",fill:" + Utils.GetFillString(w.Fill) + ",format:" + Utils.GetFormatString(w.Format) + ",interior:" + Utils.GetInteriorString(w.Interior)
                + ",name:" + w.Name + ",picturetype:" + w.PictureType + ",pictureunit:" + w.PictureUnit + ",thickness:" + w.Thickness + "}";
        }
    }
}
