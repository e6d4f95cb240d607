/*
 * Converts a PowerPoint interop shape into a JSON-serializable record of its position, size, fill,
 * line and shadow, and renders the shape to an image file. The constructor copies geometry from
 * the live shape, then CalBoundary widens the box to cover line width, glow, reflection, shadow
 * and overflowing text, and sets bits in NeedResizeAfterExported when it pads a thin shape up to a
 * minimum size. Export either renders a clipboard-pasted PNG copy of the shape or renders the
 * shape itself, zeroing the live shape's rotation while it works and setting it back afterwards.
 * ExportPic then corrects the stored width or height from the image's real pixel size when padding
 * was applied. The remaining classes are data holders for paragraphs, lines, text runs, fill,
 * border and shadow, written by Newtonsoft.Json under the given property names.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using Rain.Data;
using System;
using System.Drawing;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows;
using System.Windows.Forms;


namespace Rain.PPTalk
{
    /// <summary>
    /// 形状类，用于课件PPT的形状解析和导出
    /// </summary>
    public class Shape : ShapeBase
    {
        /// <summary>
        /// Serialized only when non-null; both constructors set it to null, so it is left out of
        /// the JSON unless something assigns it later.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string TagID { get; set; }
        /// <summary>
        /// 填充
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "fill")]
        public virtual Fill Fill { get; set; }
        /// <summary>
        /// 边线
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "line")]
        public virtual Border Line { get; set; }
        /// <summary>
        /// 阴影
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "shadow")]
        public virtual Shadow Shadow { get; set; }
        /// <summary>
        /// 形状类型，对应类<see cref="Microsoft.Office.Core.MsoShapeType"/>
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "shapeType")]
        public int? ShapeType { get; set; }
        /// <summary>
        /// 占位符类型，对应类<see cref="Microsoft.Office.Interop.PowerPoint.PpPlaceholderType"/>
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "placeholderType")]
        public int? PlaceholderType { get; set; }
        /// <summary>
        /// 朝向，横向或者纵向
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "orientation")]
        public string Orientation { get; set; }
        /// <summary>
        /// 形状效果
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "shapeEffects")]
        public virtual System.Collections.Generic.List<ShapeEffect> ShapeEffects { get; set; }
        /// <summary>
        /// 三级文本情况
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "paragraphs")]
        public System.Collections.Generic.List<Paragraph> Paragraphs { get; set; }
        /// <summary>
        /// 标记，不在序列化对象中体现
        /// </summary>
        [JsonIgnore]
        public string Tag { get; set; }
        /// <summary>
        /// 获取的PPT形状，不在序列化对象中体现
        /// </summary>
        [JsonIgnore]
        public Microsoft.Office.Interop.PowerPoint.Shape PPTShape { get; set; }
        /// <summary>
        /// 课件PPT当前页，不在序列化对象中体现
        /// </summary>
        [JsonIgnore]
        public Microsoft.Office.Interop.PowerPoint.Slide PPTSlide;
        /// <summary>
        /// Creates an empty record with no live PowerPoint shape or slide attached and all geometry
        /// at its defaults.
        /// </summary>
        public Shape()
        {
            this.TagID = null;
        }
        /// <summary>
        /// Order matters: raw geometry is copied first, CalBoundary then adjusts those copied
        /// values in place, and fill, line and shadow are read last. When textFirst is true,
        /// CalBoundary measures text without resetting the live shape's rotation.
        /// </summary>
        public Shape(Microsoft.Office.Interop.PowerPoint.Shape pptShape, Microsoft.Office.Interop.PowerPoint.Slide slide, bool textFirst = false)
        {
            this.TagID = null;
            PPTShape = pptShape;
            PPTSlide = slide;
            //位置和大小初始化
            this.Width = pptShape.Width;
            this.Height = pptShape.Height;
            this.Left = pptShape.Left;
            this.Top = pptShape.Top;
            this.Rotation = pptShape.Rotation;
            this.ZOrderPosition = pptShape.ZOrderPosition;
            // Type keeps the MsoShapeType name as text, while ShapeType below keeps the numeric
            // value of the same enum.
            this.Type = PPTShape.Type.ToString();
            this.ShapeType = (int)PPTShape.Type;
            //ID
            try
            {
                // Reading Id can throw for some shapes; 0 then means no usable id.
                this.ID = pptShape.Id;
            }
            catch
            {
                this.ID = 0;
            }
            //placeholder类型
            try
            {
                // PlaceholderFormat throws on shapes that are not placeholders, which lands in the
                // catch and leaves PlaceholderType null, so the key is dropped from the JSON.
                if (pptShape.PlaceholderFormat != null)
                {
                    this.PlaceholderType = (int)pptShape.PlaceholderFormat.Type;
                }
            }
            catch
            {
                this.PlaceholderType = null;
            }
            //处理宽高边线情况
            this.CalBoundary(pptShape, textFirst);
            //填充信息
            this.Fill = GetShapeFill(pptShape);
            //线条信息
            this.Line = GetShapeLine(pptShape);
            //阴影信息
            this.Shadow = GetShapeShadow(pptShape);
        }
        /// <summary>
        /// Returns a Fill only for fill type 0, solid or mixed. Gradients, patterns, pictures and
        /// any COM failure give null, so the "fill" key is omitted. The attribute lets the catch
        /// also take corrupted-state exceptions raised by the COM call under .NET Framework.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private Fill GetShapeFill(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            try
            {
                Fill fill = new Fill();
                Microsoft.Office.Interop.PowerPoint.FillFormat pf = shape.Fill;
                if ((int)pf.Type == 0 || pf.Type == MsoFillType.msoFillSolid || pf.Type == MsoFillType.msoFillMixed)
                {
                    int color = pf.ForeColor.RGB;
                    // The integer RGB value goes through HtmlUtils.Translate to get a
                    // System.Drawing.Color, which ColorTranslator.ToHtml turns into an HTML color
                    // string.
                    fill.BackColor = ColorTranslator.ToHtml(HtmlUtils.Translate(color));
                    fill.Transparency = pf.Transparency;
                    // Any tri-state other than msoFalse, including mixed, counts as visible.
                    fill.Visible = pf.Visible != MsoTriState.msoFalse;
                    return fill;
                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Builds a Border whenever the reads succeed, even for a hidden line, whose state is kept
        /// in Visible. Null comes back only when a COM read throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private Border GetShapeLine(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            try
            {
                Border line = new Border();
                Microsoft.Office.Interop.PowerPoint.LineFormat lf = shape.Line;
                int color = lf.ForeColor.RGB;
                line.BackColor = ColorTranslator.ToHtml(HtmlUtils.Translate(color));
                line.Visible = lf.Visible != MsoTriState.msoFalse;
                line.Weight = lf.Weight;
                line.DashStyle = lf.DashStyle.ToString();
                return line;
            }
            catch { }
            return null;
        }
        /// <summary>
        /// Returns a Shadow only when it is visible, has a positive size and a single style.
        /// Hidden, zero-size or mixed shadows and COM failures all give null.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private Shadow GetShapeShadow(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            try
            {
                Shadow shadow = new Shadow();
                Microsoft.Office.Interop.PowerPoint.ShadowFormat s = shape.Shadow;
                //只支持最基本的效果，在形状中显示
                if (s.Visible == MsoTriState.msoTrue && s.Size > 0 && s.Style != MsoShadowStyle.msoShadowStyleMixed)
                {
                    shadow.Style = s.Style.ToString();
                    shadow.OffsetX = s.OffsetX;
                    shadow.OffsetY = s.OffsetY;
                    shadow.Blur = s.Blur;
                    shadow.ForeColor = ColorTranslator.ToHtml(HtmlUtils.Translate(s.ForeColor.RGB));
                    return shadow;
                }
                else
                {
                    return null;
                }
            }
            catch { }
            return null;
        }
        /// <summary>
        /// 根据线条、发光、反射、阴影、文本等属性扩充边界
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void CalBoundary(Microsoft.Office.Interop.PowerPoint.Shape pptShape, bool textFirst)
        {
            // OLE objects and charts keep their raw geometry. If reading Type throws, the method
            // carries on with the expansion steps below.
            try
            {
                if (pptShape.Type == MsoShapeType.msoEmbeddedOLEObject || pptShape.Type == MsoShapeType.msoLinkedOLEObject || pptShape.Type == MsoShapeType.msoOLEControlObject || pptShape.Type == MsoShapeType.msoChart)
                {
                    //OLE对象和图表不扩充边界
                    return;
                }
            }
            catch { }
            //原始宽高，线条处理后更新为包含线宽的宽高
            float w = pptShape.Width;
            // After the line step, w and h hold the size including the line but not the glow, so
            // the reflection and shadow steps measure from the shape plus its stroke only.
            float h = pptShape.Height;
            // 线条
            try
            {
                // Each effect sits in its own try, so a failing property read skips only that
                // adjustment. Example: a 100x50 shape at (10,10) with a 4pt visible line becomes
                // 104x54 at (8,8), because half the stroke lies outside the outline.
                if (pptShape.Line.Visible == MsoTriState.msoTrue && pptShape.Line.Weight > 0)
                {
                    //宽高加上线宽，左上各减少1/2线宽
                    this.Width += pptShape.Line.Weight;
                    this.Height += pptShape.Line.Weight;
                    this.Left -= pptShape.Line.Weight / 2;
                    this.Top -= pptShape.Line.Weight / 2;
                    w = this.Width;
                    h = this.Height;
                }
            }
            catch { }
            // 发光
            try
            {
                // Glow grows every side by its radius, and placeholders are skipped. Example:
                // radius 5 turns 104x54 at (8,8) into 114x64 at (3,3).
                if (pptShape.Type != MsoShapeType.msoPlaceholder && pptShape.Glow.Radius > 0)
                {
                    // From version 14 on, glow counts only when its transparency reads within
                    // 0..1. For WPP it counts without that check. Other versions below 14 never
                    // add glow.
                    if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP || ((int)Globals.ThisAddIn.AppVersion >= 14 && pptShape.Glow.Transparency <= 1 && pptShape.Glow.Transparency >= 0))//WPP一直返回-2147483647
                    {
                        this.Height += pptShape.Glow.Radius * 2;
                        this.Width += pptShape.Glow.Radius * 2;
                        this.Left -= pptShape.Glow.Radius;
                        this.Top -= pptShape.Glow.Radius;
                    }
                }
            }
            catch { }
            // 反射
            try
            {
                if (pptShape.Type != MsoShapeType.msoPlaceholder && pptShape.Reflection.Type != MsoReflectionType.msoReflectionTypeNone)
                {
                    if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP || ((int)Globals.ThisAddIn.AppVersion >= 14 && pptShape.Reflection.Transparency <= 1 && pptShape.Reflection.Transparency >= 0))//WPP一直返回-2147483647
                    {
                        float offset = 0;
                        if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP || (int)Globals.ThisAddIn.AppVersion >= 14)
                            offset = pptShape.Reflection.Offset;
                        // Reflection only raises Height, to twice the pre-glow height plus the
                        // offset, and only when that is larger. Example: h=54 and offset 2 give
                        // 110, which exceeds 64, so Height becomes 110. Width, Left and Top stay
                        // unchanged.
                        float heightNew = (2 * h) + offset;
                        if (heightNew > this.Height)
                            this.Height = heightNew;
                    }
                }
            }
            catch { }
            //阴影
            try
            {
                // The shadow counts when its type is non-zero and its transparency reads within
                // 0..1.
                if ((int)pptShape.Shadow.Type != 0 && pptShape.Shadow.Transparency <= 1 && pptShape.Shadow.Transparency >= 0)//这里以0为判断依据，不是很准确，但是没有更好的方法了
                {
                    //Width为现在的宽度，之前计算的已经包含了线条，这次主要判断形状变大的情况，计算left和top
                    float width = w;
                    float left = 0;
                    float height = h;
                    float top = 0;
                    if (pptShape.Shadow.Blur > 0)
                    {
                        width += pptShape.Shadow.Blur * 2;
                        left -= pptShape.Shadow.Blur;
                        height += pptShape.Shadow.Blur * 2;
                        top -= pptShape.Shadow.Blur;
                    }
                    //水平偏移
                    if (pptShape.Shadow.OffsetX > -2147483647)
                        left += pptShape.Shadow.OffsetX;
                    // Example with Width 104: blur 3 and OffsetX 4 give width 110 and left 1, so
                    // the right edge 111 exceeds 104 and Width becomes 111 while Left stays. With
                    // OffsetX -6, left is -9 and the right edge is 101, so Width stays 104; then
                    // Left moves by -9 and Width grows to 113.
                    if (left + width > this.Width)
                        this.Width = left + width;
                    if (left < 0)
                    {
                        this.Left += left;
                        this.Width -= left;
                    }
                    //垂直偏移
                    if (pptShape.Shadow.OffsetY > -2147483647)
                        top += pptShape.Shadow.OffsetY;
                    if (top + height > this.Height)
                        this.Height = top + height;
                    // The vertical pass mirrors the horizontal one, using top, height and OffsetY.
                    // Offsets at or below -2147483647 are ignored, leaving only the blur spread.
                    if (top < 0)
                    {
                        this.Top += top;
                        this.Height -= top;
                    }
                }
            }
            catch { }
            //文本
            try
            {
                if (pptShape.HasTextFrame == MsoTriState.msoTrue && pptShape.TextFrame.HasText == MsoTriState.msoTrue)
                {
                    try
                    {
                        // Unless textFirst is set, the live shape is turned to rotation 0 so that
                        // text bounds are measured upright. The document itself is changed until
                        // the matching step near the end of this block sets the rotation back.
                        if (!textFirst)
                        {
                            if (this.Rotation != 0)
                            {
                                pptShape.Rotation = 0;
                            }
                        }
                    }
                    catch
                    {
                    }
                    // With autosize off, text can overflow the shape. TrimText drops leading and
                    // trailing whitespace, so blank lines do not count toward the new Height.
                    if (pptShape.TextFrame.AutoSize == PpAutoSize.ppAutoSizeNone)//文本更长放不下的情况
                    {
                        if (pptShape.TextFrame.TextRange.BoundHeight > pptShape.Height)
                        {
                            TextRange textRange = pptShape.TextFrame.TextRange.TrimText();
                            if (this.Height < textRange.BoundHeight)
                            {
                                this.Height = textRange.BoundHeight;
                            }
                            // PPTShape is the same object as pptShape when this runs from the
                            // constructor. Middle-anchored text overflows evenly, so Top moves up
                            // by half the growth; bottom-anchored text moves Top up by all of it.
                            // Example: shape height 50 and Height raised to 80 give Top -= 15 for
                            // middle, or Top -= 30 for bottom.
                            if (PPTShape.TextFrame.VerticalAnchor == Microsoft.Office.Core.MsoVerticalAnchor.msoAnchorMiddle)
                            {
                                this.Top -= (this.Height - (float)pptShape.Height) / 2;
                            }
                            else if (PPTShape.TextFrame.VerticalAnchor == Microsoft.Office.Core.MsoVerticalAnchor.msoAnchorBottom || PPTShape.TextFrame.VerticalAnchor == Microsoft.Office.Core.MsoVerticalAnchor.msoAnchorBottomBaseLine)
                            {
                                this.Top -= (this.Height - (float)pptShape.Height);
                            }
                        }
                    }
                    else if (pptShape.TextFrame.AutoSize == PpAutoSize.ppAutoSizeMixed)//文本更长放的下的情况
                    {
                        // In the mixed autosize case only Height grows and Top is left alone,
                        // whatever the anchor.
                        if (pptShape.TextFrame.TextRange.BoundHeight > pptShape.Height)
                        {
                            TextRange textRange = pptShape.TextFrame.TextRange.TrimText();
                            if (this.Height < textRange.BoundHeight)
                            {
                                this.Height = textRange.BoundHeight;
                            }
                        }
                    }
                    else if (pptShape.TextFrame.AutoSize == PpAutoSize.ppAutoSizeShapeToFitText)//文本扩充形状的情况
                    {
                        // For shape-to-fit-text, the text bound is used only when neither fill nor
                        // line is visible. A failed read leaves autoSize false, so the text bound
                        // is used then as well.
                        bool autoSize = false;
                        try
                        {
                            if (pptShape.Fill.Visible == MsoTriState.msoTrue || pptShape.Line.Visible == MsoTriState.msoTrue)
                            {
                                autoSize = true;
                            }
                        }
                        catch
                        {
                        }
                        if (!autoSize)
                        {
                            float textPPTHeigh = pptShape.TextFrame.TextRange.BoundHeight;
                            float textPPTWidth = pptShape.TextFrame.TextRange.BoundWidth;
                            if (textPPTHeigh > pptShape.Height || textPPTWidth > pptShape.Width)
                            {
                                TextRange textRange = pptShape.TextFrame.TextRange.TrimText();
                                // Width takes the trimmed text width only together with Height,
                                // when the text is taller than the current Height. A shape whose
                                // text overflows only in width keeps its Width.
                                if (this.Height < textRange.BoundHeight)
                                {
                                    this.Height = textRange.BoundHeight;
                                    this.Width = textRange.BoundWidth;
                                }
                            }
                        }
                    }
                    try
                    {
                        // Sets the live shape's rotation back to the copied value after measuring.
                        // This is skipped when textFirst is set, because rotation was not changed.
                        if (!textFirst)
                        {
                            if (this.Rotation != pptShape.Rotation)
                            {
                                pptShape.Rotation = this.Rotation;
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch { }
            //扩充宽高Line.Weight>0
            try
            {
                // The final pass reads only Weight, so it also applies to hidden lines. A box
                // narrower than 3× or shorter than 4× the weight (at least 2) is padded around its
                // centre. Example: weight 1 on a 0x0 line gives lineWidth 2, Width 6 with Left -=
                // 3, Height 8 with Top -= 4, and flags 0x01|0x02 = 3.
                float lineWidth = pptShape.Line.Weight;
                if (lineWidth > 0)
                {
                    if (lineWidth < 2)
                        lineWidth = 2;
                    if (this.Width < lineWidth * 3)
                    {
                        this.Left -= (lineWidth * 3 - this.Width) / 2;
                        this.Width = lineWidth * 3;
                        // Bit 0x01 marks padded width and 0x02 padded height. ExportPic reads
                        // these bits to fix the size from the rendered image.
                        NeedResizeAfterExported |= 0x01;
                    }
                    if (this.Height < lineWidth * 4)
                    {
                        this.Top -= (lineWidth * 4 - this.Height) / 2;
                        this.Height = lineWidth * 4;
                        NeedResizeAfterExported |= 0x02;
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 是否需要回填宽高，1的时候为宽度小回填，2的时候为高度小回填
        /// </summary>
        [JsonIgnore]
        private byte NeedResizeAfterExported;

        /// <summary>
        /// Renders pptShape, or PPTShape when null, to path at the current Width and Height. When
        /// paragraphs exist, Fill, Line and Shadow are removed from the record, so the JSON carries
        /// none of these styles for text-bearing shapes.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void ExportPic(string path, Microsoft.Office.Interop.PowerPoint.Shape pptShape)
        {
            if (pptShape == null)
            {
                pptShape = this.PPTShape;
            }
            if (this.Paragraphs != null && this.Paragraphs.Count > 0)
            {
                //有文本段落时剪切文本后导出形状，导出后再粘贴回文本
                this.Shadow = null;
                this.Fill = null;
                this.Line = null;

                // Cut moves the text onto the system clipboard, replacing what was there, so the
                // image shows the shape without its text. The finally block pastes the text back
                // even if rendering throws.
                pptShape.TextFrame.TextRange.Cut();
                try
                {
                    PpUtils.PPTShapeExport(path, pptShape, this.Width, this.Height);
                }
                finally
                {
                    pptShape.TextFrame.TextRange.Paste();
                }
            }
            else
            {
                PpUtils.PPTShapeExport(path, pptShape, this.Width, this.Height);
            }
            try
            {
                // Size correction runs only when padding happened and the image file was actually
                // written.
                if (this.NeedResizeAfterExported > 0 && System.IO.File.Exists(path))
                {
                    float newW = 0;
                    float newH = 0;
                    float minRange = 1;
                    try
                    {
                        // The using block disposes the image, which releases the lock that
                        // Image.FromFile holds on the file.
                        using (var im = System.Drawing.Image.FromFile(path))
                        {
                            newW = im.Width;
                            newH = im.Height;
                        }
                    }
                    catch { }
                    if (newW > 0 && newH > 0)
                    {
                        // Only width was padded, so Height is kept and width follows the image
                        // aspect ratio, centred on the old box and at least 1. Example: a 20x100
                        // px image with Height 50 gives newW = 20*50/100 = 10.
                        if (this.NeedResizeAfterExported == 1)
                        {
                            newW = newW * this.Height / newH;
                            if (newW < minRange)
                                newW = minRange;
                            this.Left -= (newW - this.Width) / 2;
                            this.Width = newW;
                        }
                        else if (this.NeedResizeAfterExported == 2)
                        {
                            // Only height was padded, so Width is kept and height follows the
                            // aspect ratio. Example: a 100x20 px image with Width 50 gives newH =
                            // 10.
                            newH = newH * this.Width / newW;
                            if (newH < minRange)
                                newH = minRange;
                            this.Top -= (newH - this.Height) / 2;
                            this.Height = newH;
                        }
                        else
                        {
                            // Both were padded (flag 3), so the pixel size is taken directly for
                            // both, each at least 1 and centred on the old box.
                            if (newW < minRange)
                                newW = minRange;
                            this.Left -= (newW - this.Width) / 2;
                            this.Width = newW;
                            if (newH < minRange)
                                newH = minRange;
                            this.Top -= (newH - this.Height) / 2;
                            this.Height = newH;
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Returns true only when the image file exists afterwards. The PNG route is tried first
        /// for certain shapes on versions above 0 with a known slide. If it fails or writes
        /// nothing, the direct render below runs and writes to the same path.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public override bool Export(string path)
        {
            //PPT2003或以下版本不使用PowerPoint剪贴板的方式生成
            if ((int)Globals.ThisAddIn.AppVersion > 0 && this.PPTSlide != null)
            {
                // The PNG route is chosen for IsFormula shapes, freeform shapes with non-zero fill
                // transparency, and groups whose alternative text or title contains a fixed marker
                // string.
                bool autoRepaired = this.IsFormula;
                //公式、半透明自由曲线和iSlide组合通过剪贴板粘贴为图片后导出
                if (!autoRepaired)
                {
                    try
                    {
                        if (this.PPTShape.Type == MsoShapeType.msoFreeform && this.PPTShape.Fill.Transparency != 0)
                            autoRepaired = true;
                    }
                    catch { }
                }
                if (!autoRepaired)
                {
                    try
                    {
                        if (this.PPTShape.Type == MsoShapeType.msoGroup)
                        {
                            try
                            {
                                // AlternativeText and Title are read in separate try blocks
                                // because either read can throw. A failure on one still lets the
                                // other be checked.
                                if (!string.IsNullOrEmpty(this.PPTShape.AlternativeText) && this.PPTShape.AlternativeText.Contains("iSlide™"))
                                {
                                    autoRepaired = true;
                                }
                            }
                            catch { }
                            if (!autoRepaired)
                            {
                                try
                                {
                                    if (!string.IsNullOrEmpty(this.PPTShape.Title) && this.PPTShape.Title.Contains("iSlide™"))
                                    {
                                        autoRepaired = true;
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    catch { }
                }
                if (autoRepaired)
                {
                    try
                    {
                        // The clipboard is cleared before copying so the paste cannot pick up
                        // older content. Rotation is zeroed only for the copy, so the pasted
                        // picture is upright, and it is set back straight after.
                        System.Windows.Clipboard.Clear();
                        if (this.PPTShape.Rotation != 0)
                        {
                            this.PPTShape.Rotation = 0;
                            this.PPTShape.Copy();
                            this.PPTShape.Rotation = this.Rotation;
                        }
                        else
                        {
                            this.PPTShape.Copy();
                        }
                        Thread.Sleep(5);
                        // PasteSpecial returns a ShapeRange, whose indexing starts at 1, so [1] is
                        // the pasted PNG picture now on the slide.
                        Microsoft.Office.Interop.PowerPoint.Shape newShape = this.PPTSlide.Shapes.PasteSpecial(Microsoft.Office.Interop.PowerPoint.PpPasteDataType.ppPastePNG, MsoTriState.msoFalse)[1];
                        try
                        {
                            this.ExportPic(path, newShape);
                        }
                        finally
                        {
                            // The pasted picture is deleted even when export throws, so the slide
                            // ends up without the temporary copy.
                            newShape.Delete();
                        }
                        if (File.Exists(path))
                            return true;
                    }
                    catch
                    {
                        // If the failure came between zeroing and setting back the rotation, this
                        // puts the live shape back at the copied rotation.
                        if (this.PPTShape.Rotation != this.Rotation)
                        {
                            this.PPTShape.Rotation = this.Rotation;
                        }
                    }
                }

            }
            bool exportPic = false;
            //其他类型的通过PowerPoint导出
            try
            {
                // The live shape is rendered upright, and its rotation is set back once the render
                // finishes.
                if (this.PPTShape.Rotation != 0)
                {
                    this.PPTShape.Rotation = 0;
                    this.ExportPic(path, PPTShape);
                    this.PPTShape.Rotation = this.Rotation;
                }
                else
                {
                    this.ExportPic(path, PPTShape);
                }
                if (File.Exists(path))
                    exportPic = true;
            }
            catch
            {
                // This sets back the rotation when ExportPic throws while the shape is still at 0.
                if (this.PPTShape.Rotation != this.Rotation)
                {
                    this.PPTShape.Rotation = this.Rotation;
                }
            }
            return exportPic;
        }
    }
    /// <summary>
    /// 三级文本段落类
    /// </summary>
    public class Paragraph
    {
        /// <summary>
        /// 总的段落数（从1开始）
        /// </summary>
        [JsonProperty(PropertyName = "paragraphNumber")]
        public int ParagraphNumber { get; set; }
        /// <summary>
        /// 段落缩进级别（0开始）
        /// </summary>
        [JsonProperty(PropertyName = "indentLevel")]
        public int IndentLevel { get; set; }
        /// <summary>
        /// 段落的边界，宽度和高度
        /// </summary>
        [JsonProperty(PropertyName = "bound")]
        public Bound Bound { get; set; }
        /// <summary>
        /// 项目符号类型，为空时不序列化
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "type")]
        public string Type { get; set; }
        /// <summary>
        /// 列表编号样式
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "style")]
        public string Style { get; set; }
        /// <summary>
        /// 是否是自动编号项目符号
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "isNumber")]
        public bool? IsNumber { get; set; }
        /// <summary>
        /// 自动编号起始编号
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "number")]
        public int? Number { get; set; }
        /// <summary>
        /// 项目符号的字体属性
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "bulletFont")]
        public FontEx BulletFont { get; set; }
        /// <summary>
        /// 项目符号的边界
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "bulletBound")]
        public Bound BulletBound { get; set; }
        /// <summary>
        /// SpaceLine, SpaceBefore, SpaceAfter and SpaceWithin are value types with no null
        /// handling, so they are always written, as false or 0 when unset.
        /// </summary>
        [JsonProperty(PropertyName = "spaceLine")]
        public bool SpaceLine { get; set; }
        /// <summary>
        /// 段前距
        /// </summary>
        [JsonProperty(PropertyName = "spaceBefore")]
        public float SpaceBefore { get; set; }
        /// <summary>
        /// 段后距
        /// </summary>
        [JsonProperty(PropertyName = "spaceAfter")]
        public float SpaceAfter { get; set; }
        /// <summary>
        /// 字符距
        /// </summary>
        [JsonProperty(PropertyName = "spaceWithin")]
        public float SpaceWithin { get; set; }
        /// <summary>
        /// 段落对应的行集合
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "lines")]
        public System.Collections.Generic.List<Line> Lines { get; set; }
        /// <summary>
        /// 包含的项目符号字符的Unicode 码值
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "character")]
        public int? Character { get; set; }
        /// <summary>
        /// 项目符号的Html字符
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "bulletHtml")]
        public string BulletHtml { get; set; }
        public Paragraph() { }
    }
    /// <summary>
    /// 三级文本行类
    /// </summary>
    public class Line
    {
        /// <summary>
        /// 段落行的Bound
        /// </summary>
        [JsonProperty(PropertyName = "bound")]
        public Bound Bound { get; set; }
        /// <summary>
        /// 段落行的html
        /// </summary>
        [JsonProperty(PropertyName = "html")]
        public string Html { get; set; }
        /// <summary>
        /// 行文本对齐方式，不序列化
        /// </summary>
        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "textAlign")]
        public string TextAlign { get; set; }
        /// <summary>
        /// 段落行包含的文本，不序列化
        /// </summary>
        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "texts")]
        public System.Collections.Generic.List<TextInfo> Texts { get; set; }
        /// <summary>
        /// TextAlign and Texts carry JsonIgnore as well as JsonProperty. Newtonsoft.Json honours
        /// the ignore, so their property names have no effect.
        /// </summary>
        public Line() { }
    }
    /// <summary>
    /// 三级文本行包含的文本类，包括字符与字体
    /// </summary>
    public class TextInfo
    {
        /// <summary>
        /// 字符串
        /// </summary>
        [JsonProperty(PropertyName = "text")]
        public string Text { get; set; }
        /// <summary>
        /// 字体属性
        /// </summary>
        [JsonProperty(PropertyName = "font")]
        public FontEx Font { get; set; }

        public TextInfo() { }
    }
    /// <summary>
    /// 形状填充
    /// </summary>
    public class Fill
    {
        /// <summary>
        /// 填充颜色
        /// </summary>
        [JsonProperty(PropertyName = "backColor")]
        public string BackColor { get; set; }
        /// <summary>
        /// 透明度
        /// </summary>
        [JsonProperty(PropertyName = "transparency")]
        public float Transparency { get; set; }
        /// <summary>
        /// 是否设置填充
        /// </summary>
        [JsonProperty(PropertyName = "visible")]
        public bool Visible { get; set; }
        /// <summary>
        /// 判断跟其他填充是不是一样
        /// </summary>
        public bool Equals(Fill other)
        {
            // Compares strings by value and floats exactly, and a null argument gives false. As an
            // overload rather than an override, it applies only where the static type is Fill.
            if (other == null) return false;
            return this.Visible == other.Visible && this.BackColor == other.BackColor && this.Transparency == other.Transparency;
        }
    }
    /// <summary>
    /// 形状线条
    /// </summary>
    public class Border
    {
        /// <summary>
        /// 线条样式，取值值域为<see cref="Microsoft.Office.Core.MsoLineDashStyle"/>
        /// </summary>
        [JsonProperty(PropertyName = "dashStyle")]
        public string DashStyle { get; set; }
        /// <summary>
        /// 线条颜色
        /// </summary>
        [JsonProperty(PropertyName = "backColor")]
        public string BackColor { get; set; }
        /// <summary>
        /// 是否设置线条
        /// </summary>
        [JsonProperty(PropertyName = "visible")]
        public bool Visible { get; set; }
        /// <summary>
        /// 线条宽度
        /// </summary>
        [JsonProperty(PropertyName = "weight")]
        public float Weight { get; set; }
    }
    /// <summary>
    /// 对象阴影（Object Shadow）用于设置给定对象的阴影效果。
    /// </summary>
    public class Shadow : IEquatable<Shadow>
    {
        /// <summary>
        /// 阴影颜色
        /// </summary>
        [JsonProperty(PropertyName = "foreColor")]
        public string ForeColor { get; set; }
        /// <summary>
        /// 阴影水平偏移，正数为往右阴影偏移，负数往左，值域参考[Offset property (Shadow object)](https://docs.microsoft.com/zh-cn/office/vba/api/Office.ShadowFormat.Offset)
        /// </summary>
        [JsonProperty(PropertyName = "offsetX")]
        public float OffsetX { get; set; }
        /// <summary>
        /// 阴影垂直偏移，正数为往下阴影偏移，负数往上，值域参考[Offset property (Shadow object)](https://docs.microsoft.com/zh-cn/office/vba/api/Office.ShadowFormat.Offset)
        /// </summary>
        [JsonProperty(PropertyName = "offsetY")]
        public float OffsetY { get; set; }
        /// <summary>
        /// 阴影模糊，阴影处理宽度增加值为两倍模糊点
        /// </summary>
        [JsonProperty(PropertyName = "blur")]
        public float Blur { get; set; }
        /// <summary>
        /// 阴影类型说明，参考[MsoShadowStyle enumeration (Office)](https://docs.microsoft.com/zh-cn/office/vba/api/office.msoshadowstyle)
        /// </summary>
        [JsonProperty(PropertyName = "style")]
        public string Style { get; set; }

        #region IEquatable<Shadow> 成员

        /// <summary>
        /// 阴影效果的等比判断
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(Shadow other)
        {
            if (other == null) return false;
            // All five members must match. The three floats are compared exactly, so values that
            // differ only slightly do not count as equal.
            return this.Style == other.Style && this.ForeColor == other.ForeColor && this.Blur == other.Blur && this.OffsetX == other.OffsetX && this.OffsetY == other.OffsetY;
        }
        /// <summary>
        /// 阴影效果的克隆方法
        /// </summary>
        public Shadow Clone()
        {
            // A shallow copy of all five members; sharing the string references is harmless
            // because strings cannot be changed.
            return new Shadow() { Style = this.Style, ForeColor = this.ForeColor, Blur = this.Blur, OffsetX = this.OffsetX, OffsetY = this.OffsetY };
        }
        #endregion
    }
    /// <summary>
    /// 备注富文本类
    /// </summary>
    public class RemarkRichBoard:RemarkRichBoardBase
    {
        public RemarkRichBoard()
        {
            // Starts with an empty Shapes list, so callers can add entries without a null check.
            this.Shapes = new System.Collections.Generic.List<ShapeBase>();
        }
    }
}
