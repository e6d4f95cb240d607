/*
 * Turns HTML exported from a word processor into flat question text plus side records of its
 * images and tables. parseWordHtmlStrToResult parses the markup with AngleSharp and walks the
 * direct children of the body. Paragraphs and other elements go through the recursive
 * parseTextByElement, tables go through parseTable and images through ParseImage, and each table
 * or image is replaced in the text by a #Table:n# or #Img:n# marker. Ids come from the current
 * entry counts of the shared htmlParseResult, which only the constructor clears, so repeated calls
 * keep adding images and tables. parseTable edits the DOM in place and creates its new nodes
 * through the doc field.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;

namespace Rain.PaperGenerateTool
{
    class HtmlParserTool
    {
        /// <summary>
        /// parseTable uses this as the factory for replacement nodes. The constructor fills it from
        /// _text, and parseWordHtmlStrToResult replaces it only after ParseWordBody returns, so
        /// during a parse it still holds the previously parsed document.
        /// </summary>
        private IHtmlDocument doc = null;
        /// <summary>
        /// Returns the built-in sample markup in _text, not the last parsed input.
        /// </summary>
        public string Text
        {
            get
            {
                return _text;
            }

        }
        /// <summary>
        /// Format strings for the markers written into the text, where {0} is the id: the third
        /// image becomes #Img:2#. REGEX_TO_IMG_MAGIC_WORD and REGEX_TO_TABLE_MAGIC_WORD in
        /// PaperParserConfig match them.
        /// </summary>
        private string ImageMagicWord = @"#Img:{0}#";
        private string TableMagicWord = @"#Table:{0}#";

        /// <summary>
        /// Sample paragraph with chemical formulas in sub tags; the constructor parses it so doc is
        /// set before any table is handled.
        /// </summary>
        private string _text = @"<p class=MsoNormal>aaaa<a>aaaaa</a><span lang=EN-US>&nbsp;&nbsp; A</span><span
style='font-family:宋体'>：</span><span lang=EN-US>CH<sub>3</sub>CH<sub>3</sub>&nbsp;&nbsp;&nbsp;&nbsp;
B</span><span style='font-family:宋体'>：</span><span lang=EN-US> CH<sub>2</sub>=CH<sub>2</sub>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;
 C</span><span style='font-family:宋体'>：</span><span lang=EN-US>C<sub>6</sub>H<sub>6</sub>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;
D</span><span style='font-family:宋体'>：</span><span lang=EN-US>CH≡CH</span>aaaa</p>";

        /// <summary>
        /// One result object shared by every parse on this instance; parseWordHtmlStrToResult
        /// returns this same reference each time.
        /// </summary>
        public HtmlParseResult htmlParseResult { get; } = new HtmlParseResult();
        /// <summary>
        /// doc is always null when the constructor body runs, because its field initializer sets it
        /// to null, so the sample is always parsed here.
        /// </summary>
        public HtmlParserTool()
        {
            htmlParseResult.Clear();
            if (doc == null)
            {
                var parser = new AngleSharp.Html.Parser.HtmlParser();
                doc = parser.ParseDocument(_text);
            }
        }

        /// <summary>
        /// Flattens an element for table cell text, with no image or underline handling. A leaf
        /// returns \n for br, and otherwise its text minus one trailing newline. For other
        /// elements, newlines in text children become spaces and child elements recurse. A
        /// non-blank result for p, tr, td or table is wrapped in newlines:
        /// &lt;p&gt;a&lt;b&gt;x&lt;/b&gt;&lt;/p&gt; gives \nax\n. Nodes that are neither text nor
        /// elements, such as comments, are dropped.
        /// </summary>
        private string ForceParseElementToText(IElement p)
        {
            string retString = "";
            if (p.ChildElementCount == 0)
            {
                if(p.LocalName == "br")
                {
                    return "\n";
                }
                string data = "";
                if(p.TextContent.Length > 0 && p.TextContent[p.TextContent.Length - 1] == '\n')
                {
                    data = p.TextContent.Substring(0, p.TextContent.Length - 1);
                }
                else
                {
                    data = p.TextContent;
                }
                return data;
            }
            foreach (var ele in p.ChildNodes)
            {
                if (ele.NodeName == "#text")
                {
                    retString += System.Text.RegularExpressions.Regex.Replace(ele.TextContent, "\n", " ");
                }
                else
                {
                    var element = ele as IElement;
                    if (element != null)
                    {
                        retString += ForceParseElementToText(element);
                    }
                }
            }
            if(p.LocalName == "p" || p.LocalName == "tr" || p.LocalName == "td" || p.LocalName == "table")
            {
                if (!StringTool.CheckStringNullOrSpaceOrEmpty(retString))
                {
                    retString = "\n" + retString + "\n";
                }
            }
  
            return retString;
        }

        /// <summary>
        /// Recursive core that renders an element to text. Leaves are handled by tag name; other
        /// elements either go to parseTable or concatenate their children in order. replaceMode is
        /// passed on only to ParseImage, which records each img node under its marker. tag carries
        /// u from a u element to its direct leaf children only, because every non-u parent resets
        /// it to empty.
        /// </summary>
        private string parseTextByElement(IElement p, HtmlParseResult curResult, Dictionary<string, List<INode>> replaceMode = null, bool tableReplaceImageMode = false, string tag = "")
        {
            string retString = "";
            if (p.ChildElementCount == 0)
            {
                if (p.LocalName == "img")
                {
                    return ParseImage(p, curResult, replaceMode);
                }
                else if (p.LocalName == "sub" || p.LocalName == "sup")
                {
                    // Trims trailing whitespace in the DOM node itself, then returns the element's
                    // markup so subscripts and superscripts survive as tags, e.g. <sub>3</sub>.
                    p.TextContent = p.TextContent.TrimEnd();
                    return p.OuterHtml;
                }
                else if (p.LocalName == "span")
                {
                    // Replaces the literal text &nbsp; and turns newlines into spaces, so line
                    // wraps in the source do not split a span's text.
                    string data = p.TextContent.Replace("&nbsp;", " ");
                    return System.Text.RegularExpressions.Regex.Replace(data, "\n", " ");
                }
                else if (p.LocalName == "u")
                {
                    string data = p.TextContent;
                    data = data.Replace("&nbsp;", " ");
                    data = System.Text.RegularExpressions.Regex.Replace(data, "\n", " ");
                    //过滤掉空格
                    data = System.Text.RegularExpressions.Regex.Replace(data, @"\s", "");
                    // All whitespace has been removed by this point; one leading and one trailing
                    // underscore are then stripped and the rest is bracketed, so __ A __ becomes
                    // __A__ and then (_A_). Underlined text that is empty becomes the blank ( ).
                    if (data.Length > 0)
                    {
                        if (data[0] == '_')
                        {
                            data = data.Substring(1, data.Length - 1);
                        }
                        if (data.Length > 0 && data[data.Length - 1] == '_')
                        {
                            data = data.Substring(0, data.Length - 1);
                        }
                        return "(" + data + ")";
                    }
                    return "( )";
                }
                else if(p.LocalName == "br")
                {
                    return "\n";
                }
                else
                {
                    string data = p.TextContent;
                    // tag is u only when the direct parent is a u with child elements. In that
                    // case the result is the element's own text with each whitespace character
                    // turned into an underscore, wrapped in parentheses.
                    if (tag == "u")
                    {
                        data = data.Replace("&nbsp;", " ");
                        data = System.Text.RegularExpressions.Regex.Replace(data, "\n", " ");
                        //保留空格
                        data = System.Text.RegularExpressions.Regex.Replace(p.TextContent, @"\s", "_");
                        data = "(" + data + ")";
                    }
                    
                    // When the element's own text ends in a newline, the last character of the
                    // result is dropped.
                    if (p.TextContent.Length > 0 && p.TextContent[p.TextContent.Length - 1] == '\n')
                    {
                        data = data.Substring(0, data.Length - 1);
                    }

                    return data;
                }

            }
            else
            {
                
                // With tableReplaceImageMode set, a table is walked like any other element. This
                // lets parseTable pass the same table back in without calling parseTable on it
                // again.
                if (p.LocalName == "table" && tableReplaceImageMode == false)
                {
                    return parseTable(p, curResult);
                }
                else if (p.LocalName == "u")
                {
                    tag = "u";
                }
                else
                {
                    tag = "";
                }
                foreach (var ele in p.ChildNodes)
                {
                    if (ele.NodeName == "#text")
                    {
                        string data = ele.TextContent;                     
                        data = System.Text.RegularExpressions.Regex.Replace(data, "&nbsp;", " ");
                        retString += System.Text.RegularExpressions.Regex.Replace(data, "\n", " ");
                    }
                    else
                    {
                        var element = ele as IElement;                       
                        if (element != null)
                        {
                            retString += parseTextByElement(element, curResult, replaceMode, tableReplaceImageMode, tag);
                        }
                    }
                }
                // Unlike ForceParseElementToText, these block elements are wrapped in newlines
                // even when their text is empty.
                if (p.LocalName == "p" || p.LocalName == "tr" || p.LocalName == "td" || p.LocalName == "table")
                {
                    retString = "\n" + retString + "\n";
                }
                // Same underscore trimming as the leaf u case, but whitespace is kept and an empty
                // result stays empty instead of becoming ( ).
                if (p.LocalName == "u" && retString.Length > 0)
                {
                    if (retString[0] == '_')
                    {
                        retString = retString.Substring(1, retString.Length - 1);
                    }
                    if (retString.Length > 0 && retString[retString.Length - 1] == '_')
                    {
                        retString = retString.Substring(0, retString.Length - 1);
                    }
                    if (retString.Length > 0)
                    {
                        retString = "(" + retString + ")";
                    }
                }
            }
            return retString;
        }

        /// <summary>
        /// Paragraphs always write into the shared htmlParseResult.
        /// </summary>
        private string ParseParagraph(IElement para)
        {
            return parseTextByElement(para, htmlParseResult);
        }

        /// <summary>
        /// Walks table, tbody, tr and td elements to build cell text, and when tds is given it also
        /// collects each td node under its text. Under a table, tbody or row, children other than
        /// tr, td and tbody are skipped, and any other root element returns an empty string. Each
        /// child that recurses is followed by a newline: a row with cells a and b yields a\nb\n, so
        /// cells come out one per line.
        /// </summary>
        private string parseTableContent(IElement tableRoot, Dictionary<string, List<INode>> tds)
        {
            string retString = "";
            if (tableRoot.LocalName == "td")
            {
                foreach (var ele in tableRoot.ChildNodes)
                {
                    if (ele.NodeName == "#text")
                    {
                        // Newlines in direct text are removed here rather than turned into spaces
                        // as in the body walk.
                        retString += System.Text.RegularExpressions.Regex.Replace(ele.TextContent, "\n", "");
                    }
                    else
                    {
                        var element = ele as IElement;
                        if (element != null)
                        {
                            retString += ForceParseElementToText(element);
                        }
                    }
                }
                // Blank cells are not recorded, so parseTable leaves their markup untouched. Cells
                // with identical text share one key and one node list.
                if(tds != null && !StringTool.CheckStringNullOrSpaceOrEmpty(retString))
                {
                    if (!tds.ContainsKey(retString))
                    {
                        List<INode> inodes = new List<INode>();
                        inodes.Add(tableRoot);
                        tds.Add(retString, inodes);
                    }
                    else
                    {
                        tds[retString].Add(tableRoot);
                    }
                }
                return retString;
            }
            else if (tableRoot.LocalName == "tr" || tableRoot.LocalName == "table" || tableRoot.LocalName == "tbody")
            {
                foreach (var ele in tableRoot.ChildNodes)
                {
                    if (ele.NodeName == "#text")
                    {
                        retString += System.Text.RegularExpressions.Regex.Replace(ele.TextContent, "\n", "");
                    }
                    else
                    {
                        var element = ele as IElement;
                        if (element != null && (element.LocalName == "tr" || element.LocalName == "td" || element.LocalName == "tbody"))
                        {
                            retString += (parseTableContent(element, tds) + "\n");
                        }
                    }

                }
            }
            return retString;
        }

        /// <summary>
        /// Handles one table in passes over the live DOM and returns its block for the text. The
        /// first walk registers each image and collects its node under its marker. Those nodes are
        /// then replaced by marker text, and parseTableContent builds the cell text while
        /// collecting non-blank cells. Those cells are rebuilt as flat-text cells, and
        /// ParseTableToRect reads the resulting grid. The block looks like
        /// \n#Table:0#{{\ncells\n}}\n, which REGEX_TO_TABLE_TAG_BEGIN and REGEX_TO_TABLE_TAG_END
        /// match.
        /// </summary>
        private string parseTable(IElement table, HtmlParseResult curResult)
        {
            string retString = "";
            // The id is the number of tables already stored, so the first table gets 0.
            int tableId = curResult.TableDataList.Keys.Count();
            // The original markup is stored first and overwritten twice below as the DOM changes.
            curResult.TableDataList.Add(tableId, table.OuterHtml);
            //首先将所有的文字都替换成预先设置好的占位符。
            Dictionary<string, List<INode>> tds = new Dictionary<string, List<INode>>();
            // This walk registers the table's images with fresh ids; the text it returns is
            // overwritten by the second walk below.
            retString = parseTextByElement(table, htmlParseResult, tds, true);
            foreach (var td in tds)
            {
                if (td.Key != null && doc != null)
                {
                    foreach (var node in td.Value)
                    {
                        IText tNode = doc.CreateTextNode(td.Key);
                        // Each img node is swapped for a text node holding its marker, so later
                        // passes and the stored markup carry #Img:n# instead of the image.
                        node.Parent.ReplaceChild(tNode, node);
                    }
                }    
            }
            curResult.TableDataList[tableId] = table.OuterHtml;
            //替换文字后，再次提取tableMagicWord;
            string tmWord = string.Format(TableMagicWord, tableId);
            //最后再次替换所有的文字为真实文字，得到解析后的数据。
            Dictionary<string, List<INode>> tds2 = new Dictionary<string, List<INode>>();
            // Second walk: builds the cell text used in the returned block and collects the
            // non-blank td nodes under their text in tds2.
            retString = parseTableContent(table, tds2);
            foreach (var td in tds2)
            {
                if (td.Key != null && doc != null)
                {
                    foreach(var node in td.Value)
                    {
                        var e = node as IElement;
                        // Replaces each td with a new td that holds only its flat text and keeps
                        // the cell's attributes, so ParseTableToRect reads its width and height.
                        var tNode = doc.CreateElement(e.LocalName);
                        foreach (var attr in e.Attributes) tNode.SetAttribute(attr.Name, attr.Value);
                        tNode.TextContent = td.Key;
                        node.ParentElement.ReplaceChild(tNode, e);
                    }
                }
               
            }
            //解析表格为文本，以2维数组方式。
            var retRectData = ParseTableToRect(table);
            //将该数据保存到结果中。
            curResult.TableRectData.Add(tableId, retRectData);
            //加上table标志位。
            retString = "\n" + tmWord + "{{\n" + retString + "\n}}\n";

            // Final snapshot, taken after the cells were flattened and after the grid was read.
            curResult.TableDataList[tableId] = table.OuterHtml;
            return retString;
        }

        /// <summary>
        /// Builds one list of CellInfo per tr matched by a descendant selector under the table.
        /// Each direct child element of a row becomes one cell holding its text and its width and
        /// height attributes, which are null when the attribute is missing.
        /// </summary>
        private List<List<CellInfo>> ParseTableToRect(IElement tableRoot)
        {
            List<List<CellInfo>> retData = new List<List<CellInfo>>();

            var rows = tableRoot.QuerySelectorAll("tr");
            foreach(IElement ele in rows)
            {
                List<CellInfo> rowDatas = new List<CellInfo>();
                var cells = ele.Children;
                foreach(IElement cell in cells)
                {
                    //解析出width和height属性
                    string width = cell.GetAttribute("width");
                    string height = cell.GetAttribute("height");
                    string cellData = cell.TextContent;
                    //解析文本
                    rowDatas.Add(new CellInfo(cellData, width, height));
                }
                retData.Add(rowDatas);
            }
            return retData;
        }

        /// <summary>
        /// Records the image's src, width and height under the next id, which is the number of
        /// images stored so far, and returns its marker: the fourth image returns #Img:3#. When
        /// replaceMode is given, the img node is also added to the list under that marker so
        /// parseTable can swap it for text. Every call adds a new entry, even for an image already
        /// seen.
        /// </summary>
        private string ParseImage(IElement img, HtmlParseResult curResult, Dictionary<string, List<INode>> replaceMode = null)
        {
            string src = img.GetAttribute("src");
            string width = img.GetAttribute("width");
            string height = img.GetAttribute("height");
            int imageId = curResult.ImagePath.Keys.Count();
            curResult.ImagePath.Add(imageId, new ImageInfo(src, width, height));
            string imgMagicWord = string.Format(ImageMagicWord, imageId);
            if (replaceMode != null)
            {
                if (!replaceMode.ContainsKey(imgMagicWord))
                {
                    List<INode> inodes = new List<INode>();
                    inodes.Add(img);
                    replaceMode.Add(imgMagicWord, inodes);
                }
                else
                {
                    replaceMode[imgMagicWord].Add(img);
                }
            }
            return imgMagicWord;
        }

        /// <summary>
        /// Renders the body's direct children in document order and concatenates the pieces.
        /// Top-level text loses its newlines and gets one at its end. Elements other than p, table
        /// and img go through parseTextByElement with a newline appended, while p, table and img
        /// add no newline of their own here. Null child nodes are skipped.
        /// </summary>
        private string ParseWordBody(IElement bodyRoot)
        {
            string retString = "";
            
            if (bodyRoot != null && bodyRoot.ChildNodes != null)
            {
                foreach (var item in bodyRoot.ChildNodes)
                {
                    if (item != null)
                    {
                        if (item.NodeName == "#text")
                        {
                            retString += System.Text.RegularExpressions.Regex.Replace(item.TextContent, "\n", "") + "\n";
                        }
                        else 
                        {
                            var ele = item as IElement;                         
                            if (ele!=null)
                            {
                                if (ele.LocalName == "p")
                                {
                                    retString += ParseParagraph(ele);
                                }
                                else if (ele.LocalName == "table")
                                {
                                    retString += parseTable(ele, htmlParseResult);
                                }
                                else if (ele.LocalName == "img")
                                {
                                    retString += ParseImage(ele, htmlParseResult);
                                    
                                }
                                else
                                {
                                    //其余的全部解析一遍
                                    string tempString = parseTextByElement(ele, htmlParseResult) + "\n";
                                    retString += tempString;
                                }
                            }
                        }
                    }
                    else
                    {
                        continue;
                    }
                }
            }
            else
            {
                if(bodyRoot == null)
                {
                    throw new Exception("Root body is null.");
                }
                else if(bodyRoot.ChildNodes == null)
                {
                    throw new Exception("ChildNodes of root is null.");
                }
            }
            
            return retString;
        }

        /// <summary>
        /// Public entry point: fills htmlParseResult.TextContent from the body of HtmlStr and
        /// returns the shared result. Because doc is assigned only after ParseWordBody, tables in
        /// this call create nodes through the document held before the call.
        /// </summary>
        public HtmlParseResult parseWordHtmlStrToResult(string HtmlStr)
        {
            var parser = new AngleSharp.Html.Parser.HtmlParser();
            var doc = parser.ParseDocument(HtmlStr);
            
            var bodyRootInDoc = doc.QuerySelector("body");
            htmlParseResult.TextContent = ParseWordBody(bodyRootInDoc);
            this.doc = doc;
            return htmlParseResult;
        }
    }
}
