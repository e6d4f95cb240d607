/*
 * Turns the body of an HTML fragment into plain text, putting numbered markers such as #Img:0#,
 * #Media:0# and #Table:0# where images, audio or video, and tables stood. It records what each
 * marker refers to in an HtmlParseResult. GetContentFromHtml walks the top-level body nodes and
 * hands each one to the image, media or table parser, or to the recursive text walker
 * HTML_ParseTextByElement. A marker's number is the current size of the matching dictionary, so
 * one HtmlParseResult must be passed along through a whole parse. Table parsing rewrites the table
 * element in place before it stores the table's HTML and cell grid, and it uses the shared Doc
 * only to create replacement nodes.
 */
using AngleSharp.Dom;
using AngleSharp.Dom.Events;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Rain
{
    /// <summary>
    /// Holds the src, width and height attributes of one image or media element exactly as given,
    /// so a field is null when its attribute is absent.
    /// </summary>
    public class ImageInfo
    {
        public string src = "";
        public string width = "";
        public string height = "";
        public string path = "";
        
        public ImageInfo(string _src, string _width, string _height)
        {
            this.src = _src;
            this.width = _width;
            this.height = _height;
        }
    }
    /// <summary>
    /// One table cell as text plus its width and height attributes, which fall back to the row's
    /// values in HTMLTable_ParseTableToRect.
    /// </summary>
    public class CellInfo
    {
        public string content = "";
        public string width = "";
        public string height = "";

        public CellInfo(string _content, string _width, string _height)
        {
            this.content = _content;
            this.width = _width;
            this.height = _height;
        }
    }
    /// <summary>
    /// Collects the side data of one parse; in each dictionary the key is the number used in the
    /// matching marker, e.g. ImagePath[2] belongs to #Img:2#.
    /// </summary>
    public class HtmlParseResult
    {
        // html 纯文本内容。
        public string TextContent = "";
        // 图片路径列表，key代表出现先后顺序，从left到Right开始
        public Dictionary<int, ImageInfo> ImagePath = new Dictionary<int, ImageInfo>();
        // 音视频路径列表，key代表出现先后顺序，从left到Right开始
        public Dictionary<int, ImageInfo> MediaPath = new Dictionary<int, ImageInfo>();
        // 表格原始数据
        public Dictionary<int, string> TableDataList = new Dictionary<int, string>();
        // 表格行列数据
        public Dictionary<int, List<List<CellInfo>>> TableRectData = new Dictionary<int, List<List<CellInfo>>>();
    }
    class HtmlParser
    {
        // 以下这几个就是要替换图片、音视频和表格的时候插入的标记
        internal const string ImageMagicWord = "#Img:{0}#";
        internal const string MediaMagicWord = "#Media:{0}#";
        internal const string TableMagicWord = "#Table:{0}#";
        // 是测试用的html文本
        private const string C_Text = "<p class=MsoNormal>aaaa<a>aaaaa</a><span lang=EN-US>&nbsp;&nbsp; A</span><span\r\nstyle='font-family:宋体'>：</span><span lang=EN-US>CH<sub>3</sub>CH<sub>3</sub>&nbsp;&nbsp;&nbsp;&nbsp;\r\nB</span><span style='font-family:宋体'>：</span><span lang=EN-US> CH<sub>2</sub>=CH<sub>2</sub>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;\r\n C</span><span style='font-family:宋体'>：</span><span lang=EN-US>C<sub>6</sub>H<sub>6</sub>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;\r\nD</span><span style='font-family:宋体'>：</span><span lang=EN-US>CH≡CH</span>aaaa</p>";

        // 文档类型
        private static IHtmlDocument s_doc;
        /// <summary>
        /// Parsed from C_Text once, on first access, and kept in s_doc; HTML_ParseTable uses it
        /// only to create new text and element nodes, whose text it then sets itself.
        /// </summary>
        public static IHtmlDocument Doc
        {
            get
            {
                if (s_doc == null)
                {
                    s_doc = (new AngleSharp.Html.Parser.HtmlParser()).ParseDocument(C_Text);
                }
                return s_doc;
            }
        }
        /// <summary>
        /// 从些Html获取文本内容
        /// </summary>
        /// <param name="html">html文本</param>
        /// <returns></returns>
        internal static string GetContentFromHtml(string html)
        {
            StringBuilder sb = new StringBuilder();

            try
            {
                // The input must be well-formed XML with a single root; any parse failure lands in
                // the catch, which returns the input unchanged, markup included.
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(html);
                // Only element and text children of the document are read, so a declaration or
                // comments are skipped; e.g. <p>a<b>b</b></p> gives ab.
                for (int i = 0; i < xmlDoc.ChildNodes.Count; i++)
                {
                    if (xmlDoc.ChildNodes[i].NodeType == XmlNodeType.Element || xmlDoc.ChildNodes[i].NodeType == XmlNodeType.Text)
                    {
                        sb.Append(xmlDoc.ChildNodes[i].InnerText);
                    }
                }
                string resString = sb.ToString();
                return resString;
            }
            catch
            {
                return html;
            }
        }
        /// <summary>
        /// 从Html里获取文本内容
        /// </summary>
        /// <param name="html">html内容</param>
        /// <param name="htmlRes">解析结果</param>
        /// <returns></returns>
        internal static string GetContentFromHtml(string html, ref HtmlParseResult htmlRes)
        {
            // A null result object is replaced here, and because it is passed by ref the caller
            // receives the new instance.
            if (htmlRes == null)
            {
                htmlRes = new HtmlParseResult();
            }
            StringBuilder sb = new StringBuilder();

            try
            {
                var doc = (new AngleSharp.Html.Parser.HtmlParser()).ParseDocument(html);
                if (doc != null)
                {
                    // Only the direct children of body are dispatched; text nodes at this level
                    // are appended as parsed, without the newline-to-space change the element
                    // walker applies.
                    var body = doc.QuerySelector("body");
                    if (body != null)
                    {
                        foreach (var node in body.ChildNodes)
                        {
                            if (node != null)
                            {
                                //首先处理文本类型的节点
                                if (node.NodeType == NodeType.Text)
                                {
                                    sb.Append(node.TextContent);

                                }
                                //处理元素节点
                                else if (node.NodeType == NodeType.Element)
                                {
                                    IElement ele = node as IElement;
                                    if (ele != null)
                                    {
                                        //如果是图片需要先假设一个替代文本提供给替换
                                        if (ele.LocalName == "img")
                                        {
                                            sb.Append(HTML_ParseImage(ele, ref htmlRes));
                                        }
                                        //表格解析
                                        else if (ele.LocalName == "table")
                                        {
                                            sb.Append(HTML_ParseTable(ele, ref htmlRes));
                                        }
                                        else if (ele.LocalName == "audio" || ele.LocalName == "video")
                                        {
                                            sb.Append(HTML_ParseMedia(ele, ref htmlRes));
                                        }
                                        else
                                        {
                                            // Any other element, such as p or div, goes through
                                            // the recursive walker, which still finds images,
                                            // media and tables nested inside it.
                                            sb.Append(HTML_ParseTextByElement(ele, ref htmlRes));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                string resString = sb.ToString();
                return resString;
            }
            catch
            {
                // On any exception the raw html is returned, while the entries already added to
                // htmlRes stay in place.
                return html;
            }
        }
        /// <summary>
        /// 解析HTML图片
        /// </summary>
        /// <param name="img"></param>
        /// <param name="htmlRes"></param>
        /// <param name="replaceMode"></param>
        /// <returns></returns>
        private static string HTML_ParseImage(IElement img, ref HtmlParseResult htmlRes, Dictionary<string, List<INode>> replaceMode = null)
        {
            if (htmlRes == null)
            {
                htmlRes = new HtmlParseResult();
            }
            string src = img.GetAttribute("src");
            string width = img.GetAttribute("width");
            string height = img.GetAttribute("height");
            // The marker number is the count of images recorded so far, e.g. with two earlier
            // images this one is stored as ImagePath[2] and returned as #Img:2#.
            var ind = htmlRes.ImagePath.Count;
            htmlRes.ImagePath[ind] = new ImageInfo(src, width, height);
            var replaceStr = string.Format(ImageMagicWord, ind);

            // When a replaceMode map is given, as during table parsing, the element is also listed
            // under its marker so the caller can swap it for marker text afterwards.
            if (replaceMode != null)
            {
                if (!replaceMode.ContainsKey(replaceStr))
                {
                    List<INode> l = new List<INode>();
                    l.Add(img);
                    replaceMode.Add(replaceStr, l);
                }
                else
                {
                    replaceMode[replaceStr].Add(img);
                }
            }
            return replaceStr;
        }
        /// <summary>
        /// 解析HTML音视频
        /// </summary>
        /// <param name="media"></param>
        /// <param name="htmlRes"></param>
        /// <param name="replaceMode"></param>
        /// <returns></returns>
        private static string HTML_ParseMedia(IElement media, ref HtmlParseResult htmlRes, Dictionary<string, List<INode>> replaceMode = null)
        {
            if (htmlRes == null)
            {
                htmlRes = new HtmlParseResult();
            }
            string src = media.GetAttribute("src");
            string width = media.GetAttribute("width");
            string height = media.GetAttribute("height");
            // Media is numbered on its own through MediaPath, so #Media:0# and #Img:0# can both
            // occur.
            var ind = htmlRes.MediaPath.Count;
            htmlRes.MediaPath[ind] = new ImageInfo(src, width, height);
            var replaceStr = string.Format(MediaMagicWord, ind);

            if (replaceMode != null)
            {
                if (!replaceMode.ContainsKey(replaceStr))
                {
                    List<INode> l = new List<INode>();
                    l.Add(media);
                    replaceMode.Add(replaceStr, l);
                }
                else
                {
                    replaceMode[replaceStr].Add(media);
                }
            }
            return replaceStr;
        }
        /// <summary>
        /// 解析HTML表格
        /// </summary>
        /// <param name="table"></param>
        /// <param name="htmlRes"></param>
        /// <returns></returns>
        private static string HTML_ParseTable(IElement table, ref HtmlParseResult htmlRes)
        {
            if (htmlRes == null)
            {
                htmlRes = new HtmlParseResult();
            }
            // The table number is the count of tables already stored; OuterHtml is saved now and
            // overwritten below as the element is rewritten.
            int ind = htmlRes.TableDataList.Keys.Count();
            htmlRes.TableDataList.Add(ind, table.OuterHtml);

            Dictionary<string, List<INode>> tdRaws = new Dictionary<string, List<INode>>();
            // First pass: with tableReplaceImageMode true the walker treats this table and any
            // nested ones as text instead of calling HTML_ParseTable again, and it records images
            // and media in tdRaws. Its text result is discarded, but it also trims trailing
            // whitespace inside sub and sup elements in the DOM.
            HTML_ParseTextByElement(table, ref htmlRes, tdRaws, true);

            //////将表格作为图片替换也可以保留样式， 替换图片结尾加一个\r到时候可以处习
            foreach (var item in tdRaws)
            {
                if (item.Key != null && Doc != null)
                {
                    foreach (var node in item.Value)
                    {
                        // Each recorded image or media node is replaced in the live table by a
                        // text node that holds its marker, so the stored HTML and the cell text
                        // show #Img:n# or #Media:n# in place of the element.
                        var blankText = Doc.CreateTextNode(item.Key);
                        node.Parent.ReplaceChild(blankText, node);
                    }
                }
            }

            htmlRes.TableDataList[ind] = table.OuterHtml;

            //////将表格作为图片替换也可以保留样式， 替换图片结尾加一个\r到时候可以处习
            string imgStr = string.Format(TableMagicWord, ind);
            var tdDic = new Dictionary<string, List<INode>>();
            // Second pass: collects td cells keyed by their flattened text and replaces each one
            // with a new element of the same name that holds only that text, which drops the
            // cell's attributes and inner markup. Cells with blank text are not collected and keep
            // their content.
            HTMLTable_ParseTableContent(table, tdDic);
            foreach (var item in tdDic)
            {
                if (item.Key != null && Doc != null)
                {
                    foreach (var node in item.Value)
                    {
                        var p = node as IElement;
                        var newP = Doc.CreateElement(p.LocalName);
                        newP.TextContent = item.Key;
                        p.ParentElement.ReplaceChild(newP, p);
                    }
                }
            }


            // The grid is read after both rewrites, so the cell text already contains the markers.
            var table2D = HTMLTable_ParseTableToRect(table);
            htmlRes.TableRectData.Add(ind, table2D);
            StringBuilder sb = new StringBuilder();
            // The result is the table marker followed by a line break, e.g. #Table:0# for the
            // first table.
            sb.Append(imgStr);
            sb.AppendLine();
            string resStr = sb.ToString();
            htmlRes.TableDataList[ind] = table.OuterHtml;
            return resStr;
        }
        /// <summary>
        /// 强制解析单元格html中的内容为文本
        /// </summary>
        /// <param name="tableRoot"></param>
        /// <param name="tds"></param>
        /// <returns></returns>
        private static string HTMLTable_ParseTableContent(IElement tableRoot, Dictionary<string, List<INode>> tds)
        {
            string res = "";
            // For a td, text children lose their newlines and element children are flattened by
            // HTMLTable_ForceParseElementToText; a non-blank result is added to tds, and cells
            // with identical text share one list.
            if (tableRoot.LocalName == "td")
            {
                foreach (var node in tableRoot.ChildNodes)
                {
                    if (node.NodeName == "#text")
                    {
                        res += Regex.Replace(node.TextContent, "\n", "");
                    }
                    else
                    {
                        var p = node as IElement;
                        if (p != null)
                        {
                            res += HTMLTable_ForceParseElementToText(p);
                        }
                    }
                }
                if (tds != null && !string.IsNullOrWhiteSpace(res))
                {
                    if (!tds.ContainsKey(res))
                    {
                        List<INode> tma = new List<INode>();
                        tma.Add(tableRoot);
                        tds.Add(res, tma);
                    }
                    else
                    {
                        tds[res].Add(tableRoot);
                    }

                }
                return res;
            }
            else if (tableRoot.LocalName == "tr" || tableRoot.LocalName == "table" || tableRoot.LocalName == "tbody")
            {
                // For table, tbody and tr only tr, td and tbody children are followed, each result
                // ending in a newline, so th and thead content is not visited.
                foreach (var node in tableRoot.ChildNodes)
                {
                    if (node.NodeName == "#text")
                    {
                        res += Regex.Replace(node.TextContent, "\n", "");
                    }
                    else
                    {
                        var p = node as IElement;
                        if (p != null && (p.LocalName == "tr" || p.LocalName == "td" || p.LocalName == "tbody"))
                        {
                            res += HTMLTable_ParseTableContent(p, tds) + "\n";
                        }
                    }
                }
            }
            return res;
        }
        /// <summary>
        /// 解析HTML表格为二维表格数据信息
        /// </summary>
        /// <param name="tableRoot"></param>
        /// <returns></returns>
        private static List<List<CellInfo>> HTMLTable_ParseTableToRect(IElement tableRoot)
        {
            List<List<CellInfo>> resList = new List<List<CellInfo>>();
            // QuerySelectorAll returns every descendant tr, so the rows of nested tables also
            // become rows here.
            var trList = tableRoot.QuerySelectorAll("tr");
            foreach (IElement tr in trList)
            {
                var trWidth = tr.GetAttribute("width");
                var trHeight = tr.GetAttribute("height");

                List<CellInfo> rowList = new List<CellInfo>();
                // Every child element of a row becomes a cell, th as well as td; a missing width
                // or height falls back to the row's attribute and stays null if the row has none
                // either.
                foreach (var node in tr.Children)
                {
                    var tWidth = node.GetAttribute("width");
                    if (string.IsNullOrEmpty(tWidth) && !string.IsNullOrEmpty(trWidth))
                    {
                        tWidth = trWidth;
                    }
                    var tHeight = node.GetAttribute("height");
                    if (string.IsNullOrEmpty(tHeight) && !string.IsNullOrEmpty(trHeight))
                    {
                        tHeight = trHeight;
                    }
                    var text = node.TextContent;
                    rowList.Add(new CellInfo(text, tWidth, tHeight));
                }
                resList.Add(rowList);
            }
            return resList;
        }
        /// <summary>
        /// 强制解析表格单元格中的text为文本
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        private static string HTMLTable_ForceParseElementToText(IElement p)
        {
            string res = "";
            // A leaf element yields a newline for br; any other leaf yields its text with one
            // trailing newline removed.
            if (p.ChildElementCount == 0)
            {
                if (p.LocalName == "br")
                { return "\n"; }
                string temp = "";
                if (p.TextContent.Length > 0 && p.TextContent[p.TextContent.Length - 1] == '\n')
                {
                    temp = p.TextContent.Substring(0, p.TextContent.Length - 1);
                }
                else
                {
                    temp = p.TextContent;
                }
                return temp;
            }
            // Otherwise text children have newlines turned into spaces and element children
            // recurse; block-like elements wrap a non-blank result in newlines, e.g.
            // <div>a<b>b</b></div> gives a newline, ab, then a newline.
            foreach (var node in p.ChildNodes)
            {
                if (node.NodeName == "#text")
                {
                    res += Regex.Replace(node.TextContent, "\n", " ");
                }
                else
                {
                    var pt = node as IElement;
                    if (pt != null)
                    {
                        res += HTMLTable_ForceParseElementToText(pt);
                    }
                }
            }
            if (p.LocalName == "p" || p.LocalName == "div" || p.LocalName == "tr" || p.LocalName == "td" || p.LocalName == "table")
            {
                if (!string.IsNullOrWhiteSpace(res))
                {
                    res = "\n" + res + "\n";
                }
            }
            return res;
        }
        /// <summary>
        /// Html解析
        /// </summary>
        /// <param name="p"></param>
        /// <param name="htmlRes"></param>
        /// <param name="replaceMode"></param>
        /// <param name="tableReplaceImageMode"></param>
        /// <param name="tag">父元素为下划线时为"u"</param>
        /// <returns></returns>
        private static string HTML_ParseTextByElement(IElement p, ref HtmlParseResult htmlRes, Dictionary<string, List<INode>> replaceMode = null, bool tableReplaceImageMode = false, string tag = "")
        {
            if (htmlRes == null)
            {
                htmlRes = new HtmlParseResult();
            }
            //如果子元素个数为0了那么无论如何都要返回区区文本
            if (p.ChildElementCount == 0)
            {
                // Leaf elements end the recursion, and each kind maps to a fixed form of output.
                if (p.LocalName == "img")
                {
                    return HTML_ParseImage(p, ref htmlRes, replaceMode);
                }
                else if (p.LocalName == "audio" || p.LocalName == "video")
                {
                    return HTML_ParseMedia(p, ref htmlRes, replaceMode);
                }
                else if (p.LocalName == "sub" || p.LocalName == "sup") //上标 下标
                {
                    // sub and sup are trimmed at the end in the DOM itself and returned as markup,
                    // so e.g. <sub>3</sub> stays tagged in the resulting text.
                    p.TextContent = p.TextContent.TrimEnd();
                    return p.OuterHtml;
                }
                else if (p.LocalName == "span")
                {
                    string spanText = p.TextContent;
                    spanText = spanText.Replace("&nbsp;", " ");
                    try
                    {
                        var styleAttr = p.Attributes["style"];
                        if (styleAttr != null)
                        {
                            string style = styleAttr.Value;
                            // In a span whose style mentions underline, normal, ideographic
                            // (U+3000) and no-break (U+00A0) spaces become underscores; an error
                            // while reading the style is ignored.
                            if (style != null && style.Contains("underline"))
                            {
                                spanText = spanText.Replace(" ", "_");
                                spanText = spanText.Replace('\u3000', '_');
                                spanText = spanText.Replace('\u00A0', '_');
                            }
                        }
                    }
                    catch
                    {
                    }
                    return Regex.Replace(spanText, "\n", " ");
                }
                else if (p.LocalName == "u")
                {
                    // A leaf u gets the same underscore treatment, except that ideographic spaces
                    // are kept.
                    return Regex.Replace(p.TextContent.Replace("&nbsp;", " "), "\n", " ").Replace(" ", "_").Replace('\u00A0', '_');
                }
                else if (p.LocalName == "br")
                {
                    return "\n";
                }
                else
                {
                    string temp = p.TextContent;
                    // tag is u only when the direct parent is a u element, and then this text gets
                    // the underscore conversion too.
                    if (tag == "u")
                    {
                        temp = temp.Replace("&nbsp;", " ");
                        temp = Regex.Replace(temp, "\n", " ");
                        temp = temp.Replace(" ", "_");
                        temp = temp.Replace('\u3000', '_');
                        temp = temp.Replace('\u00A0', '_');
                    }
                    // The check reads the raw text, so when tag is u the character removed is the
                    // underscore that replaced the trailing newline.
                    if (p.TextContent.Length > 0 && p.TextContent[p.TextContent.Length - 1] == '\n')
                    {
                        temp = temp.Substring(0, temp.Length - 1);
                    }
                    return temp;
                }
            }
            //这里做表格特殊处理 直接用外部Table返回。缺陷是表格中的文本显示不全
            if (p.LocalName == "table" && tableReplaceImageMode == false)
            {
                // A table met during normal walking becomes a table marker; during table parsing
                // the flag is true and the table is walked as text instead.
                return HTML_ParseTable(p, ref htmlRes);
            }
            StringBuilder sb = new StringBuilder();
            // tag is worked out again for each element, so the underscore rule reaches only leaf
            // elements directly inside u, and text nodes directly inside u keep their spaces.
            if (p.LocalName == "u")
            {
                tag = "u";
            }
            else
            {
                tag = "";
            }
            foreach (var node in p.ChildNodes)
            {
                //如果是文本则补全
                if (node.NodeName == "#text")
                {
                    // Text nodes have newlines turned into spaces.
                    string text = node.TextContent;
                    text = Regex.Replace(text, "&nbsp;", " ");
                    sb.Append(Regex.Replace(text, "\n", " "));
                }
                else
                {
                    IElement p2 = node as IElement;
                    if (p2 != null)
                    {
                        sb.Append(HTML_ParseTextByElement(p2, ref htmlRes, replaceMode, tableReplaceImageMode, tag));
                    }
                }
            }
            // Block-like elements end with a line break, which is what separates paragraphs and
            // rows in the output.
            if (p.LocalName == "p" || p.LocalName == "div" || p.LocalName == "tr" || p.LocalName == "td" || p.LocalName == "table")
            {
                sb.AppendLine();
            }
            return sb.ToString();
        }
    }
}
