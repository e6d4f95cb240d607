// Stand-in for Word (Microsoft.Office.Interop.Word): not the real library.
// A plain in-memory model: a document is opened from a text or HTML file, its text is a string of
// paragraphs ending in '\r' (manual line breaks are '\v'), and SaveAs/SaveAs2 write it as HTML
// (or text), so the add-in's own HTML parsing does the work. Copy and Paste use a clipboard of
// this Word instance's own. Documents opened from text or HTML hold no tables, equations or
// pictures, so those collections are empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Word
{
    public enum WdSaveFormat
    {
        wdFormatDocument = 0,
        wdFormatText = 2,
        wdFormatHTML = 8,
        wdFormatFilteredHTML = 10
    }

    public enum WdSaveOptions
    {
        wdDoNotSaveChanges = 0,
        wdSaveChanges = -1
    }

    public enum WdReplace
    {
        wdReplaceNone = 0,
        wdReplaceAll = 2
    }

    public enum WdInlineShapeType
    {
        wdInlineShapePicture = 3
    }

    public class Application
    {
        internal string ClipboardText;

        public Application()
        {
            Documents = new Documents(this);
        }

        public Documents Documents { get; private set; }

        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            foreach (Document doc in new List<Document>(Documents))
            {
                doc.Close(SaveChanges, OriginalFormat, RouteDocument);
            }
        }
    }

    public class Documents : IEnumerable<Document>
    {
        private readonly Application _app;
        private readonly List<Document> _docs = new List<Document>();

        internal Documents(Application app)
        {
            _app = app;
        }

        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            // Every argument after ReadOnly is dropped, and the overload called next uses only
            // FileName, so format, encoding, passwords and Visible have no effect here, unlike
            // Word.
            return Open(ref FileName, ref ConfirmConversions, ReadOnly);
        }

        public Document Open(ref object FileName, ref object ConfirmConversions, object ReadOnly)
        {
            string path = (string)FileName;
            // File.ReadAllText takes the encoding from a byte-order mark and otherwise uses UTF-8,
            // so Word's Encoding argument and conversions play no part, and .doc or .docx files
            // are not understood.
            string content = File.ReadAllText(path);
            Document doc = new Document(_app, this, path);
            if (Regex.IsMatch(content, @"^\s*<(!DOCTYPE\s+html|html|body|p)\b", RegexOptions.IgnoreCase))
            {
                doc.LoadHtml(content);
            }
            else
            {
                doc.LoadText(content);
            }
            _docs.Add(doc);
            return doc;
        }

        public Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible)
        {
            // Template and the other arguments are ignored and FullName stays null, whereas Word
            // bases the document on a template and gives it a name.
            Document doc = new Document(_app, this, null);
            doc.LoadText("");
            _docs.Add(doc);
            return doc;
        }

        internal void Remove(Document doc)
        {
            _docs.Remove(doc);
        }

        public IEnumerator<Document> GetEnumerator()
        {
            return _docs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _docs.GetEnumerator();
        }
    }

    public class _Document
    {
        internal readonly Application App;
        private readonly Documents _documents;
        // The HTML the document was opened from, kept while its text is unchanged.
        private string _html;
        private string _htmlText;

        internal _Document(Application app, Documents documents, string fullName)
        {
            App = app;
            _documents = documents;
            FullName = fullName;
            TextEncoding = 65001;
            ActiveWindow = new Window(this);
            Paragraphs = new Paragraphs(this);
        }

        internal string Text { get; set; }

        public string FullName { get; private set; }

        public bool Final { get; set; }

        public bool SpellingChecked { get; set; }

        public bool ShowSpellingErrors { get; set; }

        /// <summary>
        /// Code page the document is saved in.
        /// </summary>
        public int TextEncoding { get; set; }

        public Window ActiveWindow { get; private set; }

        public Paragraphs Paragraphs { get; private set; }

        public Range Content
        {
            get { return Range(); }
        }

        /// <summary>
        /// The document as a flat-XML text: one w:p element per paragraph.
        /// </summary>
        public string WordOpenXML
        {
            get
            {
                // Word returns a whole flat OPC package with namespaces, styles and run
                // formatting; this builds only bare w:document markup without namespaces, and
                // manual line breaks stay as '\v' characters inside w:t.
                StringBuilder sb = new StringBuilder("<w:document><w:body>");
                foreach (string p in Text.TrimEnd('\r').Split('\r'))
                {
                    sb.Append("<w:p><w:r><w:t>").Append(Escape(p)).Append("</w:t></w:r></w:p>");
                }
                return sb.Append("</w:body></w:document>").ToString();
            }
        }

        internal void LoadText(string content)
        {
            string text = content.Replace("\r\n", "\r").Replace('\n', '\r');
            Text = text.EndsWith("\r") ? text : text + "\r";
        }

        internal void LoadHtml(string html)
        {
            // Line breaks in the HTML source are plain white space; paragraphs come from the tags.
            string text = Regex.Replace(html, @"<(head|script|style)\b.*?</\1\s*>", "", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            text = Regex.Replace(text, @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>", "\v", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</(p|div|h[1-6]|li|tr)\s*>", "\r", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, @"<[^>]*>", ""));
            LoadText(Regex.Replace(text, @" *\r *", "\r").Trim(' '));
            _html = html;
            _htmlText = Text;
        }

        public Range Range()
        {
            return new Range(this, 0, Text.Length);
        }

        public void SaveAs2(object FileName, object FileFormat, object LockComments, object Password, object AddToRecentFiles,
            object WritePassword, object ReadOnlyRecommended, object EmbedTrueTypeFonts, object SaveNativePictureFormat,
            object SaveFormsData, object SaveAsAOCELetter, object Encoding, object InsertLineBreaks, object AllowSubstitutions,
            object LineEnding, object AddBiDiMarks)
        {
            // Only FileName, FileFormat and Encoding are read. A FileFormat that is missing or
            // given as a plain int becomes wdFormatDocument, which Save refuses with
            // NotSupportedException, whereas Word accepts ints and writes a Word document.
            Save((string)FileName, FileFormat is WdSaveFormat f ? f : WdSaveFormat.wdFormatDocument, Encoding is int cp ? cp : TextEncoding);
        }

        public void SaveAs(object FileName, object FileFormat, object LockComments, object Password, object AddToRecentFiles,
            object WritePassword, object ReadOnlyRecommended, object EmbedTrueTypeFonts, object SaveNativePictureFormat,
            object SaveFormsData, object SaveAsAOCELetter, object Encoding, object InsertLineBreaks, object AllowSubstitutions,
            object LineEnding, object AddBiDiMarks)
        {
            SaveAs2(FileName, FileFormat, LockComments, Password, AddToRecentFiles, WritePassword, ReadOnlyRecommended,
                EmbedTrueTypeFonts, SaveNativePictureFormat, SaveFormsData, SaveAsAOCELetter, Encoding, InsertLineBreaks,
                AllowSubstitutions, LineEnding, AddBiDiMarks);
        }

        private void Save(string fileName, WdSaveFormat format, int codePage)
        {
            Encoding encoding = System.Text.Encoding.GetEncoding(codePage);
            switch (format)
            {
                case WdSaveFormat.wdFormatHTML:
                case WdSaveFormat.wdFormatFilteredHTML:
                    File.WriteAllText(fileName, ToHtml(encoding), encoding);
                    break;
                case WdSaveFormat.wdFormatText:
                    File.WriteAllText(fileName, Text.Replace("\v", "\r\n").Replace("\r", "\r\n"), encoding);
                    break;
                default:
                    throw new NotSupportedException("This Word stand-in saves HTML or text only.");
            }
        }

        private string ToHtml(Encoding encoding)
        {
            // While the text still equals what LoadHtml made of it, the HTML source is written
            // back as it was read, whereas Word always writes HTML of its own.
            if (_html != null && Text == _htmlText)
            {
                return _html;
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("<html>\r\n<head>\r\n<meta http-equiv=Content-Type content=\"text/html; charset=")
                .Append(encoding.WebName).Append("\">\r\n</head>\r\n<body>\r\n");
            foreach (string p in Text.TrimEnd('\r').Split('\r'))
            {
                sb.Append("<p>").Append(Escape(p).Replace("\v", "<br>")).Append("</p>\r\n");
            }
            return sb.Append("</body>\r\n</html>\r\n").ToString();
        }

        private static string Escape(string text)
        {
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument)
        {
            Close(SaveChanges, OriginalFormat, RouteDocument);
        }

        public void Close(object SaveChanges = null, object OriginalFormat = null, object RouteDocument = null)
        {
            // A missing SaveChanges closes without saving and without asking, whereas Word prompts
            // about unsaved changes; only wdSaveChanges or true saves here.
            bool save = (SaveChanges is WdSaveOptions o && o == WdSaveOptions.wdSaveChanges) || (SaveChanges is bool b && b);
            if (save && FullName != null)
            {
                Save(FullName, _html != null ? WdSaveFormat.wdFormatFilteredHTML : WdSaveFormat.wdFormatText, TextEncoding);
            }
            _documents.Remove((Document)this);
        }
    }

    public class Document : _Document
    {
        internal Document(Application app, Documents documents, string fullName)
            : base(app, documents, fullName)
        {
        }
    }

    public class Window
    {
        internal Window(_Document doc)
        {
            Selection = new Selection(doc);
        }

        public Selection Selection { get; private set; }
    }

    public class Selection
    {
        private readonly _Document _doc;
        private int _start;
        private int _end;

        internal Selection(_Document doc)
        {
            _doc = doc;
        }

        public void WholeStory()
        {
            _start = 0;
            _end = _doc.Text.Length;
        }

        public void Copy()
        {
            new Range(_doc, _start, _end).Copy();
        }
    }

    public class Paragraphs : IEnumerable<Paragraph>
    {
        private readonly _Document _doc;

        internal Paragraphs(_Document doc)
        {
            _doc = doc;
        }

        private List<Paragraph> List()
        {
            List<Paragraph> list = new List<Paragraph>();
            int start = 0;
            for (int i = 0; i < _doc.Text.Length; i++)
            {
                if (_doc.Text[i] == '\r')
                {
                    list.Add(new Paragraph(new Range(_doc, start, i + 1)));
                    start = i + 1;
                }
            }
            return list;
        }

        public Paragraph First
        {
            get { return List()[0]; }
        }

        /// <summary>
        /// Adds an empty paragraph at the end, or before the given range.
        /// </summary>
        public Paragraph Add(object Range)
        {
            Range before = Range as Range;
            int at = before != null ? before.Start : _doc.Text.Length;
            _doc.Text = _doc.Text.Insert(at, "\r");
            return new Paragraph(new Range(_doc, at, at + 1));
        }

        public IEnumerator<Paragraph> GetEnumerator()
        {
            return List().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return List().GetEnumerator();
        }
    }

    public class Paragraph
    {
        internal Paragraph(Range range)
        {
            Range = range;
        }

        public Range Range { get; private set; }
    }

    public class Range
    {
        private readonly _Document _doc;

        internal Range(_Document doc, int start, int end)
        {
            _doc = doc;
            Start = start;
            End = end;
        }

        public int Start { get; private set; }

        public int End { get; private set; }

        public string Text
        {
            get { return _doc.Text.Substring(Start, End - Start); }
            set
            {
                _doc.Text = _doc.Text.Remove(Start, End - Start).Insert(Start, value ?? "");
                End = Start + (value ?? "").Length;
            }
        }

        public int NoProofing { get; set; }

        public Find Find
        {
            get { return new Find(this); }
        }

        public ListFormat ListFormat
        {
            get { return new ListFormat(); }
        }

        public List<Table> Tables
        {
            get { return new List<Table>(); }
        }

        public List<OMath> OMaths
        {
            get { return new List<OMath>(); }
        }

        public List<InlineShape> InlineShapes
        {
            get { return new List<InlineShape>(); }
        }

        /// <summary>
        /// Words the spelling check flags; this stand-in checks no spelling.
        /// </summary>
        public List<Range> SpellingErrors
        {
            get { return new List<Range>(); }
        }

        public void Copy()
        {
            _doc.App.ClipboardText = Text;
        }

        /// <summary>
        /// Replaces the range with the text last copied in this Word instance.
        /// </summary>
        public void Paste()
        {
            Text = _doc.App.ClipboardText ?? "";
        }

        public void Delete()
        {
            Text = "";
        }

        public void Delete(ref object Unit, ref object Count)
        {
            // Unit and Count are ignored and the whole range is emptied. Word deletes Count units
            // instead, and on a collapsed range removes the next character, which here removes
            // nothing.
            Delete();
        }
    }

    public class Find
    {
        private readonly Range _range;

        internal Find(Range range)
        {
            _range = range;
        }

        /// <summary>
        /// Finds FindText in the range, case aside (^p is a paragraph mark, ^l a manual line break,
        /// ^t a tab) and, with Replace, puts ReplaceWith in its place. True when it was found.
        /// </summary>
        public bool Execute(object FindText = null, object ReplaceWith = null, object Replace = null)
        {
            string find = Special(FindText as string ?? "");
            if (find.Length == 0)
            {
                return false;
            }
            StringComparison comparison = StringComparison.OrdinalIgnoreCase;
            string text = _range.Text;
            int at = text.IndexOf(find, comparison);
            if (at < 0)
            {
                return false;
            }
            // When nothing is replaced the range stays where it was, whereas Word moves a Range's
            // Find onto the text it found.
            WdReplace mode = Replace is WdReplace r ? r : WdReplace.wdReplaceNone;
            if (mode != WdReplace.wdReplaceNone)
            {
                string with = Special(ReplaceWith as string ?? "");
                StringBuilder sb = new StringBuilder();
                int from = 0;
                while (at >= 0)
                {
                    sb.Append(text, from, at - from).Append(with);
                    from = at + find.Length;
                    at = mode == WdReplace.wdReplaceAll ? text.IndexOf(find, from, comparison) : -1;
                }
                sb.Append(text, from, text.Length - from);
                _range.Text = sb.ToString();
            }
            return true;
        }

        private static string Special(string s)
        {
            // Only ^p, ^l and ^t are translated; Word's other codes, such as ^^ or ^?, stay
            // literal text here.
            return s.Replace("^p", "\r").Replace("^l", "\v").Replace("^t", "\t");
        }
    }

    public class ListFormat
    {
        /// <summary>
        /// Turns automatic list numbers into text; documents of this stand-in have their numbers
        /// as text already.
        /// </summary>
        public void ConvertNumbersToText()
        {
        }
    }

    public class Table
    {
        public Range Range { get; }

        public Range ConvertToText(ref object Separator, ref object NestedTables)
        {
            return Range;
        }
    }

    public class OMath
    {
        public Range Range { get; }
    }

    public class InlineShape
    {
        public WdInlineShapeType Type { get; }

        public Range Range { get; }

        public void Delete()
        {
            Range.Delete();
        }
    }
}
