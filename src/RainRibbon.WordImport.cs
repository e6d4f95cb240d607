/*
 * Imports question text into the PowerPoint add-in, either from a Word file or from a plain
 * string, and turns it into problem slides. The file-picker path opens the progress dialog held in
 * ImportRF, and that dialog's Shown event starts a worker thread. The thread converts the document
 * with ReadMsWord2Html, parses it with Text2Question and builds slides with Que2ProblemSlides,
 * then reports counts to the dialog and closes the behavior and import logs. The older ReadMsWord
 * path drives Word through COM: it copies the document into a scratch document and flattens
 * numbering, line breaks and tables. It moves each equation and picture onto a scratch slide held
 * in clipboardSlide, puts a text marker in its place, then parses the remaining text. All
 * PowerPoint and clipboard work is sent synchronously through the add-in's Dispatcher, while the
 * Word automation and parsing run on the worker thread.
 */
namespace Rain {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using System.Threading;
    using System.Reflection;
    using System.Security;
    using Microsoft.Office.Tools.Ribbon;
    
    
    public partial class RainRibbon : RibbonBase {
        
        /// <summary>
        /// Runs on a worker thread. It reads the Word file at filePath through a private Word
        /// instance, appends warnings for unconverted items to msg, and passes the resulting text
        /// to TexttoProblems. If the text is empty, it shows a message box and returns instead. Any
        /// exception inside the Word automation quits Word and is rethrown to the caller.
        /// </summary>
        public void ReadMsWord(string filePath, ref List<string> msg) {
            // Progress goes to the import dialog only when one is open and has a NotifyProgress
            // handler, so the method also runs without a dialog.
            if (ImportRF != null && ImportRF.NotifyProgress != null) ImportRF.NotifyProgress(1, RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_PROGRESS_READINGFROMDOC);
            List<string> exMsg = new List<string>();
            Microsoft.Office.Interop.Word.Application app;
            // A new Word process is started on every call. It is shut down at the end of the try
            // block, or in the catch block if any step fails.
            app = new Microsoft.Office.Interop.Word.Application();
            object missing = System.Reflection.Missing.Value;
            string txt = "";
            bool readProblem = false;
            try {
            object fileName = filePath;
            // The third positional argument of Documents.Open is ReadOnly, so the source file is
            // only read and all edits happen in the scratch document created below.
            Microsoft.Office.Interop.Word.Document doc = app.Documents.Open(ref fileName, ref missing, true);
            // Selecting the whole story and copying it puts the full document on the system
            // clipboard. This replaces what the user had there, which is why ShowImportResult
            // saves and restores the clipboard around this call.
            doc.ActiveWindow.Selection.WholeStory();
            doc.ActiveWindow.Selection.Copy();
            Microsoft.Office.Interop.Word.Document oPasteDoc;
            // The copied content is pasted into a new blank document, and every later edit is made
            // there.
            oPasteDoc = app.Documents.Add(ref missing, ref missing, ref missing, ref missing);
            // Proofing is switched off so Word does not spend time checking spelling while the
            // scratch document is rewritten many times.
            oPasteDoc.SpellingChecked = false;
            oPasteDoc.ShowSpellingErrors = false;
            oPasteDoc.Paragraphs.Add(Missing.Value);
            oPasteDoc.Paragraphs.First.Range.Paste();
            // Automatic list numbers are not part of Range.Text. Turning them into literal text
            // keeps labels such as "1." or "A." in the text that the parser reads.
            oPasteDoc.Content.ListFormat.ConvertNumbersToText();
            Microsoft.Office.Interop.Word.Range range = oPasteDoc.Range();
            // "^l" is Word's manual line break and "^p" its paragraph mark. Replacing every line
            // break this way makes each visual line its own paragraph in the extracted text.
            range.Find.Execute(FindText: "^l", ReplaceWith: "^p", Replace: Microsoft.Office.Interop.Word.WdReplace.wdReplaceAll);
            var allText = range.Text;
            var wordOpenXml = oPasteDoc.WordOpenXML;
            // Invoke blocks until the delegate has run on the add-in thread. This makes sure the
            // presentation has a slide, then appends an empty slide that collects the pasted
            // equations and pictures. A failure here is swallowed and the import goes on.
            Globals.ThisAddIn.Dispatcher.Invoke(new MethodInvoker(delegate
            {
                try
                {
                    // In an empty presentation a first slide is added and selected, so the scratch
                    // slide appended below lands at position 2 and not 1.
                    if (Globals.ThisAddIn.Application.ActivePresentation.Slides.Count == 0)
                    {
                        Globals.ThisAddIn.Application.ActivePresentation.Slides.AddSlide(1, Globals.ThisAddIn.Application.ActivePresentation.SlideMaster.CustomLayouts[1]);
                        Globals.ThisAddIn.Application.ActivePresentation.Slides[1].Select();
                    }
                    // The scratch slide uses the master's first custom layout and is always
                    // appended at Count + 1, after every existing slide.
                    clipboardSlide = Globals.ThisAddIn.Application.ActivePresentation.Slides.AddSlide(Globals.ThisAddIn.Application.ActivePresentation.Slides.Count + 1, Globals.ThisAddIn.Application.ActivePresentation.SlideMaster.CustomLayouts[1]);
                    // The layout's placeholder shapes are deleted, so the only shapes left on the
                    // slide are the ones pasted below and tagged with SHAPE_ID.
                    foreach (Microsoft.Office.Interop.PowerPoint.Shape shape1 in clipboardSlide.Shapes)
                    {
                        shape1.Delete();
                    }
                }
                catch (Exception EE)
                {
                    return;
                }
            }));
            // The tables are copied into a list first, because ConvertToText removes each table
            // from the live collection. Passing Missing for the separator and nested tables uses
            // Word's defaults.
            foreach (Microsoft.Office.Interop.Word.Table table in range.Tables.Cast<Microsoft.Office.Interop.Word.Table>().ToList())
            {
                Microsoft.Office.Interop.Word.Range tableRange = table.Range;
                object separator = System.Reflection.Missing.Value;
                object nestedTables = System.Reflection.Missing.Value;
                table.ConvertToText(ref separator, ref nestedTables);
            }
            // One counter numbers equations and pictures together, so ids never repeat. For
            // example, two equations get ids 1 and 2, and the first picture after them gets 3.
            // Failed items still use up their number.
            int counter = 1;
            // Each equation is deleted from the document inside the loop, so the list snapshot
            // keeps the iteration stable.
            foreach (Microsoft.Office.Interop.Word.OMath math in range.OMaths.Cast<Microsoft.Office.Interop.Word.OMath>().ToList())
            {
                // Invoke is synchronous, so the captured counter still holds this iteration's
                // value when the delegate runs, and the increment below happens only after it
                // returns.
                Globals.ThisAddIn.Dispatcher.Invoke(new MethodInvoker(delegate
                {
                    try
                    {
                        // The clipboard is cleared first so the paste cannot pick up stale
                        // content. The 500 ms pause gives Word time to place the copied equation
                        // on the clipboard before PowerPoint pastes it.
                        System.Windows.Forms.Clipboard.Clear();
                        math.Range.Copy();
                        System.Threading.Thread.Sleep(500);
                        Microsoft.Office.Interop.PowerPoint.ShapeRange pastedShapes = clipboardSlide.Shapes.Paste();
                        // The SHAPE_ID tag matches the pasted slide shape to the id written into
                        // the text marker below.
                        pastedShapes.Tags.Add("SHAPE_ID", counter.ToString());
                        System.Windows.Forms.Clipboard.Clear();
                        // The marker is shapetype and id wrapped in Utils.Spliter on both sides,
                        // for example Spliter + "shapetype:'OMath', id:'3'" + Spliter. It is put
                        // on the clipboard as RTF so it can be pasted into the document.
                        System.Windows.Forms.Clipboard.SetText(Utils.Spliter + string.Format("shapetype:'OMath', id:'{0}'", counter) + Utils.Spliter, TextDataFormat.Rtf);
                        // Two separate Range objects are taken from the equation. One is deleted,
                        // which removes the equation, and the other is then used as the place
                        // where the marker is pasted.
                        Microsoft.Office.Interop.Word.Range mathRange = math.Range;
                        Microsoft.Office.Interop.Word.Range deletedRange = math.Range;
                        object unit = System.Reflection.Missing.Value;
                        object count = System.Reflection.Missing.Value;
                        deletedRange.Delete(ref unit, ref count);
                        mathRange.Paste();
                        // The marker text is not a real word, so any spelling error Word finds in
                        // the pasted range gets NoProofing.
                        foreach (Microsoft.Office.Interop.Word.Range rng in mathRange.SpellingErrors)
                        {
                            rng.NoProofing = 1;
                        }
                    }
                    catch
                    {
                        // If moving the equation fails, the equation is replaced by a placeholder
                        // for the user, or at least a warning is recorded.
                        UnresolvedTips(ref exMsg, counter, math);
                    }
                }));
                counter++;
            }
            foreach (Microsoft.Office.Interop.Word.InlineShape shape in range.InlineShapes.Cast<Microsoft.Office.Interop.Word.InlineShape>().ToList())
            {
                Globals.ThisAddIn.Dispatcher.Invoke(new MethodInvoker(delegate
                {
                    try
                    {
                        // Only inline pictures are copied to the slide. Any other inline shape
                        // type, such as charts or OLE objects, goes straight to the placeholder
                        // path.
                        if (shape.Type == Microsoft.Office.Interop.Word.WdInlineShapeType.wdInlineShapePicture)
                        {
                            System.Windows.Forms.Clipboard.Clear();
                            shape.Range.Copy();
                            System.Threading.Thread.Sleep(500);
                            Microsoft.Office.Interop.PowerPoint.ShapeRange pastedShapes = clipboardSlide.Shapes.Paste();
                            pastedShapes.Tags.Add("SHAPE_ID", counter.ToString());
                            System.Windows.Forms.Clipboard.Clear();
                            // The same marker format is used as for equations, with shapetype
                            // 'InlineShapes', so the later slide builder can tell the two kinds
                            // apart.
                            System.Windows.Forms.Clipboard.SetText(Utils.Spliter + string.Format("shapetype:'InlineShapes', id:'{0}'", counter) + Utils.Spliter, TextDataFormat.Rtf);
                            Microsoft.Office.Interop.Word.Range shapeRange = shape.Range;
                            // The shape's range is taken before Delete, and the marker is pasted
                            // into that range, so it sits where the picture was.
                            shape.Delete();
                            shapeRange.Paste();
                            foreach (Microsoft.Office.Interop.Word.Range rng in shapeRange.SpellingErrors)
                            {
                                rng.NoProofing = 1;
                            }
                        }
                        else
                            UnresolvedTips(ref exMsg, counter, shape);
                    }
                    catch
                    {
                        UnresolvedTips(ref exMsg, counter, shape);
                    }
                }));
                counter++;
            }
            // The final text is read after every marker has replaced its item. If reading fails,
            // readProblem is set and txt stays "", which leads to the read-failure message box
            // below.
            Globals.ThisAddIn.Dispatcher.Invoke(new MethodInvoker(delegate
            {
                try
                {
                    txt = oPasteDoc.Range().Text;
                }
                catch (Exception E)
                {
                    readProblem = true;
                }
            }));
            // Both documents are closed without saving, so neither the source file nor a scratch
            // file is written, and the Word process is then quit.
            doc.Close(ref missing, ref missing, ref missing);
            oPasteDoc.Close(SaveChanges: Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges, OriginalFormat: missing, RouteDocument: missing);
            app.Quit(ref missing, ref missing, ref missing);
            } catch {
                try {
                    object doNotSave = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
                    app.Quit(ref doNotSave, ref missing, ref missing);
                } catch { }
                throw;
            }
            // Warnings collected for unconverted items reach msg only when the Word step finished
            // without an exception.
            msg.AddRange(exMsg);
            // Text made only of whitespace counts as empty. readProblem decides between the
            // read-failure message and the empty-document message, and in both cases no problems
            // are parsed.
            if (string.IsNullOrWhiteSpace(txt.Trim()))
            {
                Globals.ThisAddIn.Dispatcher.Invoke(new MethodInvoker(delegate
                {
                    if (readProblem)
                        MessageBoxManager.Show_InvokeRequired(
                            RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_DOC_ERRORMSG_READINGFROMDOCFAILED,
                            RainData.Properties.Resources.String_GENERAL_PROMPT,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk,
                            MessageBoxDefaultButton.Button1);
                    else
                        MessageBoxManager.Show_InvokeRequired(
                            RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_DOC_ERRORMSG_DOCISEMPTY,
                            RainData.Properties.Resources.String_GENERAL_PROMPT,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Asterisk,
                            MessageBoxDefaultButton.Button1);
                }));
                return;
            }
            TexttoProblems(txt, ref msg);
        }
        
