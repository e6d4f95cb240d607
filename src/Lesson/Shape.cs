/*
 * Captures one PowerPoint shape as a serializable record and renders it to a PNG. The constructor
 * copies the live shape's type, id, geometry, rotation and z-order. CalBoundary then widens that
 * box for glow, reflection, shadow, overflowing text and thin outlines, and the Get methods read
 * the fill, line and shadow styles. Export later writes the image, either through a pasted PNG
 * copy for transparent freeforms or through ExportPic, and may clear the style fields once they
 * are baked into the image. Lowercase style fields hold the data, and the capitalized properties
 * wrap them in the 16 types for JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Microsoft.Office.Interop.PowerPoint;
using Rain.Data;
using Rain.PPTalk;
using Paragraph = Rain.PPTalk.Paragraph;
using System.Drawing;
using Microsoft.Office.Core;
using System.ComponentModel;

namespace Rain.Lesson
{
    public class Shape : ShapeBase
    {
        /// <summary>
        /// PPT幻灯对象
        /// </summary>
        [JsonIgnore]
        public Microsoft.Office.Interop.PowerPoint.Slide PPTSlide;

        /// <summary>
        /// Bit flags set by CalBoundary: 1 when the width was padded to the outline minimum, 2 when
        /// the height was. ExportPic reads them to replace the padded size with the real image
        /// size.
        /// </summary>
        [JsonIgnore]
        private byte NeedResizeAfterExported;

        /// <summary>
        /// 文本内容
        /// </summary>
        [JsonIgnore, DefaultValue(null)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "text")]
        public string text { get; set; }

        /// <summary>
        /// 文本信息
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "Text")]
        public string Text
        {
            get { return text; }
        }

        /// <summary>
        /// 填充样式
        /// </summary>
        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "fill")]
        public Fill fill { get; set; }

        /// <summary>
        /// 填充样式
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "Fill")]
        public Fill16 Fill
        {
            // A new Fill16 is built on each read. A null fill yields null, which
            // NullValueHandling.Ignore leaves out of the JSON; Line and Shadow below work the same
            // way.
            get { return fill == null ? null : new Fill16(fill); }
        }

        /// <summary>
        /// 线条
        /// </summary>
        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "line")]
        public Border line { get; set; }

        /// <summary>
        /// 线条
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "Line")]
        public Border16 Line
        {
            get { return line == null ? null : new Border16(line); }
        }

        /// <summary>
        /// 阴影效果
        /// </summary>
        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "shadow")]
        public Shadow shadow { get; set; }

        /// <summary>
        /// 阴影效果
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "Shadow")]
        public Shadow16 Shadow
        {
            get { return shadow == null ? null : new Shadow16(shadow); }
        }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "Orientation")]
        public string Orientation { get; set; }

        [JsonIgnore]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "paragraphs")]
        public List<Paragraph> paragraphs { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "Paragraphs")]
        public List<Paragraph16> Paragraphs
        {
            get
            {
                // A null paragraphs list stays null and is omitted from the JSON. An empty list
                // gives an empty Paragraphs list, which is still written.
                List<Paragraph16> paragraphs16 = null;
                if (this.paragraphs != null)
                {
                    paragraphs16 = new List<Paragraph16>();

                    if (this.paragraphs.Count > 0)
                    {
                        foreach (Paragraph paragraph in this.paragraphs)
                        {
                            paragraphs16.Add(new Paragraph16(paragraph));
                        }
                    }
                }

                return paragraphs16;
            }
        }

        /// <summary>
        /// 原PPT中的形状引用，引用后的内容并非全部会被保存，在后面引用过程中需要特别注意
        /// </summary>
        [JsonIgnore]
        public Microsoft.Office.Interop.PowerPoint.Shape PPTShape
        {
            get;
            set;
        }

        [JsonIgnore]
        public bool IsBackgroundImageRequired = true;

        public Shape(Microsoft.Office.Interop.PowerPoint.Shape pptShape, Microsoft.Office.Interop.PowerPoint.Slide slide)
        {
            this.PPTShape = pptShape;
            this.PPTSlide = slide;

            // The geometry must be copied before CalBoundary runs, because CalBoundary grows these
            // values in place.
            this.PPTShapeType = (int)pptShape.Type;
            this.PPTShapeId = pptShape.Id;
            this.Width = pptShape.Width;
            this.Height = pptShape.Height;
            this.Left = pptShape.Left;
            this.Top = pptShape.Top;
            this.Rotation = pptShape.Rotation;
            this.ZOrderPosition = pptShape.ZOrderPosition;
            this.CalBoundary(pptShape);
            // Each style reader swallows COM errors and returns null, so a shape whose styles
            // cannot be read is still constructed.
            this.fill = GetShapeFill(this.PPTShape);
            this.line = GetShapeLine(pptShape);
            this.shadow = GetShapeShadow(pptShape);
        }

        /// <summary>
        /// 提取形状的轮廓线
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        private PPTalk.Border GetShapeLine(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            // Any COM failure while reading the line makes the method return null instead of a
            // partially filled border.
            try
            {
                PPTalk.Border oBorder = new PPTalk.Border();
                Microsoft.Office.Interop.PowerPoint.LineFormat oLineFormat = shape.Line;
                int lineColor = oLineFormat.ForeColor.RGB;
                oBorder.BackColor = ColorTranslator.ToHtml(HtmlUtils.Translate(lineColor));
                // Both msoTrue and mixed count as visible; only msoFalse hides the line.
                oBorder.Visible = oLineFormat.Visible != MsoTriState.msoFalse;
                oBorder.Weight = oLineFormat.Weight;
                oBorder.DashStyle = oLineFormat.DashStyle.ToString();
                return oBorder;
            }
            catch
            {
            }
            return null;
        }

        private Shadow GetShapeShadow(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            try
            {
                Shadow oShadow = new Shadow();
                Microsoft.Office.Interop.PowerPoint.ShadowFormat oShadowFormat = shape.Shadow;
                // A shadow is returned only when its size is positive and it has a single style.
                // Zero size or a mixed style gives null.
                if (oShadowFormat.Size > 0F && oShadowFormat.Style != MsoShadowStyle.msoShadowStyleMixed)
                {
                    oShadow.Style = oShadowFormat.Style.ToString();
                    oShadow.OffsetX = oShadowFormat.OffsetX;
                    oShadow.OffsetY = oShadowFormat.OffsetY;
                    oShadow.Blur = oShadowFormat.Blur;
                    oShadow.ForeColor = ColorTranslator.ToHtml(HtmlUtils.Translate(oShadowFormat.ForeColor.RGB));
                    return oShadow;
                }
                return null;
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// 提取形状的填充样式
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        private Fill GetShapeFill(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            try
            {
                Fill oFill = new Fill();
                Microsoft.Office.Interop.PowerPoint.FillFormat oFillFormat = shape.Fill;
                // Only type 0, solid and mixed fills are captured with their fore color and
                // transparency. Every other fill type returns null.
                if (oFillFormat.Type == 0 || oFillFormat.Type == MsoFillType.msoFillSolid || oFillFormat.Type == MsoFillType.msoFillMixed)
                {
                    int foreColor = oFillFormat.ForeColor.RGB;
                    oFill.BackColor = ColorTranslator.ToHtml(HtmlUtils.Translate(foreColor));
                    oFill.Transparency = oFillFormat.Transparency;
                    oFill.Visible = oFillFormat.Visible != MsoTriState.msoFalse;
                    return oFill;
                }
            }
            catch
            {
            }
            return null;
        }

        private void CalBoundary(Microsoft.Office.Interop.PowerPoint.Shape pptShape)
        {
            try
            {
                // OLE objects and charts keep their plain box because the method returns before
                // any padding. If reading the type throws, padding is still attempted.
                if (pptShape.Type == MsoShapeType.msoEmbeddedOLEObject || pptShape.Type == MsoShapeType.msoLinkedOLEObject || pptShape.Type == MsoShapeType.msoOLEControlObject || pptShape.Type == MsoShapeType.msoChart)
                {
                    return;
                }
            }
            catch
            {
            }

            // The unexpanded size is kept so that reflection and shadow padding measure from the
            // shape itself, not from a box already grown by glow.
            float originalWidth, originalHeight;
            originalWidth = pptShape.Width;
            originalHeight = pptShape.Height;

            //发光
            try
            {
                // Glow adds its radius on every side. For example, a 100 by 50 shape at (10, 20)
                // with radius 5 becomes 110 by 60 at (5, 15). Placeholders are skipped.
                if (pptShape.Type != MsoShapeType.msoPlaceholder && pptShape.Glow.Radius > 0)
                {
                    //检测是否支持发光对象
                    if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP || Globals.ThisAddIn.AppVersion >= ThisAddIn.ApplicationVersion.PPT2010 && (pptShape.Glow.Transparency <= 1f && pptShape.Glow.Transparency >= 0f))
                    {
                        // Because && binds tighter than ||, WPP reaches this line without the
                        // transparency check. PowerPoint 2010 or later also needs a transparency
                        // between 0 and 1.
                        this.Height += pptShape.Glow.Radius * 2;
                        this.Width += pptShape.Glow.Radius * 2;
                        this.Left -= pptShape.Glow.Radius;
                        this.Top -= pptShape.Glow.Radius;
                    }
                }
            }
            catch
            {
            }

            //倒影
            try
            {
                if (pptShape.Type != MsoShapeType.msoPlaceholder && pptShape.Reflection.Type != MsoReflectionType.msoReflectionTypeNone)
                {
                    //检测是否支持倒影对象
                    if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP || Globals.ThisAddIn.AppVersion >= ThisAddIn.ApplicationVersion.PPT2010 && (pptShape.Reflection.Transparency <= 1f && pptShape.Reflection.Transparency >= 0f))
                    {
                        float offset = 0f;
                        if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP || Globals.ThisAddIn.AppVersion >= ThisAddIn.ApplicationVersion.PPT2010)
                        {
                            offset = pptShape.Reflection.Offset;
                        }
                        // The box must hold the shape twice plus the reflection offset, so height
                        // 50 with offset 4 needs 104. Glow padding that already exceeds this is
                        // kept.
                        float newHeight = originalHeight * 2 + offset;
                        if (newHeight > this.Height)
                        {
                            this.Height = newHeight;
                        }
                    }
                }
            }
            catch
            {
            }

            //阴影
            try
            {
                // Each axis grows by the absolute shadow offset, and a negative offset also moves
                // the origin. For example, width 100 with OffsetX -6 gives a width of at least 106
                // and Left reduced by 6.
                if (pptShape.Shadow.Type != 0 && pptShape.Shadow.Transparency <= 1f && pptShape.Shadow.Transparency >= 0)
                {
                    // Offsets that are not above int.MinValue skip padding on that axis.
                    if (pptShape.Shadow.OffsetX > (-2147483648d))
                    {
                        float shadowWidth = originalWidth + Math.Abs(pptShape.Shadow.OffsetX);
                        if (shadowWidth > this.Width)
                        {
                            this.Width = shadowWidth;
                        }
                        if (pptShape.Shadow.OffsetX < 0)
                        {
                            Left = Left + pptShape.Shadow.OffsetX;
                        }
                    }

                    if (pptShape.Shadow.OffsetY > (-2147483648d))
                    {
                        float shadowHeight = originalHeight + Math.Abs(pptShape.Shadow.OffsetY);
                        if (shadowHeight > this.Height)
                        {
                            this.Height = shadowHeight;
                        }
                        if (pptShape.Shadow.OffsetY < 0)
                        {
                            Top = Top + pptShape.Shadow.OffsetY;
                        }
                    }
                }
            }
            catch
            {
            }

            //文本
            try
            {
                // Text that overflows a frame which does not resize the shape to fit can extend
                // past the shape. In that case the height is raised to the trimmed text's bound
                // height.
                if (pptShape.HasTextFrame == MsoTriState.msoTrue && pptShape.TextFrame.HasText == MsoTriState.msoTrue && pptShape.TextFrame.AutoSize != PpAutoSize.ppAutoSizeShapeToFitText)
                {
                    try
                    {
                        // The live shape is briefly set upright so BoundHeight is measured without
                        // rotation. The block after the measurement restores the stored angle.
                        if (this.Rotation != 0f)
                        {
                            pptShape.Rotation = 0;
                        }
                    }
                    catch
                    {
                        //如果形状不允许旋转，则会报错
                    }
                    // None and mixed autosize take the same path. The trimmed range is measured
                    // only when the full text is taller than the shape.
                    if (pptShape.TextFrame.AutoSize == PpAutoSize.ppAutoSizeNone)
                    {
                        if (pptShape.TextFrame.TextRange.BoundHeight > pptShape.Height)
                        {
                            TextRange sRange = pptShape.TextFrame.TextRange.TrimText();
                            if (this.Height < sRange.BoundHeight)
                            {
                                this.Height = sRange.BoundHeight;
                            }
                        }
                    }
                    else if (pptShape.TextFrame.AutoSize == PpAutoSize.ppAutoSizeMixed)
                    {
                        if (pptShape.TextFrame.TextRange.BoundHeight > pptShape.Height)
                        {
                            TextRange sRange = pptShape.TextFrame.TextRange.TrimText();
                            if (this.Height < sRange.BoundHeight)
                            {
                                this.Height = sRange.BoundHeight;
                            }
                        }
                    }

                    try
                    {
                        if (this.Rotation != pptShape.Rotation)
                        {
                            pptShape.Rotation = this.Rotation;
                        }
                    }
                    catch
                    {
                        //如果形状不允许旋转，则会报错
                    }
                }
            }
            catch
            {

            }

            //轮廓线
            try
            {
                // Outlines thinner than 2 count as 2. The box is grown around its centre to at
                // least 3 times that weight wide and 4 times high, so weight 1 with width 4 gives
                // width 6, moves Left by 1 and sets flag bit 1.
                float lineWeight = pptShape.Line.Weight;
                if (lineWeight > 0)
                {
                    if (lineWeight < 2)
                    {
                        lineWeight = 2.0f;
                    }
                    if (this.Width < lineWeight * 3)
                    {
                        this.Left -= (lineWeight * 3 - this.Width) / 2;
                        this.Width = lineWeight * 3;

                        NeedResizeAfterExported |= 1;
                    }

                    if (this.Height < lineWeight * 4)
                    {
                        this.Top -= (lineWeight * 4 - this.Height) / 2;
                        this.Height = lineWeight * 4;

                        NeedResizeAfterExported |= 2;
                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// The attribute lets the catch blocks below receive corrupted-state exceptions raised
        /// during the COM calls.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public bool Export(string path)
        {
            // The copy-and-paste route runs only for freeforms with non-zero fill transparency, on
            // a known host with a slide set. Anything else, an exception, or a missing file
            // afterwards falls through to ExportPic on the live shape.
            if (Globals.ThisAddIn.AppVersion > ThisAddIn.ApplicationVersion.Unknown && this.PPTSlide != null)
            {
                // 导出幻灯片形状
                // 引用方法，然后进行截取，保证对象可以统一输出为图片
                // 注意，有些形状是不允许复制的。如占位符
                Microsoft.Office.Interop.PowerPoint.Shape tmpShape = null;
                try
                {
                    // 保存轮廓线
                    if (this.PPTShape.Type == MsoShapeType.msoFreeform && PPTShape.Fill.Transparency != 0F)
                    {
                        // 剪切板内容清空
                        System.Windows.Clipboard.Clear();
                        // The copy is taken upright and the stored angle is put back immediately,
                        // so the pasted picture is unrotated while the slide keeps its rotation.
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
                        System.Threading.Thread.Sleep(5);
                        // The pasted PNG is a temporary shape on the same slide. It is deleted
                        // after use and again in the catch block if an exception leaves it behind.
                        tmpShape = PPTSlide.Shapes.PasteSpecial(PpPasteDataType.ppPastePNG)[1];
                        if (this.Paragraphs != null && this.Paragraphs.Count > 0)
                        {
                            if (this.shadow != null || (this.fill != null && this.fill.Visible) || (this.line != null && this.line.Visible))
                            {
                                // With text plus a fill, line or shadow, only the decoration goes
                                // into the image; the text is cut away from a pasted copy of the
                                // shape (the PNG picture has no text frame), so the style fields
                                // are cleared because they are now in the PNG.
                                tmpShape.Delete();
                                tmpShape = PPTSlide.Shapes.Paste()[1];
                                tmpShape.TextFrame.TextRange.Cut();
                                tmpShape.Export(path, PpShapeFormat.ppShapeFormatPNG, 0, 0, PpExportMode.ppRelativeToSlide);

                                this.shadow = null;
                                this.fill = null;
                                this.line = null;
                            }
                            else
                            {
                                this.IsBackgroundImageRequired = false;
                            }
                        }
                        else
                        {
                            // Without text, the pasted PNG picture itself is exported through
                            // PpUtils at the padded width and height.
                            PpUtils.PPTShapeExport(path, tmpShape, this.Width, this.Height);
                        }
                        tmpShape.Delete();
                        tmpShape = null;
                        // Success without a file is accepted only when no background image is
                        // needed. Otherwise a missing file leads to the second attempt below.
                        if (!IsBackgroundImageRequired || System.IO.File.Exists(path))
                        {
                            return true;
                        }
                    }
                }
                catch
                {
                    if (tmpShape != null)
                    {
                        try { tmpShape.Delete(); } catch { }
                    }
                    // This restores the stored angle if the failure came between the rotation
                    // reset and its restore.
                    if (this.PPTShape.Rotation != this.Rotation)
                    {
                        this.PPTShape.Rotation = this.Rotation;
                    }
                }
            }

            bool exported = false;
            try
            {
                // ExportPic renders the shape upright, and the stored rotation is put back
                // afterwards. The catch block restores it if ExportPic throws.
                if (this.PPTShape.Rotation != 0f)
                {
                    this.PPTShape.Rotation = 0f;
                    this.ExportPic(path);
                    this.PPTShape.Rotation = this.Rotation;
                }
                else
                {
                    this.ExportPic(path);
                }

                // Success here is judged only by a file existing at path, so a text-only shape
                // that wrote no image returns false.
                if (System.IO.File.Exists(path))
                {
                    exported = true;
                }
            }
            catch
            {
                if (this.PPTShape.Rotation != this.Rotation)
                {
                    this.PPTShape.Rotation = this.Rotation;
                }
            }

            return exported;
        }

        private void ExportPic(string path)
        {
            if (this.Paragraphs != null && this.Paragraphs.Count > 0)
            {
                // Only the decoration is wanted in the image. Shapes that have text but no
                // decoration are not exported at all.
                if (this.shadow != null || (this.fill != null && this.fill.Visible) || (this.line != null && this.line.Visible))
                {
                    //剪切文本
                    System.Windows.Clipboard.Clear();
                    // The text travels through the clipboard. The finally block pastes it back
                    // even when Export throws, so the slide keeps its text.
                    this.PPTShape.TextFrame.TextRange.Cut();
                    try
                    {
                        this.PPTShape.Export(path, PpShapeFormat.ppShapeFormatPNG, 0, 0, PpExportMode.ppRelativeToSlide);
                        // Fill, line and shadow are now part of the PNG, so they are cleared to
                        // keep them out of the JSON.
                        this.shadow = null;
                        this.fill = null;
                        this.line = null;
                    }
                    finally
                    {
                        this.PPTShape.TextFrame.TextRange.Paste();
                    }
                }
                else
                {
                    this.IsBackgroundImageRequired = false;
                }
            }
            else
            {
                // Shapes without paragraphs are exported whole through PpUtils at the padded size.
                PpUtils.PPTShapeExport(path, this.PPTShape, this.Width, this.Height);
            }

            try
            {
                // The padded size from CalBoundary is replaced using the real image. Flag 1 scales
                // the width to this.Height, so a 40 by 100 image with Height 50 gives width 20.
                // Flag 2 scales the height from Width in the same way. Flag 3 takes the pixel
                // width and height directly. Each result is kept at least 1 and re-centred.
                if (this.NeedResizeAfterExported != 0 && System.IO.File.Exists(path))
                {
                    float imageWidth = 0f, imageHeight = 0f, ScreenMinSize = 1f;
                    try
                    {
                        // The using block disposes the Image, so the file is not held open after
                        // its size is read.
                        using (Image image = Image.FromFile(path))
                        {
                            imageWidth = image.Width;
                            imageHeight = image.Height;
                        }
                    }
                    catch
                    {

                    }
                    // If the image could not be read, both sizes stay 0 and the padded box is left
                    // unchanged.
                    if (imageWidth > 0 && imageHeight > 0)
                    {
                        if (this.NeedResizeAfterExported == 1)
                        {
                            imageWidth = imageWidth * this.Height / imageHeight;
                            if (imageWidth < ScreenMinSize)
                            {
                                imageWidth = ScreenMinSize;
                            }
                            this.Left -= (imageWidth - this.Width) / 2;
                            this.Width = imageWidth;
                        }
                        else if (this.NeedResizeAfterExported == 2)
                        {
                            imageHeight = imageHeight * this.Width / imageWidth;
                            if (imageHeight < ScreenMinSize)
                            {
                                imageHeight = ScreenMinSize;
                            }
                            this.Top -= (imageHeight - this.Height) / 2;
                            this.Height = imageHeight;
                        }
                        else
                        {
                            if (imageWidth < ScreenMinSize)
                            {
                                imageWidth = ScreenMinSize;
                            }
                            this.Left -= (imageWidth - this.Width) / 2;
                            this.Width = imageWidth;

                            if (imageHeight < ScreenMinSize)
                            {
                                imageHeight = ScreenMinSize;
                            }
                            this.Top -= (imageHeight - this.Height) / 2;
                            this.Height = imageHeight;
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
