/*
 * Turns HTML or tagged text into PowerPoint shapes on a slide and fits them into a target
 * rectangle. AddItemFromHtml parses HTML with AngleSharp and walks the body recursively, while
 * AddItem walks Img/Txt pairs from TagSpliter. Both place text boxes, pictures and media left to
 * right, wrapping rows through AssertNewLeftTop and passing the running left, top and row height
 * through ref parameters. Once all shapes exist, repeated RelocateShapes passes shrink line
 * height, fonts and pictures until the content fits, and MakeVerticalSpacingEqual then shifts the
 * block. Separate helpers read and append notes-page text on the add-in's dispatcher thread,
 * export a shape to PNG, and build a table from parsed cell data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Text.RegularExpressions;
using AngleSharp.Dom;
using AngleSharp.Html.Parser;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using Rain.Remote.Net;

namespace Rain
{
    /// <summary>
    /// All shared state lives in the constants and static fields below, which the shown code only
    /// reads; every method works on the slide objects passed in.
    /// </summary>
    class PpUtils
    {
        /// <summary>
        /// Line height that both layout loops start from before shrinking it by 0.8 per pass.
        /// </summary>
        private static float DefaultHeight = 40f;
        /// <summary>
        /// Font size floor. RelocateShapes stops decrementing at or below 8, and the layout loops
        /// stop shrinking line height once the recorded font size has reached it.
        /// </summary>
        private static int MinFontSize = 8;
        /// <summary>
        /// Lower bound for the shrinking line height. Starting from 40, passes run at 40, 32, 25.6
        /// and 20.48, and the next value of 16.384 ends the loop.
        /// </summary>
        private static int MinLineHeight = 20;


        /// <summary>
        /// Row height that AssertNewLeftTop restores after each wrap, and that the HTML and
        /// tagged-text builders start with.
        /// </summary>
        const float ITEMH_DEFAULT = 50;
        /// <summary>
        /// 单元格默认宽度
        /// </summary>
        const float cellDefaultWidth = 150;
        /// <summary>
        /// 单元格默认高度
        /// </summary>
        const float cellDefaultHeight = 30;

        /// <summary>
        /// Climbs the Parent chain until it meets a Slide, so a shape nested inside another shape
        /// still resolves to its slide. Returns null when the chain ends, when a parent is neither
        /// Slide nor Shape (the cast gives null and the next call stops), or when any COM call
        /// throws.
        /// </summary>
        public static Slide FindParentSlide(Shape shape)
        {
            try
            {
                if (shape != null && shape.Parent != null)
                {
                    if (shape.Parent is Slide)
                        return shape.Parent as Slide;
                    else
                        return PpUtils.FindParentSlide(shape.Parent as Shape);
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Same climb as FindParentSlide, here from a slide up to its Presentation. A parent that
        /// is not a Slide ends the recursion with null, and exceptions are swallowed into null.
        /// </summary>
        public static Presentation FindParentPres(Slide slide)
        {
            try
            {
                if (slide != null && slide.Parent != null)
                {
                    if (slide.Parent is Presentation)
                        return slide.Parent as Presentation;
                    else
                        return PpUtils.FindParentPres(slide.Parent as Slide);
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Collects the text of every text-bearing shape on the slide's notes pages, joined by line
        /// breaks. Returns null for a null slide or when no text is found. A call made off the
        /// dispatcher thread is rerun synchronously through Invoke, and the closure writes its
        /// result back into note before it is returned.
        /// </summary>
        public static string GetNotesPageText(Slide pptSlide)
        {
            string note = null;
            if (pptSlide != null)
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess()) //使调用线程与调用程序 PowerPoint 的线程进行封送处理
                {
                    try
                    {
                        // On the PPT2007 version HasNotesPage is not consulted; other versions
                        // read notes only when the slide reports a notes page.
                        if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.PPT2007 || pptSlide.HasNotesPage == MsoTriState.msoTrue)
                        {
                            StringBuilder sbNote = new StringBuilder();
                            try
                            {
                                if (pptSlide.NotesPage.Count > 0)
                                {
                                    // Office collections are 1-based, so both loops run from 1 to
                                    // Count inclusive.
                                    for (int i = 1; i <= pptSlide.NotesPage.Count; i++)
                                    {
                                        try
                                        {
                                            Slide notes = pptSlide.NotesPage[i] as Slide;
                                            if (notes.Shapes.Count > 0)
                                            {
                                                for (int j = 1; j <= notes.Shapes.Count; j++)
                                                {
                                                    // Each shape has its own try, so one failing shape
                                                    // does not stop the rest from being read.
                                                    try
                                                    {
                                                        Shape shape_tmp = notes.Shapes[j] as Shape;
                                                        if (shape_tmp.HasTextFrame == MsoTriState.msoTrue && shape_tmp.TextFrame.HasText == MsoTriState.msoTrue)
                                                        {
                                                            // A separator is added only between pieces, so the
                                                            // result never starts with a blank line.
                                                            if (sbNote.Length > 0)
                                                                sbNote.AppendLine();
                                                            // PowerPoint separates paragraphs with a bare
                                                            // carriage return; converting it to CR LF gives
                                                            // ordinary line breaks, so "a\rb" becomes "a\r\nb".
                                                            string s = shape_tmp.TextFrame.TextRange.Text.Replace("\r", "\r\n");
                                                            sbNote.Append(s);
                                                        }
                                                    }
                                                    catch { }
                                                }
                                            }
                                        }
                                        catch { }
                                    }
                                }
                            }
                            catch { }
                            // An empty builder leaves note as null rather than an empty string.
                            if (sbNote.Length > 0)
                                note = sbNote.ToString();
                        }
                    }
                    catch { }
                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                    {
                        note = PpUtils.GetNotesPageText(pptSlide);
                    }));
                }
            }
            return note;
        }

        /// <summary>
        /// Appends note to the first text-capable shape on each notes page. Nothing happens for a
        /// null slide or a null or empty note. The dispatcher handling matches GetNotesPageText,
        /// and Invoke blocks until the write is done.
        /// </summary>
        public static void SetNotesPageText(Slide pptSlide, string note)
        {
            if (pptSlide != null && !string.IsNullOrEmpty(note))
            {
                if (Globals.ThisAddIn.Dispatcher.CheckAccess()) //使调用线程与调用程序 PowerPoint 的线程进行封送处理
                {
                    try
                    {
                        // Same version rule as GetNotesPageText: PPT2007 always proceeds, and
                        // other versions proceed only when the slide has a notes page.
                        if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.PPT2007 || (Globals.ThisAddIn.AppVersion != ThisAddIn.ApplicationVersion.PPT2007 && pptSlide.HasNotesPage == MsoTriState.msoTrue))
                        {
                            try
                            {
                                if (pptSlide.NotesPage.Count > 0)
                                {
                                    for (int i = 1; i <= pptSlide.NotesPage.Count; i++)
                                    {
                                        try
                                        {
                                            Slide notes = pptSlide.NotesPage[i] as Slide;
                                            if (notes.Shapes.Count > 0)
                                            {
                                                for (int j = 1; j <= notes.Shapes.Count; j++)
                                                {
                                                    try
                                                    {
                                                        Shape shape_tmp = notes.Shapes[j] as Shape;
                                                        if (shape_tmp.HasTextFrame == MsoTriState.msoTrue)
                                                        {
                                                            if (shape_tmp.TextFrame.HasText == MsoTriState.msoTrue)
                                                            {
                                                                string tmpNoteString = shape_tmp.TextFrame.TextRange.Text;
                                                                if (!string.IsNullOrEmpty(tmpNoteString))
                                                                {
                                                                    // If the existing text already contains the note,
                                                                    // the shape loop ends without writing, so repeated
                                                                    // calls do not duplicate it.
                                                                    if (tmpNoteString.Contains(note))
                                                                        break;
                                                                    else
                                                                    {
                                                                        // Keeps the note in its own paragraph: "Intro"
                                                                        // becomes "Intro\r" before the note is inserted.
                                                                        if (!tmpNoteString.EndsWith("\r"))
                                                                            shape_tmp.TextFrame.TextRange.InsertAfter("\r");
                                                                    }
                                                                }
                                                            }
                                                            // A shape with a text frame but no text receives the
                                                            // note directly. Either way the loop stops after the
                                                            // first text-frame shape on the page.
                                                            shape_tmp.TextFrame.TextRange.InsertAfter(note);
                                                            break;
                                                        }
                                                    }
                                                    catch { }
                                                }
                                            }
                                        }
                                        catch { }
                                    }
                                }
                            }
                            catch { }
                        }
                    }
                    catch { }
                }
                else
                {
                    Globals.ThisAddIn.Dispatcher.Invoke(new Action(() =>
                    {
                        SetNotesPageText(pptSlide, note);
                    }));
                }
            }
        }

        /// <summary>
        /// 将图形导出为本地图像文件
        /// </summary>
        /// <param name="path">导出文件路径</param>
        /// <param name="pptShape">图形对象</param>
        /// <param name="shapeWidth">输出图形的宽度大小</param>
        /// <param name="shapeHeight">输出图形的高度大小</param>
        public static void PPTShapeExport(string path, Shape pptShape, float shapeWidth, float shapeHeight)
        {
            // Always writes a PNG first; the WPP-only branch below may then rewrite the same file.
            pptShape.Export(path, PpShapeFormat.ppShapeFormatPNG, 0, 0, PpExportMode.ppRelativeToSlide);
            if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
            {
                //导出WPS图像质量很低 灰度明显，需要纠正下
                try
                {
                    // Only files larger than 2,048,000 bytes are rescaled; smaller exports are
                    // kept as written.
                    if (System.IO.File.Exists(path) && new System.IO.FileInfo(path).Length > 2048000)
                    {
                        Bitmap source = new Bitmap(path);
                        float toW = 0, toH = 0;
                        // The longer side of the shape decides which dimension is capped, and the
                        // other follows the source aspect ratio. Example: a 3840 x 2160 export of
                        // a 400 x 225 shape gives toW = 1920 / 2 = 960, capped to 2 x 400 = 800,
                        // and toH = 2160 x 800 / 3840 = 450.
                        if (shapeWidth > shapeHeight)
                        {
                            toW = source.Width > 1920 ? 1920 / 2.0f : source.Width / 2.0f;
                            if (shapeWidth > 0 && toW > shapeWidth * 2.0f)
                                toW = shapeWidth * 2.0f;
                            toH = (source.Height * toW) / source.Width;
                        }
                        else
                        {
                            // Portrait or square shapes cap the height instead. A source up to
                            // 1080 high is halved, a taller one goes to 540, and the result never
                            // exceeds twice the shape height when that height is positive.
                            toH = source.Height > 1080 ? 1080 / 2.0f : source.Height / 2.0f;
                            if (shapeHeight > 0 && toH > shapeHeight * 2.0f)
                                toH = shapeHeight * 2.0f;
                            toW = (source.Width * toH) / source.Height;
                        }
                        using (Bitmap bitmap_o = new Bitmap((int)toW, (int)toH))
                        {
                            using (Graphics g = Graphics.FromImage(bitmap_o))
                            {
                                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                                g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                                g.DrawImage(source, 0, 0, toW, toH);
                            }
                            // The source bitmap is disposed before saving because a Bitmap loaded
                            // from a file keeps that file locked, and the save overwrites the same
                            // path.
                            source.Dispose();
                            source = null;
                            bitmap_o.Save(path, System.Drawing.Imaging.ImageFormat.Png);
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// 通过网页解析的html内容绘制图形对象。
        /// </summary>
        /// <param name="html">html内容字符串</param>
        /// <param name="slide">绘制图形所处的幻灯片对象。</param>
        /// <param name="left">主要绘制区域左上角坐标点中的X坐标。</param>
        /// <param name="top">主要绘制区域左上角坐标点中的Y坐标。</param>
        /// <param name="width">主要绘制区域大小中的宽度。</param>
        /// <param name="height">主要绘制区域大小中的高度。</param>
        /// <param name="defaultFontColor">默认字体颜色参数。</param>
        /// <param name="shapeTagDict">生成幻灯片的图形需要携带的key-value属性，当前请保证key有值，否则会跳过该属性</param>
        public static void AddItemFromHtml(string html, Slide slide, float left, float top, float width, float height, System.Drawing.Color defaultFontColor, Dictionary<string, string> shapeTagDict = null)
        {
            //记录力工具生成的图形对象，将图形携带key-value值
            AngleSharp.Html.Parser.HtmlParser hp = new AngleSharp.Html.Parser.HtmlParser();
            var doc = hp.ParseDocument(html);
            // Slide width comes from the parent presentation's page setup. It is the wrap limit
            // used by AssertNewLeftTop, not the area width.
            var sw = (slide.Parent as Presentation).PageSetup.SlideWidth;
            // The flow state starts at the area's top-left with the default row height. The
            // recursive walk updates it through ref parameters.
            float newLeft = left, newTop = top, itemH = ITEMH_DEFAULT;
            Shape tmpShape = null;
            List<Shape> shapeList = new List<Shape>(); // 当前slide上每次添加的对象都放在这个list里面

            // Nothing in this method adds to this list, so RelocateShapes wraps rows only when a
            // shape would overflow the area width.
            List<int> newLineShapeIndexes = new List<int>();

            if (doc != null)
            {
                var body = doc.QuerySelector("body");
                if (body != null)
                {
                    // The walk starts at body with the default font, indent 1 and an empty tag, so
                    // text outside lists gets its bullets cleared.
                    FontEx defaultFont = PpUtils.GetDefaultFont();
                    AddItemFromHtml_Element(slide, left, top, width, height, sw, body, defaultFont, ref tmpShape, ref newLeft, ref newTop, ref itemH, ref shapeList, "", 1);
                }
            }

            #region 调整整体布局
            if (shapeList != null && shapeList.Count > 0)
            {
                #region 给图形赋key-value值
                //给图形放入标识
                if (shapeTagDict != null && shapeTagDict.Count > 0)
                {
                    // Every shape receives every pair from shapeTagDict. A failing SetShapeTag
                    // call is ignored, so the remaining pairs and shapes are still tagged.
                    for (int i = 0; i < shapeList.Count; i++)
                    {
                        foreach (var item in shapeTagDict)
                        {
                            try
                            {
                                PPTTagUtils.SetShapeTag(shapeList[i], item.Key, item.Value);
                            }
                            catch { }
                        }
                    }
                }
                #endregion

                float toH = height; // 布局区域的高度

                float currentLineH = DefaultHeight;
                float fontSize = -1;
                float tmpTop = top; // 底部的最大坐标
                float preTmpTop = -1;
                // Each pass lays out all shapes again at the current line height, and fontSize
                // carries the smallest font chosen so far into the next pass. The loop ends when a
                // pass no longer lowers the bottom edge, when the content fits within top +
                // height, when the recorded font has reached MinFontSize, or when the line height
                // falls below MinLineHeight.
                do
                {
                    preTmpTop = tmpTop;
                    tmpTop = RelocateShapes(shapeList, currentLineH, ref fontSize, toH, width, left, top, newLineShapeIndexes);
                    // The first pass never breaks here because preTmpTop still equals top. Later
                    // passes stop as soon as shrinking fails to lower the bottom edge.
                    if (preTmpTop > top && preTmpTop <= tmpTop)
                        break;
                    if (tmpTop > top + toH && (fontSize < 0 || fontSize > MinFontSize))
                    {
                        currentLineH = currentLineH * 0.8f;
                    }
                    else
                        break;

                } while (currentLineH >= MinLineHeight);

                // Runs once with the final bottom edge, to shift the whole block down when space
                // is left over.
                MakeVerticalSpacingEqual(shapeList, tmpTop, top, toH);
            }
            #endregion
        }

        /// <summary>
        /// Handles one element. Its font is cloned from the parent's, so inline styles affect only
        /// this element and its descendants. It then either emits a leaf (image, media or text) or
        /// recurses through its child nodes in document order. shape holds the text box still open
        /// for appending, while newLeft, newTop and itemH track the flow position across the whole
        /// walk.
        /// </summary>
        private static void AddItemFromHtml_Element(Slide slide, float left, float top, float width, float height, float slideWidth, IElement p, FontEx curFont, ref Shape shape, ref float newLeft, ref float newTop, ref float itemH, ref List<Shape> shapeList, string tag = null, int indent = 0)
        {
            FontEx subFont = null;
            if (curFont != null)
                subFont = curFont.Clone();
            else
                subFont = GetDefaultFont();
            try
            {
                // Style parsing sits inside a try, so a malformed style keeps the inherited font
                // instead of aborting the walk.
                var styleattr = p.Attributes["style"];
                if (styleattr != null && !string.IsNullOrEmpty(styleattr.Value))
                {
                    string[] vs = Remote.Net.HttpUtility.HtmlDecode(styleattr.Value)?.Split(';');
                    if (vs != null && vs.Length > 0)
                    {
                        Dictionary<string, string> styleProp = new Dictionary<string, string>();
                        foreach (var item in vs)
                        {
                            // A declaration must split into exactly two parts, so a value that
                            // itself contains a colon is dropped. A later duplicate property
                            // overwrites an earlier one.
                            string[] sps = item.Split(':');
                            if (sps.Length == 2 && !string.IsNullOrWhiteSpace(sps[0]))
                                styleProp[sps[0].Trim()] = sps[1].Trim();
                        }
                        if (styleProp.Count > 0)
                        {
                            if (styleProp.ContainsKey("color"))
                            {
                                var cVal = styleProp["color"];
                                int colorVal = HtmlUtils.GetRGBValueFromHtmlAttr(cVal);
                                // Office colours are 0x00BBGGRR, the parsed value is ARGB.
                                subFont.RGB = ColorTranslator.ToOle(Color.FromArgb(colorVal));
                            }
                            if (styleProp.ContainsKey("font-size"))
                            {
                                var fsVal = styleProp["font-size"];
                                var px = HtmlUtils.GetPXValueFromHtmlAttr(fsVal);

                                // The parsed number is scaled by four thirds before it becomes the
                                // font size, so 18 gives 24.
                                subFont.Size = px * 4f / 3f;
                            }

                            if (styleProp.ContainsKey("font-weight"))
                            {
                                float fontWeightValue = 400;
                                // Only numeric weights count: 700 sets bold, and 400 or less
                                // clears it. Keywords such as "bold" fail to parse and leave the
                                // inherited value.
                                if (float.TryParse(styleProp["font-weight"], out fontWeightValue))
                                {
                                    subFont.Bold = fontWeightValue > 400;
                                }
                            }

                            if (styleProp.ContainsKey("font-family"))
                            {
                                // The first non-empty family in the list is used, with spaces and
                                // double quotes trimmed, so "\"Arial\", sans-serif" picks Arial.
                                // Single quotes are not trimmed.
                                string[] fts = styleProp["font-family"].Split(',');
                                foreach (var item in fts)
                                {
                                    var fname = item.Trim('\x20', '"');
                                    if (!string.IsNullOrEmpty(fname))
                                    {
                                        subFont.Name = fname;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch { }
            if (p.LocalName == "u")
                subFont.Underline = true;
            // A list sets tag to "ol" or "ul" for its whole subtree and deepens indent, which
            // stops growing at 5.
            if (p.LocalName == "ol" || p.LocalName == "ul")
            {
                tag = p.LocalName;
                if (indent < 5)
                    indent++;

            }

            else if (p.LocalName == "li")
            {
                // A list item appends "_li", giving "ol_li" or "ul_li", which AddRectText maps to
                // numbered or plain bullets. An li outside a list yields a tag that AddRectText
                // treats as no bullet.
                tag += "_li";
            }

            // Leaf elements are emitted directly. Any element with child elements falls through to
            // the recursive branch, even an img that has children.
            if (p.ChildElementCount == 0 && p.LocalName == "img") //图片
            {
                AddItemFromHtml_Image(slide, left, top, width, height, slideWidth, p, ref shape, ref newLeft, ref newTop, ref itemH, ref shapeList);
            }
            else if (p.ChildElementCount == 0 && (p.LocalName == "audio" || p.LocalName == "video"))
            {
                AddItemFromHtml_Media(slide, left, top, width, height, slideWidth, p, ref shape, ref newLeft, ref newTop, ref itemH, ref shapeList);
            }
            else if (p.ChildElementCount == 0)
            {
                string val = p.TextContent;

                // Trailing whitespace is trimmed from sub and sup text before the flag is set on
                // the cloned font.
                if (p.LocalName == "sub" || p.LocalName == "sup")
                {
                    val = val.TrimEnd();
                    if (p.LocalName == "sub")
                        subFont.Subscript = true;
                    else if (p.LocalName == "sup")
                        subFont.Superscript = true;
                }

                // Line breaks become bare carriage returns, PowerPoint's paragraph separator. Text
                // made only of whitespace and breaks produces nothing.
                val = val.Replace("\r\n", "\r").Replace("\n", "\r");
                if (!string.IsNullOrWhiteSpace(val.Replace('\r', ' ')))
                {
                    // If the open text box already has text that does not end in a paragraph
                    // break, a block element such as p, li or td first appends "\r". This starts a
                    // new paragraph in the same box.
                    if (shape != null && shape.Type == MsoShapeType.msoTextBox) //上一个shape是文本块
                    {
                        if (p.LocalName == "ol" || p.LocalName == "ul" || p.LocalName == "li" ||
                        p.LocalName == "p" || p.LocalName == "tr" || p.LocalName == "td" || p.LocalName == "table")
                        {
                            string t1 = shape.TextFrame.TextRange.Text;
                            if (t1.Length > 0 && !t1.EndsWith("\r"))
                                AddItemFromHtml_Text(slide, left, top, width, height, slideWidth, "\r", subFont, ref shape, ref newLeft, ref newTop, ref itemH, ref shapeList);

                        }
                    }
                    AddItemFromHtml_Text(slide, left, top, width, height, slideWidth, val, subFont, ref shape, ref newLeft, ref newTop, ref itemH, ref shapeList, tag, indent);
                }

            }
            else
            {
                // A table element ends the walk for its subtree, so none of its contents reach the
                // slide.
                if (p.LocalName == "table")//暂时不支持从html增加表格图片
                    return;

                if (shape != null && shape.Type == MsoShapeType.msoTextBox) //上一个shape是文本块
                {
                    if (p.LocalName == "ol" || p.LocalName == "ul" || p.LocalName == "li" ||
                        p.LocalName == "p" || p.LocalName == "tr" || p.LocalName == "td" || p.LocalName == "table")
                    {
                        string t1 = shape.TextFrame.TextRange.Text;
                        if (t1.Length > 0 && !t1.EndsWith("\r"))
                            AddItemFromHtml_Text(slide, left, top, width, height, slideWidth, "\r", subFont, ref shape, ref newLeft, ref newTop, ref itemH, ref shapeList);
                    }
                }
                // 遍历子元素
                foreach (var e in p.ChildNodes)
                {
                    // Text nodes are added with this element's font and list tag, and element
                    // children recurse with the same state. Comments and other node types are
                    // skipped, because the IElement cast gives null for them.
                    if (e.NodeName == "#text")
                    {
                        string val = e.TextContent;
                        // Replaces only the literal entity text "&nbsp;" left in the node text.
                        val = Regex.Replace(val, "&nbsp;", " ");
                        val = val.Replace("\r\n", "\r").Replace("\n", "\r");

                        if (!string.IsNullOrWhiteSpace(val.Replace('\r', ' ')))
                        {
                            AddItemFromHtml_Text(slide, left, top, width, height, slideWidth, val, subFont, ref shape, ref newLeft, ref newTop, ref itemH, ref shapeList, tag, indent);
                        }
                    }
                    else
                    {
                        IElement child = e as IElement;
                        if (child != null)
                            AddItemFromHtml_Element(slide, left, top, width, height, slideWidth, child, subFont, ref shape, ref newLeft, ref newTop, ref itemH, ref shapeList, tag, indent);
                    }
                }
            }
        }
        /// <summary>
        /// 将html的图像转化成幻灯片数据
        /// </summary>
        private static void AddItemFromHtml_Image(Slide slide, float left, float top, float width, float height, float slideWidth, IElement img, ref Shape shape, ref float newLeft, ref float newTop, ref float itemH, ref List<Shape> shapeList)
        {
            // Only a src that names an existing local file is inserted. A percent sign triggers
            // URL unescaping first, and a failed unescape keeps the raw value.
            string val = img.GetAttribute("src");
            string oriW = img.GetAttribute("width");
            string oriH = img.GetAttribute("height");
            if (val != null && val.Contains("%"))
            {
                try
                {
                    val = Uri.UnescapeDataString(val);
                }
                catch { }
            }
            if (!string.IsNullOrWhiteSpace(val) && System.IO.File.Exists(val))
            {
                float w = Utils.ConvertToSingle(oriW);
                float h = Utils.ConvertToSingle(oriH);

                // Wraps to a new row before placement when needed, using the element's declared
                // width and height attributes.
                PpUtils.AssertNewLeftTop(ref newLeft, ref newTop, ref itemH, ITEMH_DEFAULT, slideWidth, w, h, left, top);

                shape = PpUtils.AddPic(slide, val, newLeft, newTop, w, h);
                if (shape != null)
                {
                    newLeft = newLeft + shape.Width;
                    if (shape.Height > itemH)
                        itemH = shape.Height;

                    // newTop follows the picture's actual top, which the wrap may have moved down
                    // to a new row.
                    newTop = shape.Top;
                    shapeList.Add(shape);

                    // shape is cleared after the picture so the next text starts a fresh text box
                    // instead of appending to an earlier one. The else branch clears it as well.
                    shape = null;
                }
            }
            else
            {
                shape = null;
            }
        }


        /// <summary>
        /// 将html的多媒体对象转化成幻灯片数据
        /// </summary>
        private static void AddItemFromHtml_Media(Slide slide, float left, float top, float width, float height, float slideWidth, IElement media, ref Shape shape, ref float newLeft, ref float newTop, ref float itemH, ref List<Shape> shapeList)
        {
            // Mirrors AddItemFromHtml_Image but inserts through AddMedia. AddMedia returns null on
            // versions it does not handle, and in that case nothing is added to shapeList.
            string val = media.GetAttribute("src");
            string oriW = media.GetAttribute("width");
            string oriH = media.GetAttribute("height");
            if (val != null && val.Contains("%"))
            {
                try
                {
                    val = Uri.UnescapeDataString(val);
                }
                catch { }
            }
            if (!string.IsNullOrWhiteSpace(val) && System.IO.File.Exists(val))
            {
                float w = Utils.ConvertToSingle(oriW);
                float h = Utils.ConvertToSingle(oriH);

                PpUtils.AssertNewLeftTop(ref newLeft, ref newTop, ref itemH, ITEMH_DEFAULT, slideWidth, w, h, left, top);

                shape = PpUtils.AddMedia(slide, val, newLeft, newTop, w, h);
                if (shape != null)
                {
                    newLeft = newLeft + shape.Width;
                    if (shape.Height > itemH)
                        itemH = shape.Height;

                    newTop = shape.Top;
                    shapeList.Add(shape);

                    shape = null;
                }
            }
            else
            {
                shape = null;
            }
        }

        /// <summary>
        /// Writes a run of text either into the open text box (when shape is a text box) or into a
        /// new box. It then sizes the box to its text, positions it with AssertNewLeftTop and
        /// advances the flow. The box stays in shape, so following runs keep appending to it until
        /// an image, media item or non-text shape clears it.
        /// </summary>
        private static void AddItemFromHtml_Text(Slide slide, float left, float top, float width, float height, float slideWidth, string text, FontEx curFont, ref Shape shape, ref float newLeft, ref float newTop, ref float itemH, ref List<Shape> shapeList, string tag = null, int indent = 0)
        {
            if (!string.IsNullOrEmpty(text))
            {
                bool isAddToShapeList = true;
                if (shape != null)
                {
                    if (shape.Type != MsoShapeType.msoTextBox)
                        shape = null;
                    else
                    {
                        // Appending keeps the box where it is. The flow position is rewound to its
                        // left and top, and the box is not added to shapeList a second time.
                        newLeft = shape.Left;
                        newTop = shape.Top;
                        isAddToShapeList = false;
                    }
                }
                AddRectText(ref shape, slide, text, newLeft, newTop, width, height, curFont, tag, indent);
                if (shape != null)
                {
                    shape.TextFrame.WordWrap = MsoTriState.msoTrue;

                    // Capping first lets the wrapped text reflow to the area width. The next line
                    // then sets the box to the measured text plus margins, so a bound width of 300
                    // with margins of 7.2 on each side gives 314.4.
                    if (shape.TextFrame.TextRange.BoundWidth > width)
                        shape.Width = width;

                    shape.Width = shape.TextFrame.TextRange.BoundWidth + shape.TextFrame.MarginLeft + shape.TextFrame.MarginRight;
                    shape.Height = shape.TextFrame.TextRange.BoundHeight + shape.TextFrame.MarginTop + shape.TextFrame.MarginBottom;

                    // A wrap is forced only when shapes already exist and the run contains an
                    // inner paragraph break. A trailing "\r" alone does not count, so "a\r" does
                    // not force a wrap but "a\rb" does.
                    PpUtils.AssertNewLeftTop(ref newLeft, ref newTop, ref itemH, ITEMH_DEFAULT, slideWidth, Convert.ToSingle(shape.Width), Convert.ToSingle(shape.Height), left, top, shapeList.Count > 0 && text.TrimEnd('\r').Contains("\r"));

                    shape.Left = newLeft;
                    shape.Top = newTop;
                    newLeft = newLeft + shape.Width;
                    if (shape.Height > itemH)
                        itemH = shape.Height;
                    newTop = shape.Top;

                    if (isAddToShapeList)
                        shapeList.Add(shape);
                }
            }
        }

        /// <summary>
        /// Builds slide content from a string that TagSpliter splits into "Img" and "Txt" pairs. An
        /// Img value is an integer key into imagePath, and each Txt value becomes its own text box
        /// coloured with fontColor. Placement and the fitting passes work as in AddItemFromHtml.
        /// </summary>
        public static void AddItem(string content, Dictionary<int, ImageInfo> imagePath, Dictionary<int, ImageInfo> mediaPath, Slide slide, float left, float top, float width, float height, Color fontColor)
        {
            List<KeyValuePair<string, string>> keyValueList = TagSpliter.SplitText2MagWPair(content.Trim());

            float newLeft = left, newTop = top, itemH = ITEMH_DEFAULT;
            Shape tmpShape = null;
            List<Shape> shapeList = new List<Shape>(); // 当前slide上每次添加的对象都放在这个list里面

            List<int> newLineShapeIndexes = new List<int>();
            int i_key;
            float ori_w = 0, ori_h = 0;
            float sw = (slide.Parent as Presentation).PageSetup.SlideWidth;
            for (int n = 0; n < keyValueList.Count; n++)
            {
                KeyValuePair<string, string> kv = keyValueList[n];
                switch (kv.Key)
                {
                    case "Img":
                        if (imagePath != null)
                        {
                            // Convert.ToInt32 throws for a non-numeric value, and that exception
                            // leaves AddItem. Unknown keys and missing files are skipped silently.
                            i_key = Convert.ToInt32(kv.Value);
                            if (imagePath.ContainsKey(i_key))
                            {
                                var imginfo = imagePath[i_key];
                                if (!string.IsNullOrWhiteSpace(imginfo.path) && System.IO.File.Exists(imginfo.path))
                                {
                                    ori_w = Utils.ConvertToSingle(imginfo.width);
                                    ori_h = Utils.ConvertToSingle(imginfo.height);

                                    PpUtils.AssertNewLeftTop(ref newLeft, ref newTop, ref itemH, ITEMH_DEFAULT, sw, ori_w, ori_h, left, top);

                                    // 图片
                                    tmpShape = PpUtils.AddPic(slide, imginfo.path, newLeft, newTop, ori_w, ori_h); // AddImage
                                    // The picture is not added to the list here; the check after
                                    // the switch adds it and clears tmpShape.
                                    if (tmpShape != null)
                                    {
                                        newLeft = newLeft + tmpShape.Width;
                                        if (tmpShape.Height > itemH)
                                            itemH = tmpShape.Height;

                                        newTop = tmpShape.Top;
                                    }
                                }
                            }
                        }
                        break;
                    case "Txt":
                        if (!string.IsNullOrEmpty(kv.Value))
                        {
                            //处理文本
                            string txt = kv.Value.Replace("\r\n", "\r").Replace("\n", "\r");
                            if (!string.IsNullOrEmpty(txt))
                            {
                                // tmpShape is always null at this point, so every Txt pair gets a
                                // new text box in the default font before fontColor is applied.
                                AddRectText(ref tmpShape, slide, txt, newLeft, newTop, width, height);
                                if (tmpShape != null)
                                {
                                    tmpShape.TextFrame.WordWrap = MsoTriState.msoTrue;

                                    if (tmpShape.TextFrame.TextRange.BoundWidth > width)
                                        tmpShape.Width = width;

                                    tmpShape.Width = tmpShape.TextFrame.TextRange.BoundWidth + tmpShape.TextFrame.MarginLeft + tmpShape.TextFrame.MarginRight;
                                    tmpShape.Height = tmpShape.TextFrame.TextRange.BoundHeight + tmpShape.TextFrame.MarginTop + tmpShape.TextFrame.MarginBottom;

                                    PpUtils.AssertNewLeftTop(ref newLeft, ref newTop, ref itemH, ITEMH_DEFAULT, sw, Convert.ToSingle(tmpShape.Width), Convert.ToSingle(tmpShape.Height), left, top, shapeList.Count > 0 && txt.TrimEnd('\r').Contains("\r"));
                                    tmpShape.Left = newLeft;
                                    tmpShape.Top = newTop;

                                    // Packs blue into bits 16-23, green into 8-15 and red into
                                    // 0-7, with the top byte set, so red (255, 0, 0) becomes
                                    // 0xFF0000FF.
                                    tmpShape.TextFrame.TextRange.Font.Color.RGB = (int)((uint)((fontColor.B << 16) | (fontColor.G << 8) | (fontColor.R) | (255 << 24)));
                                    newLeft = newLeft + tmpShape.Width;
                                    if (tmpShape.Height > itemH)
                                        itemH = tmpShape.Height;
                                    newTop = tmpShape.Top;

                                    shapeList.Add(tmpShape);

                                    tmpShape = null;
                                }
                            }
                        }
                        break;
                }
                // Catches the picture from an Img pair; text boxes were already added and cleared
                // inside their case.
                if (tmpShape != null)
                {
                    shapeList.Add(tmpShape);
                    tmpShape = null;
                }

            }

            #region 调整整体布局
            // Same fitting loop as in AddItemFromHtml; newLineShapeIndexes stays empty here too.
            if (shapeList != null && shapeList.Count > 0)
            {
                float toH = height; // 布局区域的高度

                float currentLineH = DefaultHeight;
                float fontSize = -1;
                float tmpTop = top; // 底部的最大坐标
                float preTmpTop = -1;
                do
                {
                    preTmpTop = tmpTop;
                    tmpTop = RelocateShapes(shapeList, currentLineH, ref fontSize, toH, width, left, top, newLineShapeIndexes);
                    if (preTmpTop > top && preTmpTop <= tmpTop)
                        break;
                    if (tmpTop > top + toH && (fontSize < 0 || fontSize > MinFontSize))
                    {
                        currentLineH = currentLineH * 0.8f;
                    }
                    else
                        break;

                } while (currentLineH >= MinLineHeight);

                MakeVerticalSpacingEqual(shapeList, tmpTop, top, toH);
            }
            #endregion
        }

        /// <summary>
        /// Decides whether the next shape still fits on the current row. A wrap can happen only
        /// once the row already holds content, meaning the left edge has moved 3 or more points
        /// past designLeft. It then wraps on forceNL, on reaching the slide's right edge, or when
        /// the shape is taller than twice the row height. Otherwise the row height grows to the
        /// shape height. Example: with designLeft 100, left 300 and slideWidth 960, a width of 200
        /// stays on the row, while a width of 700 reaches 1000 and wraps.
        /// </summary>
        internal static void AssertNewLeftTop(ref float shapeLeft, ref float shapeTop, ref float itemH, float itemH_Default, float slideWidth, float shapeWidth, float shapeHeight, float designLeft, float designTop, bool forceNL = false)
        {
            if (shapeLeft - designLeft >= 3) //起始位置左移 一定量时 换行
            {
                if (forceNL || shapeLeft + shapeWidth >= slideWidth || shapeHeight > itemH * 2)
                {
                    shapeLeft = designLeft;
                    shapeTop = shapeTop + itemH;
                    itemH = itemH_Default;
                    // A wrap moves to designLeft, drops by itemH and resets itemH to the default.
                    // It returns without raising itemH to the new shape's height; the callers do
                    // that after placing the shape.
                    return;
                }
            }
            if (shapeHeight > itemH)
                itemH = shapeHeight;
        }

        /// <summary>
        /// 根据区域高度调整图形的字号和位置
        /// </summary>
        public static float RelocateShapes(List<Shape> shapeList, float lineH, ref float fontSize, float designH, float designW, float left, float top, List<int> newLineShapeIndexes = null)
        {
            // Re-flows every shape from a vertically centred start, wrapping rows at left +
            // designW and shrinking oversized text and pictures, then returns the lowest bottom
            // edge it produced. An empty or null list returns top, which the callers treat as
            // fitting.
            if (shapeList == null || shapeList.Count == 0)
                return top;

            // defaultH keeps the line height the pass started with, so each new row resets lineH
            // to it after a tall shape enlarged the previous row.
            float curLeft = left, defaultH = lineH, bottomMax = 0;
            foreach (var item in shapeList)
            {
                if (bottomMax < item.Top + item.Height)
                    bottomMax = item.Top + item.Height;
            }
            // The current content height, capped at designH, is used to centre the block. Top 100,
            // designH 300 and a lowest bottom of 250 give realH 150 and a start of 100 + (300 -
            // 150) / 2 = 175.
            float realH = bottomMax - top;
            if (realH > designH)
            {
                realH = designH;
            }

            float defaultTop = top + (designH - realH) / 2;

            float realTop = defaultTop;

            // Pictures taller than this limit are scaled down. A lone shape may use 80% of the
            // area height, while with several shapes the limit is one line height.
            float couldAdjustH = designH * 0.8f;
            if (shapeList.Count > 1)
            {
                couldAdjustH = lineH;
            }

            float botttomMax = defaultTop;
            bool newLine = false;
            int leftAlignMode = 0; //0正常

            for (int i = 0; i < shapeList.Count; i++)
            {
                // Zero-size shapes are skipped entirely: they are not moved, not counted in the
                // bottom edge and do not advance the row.
                if (shapeList[i].Height <= 0 || shapeList[i].Width <= 0)
                    continue;

                // Small non-text shapes are enlarged to three quarters of the line height with
                // their aspect kept. At lineH 40, a picture 20 wide and 15 high becomes 40 wide
                // and 30 high.
                if (shapeList[i].Height < lineH * 0.75f && shapeList[i].TextFrame.HasText == MsoTriState.msoFalse)
                {
                    var soriratio = lineH * 0.75f / shapeList[i].Height;
                    var w = (shapeList[i].Width * soriratio);
                    shapeList[i].Height = lineH * 0.75f;
                    shapeList[i].Width = w;
                }
                newLine = false;

                if (shapeList[i].TextFrame.HasText == MsoTriState.msoTrue && !string.IsNullOrEmpty(shapeList[i].TextFrame.TextRange.Text))
                {
                    // Text wider than the area is narrowed to designW, so it wraps inside the area
                    // before its height is measured.
                    if (shapeList[i].Width > designW)
                    {
                        shapeList[i].Width = designW;
                    }
                    // Text is shrunk when its block is taller than the area or its first character
                    // is taller than a line, provided its font is above MinFontSize.
                    if (((shapeList[i].TextFrame.TextRange.BoundHeight > designH || shapeList[i].TextFrame.TextRange.Characters(1, 1).BoundHeight > lineH)) && shapeList[i].TextFrame.TextRange.Font.Size > MinFontSize)
                    {
                        // The first shrinking shape records its size as the shared fontSize. Later
                        // shapes larger by more than half a point drop to it first, so shrunken
                        // text stays consistent across shapes and passes.
                        if (fontSize < 0)
                        {
                            fontSize = shapeList[i].TextFrame.TextRange.Font.Size;
                        }
                        else
                        {
                            if (shapeList[i].TextFrame.TextRange.Font.Size - fontSize > 0.5f)
                            {
                                shapeList[i].TextFrame.TextRange.Font.Size = fontSize;
                            }
                        }
                        if (shapeList[i].TextFrame.TextRange.Font.Size > MinFontSize)
                        {
                            // Decrements one point at a time until the text passes both tests or
                            // reaches MinFontSize.
                            while (((shapeList[i].TextFrame.TextRange.BoundHeight > designH || shapeList[i].TextFrame.TextRange.Characters(1, 1).BoundHeight > lineH)))
                            {
                                shapeList[i].TextFrame.TextRange.Font.Size--;
                                if (shapeList[i].TextFrame.TextRange.Font.Size <= MinFontSize)
                                    break;
                            }
                            // After shrinking, the box is narrowed to its measured text plus
                            // margins; it is never widened here.
                            float w = shapeList[i].TextFrame.TextRange.BoundWidth + shapeList[i].TextFrame.MarginLeft + shapeList[i].TextFrame.MarginRight;
                            if (shapeList[i].Width > w)
                            {
                                shapeList[i].Width = w;
                            }
                            // A smaller size becomes the new shared fontSize. If this happened
                            // after the first shape, the earlier shapes were laid out at a larger
                            // size, so leftAlignMode 1 requests a second pass.
                            if (fontSize - shapeList[i].TextFrame.TextRange.Font.Size > 0.5f)
                            {
                                fontSize = shapeList[i].TextFrame.TextRange.Font.Size;
                                if (i > 0)
                                    leftAlignMode = 1;
                            }
                        }
                    }
                }
                else if (shapeList[i].Height > couldAdjustH && shapeList[i].Type != MsoShapeType.msoTable && leftAlignMode < 2)
                {
                    // All three cases keep the aspect ratio. A shape taller than the area is
                    // fitted to designH, one more than twice couldAdjustH shrinks by 20%, and the
                    // rest are fitted to couldAdjustH. With couldAdjustH 40, a 100 x 60 picture
                    // becomes 66.7 x 40, and a 100 x 90 one becomes 80 x 72.
                    if (shapeList[i].Height > designH)
                    {
                        var w = shapeList[i].Width * designH / shapeList[i].Height;
                        shapeList[i].Height = designH;
                        shapeList[i].Width = w;
                    }
                    else if (shapeList[i].Height > couldAdjustH * 2)
                    {
                        var h = shapeList[i].Height * 0.8f;
                        var w = shapeList[i].Width * 0.8f;
                        shapeList[i].Height = h;
                        shapeList[i].Width = w;
                    }
                    else
                    {
                        var w = shapeList[i].Width * couldAdjustH / shapeList[i].Height;
                        shapeList[i].Height = couldAdjustH;
                        shapeList[i].Width = w;
                    }
                }

                // A shape that would cross left + designW, or whose index is listed in
                // newLineShapeIndexes, starts a new row. This never happens when the shape is
                // already first on its row.
                if (curLeft > left)
                {
                    if ((newLineShapeIndexes != null && newLineShapeIndexes.Contains(i)) || curLeft + shapeList[i].Width > left + designW)
                    {
                        curLeft = left;
                        defaultTop = defaultTop + lineH;
                        realTop = realTop + lineH;
                        lineH = defaultH;
                    }
                }
                if (newLine && curLeft - left > 0.5)
                {
                    newLine = false;
                }
                // Text boxes sit on defaultTop and other shapes on realTop. Both start equal and
                // advance together, so they share each row's top.
                if (shapeList[i].TextFrame.HasText == MsoTriState.msoTrue)
                {
                    shapeList[i].Left = curLeft;
                    shapeList[i].Top = defaultTop;
                }
                else
                {
                    shapeList[i].Left = curLeft;
                    shapeList[i].Top = realTop;
                }
                // The tallest shape on a row sets how far the next row drops.
                if (shapeList[i].Height > lineH)
                    lineH = shapeList[i].Height;
                curLeft = curLeft + shapeList[i].Width;
                // A shape that reaches the right edge exactly closes its row at once.
                if (curLeft >= left + designW)
                {
                    curLeft = left;
                    defaultTop = defaultTop + lineH;
                    realTop = realTop + lineH;
                    lineH = defaultH;
                }
                else if (newLine)
                {
                    shapeList[i].Left = shapeList[i].Left + (left + designW - curLeft);
                    curLeft = left;
                    defaultTop = defaultTop + lineH;
                    realTop = realTop + lineH;
                    lineH = defaultH;
                }

                // botttomMax starts at the centred top, so the return value is the bottom of the
                // newly laid-out block, not of the original positions.
                if (botttomMax < shapeList[i].Top + shapeList[i].Height)
                {
                    botttomMax = shapeList[i].Top + shapeList[i].Height;
                }

                // After the last shape, leftAlignMode 1 restarts the loop from index 0 (i = -1
                // before the increment) with the original centred top. Every shape is then placed
                // again at the shared font size, and mode 2 prevents a third pass.
                if (i >= shapeList.Count - 1 && leftAlignMode == 1)
                {
                    leftAlignMode = 2;
                    i = -1;
                    curLeft = left;
                    defaultTop = top + (designH - realH) / 2;
                    realTop = defaultTop;
                    lineH = defaultH;
                    botttomMax = defaultTop;
                }
            }
            return botttomMax;
        }

        /// <summary>
        /// 根据路径处理添加一个视频或者音频,如果指定了图像大小，则图形为指定大小，否则保持原始大小。
        /// </summary>
        /// <param name="filepath">媒体文件路径</param>
        [HandleProcessCorruptedStateExceptions]
        public static Shape AddMedia(Slide slide, string filepath, float left, float top, float width, float height)
        {
            // Inserts a media file embedded in the document, but only on the WPP version or
            // PPT2010 and later. Elsewhere, or when insertion throws, it returns null. The
            // HandleProcessCorruptedStateExceptions attribute lets the catch below also receive
            // corrupted-state exceptions from the COM call.
            Shape addS = null;
            try
            {
                if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP || Globals.ThisAddIn.AppVersion >= ThisAddIn.ApplicationVersion.PPT2010)
                {
                    addS = slide.Shapes.AddMediaObject2(filepath, MsoTriState.msoFalse, MsoTriState.msoTrue, left, top);
                }
            }
            catch { addS = null; }
            // A positive requested size is applied only when the inserted shape exceeds it in
            // either dimension, and then both sides are set exactly, so a 640 x 360 clip with a
            // requested 320 x 320 becomes 320 x 320.
            if (addS != null && width > 0 && height > 0)
            {
                if (addS.Width > width || addS.Height > height)
                {
                    addS.Width = width;
                    addS.Height = height;
                }
            }
            return addS;
        }

        /// <summary>
        /// 根据路径处理添加一个图像,如果指定了图像大小，则图形为指定大小，否则保持原始大小。
        /// </summary>
        /// <param name="filepath">图像文件路径</param>
        [HandleProcessCorruptedStateExceptions]
        public static Shape AddPic(Slide slide, string filepath, float left, float top, float width, float height)
        {
            // Same pattern for pictures. Files with an .svg extension are not inserted and give
            // null, as do insertion errors.
            Shape addS = null;
            try
            {
                if (System.IO.Path.GetExtension(filepath).ToLower() != ".svg")
                    addS = slide.Shapes.AddPicture(filepath, MsoTriState.msoFalse, MsoTriState.msoTrue, left, top);
            }
            catch { addS = null; }
            // Sizing follows AddMedia: it applies only when width and height are both positive and
            // the picture exceeds one of them.
            if (addS != null && width > 0 && height > 0)
            {
                if (addS.Width > width || addS.Height > height)
                {
                    addS.Width = width;
                    addS.Height = height;
                }
            }
            return addS;
        }

        private static FontEx GetDefaultFont()
        {
            // Returns a new object on each call, so callers may change it freely. Size 26 and RGB
            // 0 match the formatting that AddRect applies.
            return new FontEx()
            {
                Name = "Microsoft Yahei",
                Size = 26,
                RGB = 0,
                Bold = false,
                Underline = false,
                Superscript = false,
                Subscript = false,
                Italic = false,
                Strike = false,
                Symbol = false,
                LinkStart = 0,
                LinkEnd = 0,
                Shadow = null,
                Highlight = 0
            };
        }

        /// <summary>
        /// 添加一个文本框，并根据指定的字体文本大小，填充内容。(默认居左，支持添加）
        /// </summary>
        public static void AddRectText(ref Shape shape, Slide slide, string text, float left, float top, float width, float height, FontEx curFont = null, string tag = "", int indent = 0)
        {
            // Inserts text into an existing box or a new one and formats only the inserted run, so
            // earlier runs keep their own fonts.
            if (curFont == null)
            {
                curFont = GetDefaultFont();
            }
            if (shape == null)
            {
                // The placeholder space that AddRect writes and formats is cleared, leaving an
                // empty box for the insert below.
                shape = AddRect(slide, left, top, width, height, " ");

                shape.TextFrame.TextRange.Text = "";
            }
            else
            {
                // An existing box is only ever widened to width, never narrowed.
                if (shape.Width < width)
                {
                    shape.Width = width;
                }
            }
            // InsertAfter returns the range of the new text, and every font setting below applies
            // to that range.
            TextRange tr = shape.TextFrame.TextRange.InsertAfter(text);
            tr.Font.Color.RGB = curFont.RGB;
            tr.Font.Size = curFont.Size;
            tr.Font.Name = curFont.Name;
            tr.Font.NameAscii = curFont.Name;
            tr.Font.NameOther = curFont.Name;
            tr.Font.NameFarEast = curFont.Name;
            tr.Font.Bold = curFont.Bold ? MsoTriState.msoTrue : MsoTriState.msoFalse;
            tr.Font.Underline = curFont.Underline ? MsoTriState.msoTrue : MsoTriState.msoFalse;
            tr.Font.Superscript = curFont.Superscript ? MsoTriState.msoTrue : MsoTriState.msoFalse;
            tr.Font.Subscript = curFont.Subscript ? MsoTriState.msoTrue : MsoTriState.msoFalse;
            tr.Font.Italic = curFont.Italic ? MsoTriState.msoTrue : MsoTriState.msoFalse;

            // A null tag leaves bullets untouched, and any other value resets them. "ol" and
            // "ol_li" number with Arabic digits and a period, "ul" and "ul_li" use plain bullets,
            // and the rest clears them.
            if (tag != null)
            {
                switch (tag)
                {
                    case "ol_li":
                    case "ol":
                        tr.ParagraphFormat.Bullet.Type = PpBulletType.ppBulletNumbered;
                        tr.ParagraphFormat.Bullet.Style = PpNumberedBulletStyle.ppBulletArabicPeriod;
                        break;
                    case "ul_li":
                    case "ul":
                        tr.ParagraphFormat.Bullet.Type = PpBulletType.ppBulletUnnumbered;
                        break;
                    default:
                        tr.ParagraphFormat.Bullet.Type = PpBulletType.ppBulletNone;
                        break;
                }
            }
            // Indent is clamped to the range 1 to 5 before it is applied. A value of 0 or less
            // keeps the current level, which AddRect sets to 1 for new boxes.
            if (indent > 0) //缩进
            {
                if (indent > 5)
                    indent = 5;
                if (tr.IndentLevel != indent)
                    tr.IndentLevel = indent;
            }

        }

        /// <summary>
        /// 根据指定的位置、字号、文字，添加一个无填充、无边框、黑色文字的文本框。
        /// </summary>
        public static Shape AddRect(Slide slide, float left, float top, float width, float height, string text, float fontSize = 26)
        {
            // Creates a horizontal text box and styles it as borderless, unfilled, left-aligned,
            // vertically centred and auto-sized to its text.
            Shape shp = slide.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, left, top, width, height);

            try
            {
                // On the WPP version the new box is read again as the last shape in the
                // collection, and the styling below is applied to that object.
                if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                {
                    shp = slide.Shapes[slide.Shapes.Count];
                }
            }
            catch { }

            shp.TextFrame.TextRange.Text = text;
            shp.TextFrame.TextRange.ParagraphFormat.Bullet.Type = PpBulletType.ppBulletNone;
            shp.TextFrame.AutoSize = PpAutoSize.ppAutoSizeShapeToFitText;
            shp.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
            shp.TextFrame.Orientation = MsoTextOrientation.msoTextOrientationHorizontal;
            // Fill and line are also hidden outright just below, so the colour values set here do
            // not show.
            shp.Fill.ForeColor.RGB = Color.Transparent.ToArgb();
            shp.Line.ForeColor.RGB = Color.Transparent.ToArgb();
            shp.Fill.Visible = MsoTriState.msoFalse;
            shp.Line.Weight = 1.0F;
            shp.Line.Visible = MsoTriState.msoFalse;
            shp.TextFrame.TextRange.Font.Color.RGB = 0;
            shp.TextFrame.TextRange.ParagraphFormat.Alignment = PpParagraphAlignment.ppAlignLeft;
            shp.TextFrame.TextRange.IndentLevel = 1;
            shp.TextFrame.TextRange.Font.Size = fontSize;
            shp.TextFrame.TextRange.Font.Name = "Microsoft Yahei";
            shp.TextFrame.TextRange.Font.NameAscii = "Microsoft Yahei";
            shp.TextFrame.TextRange.Font.NameOther = "Microsoft Yahei";
            shp.TextFrame.TextRange.Font.NameFarEast = "Microsoft Yahei";
            return shp;
        }

        /// <summary>
        /// 添加表格
        /// </summary>
        public static Shape AddTable(Slide slide, HtmlParseResult htmlRes, int ID, int nRs, int nCs, float left, float top, List<float> rowH, List<float> colW)
        {
            // Builds an nRs x nCs table whose total size is the sum of rowH and colW. rowH needs
            // at least nRs entries and colW at least nCs. Cell content comes from the grid stored
            // under ID in htmlRes.TableRectData.
            List<List<CellInfo>> TList = htmlRes.TableRectData[ID];
            float height = 0, width = 0;
            for (int i = 0; i < rowH.Count; i++)
            {
                height += rowH[i];
            }
            for (int i = 0; i < colW.Count; i++)
            {
                width += colW[i];
            }
            Shape currentShape = slide.Shapes.AddTable(nRs, nCs, left, top, width, height);
            Microsoft.Office.Interop.PowerPoint.Table currentTable = currentShape.Table;
            currentTable.ApplyStyle("{5940675A-B579-460E-94D1-54222C63F5DA}");
            currentShape.Height = height;
            currentShape.Width = width;
            // Row height and column width are applied again for every cell; PowerPoint rows,
            // columns and cells are 1-based, hence the + 1.
            for (int i = 0; i < nRs; i++)
            {
                for (int j = 0; j < nCs; j++)
                {
                    //制定每个表格的大小
                    currentTable.Rows[i + 1].Height = rowH[i];
                    currentTable.Columns[j + 1].Width = colW[j];
                    Cell cell = currentTable.Cell(i + 1, j + 1); // Table's Cell Index begin with 1 
                    // Cells beyond the parsed grid, or with empty content, stay blank.
                    if (i < TList.Count && j < TList[i].Count && !string.IsNullOrEmpty(TList[i][j].content))
                    {
                        string content = TList[i][j].content.Trim();

                        if (!string.IsNullOrEmpty(content))
                        {
                            // Cell content is split the same way as in AddItem. Every Txt part is
                            // concatenated into the cell text, and an Img part fills the cell
                            // background with the picture, so when there are several images the
                            // last one shows.
                            List<KeyValuePair<string, string>> keyValueList = TagSpliter.SplitText2MagWPair(content);

                            StringBuilder txt = new StringBuilder();
                            for (int n = 0; n < keyValueList.Count; n++)
                            {
                                switch (keyValueList[n].Key)
                                {
                                    case "Img":
                                        //插入图片
                                        int i_key = Convert.ToInt32(keyValueList[n].Value);
                                        // continue moves to the next part when the image key is
                                        // unknown; a non-numeric key throws from Convert.ToInt32.
                                        if (!htmlRes.ImagePath.ContainsKey(i_key)) continue;
                                        ImageInfo imginfo = htmlRes.ImagePath[i_key];

                                        #region 插入图片
                                        cell.Shape.Fill.Visible = MsoTriState.msoTrue;
                                        cell.Shape.Fill.Transparency = 0;
                                        cell.Shape.Fill.UserPicture(imginfo.path);//填充
                                        #endregion

                                        break;
                                    case "Txt":
                                        txt.Append(keyValueList[n].Value);
                                        //插入文字
                                        break;
                                    default: break;

                                }
                            }
                            // Margins are zeroed for every cell with content, even when only an
                            // image part was found.
                            cell.Shape.TextFrame.MarginTop = 0; // 设置文本框上边距
                            cell.Shape.TextFrame.MarginRight = 0; // 设置文本框右边距
                            cell.Shape.TextFrame.MarginLeft = 0; // 设置文本框左边距
                            cell.Shape.TextFrame.MarginBottom = 0; // 设置文本框下边距
                            if (!string.IsNullOrEmpty(txt.ToString()))
                                cell.Shape.TextFrame.TextRange.Text = txt.ToString();
                            // The table's total width is set again after each filled cell.
                            currentShape.Width = width;
                        }
                    }
                }
            }
            return currentShape;
        }
        /// <summary>
        /// Shifts every shape down by one shared amount, computed from the block's bottom, the
        /// first shape's top and the area. Shapes are never moved up, and offsets of 5 points or
        /// less are ignored. Example: top 100, designH 300, curBottom 250 and a first top of 175
        /// give 100 + (300 - 425) / 2 = 37.5, so everything moves down 37.5. Errors reading or
        /// setting positions are swallowed.
        /// </summary>
        public static void MakeVerticalSpacingEqual(List<Shape> shapeList, float curBottom, float top, float designH)
        {
            if (shapeList != null && shapeList.Count > 0)
            {
                try
                {
                    float firstTop = shapeList[0].Top;
                    float dis = top + (designH - (curBottom + firstTop)) / 2;
                    if (dis > 5)
                    {
                        for (int i = 0; i < shapeList.Count; i++)
                        {
                            shapeList[i].Top += dis;
                        }
                    }
                }
                catch { }
            }
        }
    }

}