        /// <summary>
        /// Puts a numbered placeholder text in place of a shape that could not be moved. The
        /// localized format gets counter, so item 4 receives the placeholder for item 4, and the
        /// user is told that the placeholder exists. If even that fails, only a warning naming the
        /// counter is added. The list is changed in place.
        /// </summary>
        private static void UnresolvedTips(ref List<string> exMsg, int counter, Microsoft.Office.Interop.Word.InlineShape shape) {
            try {
                System.Windows.Forms.Clipboard.Clear();
                // The placeholder goes through the clipboard as RTF and is pasted over the shape's
                // range after the shape is deleted, the same way a marker is pasted.
                string str = string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_PLACEHOLDERFORUSER_UNIMPORTEDITEMFORMAT, counter);
                System.Windows.Forms.Clipboard.SetText(str, TextDataFormat.Rtf);
                Microsoft.Office.Interop.Word.Range shapeRange = shape.Range;
                shape.Delete();
                shapeRange.Paste();
                exMsg.Add(string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_PROGRESS_PLACEHOLDERFORUSEREXISTEDFORMAT, str));
            }
            catch {
                exMsg.Add(string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_WARNINGMSG_UNPROCESSEDSHAPEFORMAT, counter));
            }
        }
        
        /// <summary>
        /// Same as the shape overload but for an equation, which has no Delete of its own. It
        /// deletes the equation's range and pastes the placeholder into a second range taken from
        /// the same equation.
        /// </summary>
        private static void UnresolvedTips(ref List<string> exMsg, int counter, Microsoft.Office.Interop.Word.OMath math) {
            try {
                System.Windows.Forms.Clipboard.Clear();
                string str = string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_PLACEHOLDERFORUSER_UNIMPORTEDITEMFORMAT, counter);
                System.Windows.Forms.Clipboard.SetText(str, TextDataFormat.Rtf);
                Microsoft.Office.Interop.Word.Range mathRange = math.Range;
                Microsoft.Office.Interop.Word.Range deletedRange = math.Range;
                object unit = System.Reflection.Missing.Value;
                object count = System.Reflection.Missing.Value;
                deletedRange.Delete(ref unit, ref count);
                mathRange.Paste();
                exMsg.Add(string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_PROGRESS_PLACEHOLDERFORUSEREXISTEDFORMAT, str));
            }
            catch {
                exMsg.Add(string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_WARNINGMSG_UNPROCESSEDSHAPEFORMAT, counter));
            }
        }
        
        /// <summary>
        /// Splits the text into a list of strings and builds questions with fixed options: answers
        /// inside each main title, scores taken from the front, and one explanation per question.
        /// The parser's messages are appended to msg before NewPaper creates the slides.
        /// </summary>
        private void TexttoProblems(string text, ref List<string> msg) {
            if (ImportRF != null && ImportRF.NotifyProgress != null) ImportRF.NotifyProgress(1, RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_PROGRESS_POPULATINGPROBLEMS);
            PaperGenerateTool.PaperGenerateHandler importer = new PaperGenerateTool.PaperGenerateHandler();
            List<string> justList = importer.ParseContextToStrList(text);
            List<string> returnMsg = new List<string>();
            System.Collections.Generic.List<PaperGenerateTool.Question> NewPaperList = importer.GeneratePaper(justList, ref returnMsg, PaperGenerateTool.ANSWER_TYPE.EVERY_QUESTION_IN_MAINTITLE, PaperGenerateTool.SCORE_TYPE.AGGRESSION_FRONT, PaperGenerateTool.EXPLAIN_TYPE.EVERY_QUESTION, false);
            msg.AddRange(returnMsg);
            NewPaper(NewPaperList, ref msg);
        }
        
        /// <summary>
        /// Lets the user pick a Word file and runs the import inside a modal progress dialog.
        /// </summary>
        public void OpenMsWord() {
            //openword
            string filepath = null;
            OpenFileDialog open = new OpenFileDialog();
            // RestoreDirectory puts the process's current directory back after the dialog closes.
            open.Title = "Word File";
            open.RestoreDirectory = true;
            if (open.ShowDialog() == DialogResult.OK) {
                filepath = open.FileName.ToString();
                // As the import button: the import runs once the progress window is up and
                // reports to it.
                ImportRF = new ProblemImport.ImportResForm();
                // The worker thread starts only from the Shown handler, so ImportRF already exists
                // and is visible when the first progress or completion call reaches it.
                ImportRF.Shown += (s, a) => ShowImportResult2(filepath, true);
                // HasForm is true only while the modal dialog is open. ShowDialog blocks until the
                // user closes it, and ImportRF is then cleared so later progress calls find no
                // dialog.
                Globals.ThisAddIn.HasForm = true;
                ImportRF.ShowDialog();
                Globals.ThisAddIn.HasForm = false;
                ImportRF = null;
            }
        }
        
        /// <summary>
        /// Runs the ReadMsWord path (importFile true, txt is a file path) or the plain-text path
        /// (txt is the text) on a background thread. It saves the user's clipboard first and puts
        /// it back at the end, because both paths overwrite it. On an exception the scratch slide
        /// is deleted and failure is reported to the dialog.
        /// </summary>
        private void ShowImportResult(string txt, bool importFile) {
            try {
                System.Threading.Thread thread = new System.Threading.Thread(delegate () {
                    List<string> msg = new List<string>();
                    object Content = null;
                    try {
                        Globals.ThisAddIn.Dispatcher.Invoke(new MethodInvoker(delegate
                        {
                            try {
                                // GetDataObject and the clipboard must be used on an STA thread,
                                // so both the save here and the restore at the end run through the
                                // Dispatcher.
                                Content = System.Windows.Forms.Clipboard.GetDataObject();
                                System.Windows.Forms.Clipboard.Clear();
                            }
                            catch {

                            }
                        }));
                        if (importFile) {
                            ReadMsWord(txt, ref msg);
                        } else {
                            Globals.ThisAddIn.Dispatcher.Invoke(new MethodInvoker(delegate
                            {
                                try {
                                    // The text path has no equations or pictures to move, but it
                                    // still creates a scratch slide in clipboardSlide. The
                                    // exception handler below deletes that slide.
                                    clipboardSlide = Globals.ThisAddIn.Application.ActivePresentation.Slides.AddSlide(Globals.ThisAddIn.Application.ActivePresentation.Slides.Count + 1, Globals.ThisAddIn.Application.ActivePresentation.SlideMaster.CustomLayouts[1]);
                                    System.Windows.Forms.Clipboard.Clear();
                                }
                                catch {

                                }
                            }));
                            TexttoProblems(txt, ref msg);
                        }
                    } catch (Exception e) {
                        msg.Add(e.Message);
                        if (clipboardSlide != null) {
                            try {
                                clipboardSlide.Delete();
                            } catch { }
                        }
                        if (ImportRF != null && ImportRF.Completed != null) ImportRF.Completed(msg, false);
                    }
                    try {
                        Globals.ThisAddIn.Dispatcher.Invoke(new MethodInvoker(delegate {
                            try {
                                newPres = null;
                                // If the saved clipboard could not be read, the clipboard is left
                                // empty instead of holding import markers.
                                if (Content == null) {
                                    System.Windows.Forms.Clipboard.Clear();
                                } else {
                                    System.Windows.Forms.Clipboard.SetDataObject(Content);
                                }
                            }
                            catch {

                            }
                        }));
                    } catch { }
                });
                // As a background thread, the import does not keep the process alive on shutdown.
                thread.IsBackground = true;
                thread.Start();
            } catch (Exception E) {
                Globals.ThisAddIn.log("RainRibbon ShowImportResult thread Error: " + E.ToString(), Definations.LogLevel.Error, null);
            }
        }
        
        /// <summary>
        /// The current import path, used by OpenMsWord. On a new thread it reads the file
        /// (importFile true) or the given text, builds the slides and fills the dialog's result
        /// labels. It also writes a behavior log entry and, if enabled, an import log item with the
        /// input, output and outcome. Every failure path reports Completed(msg, false) and returns
        /// early.
        /// </summary>
        private void ShowImportResult2(string txt, bool importFile) {
            try {
                System.Threading.Thread thread = new System.Threading.Thread(delegate () {
                    List<string> msg = new List<string>();
                    // Id -1 asks BehaviorLogManager for a new entry. The counts stay 0 unless
                    // Que2ProblemSlides sets them, so failure reports show zeros.
                    Int32 BehaviorLogId = -1;
                    Int32 BehaviorLogType = -1;
                    int connounter = 0;
                    int allcounter = 0;
                    int unrecolectetitems = 0;


                    ProblemImport.ImportLogItem ImportItem = null;
                    try {
                        Thread.Sleep(100);
                        if (importFile) {
                            // Type 310 marks a file import and 311 a text import. The first Log
                            // call opens the entry with a start time and returns its id, and later
                            // calls with that id close it with an end time and a success flag.
                            BehaviorLogType = 310;
                            BehaviorLogId = Logs.BehaviorLogManager.Log(BehaviorLogId, BehaviorLogType, DateTime.UtcNow, null, null);
                            // An import log item is made only when the user is logged in and
                            // IMPROVEMENTPLAN is true or cannot be parsed as a bool. For example,
                            // "False" turns it off, while an empty value or "yes" leaves it on.
                            if (Globals.ThisAddIn.IsLogin && (!bool.TryParse(Properties.Settings.Default.IMPROVEMENTPLAN, out bool islogging) || islogging)) {
                                ImportItem = new ProblemImport.ImportLogItem(BehaviorLogType, DateTime.UtcNow, null, null);
                            }
                            if (ImportRF != null && ImportRF.NotifyProgress != null) ImportRF.NotifyProgress(1, RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_PROGRESS_READINGCONTEXTFROMDOC);
                            string word_name = "";
                            if (ImportItem != null) {
                                try {
                                    ImportItem.LocalWord = txt;
                                    // The file name is used to name the temp copies of parser
                                    // input and output, for example report.docx.input and
                                    // report.docx.output in the temp folder. Without a name,
                                    // GetTempFileName supplies a unique file.
                                    word_name = System.IO.Path.GetFileName(txt);
                                } catch { }
                            }
                            PaperGenerateTool.HtmlParseResult html = null;
                            string Content = null;
                            try {
                                // A null result leaves Content null, which leads to the empty-text
                                // failure branch below and not to the exception branch.
                                html = ReadMsWord2Html(txt);
                                if (html != null) {
                                    Content = html.TextContent;

                                    if (ImportItem != null) {
                                        try {
                                            string inputStr = html.HtmlParseResultToString();
                                            if (!string.IsNullOrEmpty(inputStr)) {
                                                string tf = "";
                                                if (string.IsNullOrEmpty(word_name)) {
                                                    tf = System.IO.Path.GetTempFileName();
                                                } else {
                                                    tf = System.IO.Path.Combine(System.IO.Path.GetTempPath(), word_name + ".input");
                                                }
                                                System.IO.File.WriteAllText(tf, inputStr);
                                                ImportItem.LocalInput = tf;
                                            }
                                        } catch { }

                                    }

                                }
                            } catch (Exception E) {
                                // A failed conversion closes the behavior entry as unsuccessful.
                                // It records the messages and the exception type, text and stack
                                // trace on the import item, and shows the zero counts in the
                                // dialog.
                                Globals.ThisAddIn.log("Read Word to Html Failed. " + E.ToString(), Definations.LogLevel.Error, null);
                                Logs.BehaviorLogManager.Log(BehaviorLogId, BehaviorLogType, null, DateTime.UtcNow, false);
                                msg.Add(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_DOC_ERRORMSG_READINGCONTEXTFROMDOCFAILED);
                                if (ImportItem != null) {
                                    try {
                                        System.Text.StringBuilder stb = new System.Text.StringBuilder();
                                        foreach (var m in msg) {
                                            stb.AppendLine(m);
                                        }
                                        stb.AppendLine(E.GetType().FullName);
                                        stb.AppendLine(E.Message);
                                        stb.AppendLine(E.StackTrace);
                                        ImportItem.SetEnd(System.DateTime.UtcNow);
                                        ImportItem.Message = stb.ToString();
                                        ImportItem.Success = false;
                                    } catch { }
                                }
                                if (ImportRF != null && ImportRF.Completed != null) {
                                    ImportRF.Completed(msg, false);
                                    // The unknown count is all minus imported minus not-problem
                                    // items. It is passed once in the formatted text and once as a
                                    // number. Here all three counts are still 0, so it is 0.
                                    ImportRF.SetResTitleLabel(
                                        string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_PROBLEMIMPORTEDCOUNTFORMAT, connounter) +
                                        RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER +
                                        string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_NOTPROBLEMIMPORTEDCOUNTFORMAT, unrecolectetitems) +
                                        RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER,
                                        string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_UNKNOWNIMPORTEDCOUNTFORMAT, allcounter - connounter - unrecolectetitems), allcounter - connounter - unrecolectetitems
                                        );
                                }

                                return;
                            }
                            if (!string.IsNullOrEmpty(Content)) {
                                if (ImportRF != null && ImportRF.NotifyProgress != null) ImportRF.NotifyProgress(1, RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_PROGRESS_ANALYZING);
                                // The parsed question list is written to the ".output" temp file
                                // for the import log before it is turned into slides.
                                List<PaperGenerateTool.Question> paperList = Text2Question(Content);
                                if (ImportItem != null) {
                                    try {
                                        string outputStr = PaperGenerateTool.PaperGenerateHandler.PaperToString(paperList);
                                        if (!string.IsNullOrEmpty(outputStr)) {
                                            string tf = "";
                                            if (string.IsNullOrEmpty(word_name)) {
                                                tf = System.IO.Path.GetTempFileName();
                                            } else {
                                                tf = System.IO.Path.Combine(System.IO.Path.GetTempPath(), word_name + ".output");
                                            }
                                            System.IO.File.WriteAllText(tf, outputStr);
                                            ImportItem.LocalOutput = tf;
                                        }
                                    } catch { }


                                }
                                // Que2ProblemSlides replaces msg with its own messages and sets
                                // the three counts. For example, 10 items with 7 imported and 2
                                // not problems leaves 1 unknown.
                                msg = Que2ProblemSlides(out allcounter, out connounter, out unrecolectetitems, paperList, html);
                            } else {
                                // Empty text from a successful conversion is treated as a read
                                // failure: same message and same zero-count report, but no
                                // exception details.
                                Globals.ThisAddIn.log("Read Word to Html Failed. Text is empty.", Definations.LogLevel.Error, null);
                                Logs.BehaviorLogManager.Log(BehaviorLogId, BehaviorLogType, null, DateTime.UtcNow, false);
                                msg.Add(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_DOC_ERRORMSG_READINGCONTEXTFROMDOCFAILED);
                                if (ImportItem != null) {
                                    try {
                                        System.Text.StringBuilder stb = new System.Text.StringBuilder();
                                        foreach (var m in msg) {
                                            stb.AppendLine(m);
                                        }
                                        ImportItem.SetEnd(System.DateTime.UtcNow);
                                        ImportItem.Message = stb.ToString();
                                        ImportItem.Success = false;
                                    } catch { }
                                }
                                if (ImportRF != null && ImportRF.Completed != null) {
                                    ImportRF.Completed(msg, false);
                                    ImportRF.SetResTitleLabel(
                                        string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_PROBLEMIMPORTEDCOUNTFORMAT, connounter) +
                                        RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER +
                                        string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_NOTPROBLEMIMPORTEDCOUNTFORMAT, unrecolectetitems) +
                                        RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER,
                                        string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_UNKNOWNIMPORTEDCOUNTFORMAT, allcounter - connounter - unrecolectetitems), allcounter - connounter - unrecolectetitems
                                        );
                                }
                                return;
                            }

                        } else {
                            BehaviorLogType = 311;
                            BehaviorLogId = Logs.BehaviorLogManager.Log(BehaviorLogId, BehaviorLogType, DateTime.UtcNow, null, null);

                            // The text path makes no import log item and passes no html to
                            // Que2ProblemSlides.
                            List<PaperGenerateTool.Question> paperList = Text2Question(txt);
                            msg = Que2ProblemSlides(out allcounter, out connounter, out unrecolectetitems, paperList, null);
                        }



                    } catch (Exception E) {
                        // Any other exception, including one from slide building, ends the
                        // behavior entry as failed. Its message is appended to whatever msg holds
                        // at that point.
                        Globals.ThisAddIn.log("Import problems Failed. " + E.ToString(), Definations.LogLevel.Error, null);
                        Logs.BehaviorLogManager.Log(BehaviorLogId, BehaviorLogType, null, DateTime.UtcNow, false);
                        msg.Add(E.Message);

                        if (ImportItem != null) {
                            try {
                                System.Text.StringBuilder stb = new System.Text.StringBuilder();
                                foreach (var m in msg) {
                                    stb.AppendLine(m);
                                }
                                stb.AppendLine(E.GetType().FullName);
                                stb.AppendLine(E.Message);
                                stb.AppendLine(E.StackTrace);
                                ImportItem.SetEnd(System.DateTime.UtcNow);
                                ImportItem.Message = stb.ToString();
                                ImportItem.Success = false;
                            } catch { }
                        }
                        if (ImportRF != null && ImportRF.Completed != null) {
                            ImportRF.Completed(msg, false);
                            ImportRF.SetResTitleLabel(
                                string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_PROBLEMIMPORTEDCOUNTFORMAT, connounter) +
                                RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER +
                                string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_NOTPROBLEMIMPORTEDCOUNTFORMAT, unrecolectetitems) +
                                RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER,
                                string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_UNKNOWNIMPORTEDCOUNTFORMAT, allcounter - connounter - unrecolectetitems), allcounter - connounter - unrecolectetitems
                                ); ;
                        }
                        return;
                    }

                    // On success the dialog always gets Completed(msg, true). With no messages,
                    // all three counts go into one total label. With messages, the title label
                    // gets the first two counts, plus the unknown count as text and as a number.
                    if (ImportRF != null && ImportRF.Completed != null) {
                        ImportRF.Completed(msg, true);
                        if (msg == null || msg.Count == 0) {
                            ImportRF.SetTotalCountLabel(
                            string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_PROBLEMIMPORTEDCOUNTFORMAT, connounter) +
                            RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER +
                            string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_NOTPROBLEMIMPORTEDCOUNTFORMAT, unrecolectetitems) +
                            RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER +
                            string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_UNKNOWNIMPORTEDCOUNTFORMAT, allcounter - connounter - unrecolectetitems)
                            ); ;
                        } else {
                            ImportRF.SetResTitleLabel(
                                string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_PROBLEMIMPORTEDCOUNTFORMAT, connounter) +
                                RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER +
                                string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_NOTPROBLEMIMPORTEDCOUNTFORMAT, unrecolectetitems) +
                                RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_IMPORTEDINFOSEPARATER,
                                string.Format(RainData.Properties.Resources.String_RAINPROBLEM_IMPORT_RESULTMSG_UNKNOWNIMPORTEDCOUNTFORMAT, allcounter - connounter - unrecolectetitems), allcounter - connounter - unrecolectetitems
                                ); ;
                        }
                    }

                    // The behavior entry is closed as successful even when msg holds warnings.
                    // Only the failure paths above close it with false.
                    Logs.BehaviorLogManager.Log(BehaviorLogId, BehaviorLogType, null, DateTime.UtcNow, true);
                    if (ImportItem != null) {
                        try {
                            ImportItem.SetEnd(System.DateTime.UtcNow);
                            // The import item's message joins all warning lines, one per line, or
                            // is "Succeeded" when there are none. Success is true in both cases.
                            if (msg != null && msg.Count > 0) {
                                System.Text.StringBuilder stb = new System.Text.StringBuilder();
                                foreach (var m in msg) {
                                    stb.AppendLine(m);
                                }
                                ImportItem.Message = stb.ToString();
                            } else {
                                ImportItem.Message = "Succeeded";
                            }
                            ImportItem.Success = true;
                        } catch { }
                    }
                });
                thread.Start();
            } catch (Exception E) {
                // Only errors while creating or starting the thread are logged here. Errors inside
                // the thread are handled in its own catch blocks.
                Globals.ThisAddIn.log("RainRibbon ShowImportResult2 thread Error: " + E.ToString(), Definations.LogLevel.Error, null);
            }
        }
    }
}
