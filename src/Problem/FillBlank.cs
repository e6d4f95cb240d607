/*
 * Builds and maintains a fill-in-the-blank problem on a PowerPoint slide, where each blank is a
 * numbered marker inside body text made of the left bracket resource, a keyword, a number and the
 * right bracket resource. The slide-creation overloads turn a source question's title or body into
 * marker text and copy its blanks into Blanks. They then call a SetBlanks overload to rewrite and
 * color the body text and fill BlankDic, and store the blanks and keyword as slide tags.
 * BuildProblem later reads those tags back, reconciles BlankDic with the body shapes now on the
 * slide, renumbers markers that are out of sequence, recomputes Score and rediscovers helper
 * shapes by their tags. A warning tip is shown while any blank lacks an answer and deleted once
 * every blank has one.
 */
using Microsoft.Office.Core;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Drawing;

using Word = Microsoft.Office.Interop.Word;
using Microsoft.Office.Interop.PowerPoint;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using Rain.PaperGenerateTool;
using System.Linq;
using System.Text;
using RainData.Properties;
using Newtonsoft.Json;
using Point = System.Drawing.Point;

namespace Rain.Problem
{
    /// <summary>
    /// Blanks holds all blanks of the problem, and BlankDic holds the same objects grouped by body
    /// shape Id. After a rebuild, Blanks is the concatenation of BlankDic's lists in the
    /// dictionary's enumeration order, so both collections must be kept in step whenever either
    /// changes.
    /// </summary>
    public class FillBlank : PPTProblem
    {
        /// <summary>
        /// Serializer settings used every time Blanks is written to the "ProblemBlank" slide tag;
        /// the contract resolver is built with the property name "score".
        /// </summary>
        internal static readonly JsonSerializerSettings JLocalBlankInfosSetting = new JsonSerializerSettings()
        {
            ContractResolver = new LimitPropsContractResolver("score")
        };

        /// <summary>
        /// Backing field for OrderInsensitive. BuildProblem assigns it directly so that reading the
        /// slide tag does not trigger the setter's tag write.
        /// </summary>
        private bool _orderInsensitive = false;

        /// <summary>
        /// Re-entrancy flag for BuildProblem. While it is set, a nested call returns at once, and
        /// it is cleared in a finally block so that an exception cannot leave it stuck.
        /// </summary>
        private bool _building;

        [JsonProperty("orderInsensitive")]
        public bool OrderInsensitive
        {
            get { return _orderInsensitive; }
            set
            {
                // Nothing happens when the value is unchanged, so assigning the same value never
                // touches the slide.
                if (_orderInsensitive != value)
                {
                    _orderInsensitive = value;
                    // Before a slide exists, only the field changes. Once there is a slide, the
                    // JSON value ("true" or "false") goes into the "ProblemBlankOrder" tag, which
                    // GetOrderInsensitiveFromSlide parses back.
                    if (this.problemSlide != null)
                    {
                        // The tag is rewritten only when the stored value differs, which avoids a
                        // redundant tag write when the field was just loaded from the same tag.
                        if (GetOrderInsensitiveFromSlide() != OrderInsensitive)
                            PPTTagUtils.SetSlideTag(this.problemSlide, "ProblemBlankOrder", JsonConvert.SerializeObject(OrderInsensitive));
                    }
                }
            }
        }

        /// <summary>
        /// Set by findBulletsAndSubmit to the shape carrying either version-tip tag, such as the
        /// one AddVersionTip creates. ShowCorrectAnswer and HideCorrectAnswer toggle its
        /// visibility.
        /// </summary>
        [JsonIgnore]
        public Shape VersionTipShape;

        /// <summary>
        /// Either created by AddWarningTip or found through its "ProblemWarning" tag.
        /// ResetWarningTipShape deletes it and sets it back to null once no blank is empty.
        /// </summary>
        [JsonIgnore]
        public Shape WarningTipShape;

        /// <summary>
        /// Always true for this problem type.
        /// </summary>
        public override bool? HasCountableAnswers
        {
            get
            {
                return true;
            }
        }

        [JsonIgnore]
        public override string SubmitText
        {
            get
            {
                return Resources.String_RAINPROBLEM_SUBMIT_SUBJECTIVEQUESTION_TEXT;
            }

        }

        /// <summary>
        /// Serialized as "blanks". Each entry's Num is its 1-based marker number in the body text,
        /// and Score is the sum of the entries' Score after RebuildAllBlankShapes.
        /// </summary>
        [JsonProperty("blanks")]
        public List<BlankInfo> Blanks = new List<BlankInfo>();
        /// <summary>
        /// Keyed by the PowerPoint Id of a body shape; each list holds the blanks whose markers
        /// appear in that shape's text.
        /// </summary>
        [JsonIgnore]
        public Dictionary<int, List<BlankInfo>> BlankDic = new Dictionary<int, List<BlankInfo>>();

        public override int ProblemType
        {
            get { return 4; }
        }

        public override string Type
        {
            get { return "FillBlank"; }
        }

        public override string TypeText
        {
            get { return Resources.String_RAINPROBLEM_TYPE_FILLBLANK_TEXT; }
        }

        public override string DefaultBodyText
        {
            get { return Resources.String_RAINPROBLEM_BODY_FILLBLANK_TEXT; }
        }

        /// <summary>
        /// Wraps an existing slide; the blank data is loaded later by BuildProblem.
        /// </summary>
        public FillBlank(Slide slide, bool strict) : base(slide, strict)
        {
        }

        /// <summary>
        /// Creates a new problem after the given slide. Unlike the question-based constructors,
        /// this one does not refresh the warning tip.
        /// </summary>
        public FillBlank(Slide afterSlide, float score_ = 10.0f, int libraryID = 0) : base(afterSlide, score_, libraryID)
        {
        }

        /// <summary>
        /// The question-based constructors call ResetWarningTipShape after the base constructor, so
        /// the warning tip matches the blanks the base constructor produced.
        /// </summary>
        public FillBlank(Slide afterSlide, Question question, Slide shapeSlide) : base(afterSlide, question, shapeSlide)
        {
            ResetWarningTipShape();
        }
         
        public FillBlank(Slide afterSlide, Question question, PaperGenerateTool.HtmlParseResult htmlRes) : base(afterSlide, question, htmlRes)
        {
            ResetWarningTipShape();
        }
        public FillBlank(Slide afterSlide, LibQuestion question, Rain.HtmlParseResult htmlRes) : base(afterSlide, question, htmlRes)
        {
            ResetWarningTipShape();
        }

        public FillBlank(Slide afterSlide, CardsAI.Question question) : base(afterSlide, question)
        {
            ResetWarningTipShape();
        }

        /// <summary>
        /// Recursively sorts a slide shape into body shapes, submit shapes and the single-reference
        /// helper shapes, based on its tags and, for type-tagged shapes, its name. Results go into
        /// the two ref lists and the fields, so the caller must clear the fields before walking the
        /// slide.
        /// </summary>
        protected virtual void findBulletsAndSubmit(Shape shape, ref List<Shape> bodyShapes, ref List<Shape> submitShapes)
        {
            // Rain courseware shapes are preprocessed before any tag is read.
            if (this.SlideIsRainCourseware())
                PreprocessForRainCourseware(shape);

            // Each recursive call has its own catch, so a shape whose COM properties fail is
            // skipped while its siblings are still classified.
            try
            {
                // Groups are not classified themselves; only their children are, with the
                // exception of the type-marker group.
                if (shape.Type == MsoShapeType.msoGroup)
                {
                    //这儿考虑了shape.GroupItems.Count > 50的情况
                    bool forceCheckAll = false;
                    try
                    {
                        // A group tagged "ProblemTypeMarker" becomes TypeGroupShape and is always
                        // walked, whatever its size.
                        if (string.Equals(PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_TYPE_TAG), "ProblemTypeMarker"))
                        {
                            TypeGroupShape = shape;
                            forceCheckAll = true;
                        }
                    }
                    catch { }

                    // Other groups are walked only when they hold at most 50 items; for example, a
                    // 60-item group without the marker tag is ignored along with everything inside
                    // it.
                    if (forceCheckAll || shape.GroupItems.Count <= 50)
                    {
                        foreach (Shape childShape in shape.GroupItems)
                        {
                            findBulletsAndSubmit(childShape, ref bodyShapes, ref submitShapes);
                        }
                    }
                }
                else
                {
                    // The PROBLEM_TAG value decides the role. An untagged shape falls through, and
                    // a later shape with the same role replaces SettingShape or WarningTipShape.
                    switch (PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_TAG))
                    {
                        case "ProblemSubmit":
                            submitShapes.Add(shape);
                            break;
                        case "ProblemSetting":
                            SettingShape = shape;
                            break;
                        case "ProblemBody":
                            bodyShapes.Add(shape);
                            break;
                        case "ProblemWarning":
                            WarningTipShape = shape;
                            break;
                    }
                    // A shape with either version-tip tag becomes VersionTipShape, independently
                    // of its PROBLEM_TAG role.
                    if (!string.IsNullOrEmpty(PPTTagUtils.GetShapeTag(shape, "PRODUCTVERSIONTIP3")) ||
                        !string.IsNullOrEmpty(PPTTagUtils.GetShapeTag(shape, "PRODUCTVERSIONTIP")))
                    {
                        VersionTipShape = shape;
                    }
                    // Decoration shapes are recognised only when they carry the type tag and their
                    // name matches one of the name constants.
                    if (!string.IsNullOrEmpty(PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_TYPE_TAG)))
                    {
                        switch (shape.Name)
                        {
                            case TITLEBACKGROUND_NAME:
                                TitleBackgroundShape = shape;
                                break;
                            case TYPEBLOCK_NAME:
                                TypeBlockShape = shape;
                                break;
                            case TYPETEXT_NAME:
                                TypeTextShape = shape;
                                break;
                            case TIPTEXT_NAME:
                                TipShape = shape;
                                break;
                        }
                    }
                }

            }
            catch { }
        }

        /// <summary>
        /// Returns the 1-based number that the first blank of shape id should get: one more than
        /// the number of blanks held by shapes with a smaller Id. For example, with BlankDic {5:
        /// two blanks, 9: three blanks}, GetStartIndex(9) returns 2 + 1 = 3. Numbering therefore
        /// follows ascending shape Id.
        /// </summary>
        private int GetStartIndex(int id)
        {
            if (BlankDic.ContainsKey(id))
            {
                int ret = 0;
                // Every entry is scanned because ordering is by key value, not by position in the
                // dictionary.
                for (int i = 0; i < BlankDic.Count; i++)
                {
                    var kv = BlankDic.ElementAt(i);
                    if (kv.Key < id)
                    {
                        ret += kv.Value.Count;
                    }
                }

                return ret + 1;
            }
            else
            {
                // An unknown id is registered with an empty list and numbered after every existing
                // blank, so a call for a missing shape also changes BlankDic.
                BlankDic.Add(id, new List<BlankInfo>());
                return Blanks.Count + 1;
            }
        }

        /// <summary>
        /// 按照当前幻灯片中Tag带有 "ProblemBody" 的形状重设 BlankDic
        /// </summary>
        /// <returns>当前题目的所有Body类型的Shape的字典</returns>
        private Dictionary<int, Shape> ResetBlankDic()
        {
            // Only body shapes that currently have text count. A body shape emptied of text is
            // treated as gone, and its blanks are dropped below.
            var blankShapes = new Dictionary<int, Shape>();
            foreach (Shape shape in problemSlide.Shapes)
            {
                var tag = PPTTagUtils.GetShapeTag(shape, PPTTagUtils.PROBLEM_TAG);
                if (tag == "ProblemBody" && shape.TextFrame.HasText == MsoTriState.msoTrue)
                {
                    blankShapes.Add(shape.Id, shape);
                    if (!BlankDic.ContainsKey(shape.Id))
                    {
                        // New body shapes get an empty list, which BuildBlankShape fills from the
                        // markers in their text.
                        BlankDic.Add(shape.Id, new List<BlankInfo>());
                    }
                }
            }

            // Entries whose shape no longer qualifies are removed, together with their blanks in
            // Blanks. The i-- keeps the next entry from being skipped after the removal.
            for (int i = 0; i < BlankDic.Count; i++)
            {
                if (!blankShapes.ContainsKey(BlankDic.ElementAt(i).Key))
                {
                    var blanks = BlankDic.ElementAt(i).Value;
                    for (int j = 0; j < blanks.Count; j++)
                    {
                        Blanks.Remove(blanks[j]);
                    }
                    BlankDic.Remove(BlankDic.ElementAt(i).Key);
                    i--;
                }
            }

            return blankShapes;
        }

        /// <summary>
        /// Rebuilds every body shape's blank list from its marker text, taking existing blank data
        /// from origin and matching by marker number. It then regenerates Blanks from BlankDic and
        /// sets Score to the sum of the blank scores. For example, two blanks scored 5 and 3 give a
        /// Score of 8. With forceRefresh, each shape's text is rewritten even when its numbering is
        /// already in sequence.
        /// </summary>
        private void RebuildAllBlankShapes(Dictionary<int, Shape> blankShapes, string keyWord,
            List<BlankInfo> origin, bool forceRefresh = false)
        {
            //重新构造 BlankDic ， blanks[Origin] -> blanks[BlankDic]
            for (int i = 0; i < blankShapes.Count; i++)
            {
                var kv = blankShapes.ElementAt(i);
                var shape = kv.Value;
                BuildBlankShape(shape, keyWord, origin, forceRefresh);
            }

            //重新构造 blanks , 保证之后对于空位的选取没有错位
            Blanks.Clear();
            for (int i = 0; i < BlankDic.Count; i++)
            {
                var kv = BlankDic.ElementAt(i);
                Blanks.AddRange(kv.Value);
            }

            //重新计算总分
            Score = 0;
            for (int i = 0; i < Blanks.Count; i++)
            {
                Score += Blanks[i].Score;
            }
        }

        /// <summary>
        /// Recovery path for when the stored blank data is unusable. Every well-formed marker in
        /// every body shape gets a new blank with a single empty answer. Numbers run consecutively
        /// from 1 across all shapes, in blankShapes order, because the counter is shared. A shape
        /// whose markers are not already in that sequence has its text rewritten. For example,
        /// markers 1 and 3 become 1 and 2.
        /// </summary>
        private void RebuildBlanksTagMissing(Dictionary<int, Shape> blankShapes, string keyWord)
        {
            int backup = 1;

            for (int i = 0; i < blankShapes.Count; i++)
            {
                var kv = blankShapes.ElementAt(i);
                var shape = kv.Value;

                var needRebuild = false;
                // The shape's first expected number, which RebuildText uses as the starting index
                // if the text is rewritten.
                var rightBound = backup;
                // Splitting on left bracket plus keyword leaves the text before the first marker
                // in res[0]. Each later piece then starts with a marker number.
                var res = shape.TextFrame.TextRange.Text.Split(
                    new string[] { Resources.String_RAINPROBLEM_BLANK_LEFT + keyWord }, StringSplitOptions.None);
                // 这种情况只出现在题目的Tag问题导致空位标记丢失 或者程序内出现其他bug 导致Tag丢失，或者根本没有给出正确的Tag
                if (res.Length > 1)
                {
                    for (int j = 1; j < res.Length; j++)
                    {
                        // The rest of each piece is split on the right bracket. blankNum[0] should
                        // be the number, and the remaining parts are ordinary text that may itself
                        // contain right brackets.
                        var blankNum = res[j].Split(new string[] { Resources.String_RAINPROBLEM_BLANK_RIGHT }, StringSplitOptions.None);
                        // A piece with no right bracket was not a marker, so the prefix that the
                        // split removed is put back in the else branch.
                        if (blankNum.Length >= 2)
                        {
                            try
                            {
                                // A non-numeric number throws here, before any blank is created,
                                // and the catch leaves that piece without a blank.
                                var markerNum = Convert.ToInt32(blankNum[0]);
                                // Once one marker is out of sequence, the whole shape is
                                // rewritten. Blank numbers still follow the shared counter either
                                // way.
                                if (markerNum != backup) // 序号出现问题
                                {
                                    needRebuild = true;
                                }

                                BlankInfo blank = new BlankInfo();
                                blank.Num = backup;
                                blank.Answers.Add("");
                                Blanks.Add(blank);
                                if (!BlankDic.ContainsKey(shape.Id))
                                {
                                    BlankDic.Add(shape.Id, new List<BlankInfo> { blank });
                                }
                                else
                                {
                                    BlankDic[shape.Id].Add(blank);
                                }
                                backup++;

                                var after = new StringBuilder();

                                // The remaining parts are joined again with the right bracket, so
                                // brackets in ordinary text after the marker survive.
                                for (int k = 1; k < blankNum.Length; k++)
                                {
                                    after.Append(blankNum[k]);
                                    if (k != blankNum.Length - 1)
                                    {
                                        after.Append(Resources.String_RAINPROBLEM_BLANK_RIGHT);
                                    }
                                }

                                // The leading "#" tells RebuildText to emit a fresh, renumbered
                                // marker before this text.
                                res[j] = "#" + after;
                            }
                            catch { }
                        }
                        else
                        {
                            res[j] = Resources.String_RAINPROBLEM_BLANK_LEFT + keyWord + res[j];
                        }
                    }

                    if (needRebuild)
                    {
                        RebuildText(shape.TextFrame.TextRange, res, rightBound);
                    }
                }
            }
        }

        /// <summary>
        /// Public entry point that resyncs BlankDic with the slide's body shapes and rebuilds every
        /// shape's blanks, taking existing blank data from blankList.
        /// </summary>
        public void BuildBlank(Shape shape, List<BlankInfo> blankList, string keyWord)
        {
            var blankShapes = ResetBlankDic();
            RebuildAllBlankShapes(blankShapes, keyWord, blankList);
        }

        /// <summary>
        /// Repopulates one body shape's blank list from its marker text. Shapes not yet in BlankDic
        /// are left alone. Markers are compared against the expected sequence starting at
        /// GetStartIndex. A found blank that is in sequence is reused as is. A found blank that is
        /// out of sequence is copied with the expected number. A number missing from origin gets a
        /// new blank keeping the marker's own number and one empty answer.
        /// </summary>
        public void BuildBlankShape(Shape shape, string keyWord, List<BlankInfo> origin, bool forceRefresh = false)
        {
            if (BlankDic.ContainsKey(shape.Id))
            {
                // This value is computed before the shape's own list is cleared, and it counts
                // only blanks of shapes with smaller Ids.
                int shapeBackup = GetStartIndex(shape.Id);

                // Kept as the shape's first number so that RebuildText restarts numbering there.
                int rightBound = shapeBackup;

                bool needRebuild = false;

                var text = shape.TextFrame.TextRange.Text;

                //清空内容，保证可以覆盖
                BlankDic[shape.Id].Clear();

                // 在textbox中复制粘贴，会遇到 * 分割不开的问题，所以采用单词分割的办法
                // 优点是之后插入的时候不会丢失部分字符
                // 缺点是 不能在中间插入空位，空位必须用序号索引定义顺序和显示
                // 上面的 第二个 rightBound 就是为 这个 操作准备的

                //按照关键词分割所有符合格式的空位 [123]
                string[] res = text.Split(new string[] { Resources.String_RAINPROBLEM_BLANK_LEFT + keyWord }, StringSplitOptions.None);
                if (res.Length > 1)
                {
                    for (int j = 1; j < res.Length; j++)
                    {
                        //分割影响显示的部分与序号
                        var blankNum = res[j].Split(new string[] { Resources.String_RAINPROBLEM_BLANK_RIGHT }, StringSplitOptions.None);
                        if (blankNum.Length >= 2)
                        {
                            try
                            {
                                var markerNum = Convert.ToInt32(blankNum[0]);
                                //需要检测
                                //空位排布顺序发生过变化，不需要更改Tag
                                //是空位个数 或者打乱顺序，重新排列
                                if (markerNum != shapeBackup) // 序号出现问题
                                {
                                    needRebuild = true;
                                }

                                // Lookup is by marker number in origin, not by position, so
                                // reordered markers still find their data.
                                var blankInfo = BlankMarked(origin, markerNum);
                                //选项组已经被初始化,同时顺序中没有发生变化
                                if (blankInfo != null && !needRebuild)
                                {
                                    BlankDic[shape.Id].Add(blankInfo);
                                    shapeBackup++;
                                }
                                else if (blankInfo != null)
                                {
                                    // A copy is renumbered so that the origin entry keeps its Num
                                    // while this shape gets the corrected number.
                                    BlankInfo temp = new BlankInfo(blankInfo);
                                    temp.Num = shapeBackup;
                                    BlankDic[shape.Id].Add(temp);
                                    shapeBackup++;
                                }
                                //可能数据丢失，顺序可能混乱（Tag丢失了，数据却是存在的）
                                else if (blankInfo == null)
                                {
                                    //这里一定是“数据丢失掉的”，列表随着空位（answer'[123]'，如果有序号的话）出现顺序进行添加
                                    //此时出现序号丢失和空位错位的情况，但是空位是可用的（原因是Tag丢失）
                                    //需要重新进行排序
                                    BlankInfo newBlank = new BlankInfo();
                                    newBlank.Num = markerNum;
                                    newBlank.Answers.Add("");
                                    BlankDic[shape.Id].Add(newBlank);
                                    shapeBackup++;
                                }

                                var after = new StringBuilder();

                                for (int k = 1; k < blankNum.Length; k++)
                                {
                                    after.Append(blankNum[k]);
                                    if (k != blankNum.Length - 1)
                                    {
                                        after.Append(Resources.String_RAINPROBLEM_BLANK_RIGHT);
                                    }
                                }

                                //a.n[1]b[2]c  分割后
                                //    a.n,1]b,2]c
                                //[1]只影响显示，下面直接抛弃或者整理，n为 问题分割
                                res[j] = "#" + after;
                            }
                            catch { }
                        }
                        else
                        {
                            res[j] = Resources.String_RAINPROBLEM_BLANK_LEFT + keyWord + res[j];
                        }
                    }

                    // Text is only rewritten when numbering changed or a refresh is forced, which
                    // keeps the user's formatting untouched in the common case.
                    if (needRebuild || forceRefresh)
                    {
                        RebuildText(shape.TextFrame.TextRange, res, rightBound);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the text range and rebuilds it from the pieces produced by splitting on markers.
        /// Every piece beginning with "#" first gets a new marker numbered from index upward,
        /// colored with the blank color; its remaining text is then appended with RGB 0. Pieces
        /// without "#" are appended as plain text only.
        /// </summary>
        public void RebuildText(TextRange textRg, string[] res, int index)
        {
            // Emptying first means that each InsertAfter appends at the end, so pieces come out in
            // array order.
            textRg.Text = "";
            for (int i = 0; i < res.Length; i++)
            {
                if (res[i].StartsWith("#"))  //包含#标签是因为要保证空位是shape文字的一个拆分.Text不能影响这个标签
                {
                    //insert blank before adding any normal content
                    int start = 1;
                    // start is the 1-based position where the inserted marker begins; for example,
                    // after 7 existing characters it is 8.
                    if (textRg.Text != null)
                    {
                        start = textRg.Text.Length + 1;
                    }
                    //include the width of the blank text
                    TextRange tr = textRg.InsertAfter(Resources.String_RAINPROBLEM_BLANK_LEFT + Resources.String_RAINPROBLEM_BLANK + index + Resources.String_RAINPROBLEM_BLANK_RIGHT);
                    // In the WPP host, the inserted characters are re-fetched by position and
                    // length before coloring. Other hosts color the range that InsertAfter
                    // returned. The length counts both brackets, the keyword and the digits of
                    // index, so index 12 adds 2 characters.
                    if (Globals.ThisAddIn.AppVersion ==
                        ThisAddIn.ApplicationVersion.WPP)
                    {
                        Globals.ThisAddIn.log("inside RebuildText");
                        int length = Resources.String_RAINPROBLEM_BLANK.Length + index.ToString().Length + Resources.String_RAINPROBLEM_BLANK_LEFT.Length + Resources.String_RAINPROBLEM_BLANK_RIGHT.Length;
                        Globals.ThisAddIn.log("blank start = " + start);
                        tr = textRg.Characters(start, length);
                        Globals.ThisAddIn.log("blank text = " + tr.Text);
                        tr.Font.Color.RGB = 16031331;
                    }
                    //Office 版本换了之后的处理方式
                    else
                    {
                        tr.Font.Color.RGB = 16031331;
                    }
                    
                    //跳过开头的#  #[123] out文本可能显示为 [123]，但是内部绝对是shape内文的完整拆分
                    if (res[i].Length > 1)
                    {
                        res[i] = res[i].Substring(1);
                    }
                    else
                    {
                        res[i] = "";
                    }
                    // The number increases only for markers, so consecutive markers in one shape
                    // get consecutive numbers.
                    index++;
                }
                // 确保内容不为空
                if (!string.IsNullOrEmpty(res[i]))
                {
                    //insert normal content before adding any blank  插入blank分割的shape文本
                    int start = 1;
                    // An empty or null current text gives start 1, the same as the marker branch
                    // above.
                    if (!string.IsNullOrEmpty(textRg.Text))
                    {
                        start += textRg.Text.Length;
                    }
                    //include the width of the blank text
                    TextRange tr = textRg.InsertAfter(res[i]);
                    if (Globals.ThisAddIn.AppVersion ==
                        ThisAddIn.ApplicationVersion.WPP)
                    {
                        Globals.ThisAddIn.log("text start = " + start);
                        Globals.ThisAddIn.log("text length = " + res[i].Length);
                        tr = textRg.Characters(start, res[i].Length);
                        Globals.ThisAddIn.log("text = " + tr.Text);
                        tr.Font.Color.RGB = 0;
                    }
                    //Office 版本换了之后的处理方式
                    else
                    {
                        tr.Font.Color.RGB = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Linear search by Num that returns the first match. It returns null for a null list or a
        /// missing number, and BuildBlankShape treats null as lost data.
        /// </summary>
        private BlankInfo BlankMarked(List<BlankInfo> blankList, int n)
        {
            if (blankList == null)
                return null;

            for (int i = 0; i < blankList.Count; i++)
            {
                if (blankList[i].Num == n)
                {
                    return blankList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Used after a question title has been turned into "#" + blank resource + n + "#"
        /// segments. Each body shape's text is split on '#', and each segment starting with the
        /// blank resource becomes a colored bracketed marker. Blanks are taken from Blanks strictly
        /// in order across all body shapes, so Blanks must hold at least as many entries as there
        /// are such segments, or the List indexer throws.
        /// </summary>
        private void SetBlanks()
        {
            BlankDic.Clear();
            // Shared across shapes, so the blanks are consumed in slide shape order.
            int i = 0;
            List<BlankInfo> shapeBlanks = new List<BlankInfo>();
            for (int index = 1; index < problemSlide.Shapes.Count + 1; index++)
            {
                if (problemSlide.Shapes[index].TextFrame.HasText == MsoTriState.msoTrue)  //2019-05-21 用Textbox Shape 报异常
                {
                    string tagResult = PPTTagUtils.GetShapeTag(problemSlide.Shapes[index], PPTTagUtils.PROBLEM_TAG);
                    if (!string.IsNullOrEmpty(tagResult))
                    {
                        if (tagResult == "ProblemBody")
                        {
                            shapeBlanks.Clear();
                            // For example, "1.Sky is #K1# today" (K being the blank resource)
                            // splits into "1.Sky is ", "K1" and " today". This is rewritten as
                            // "1.Sky is " + left bracket + "K1" + right bracket + " today".
                            string[] shapeAnswers = problemSlide.Shapes[index].TextFrame.TextRange.Text.Split('#');
                            // Text without any '#' is left untouched, and that shape gets no
                            // BlankDic entry.
                            if (shapeAnswers.Length > 1)
                            {
                                problemSlide.Shapes[index].TextFrame.TextRange.Text = "";
                                // 改变上面过来的split额外增加的#号，上次出现的split空位没有额外加了
                                bool shouldWrite = false;
                                //重新遍历之前进行过split的文本，空位还原成左右括弧合并文字，不是空位 还原#凭借文字
                                //同时设置字体颜色
                                for (int j = 0; j < shapeAnswers.Length; j++)
                                {
                                    //是空位
                                    if (shapeAnswers[j].StartsWith(Resources.String_RAINPROBLEM_BLANK))
                                    {
                                        // shouldWrite marks that the previous segment was a blank,
                                        // so the '#' consumed by the split next to a blank is not
                                        // restored.
                                        shouldWrite = true;

                                        //insert blank before adding any normal content   在验证BlankKeyword之前用这个，BlankKeyword验证函数用另一个，因为内容需要还原
                                        int start = 1;
                                        if (problemSlide.Shapes[index].TextFrame.TextRange.Text != null)
                                        {
                                            start = problemSlide.Shapes[index].TextFrame.TextRange.Text.Length + 1;
                                        }
                                        //include the width of the blank text
                                        TextRange blankText = problemSlide.Shapes[index].TextFrame.TextRange.
                                            InsertAfter(Resources.String_RAINPROBLEM_BLANK_LEFT + shapeAnswers[j] + Resources.String_RAINPROBLEM_BLANK_RIGHT);

                                        if (Globals.ThisAddIn.AppVersion ==
                                            ThisAddIn.ApplicationVersion.WPP)
                                        {
                                            Globals.ThisAddIn.log("inside setblanks");
                                            int length = shapeAnswers[j].Length + Resources.String_RAINPROBLEM_BLANK_LEFT.Length + Resources.String_RAINPROBLEM_BLANK_RIGHT.Length;
                                            Globals.ThisAddIn.log("blank start = " + blankText.Start);

                                            blankText = problemSlide.Shapes[index].TextFrame.TextRange.Characters(start, length);
                                            Globals.ThisAddIn.log("blank text = " + blankText.Text);
                                            blankText.Font.Color.RGB = 16031331;
                                        }

                                        else
                                        {
                                            blankText.Font.Color.RGB = 16031331;
                                        }

                                        // This shape's blank is the next unused entry of Blanks,
                                        // whatever number the marker text carries.
                                        shapeBlanks.Add(Blanks[i]);
                                        i++;
                                    }
                                    else
                                    {
                                        string txt = shapeAnswers[j];
                                        //补上#
                                        if (!shouldWrite && j > 0)
                                        {
                                            txt = "#" + txt;
                                        }
                                        shouldWrite = false;

                                        if (!string.IsNullOrEmpty(txt))
                                        {
                                            //insert normal content before adding any blank  越来几乎是额外的额外，在BlankKeyword之后用这个
                                            int start = 1;
                                            if (!string.IsNullOrEmpty(problemSlide.Shapes[index].TextFrame.TextRange.Text))
                                            {
                                                start += problemSlide.Shapes[index].TextFrame.TextRange.Text.Length;
                                            }
                                            //include the width of the blank text  //插入返回的是刚刚插入ShapeText，从textrange可以取出要添加的文本？
                                            TextRange normalText = problemSlide.Shapes[index].TextFrame.TextRange.InsertAfter(txt);
                                            if (Globals.ThisAddIn.AppVersion ==
                                                ThisAddIn.ApplicationVersion.WPP)
                                            {
                                                Globals.ThisAddIn.log("text start = " + start);
                                                Globals.ThisAddIn.log("text length = " + txt.Length);
                                                normalText = problemSlide.Shapes[index].TextFrame.TextRange.Characters(start, txt.Length);
                                                Globals.ThisAddIn.log("text = " + normalText.Text);
                                                normalText.Font.Color.RGB = 0;
                                            }
                                            //Office 版本换了之后的处理方式
                                            else
                                            {
                                                normalText.Font.Color.RGB = 0;
                                            }
                                            
                                        }
                                    }
                                }
                            }

                            if (shapeBlanks.Count > 0)
                            {
                                // A copy is stored because `shapeBlanks` is reused for the next shape.
                                BlankDic.Add(problemSlide.Shapes[index].Id, new List<BlankInfo>(shapeBlanks));
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Used for library questions whose markers already have the form left bracket + keyWord +
        /// number + right bracket. Each numbered marker is mapped straight to Blanks[number - 1],
        /// redrawn with the blank color and assigned to the shape. Text between markers is written
        /// back with RGB 0. BlankDic is rebuilt from scratch and holds only shapes that contain at
        /// least one valid marker.
        /// </summary>
        private void SetBlanks(string keyWord)
        {
            BlankDic.Clear();
            List<BlankInfo> shapeBlanks = new List<BlankInfo>();
            for (int index = 1; index < problemSlide.Shapes.Count + 1; index++)
            {
                if (problemSlide.Shapes[index].TextFrame.HasText == MsoTriState.msoTrue)  //用Textbox Shape 报异常
                {
                    string tag = PPTTagUtils.GetShapeTag(problemSlide.Shapes[index], PPTTagUtils.PROBLEM_TAG);

                    if (!string.IsNullOrEmpty(tag) && tag == "ProblemBody")
                    {
                        shapeBlanks.Clear();
                        // Splitting on left bracket plus keyword removes that prefix from each
                        // piece, so both branches below re-add it when writing a marker back.
                        string[] shapeAnswers = problemSlide.Shapes[index].TextFrame.TextRange.Text.Split(new string[] { Resources.String_RAINPROBLEM_BLANK_LEFT + keyWord }, StringSplitOptions.None);
                        if (shapeAnswers.Length > 1)
                        {
                            problemSlide.Shapes[index].TextFrame.TextRange.Text = "";

                            int start = 0;
                            TextRange normalText = null;

                            for (int j = 0; j < shapeAnswers.Length; j++)
                            {
                                var tempText = shapeAnswers[j].Split(new string[] { Resources.String_RAINPROBLEM_BLANK_RIGHT }, StringSplitOptions.None);

                                // More than one part means the piece contains a right bracket, so
                                // its first part may be a marker number.
                                if (tempText.Length > 1)
                                {
                                    try
                                    {
                                        // 改变上面过来的split额外增加的右括号，因为上面增加的是带左右括号的keyword，所以右侧不用补充右括号
                                        var strBuilder = new StringBuilder();

                                        int markerNum = 0;
                                        try
                                        {
                                            // A non-numeric number becomes 0, which falls outside
                                            // the valid range below.
                                            markerNum = Convert.ToInt32(tempText[0]);
                                        }
                                        catch
                                        {
                                            markerNum = 0;
                                        }
                                        // Numbers are 1-based indexes into Blanks. For example,
                                        // marker 3 maps to Blanks[2], while 0 or a number above
                                        // Blanks.Count is written back as plain text.
                                        if (markerNum > 0 && markerNum <= Blanks.Count)
                                        {
                                            shapeBlanks.Add(Blanks[markerNum - 1]);

                                            //insert blank before adding any normal content    // 还原 空位 -> 左右括弧合并文字
                                            if (problemSlide.Shapes[index].TextFrame.TextRange.Text != null)
                                            {
                                                start = problemSlide.Shapes[index].TextFrame.TextRange.Text.Length + 1;
                                            }
                                            else
                                            {
                                                start = 1;
                                            }
                                            //include the width of the blank text  //这儿的blankText 直接被复制到了Resources.String_RAINPROBLEM_BLANK ，所以要额外的划分区间进行[]符号标记
                                            TextRange blankText = problemSlide.Shapes[index].TextFrame.TextRange.
                                                InsertAfter(Resources.String_RAINPROBLEM_BLANK_LEFT + keyWord + tempText[0] + Resources.String_RAINPROBLEM_BLANK_RIGHT);

                                            if (Globals.ThisAddIn.AppVersion ==
                                                ThisAddIn.ApplicationVersion.WPP)
                                            {
                                                Globals.ThisAddIn.log("inside setblanks");
                                                int length = keyWord.Length + (tempText[0].Length + Resources.String_RAINPROBLEM_BLANK_LEFT.Length + Resources.String_RAINPROBLEM_BLANK_RIGHT.Length);
                                                Globals.ThisAddIn.log("blank start = " + blankText.Start);
                                                blankText = problemSlide.Shapes[index].TextFrame.TextRange.Characters(start, length);
                                                Globals.ThisAddIn.log("blank text = " + blankText.Text);
                                                blankText.Font.Color.RGB = 16031331;
                                            }
                                            //Office 版本换了之后的处理方式
                                            else
                                            {
                                                blankText.Font.Color.RGB = 16031331;
                                            }
                                        }
                                        else
                                        {
                                            // An out-of-range marker keeps its original text but
                                            // gets the normal color and no blank.
                                            strBuilder.Append(Resources.String_RAINPROBLEM_BLANK_LEFT + keyWord + tempText[0] + Resources.String_RAINPROBLEM_BLANK_RIGHT);
                                        }

                                        // The rest of the piece is joined again with the right
                                        // bracket, so brackets in ordinary text survive.
                                        for (int i = 1; i < tempText.Length; i++)
                                        {
                                            strBuilder.Append(tempText[i]);
                                            if (i != tempText.Length - 1)
                                            {
                                                strBuilder.Append(Resources.String_RAINPROBLEM_BLANK_RIGHT);
                                            }
                                        }

                                        if (strBuilder.Length > 0)
                                        {
                                            //insert normal content before adding any blank   额外之后处理方式
                                            if (problemSlide.Shapes[index].TextFrame.TextRange.Text != null)
                                            {
                                                start = problemSlide.Shapes[index].TextFrame.TextRange.Text.Length + 1;
                                            }
                                            else
                                            {
                                                start = 1;
                                            }
                                            //include the width of the blank text   //插入返回的是刚刚插入ShapeText，从textrange可以取出要添加的文本？
                                            normalText = problemSlide.Shapes[index].TextFrame.TextRange.
                                                InsertAfter(strBuilder.ToString());
                                            if (Globals.ThisAddIn.AppVersion ==
                                                ThisAddIn.ApplicationVersion.WPP)
                                            {
                                                Globals.ThisAddIn.log("inside setblanks");
                                                Globals.ThisAddIn.log("blank start = " + normalText.Start);
                                                normalText = problemSlide.Shapes[index].TextFrame.TextRange.Characters(start, strBuilder.Length);
                                                Globals.ThisAddIn.log("blank text = " + normalText.Text);
                                                normalText.Font.Color.RGB = 0;
                                            }
                                            //Office 版本换了之后的处理方式
                                            else
                                            {
                                                normalText.Font.Color.RGB = 0;
                                            }
                                            
                                        }
                                    }
                                    catch { }
                                }
                                else
                                {
                                    var strBuilder = new StringBuilder();
                                    // The first piece is text from before any marker; later pieces
                                    // without a right bracket get back the left bracket and
                                    // keyword that the split removed.
                                    if (j > 0)
                                    {
                                        strBuilder.Append(Resources.String_RAINPROBLEM_BLANK_LEFT);
                                        strBuilder.Append(keyWord);
                                    }
                                    strBuilder.Append(shapeAnswers[j]);

                                    if (strBuilder.Length > 0)
                                    {
                                        //insert normal content before adding any blank   额外之后处理方式
                                        if (problemSlide.Shapes[index].TextFrame.TextRange.Text != null)
                                        {
                                            start = problemSlide.Shapes[index].TextFrame.TextRange.Text.Length + 1;
                                        }
                                        else
                                        {
                                            start = 1;
                                        }
                                        //include the width of the blank text   //插入返回的是刚刚插入ShapeText，从textrange可以取出要添加的文本？
                                        normalText = problemSlide.Shapes[index].TextFrame.TextRange.
                                            InsertAfter(strBuilder.ToString());
                                        if (Globals.ThisAddIn.AppVersion ==
                                            ThisAddIn.ApplicationVersion.WPP)
                                        {
                                            Globals.ThisAddIn.log("inside setblanks");
                                            Globals.ThisAddIn.log("blank start = " + normalText.Start);
                                            normalText = problemSlide.Shapes[index].TextFrame.TextRange.Characters(start, strBuilder.Length);
                                            Globals.ThisAddIn.log("blank text = " + normalText.Text);
                                            normalText.Font.Color.RGB = 0;
                                        }
                                        //Office 版本换了之后的处理方式
                                        else
                                        {
                                            normalText.Font.Color.RGB = 0;
                                        }
                                        
                                    }
                                }
                            }
                        }

                        if (shapeBlanks.Count > 0)
                        {
                            BlankDic.Add(problemSlide.Shapes[index].Id, new List<BlankInfo>(shapeBlanks));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets up a blank problem slide. The submit button appears only when ShowSubmit is set,
        /// and the type marker is always added.
        /// </summary>
        public override void NewProblemSlide()
        {
            base.NewProblemSlide();
            
            if (ShowSubmit)
                AddSubmitButton();
            SetTypeMarker();
            float left;
            float top;
            float width;
            float height;
            float fontSize;

            ComputeWarningBorder(out left, out top, out width, out height, out fontSize);
        }

        //added at 2019-07-05
        public override void NewProblemSlide(Question question, PaperGenerateTool.HtmlParseResult htmlRes)
        {
            base.NewProblemSlide(question, htmlRes);

            DefaultHeight = diam;
            string[] titleSplit = question.Title.Split(new char[] { '#' });
            StringBuilder strB = new StringBuilder();
            Boolean emptyBlankMarked = false;
            int blankNo = 1;
            for (int i = 0; i < titleSplit.Length; i++)
            {
                if (titleSplit[i].StartsWith("Blank:"))
                {
                    int pos = "Blank:".Length;
                    if (titleSplit[i].Length > pos)
                    {
                        for (; titleSplit[i].Length > pos; pos++)
                        {
                            // The loop stops at the first character outside '0' to '9'; reaching
                            // the end means the segment is digits only.
                            if (titleSplit[i][pos] < 0x30 || titleSplit[i][pos] > 0x39)
                                break;
                        }
                        if (titleSplit[i].Length <= pos)
                        {
                            strB.Append("#" + Resources.String_RAINPROBLEM_BLANK + blankNo.ToString() + "#");
                            blankNo++;
                            emptyBlankMarked = true;
                            continue;
                        }
                    }
                }
                // Restores the '#' that the split removed, except directly after a converted
                // blank, whose own closing '#' already separates it.
                if (!emptyBlankMarked && i > 0)
                {
                    strB.Append("#");
                }
                emptyBlankMarked = false;
                strB.Append(titleSplit[i]);
            }

            // An ID of -1 means the text is added without a number prefix; any other ID is
            // prefixed as "ID.".
            AddItem(question.ID == -1 ? strB.ToString() : question.ID.ToString() + "." + strB.ToString(), htmlRes, bodyLeft, bodyTop, bodyWidth, bodyHeight,
                "ProblemBody", System.Drawing.Color.Black);

            // Blanks are numbered 1 onward in question order, and only positive blank scores count
            // toward Score.
            Blanks.Clear();
            Score = 0;
            for (int i = 0; i < question.Blanks.Count; i++)
            {
                Blanks.Add(new BlankInfo(question.Blanks[i], i + 1));
                if (question.Blanks[i].Score > 0)
                {
                    Score += (float)question.Blanks[i].Score;
                }
            }

            // SetBlanks pairs the i-th blank segment with Blanks[i], so the order of blanks in the
            // question must match their order in the title.
            SetBlanks();
            // These tags are what BuildProblem reads later to restore blanks and the keyword.
            PPTTagUtils.SetSlideTag(ProblemSlide as Slide, "ProblemBlank", JsonConvert.SerializeObject(Blanks, JLocalBlankInfosSetting));
            PPTTagUtils.SetSlideTag(ProblemSlide as Slide, "ProblemBlankKeyWord", Resources.String_RAINPROBLEM_BLANK);

            if (!string.IsNullOrEmpty(question.Explain))
            {
                HasRemark = true;
                Remark = question.Explain;
            }

            ResetTipShape();

            //新需求里面没有Submit
            if (ShowSubmit)
                AddSubmitButton();


            float left;
            float top;
            float width;
            float height;
            float fontSize;

            ComputeWarningBorder(out left, out top, out width, out height, out fontSize);
        }

        /// <summary>
        /// Builds the slide from a library question, whose own keyword and delimiter are used,
        /// falling back to the blank resource and "#" when empty. Blank segments are written
        /// directly as bracketed markers numbered from 1. SetBlanks with the keyword then maps each
        /// number to Blanks[number - 1].
        /// </summary>
        public override void NewProblemSlide(LibQuestion question, Rain.HtmlParseResult htmlRes)
        {
            base.NewProblemSlide(question, htmlRes);
            DefaultHeight = diam;

            //8.1.3.6497 修改导出错误
            string blankKeyWord = question.BlankKeyWord;
            if (string.IsNullOrEmpty(blankKeyWord))
            {
                blankKeyWord = Resources.String_RAINPROBLEM_BLANK;
            }
            string blankDelimiter = question.BlankDelimiter;
            if (string.IsNullOrEmpty(blankDelimiter))
            {
                blankDelimiter = "#";
            }

            string[] titleSplit = question.Body.Split(new string[] { blankDelimiter }, StringSplitOptions.None);
            StringBuilder strB = new StringBuilder();
            Boolean emptyBlankMarked = false;
            int blankNo = 1;
            for (int i = 0; i < titleSplit.Length; i++)
            {
                if (titleSplit[i].StartsWith(blankKeyWord))
                {
                    int pos = blankKeyWord.Length;
                    if (titleSplit[i].Length > pos)
                    {
                        for (; titleSplit[i].Length > pos; pos++)
                        {
                            if (titleSplit[i][pos] < 0x30 || titleSplit[i][pos] > 0x39)
                                break;
                        }
                        // Only a segment that is the keyword followed by digits, with at least one
                        // digit, becomes a marker. For example, with delimiter "#", "a#K2#b"
                        // becomes "a" + left bracket + "K1" + right bracket + "b".
                        if (titleSplit[i].Length <= pos)
                        {
                            strB.Append(Resources.String_RAINPROBLEM_BLANK_LEFT + blankKeyWord + blankNo.ToString() + Resources.String_RAINPROBLEM_BLANK_RIGHT);
                            blankNo++;
                            emptyBlankMarked = true;
                            continue;
                        }
                    }
                }
                // The delimiter removed by the split is put back between ordinary segments only.
                if (!emptyBlankMarked && i > 0)
                {
                    strB.Append(blankDelimiter);
                }
                emptyBlankMarked = false;
                strB.Append(titleSplit[i]);
            }

            string txt = strB.ToString();

            AddItem(txt, htmlRes, bodyLeft, bodyTop, bodyWidth, bodyHeight,
                "ProblemBody", System.Drawing.Color.Black);

            Blanks.Clear();
            Score = 0;
            for (int i = 0; i < question.Blanks.Count; i++)
            {
                Blanks.Add(new BlankInfo(question.Blanks[i], i + 1));
                if (question.Blanks[i].Score > 0)
                {
                    Score += (float)question.Blanks[i].Score;
                }
            }

            SetBlanks(blankKeyWord);
            PPTTagUtils.SetSlideTag(ProblemSlide as Slide, "ProblemBlank", JsonConvert.SerializeObject(Blanks, JLocalBlankInfosSetting));
            // The keyword is stored so that BuildProblem splits on the same keyword when the slide
            // is reopened.
            PPTTagUtils.SetSlideTag(ProblemSlide as Slide, "ProblemBlankKeyWord", blankKeyWord);

            // Going through the setter also writes the "ProblemBlankOrder" tag when the slide's
            // value differs.
            OrderInsensitive = question.OrderInsensitive;

            NewProblemSlide_Remark(question, htmlRes);

            ResetTipShape();

            //新需求里面没有Submit
            if (ShowSubmit)
                AddSubmitButton();


            float left;
            float top;
            float width;
            float height;
            float fontSize;

            ComputeWarningBorder(out left, out top, out width, out height, out fontSize);
        }

        /// <summary>
        /// Same conversion as the paper-assist overload, but without an HTML parse result, so
        /// AddItem receives null for htmlRes.
        /// </summary>
        public override void NewProblemSlide(CardsAI.Question question)
        {
            base.NewProblemSlide(question);

            DefaultHeight = diam;
            string[] titleSplit = question.Title.Split(new char[] { '#' });
            StringBuilder strB = new StringBuilder();
            Boolean emptyBlankMarked = false;
            int blankNo = 1;
            for (int i = 0; i < titleSplit.Length; i++)
            {
                if (titleSplit[i].StartsWith("Blank:"))
                {
                    int pos = "Blank:".Length;
                    if (titleSplit[i].Length > pos)
                    {
                        for (; titleSplit[i].Length > pos; pos++)
                        {
                            if (titleSplit[i][pos] < 0x30 || titleSplit[i][pos] > 0x39)
                                break;
                        }
                        if (titleSplit[i].Length <= pos)
                        {
                            strB.Append("#" + Resources.String_RAINPROBLEM_BLANK + blankNo.ToString() + "#");
                            blankNo++;
                            emptyBlankMarked = true;
                            continue;
                        }
                    }
                }
                if (!emptyBlankMarked && i > 0)
                {
                    strB.Append("#");
                }
                emptyBlankMarked = false;
                strB.Append(titleSplit[i]);
            }
            // A null parse result is passed to AddItem because this question type supplies none.
            PaperGenerateTool.HtmlParseResult htmlRes = null;
            string txt = strB.ToString();

            AddItem(txt, htmlRes, bodyLeft, bodyTop, bodyWidth, bodyHeight,
                "ProblemBody", System.Drawing.Color.Black);

            Blanks.Clear();
            Score = 0;
            for (int i = 0; i < question.Blanks.Count; i++)
            {
                Blanks.Add(new BlankInfo(question.Blanks[i], i + 1));
                if (question.Blanks[i].Score > 0)
                {
                    Score += (float)question.Blanks[i].Score;
                }
            }

            SetBlanks();
            PPTTagUtils.SetSlideTag(ProblemSlide as Slide, "ProblemBlank", JsonConvert.SerializeObject(Blanks, JLocalBlankInfosSetting));
            PPTTagUtils.SetSlideTag(ProblemSlide as Slide, "ProblemBlankKeyWord", Resources.String_RAINPROBLEM_BLANK);

            ResetTipShape();

            //新需求里面没有Submit
            if (ShowSubmit)
                AddSubmitButton();


            float left;
            float top;
            float width;
            float height;
            float fontSize;

            ComputeWarningBorder(out left, out top, out width, out height, out fontSize);
        }

        /// <summary>
        /// Adds a filled rectangle holding text, with fixed fonts and colors, and tags it
        /// "PRODUCTVERSIONTIP3". That tag is how findBulletsAndSubmit later finds it as
        /// VersionTipShape.
        /// </summary>
        static void AddVersionTip(Slide slide, string text, float left, float top, float width, float height, float fontSize)
        {
            Shape tipShape;
            tipShape = slide.Shapes.AddShape(Microsoft.Office.Core.MsoAutoShapeType.msoShapeRectangle, left, top, width, height);
            tipShape.TextFrame.AutoSize = PpAutoSize.ppAutoSizeNone;
            tipShape.TextFrame.TextRange.Font.Size = fontSize;
            tipShape.TextFrame.TextRange.Text = text;
            tipShape.TextFrame.TextRange.ParagraphFormat.Bullet.Type = PpBulletType.ppBulletNone;
            tipShape.Left = left;
            tipShape.Top = top;
            tipShape.Width = width;
            tipShape.Height = height;
            tipShape.TextFrame.WordWrap = MsoTriState.msoFalse;
            tipShape.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
            tipShape.TextFrame.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorCenter;
            tipShape.TextFrame.Orientation = MsoTextOrientation.msoTextOrientationHorizontal;
            tipShape.Fill.Visible = MsoTriState.msoTrue;
            tipShape.Fill.Solid();
            tipShape.Fill.ForeColor.RGB = 15727355;
            tipShape.Line.Visible = MsoTriState.msoFalse;
            tipShape.TextFrame.TextRange.Font.Color.RGB = 4280312;
            tipShape.TextFrame.TextRange.Font.Name = "Microsoft Yahei";
            tipShape.TextFrame.TextRange.Font.NameAscii = "Microsoft Yahei";
            tipShape.TextFrame.TextRange.Font.NameOther = "Microsoft Yahei";
            tipShape.TextFrame.TextRange.Font.NameFarEast = "Microsoft Yahei";
            tipShape.TextFrame.TextRange.ParagraphFormat.Alignment = PpParagraphAlignment.ppAlignLeft;
            tipShape.TextFrame.TextRange.IndentLevel = 1;
            PPTTagUtils.SetShapeTag(tipShape, "PRODUCTVERSIONTIP3", "PRODUCTVERSIONTIP3");
        }



        /// <summary>
        /// Reloads the problem from the current slide in a fixed order. It reads the stored flags,
        /// keyword and blanks, and reconciles them with the body text. It then rediscovers helper
        /// shapes and writes the normalized blanks back to the slide tag. In strict mode it throws
        /// error 102 when any blank lacks an answer, and it finishes by refreshing settings, the
        /// warning tip and the type marker.
        /// </summary>
        public override void BuildProblem(bool strict, ref List<string> warningMsg)
        {
            if (_building)
                return;
            _building = true;

            try
            {
                var bodyShapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
                var submitShapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
                // Helper shape references are cleared so that only shapes still on the slide are
                // reassigned by findBulletsAndSubmit.
                TypeGroupShape = null;
                TitleBackgroundShape = null;
                TypeBlockShape = null;
                TypeTextShape = null;
                TipShape = null;
                SettingShape = null;
                WarningTipShape = null;

                // Written to the field, not the property, so loading the flag never writes the tag
                // back.
                _orderInsensitive = GetOrderInsensitiveFromSlide();

                //先把所有文本框（即Shape）都先弄一下
                string keyWord = PPTTagUtils.GetSlideTag(problemSlide, "ProblemBlankKeyWord");
                // Slides without a keyword tag fall back to the default blank resource.
                if (string.IsNullOrEmpty(keyWord))
                {
                    keyWord = Resources.String_RAINPROBLEM_BLANK;
                }

                var origText = PPTTagUtils.GetSlideTag(problemSlide, "ProblemBlank");
                // rabbit holds the blanks last saved in the "ProblemBlank" tag; it stays empty
                // when the tag is missing.
                var rabbit = new List<BlankInfo>();
                if (!string.IsNullOrEmpty(origText))
                {
                    JsonConvert.PopulateObject(origText, rabbit);
                }
                // The dictionary must be synced with the current body shapes before the rebuild,
                // so that deleted shapes lose their blanks and new ones get entries.
                var blankShapes = ResetBlankDic();
                RebuildAllBlankShapes(blankShapes, keyWord, rabbit, false);

                // A tag that exists but yields no blanks, such as an empty JSON array, causes all
                // rebuilt data to be discarded. Every marker is then given a new blank with an
                // empty answer.
                if (!string.IsNullOrEmpty(origText) && rabbit.Count == 0)
                {
                    Blanks.Clear();
                    foreach (var blankList in BlankDic.Values)
                        blankList.Clear();
                    RebuildBlanksTagMissing(blankShapes, keyWord);
                }

                foreach (Shape shape in problemSlide.Shapes)
                {
                    findBulletsAndSubmit(shape, ref bodyShapes, ref submitShapes);
                }

                CheckTypeMarker();
                
                // A slide with no tagged body shape gets a new body, so the problem always has
                // one.
                if (bodyShapes.Count == 0)
                {
                    AddProblemBody();
                }

                // The reconciled blanks are saved, so that renumbering done above persists on the
                // slide.
                PPTTagUtils.SetSlideTag(ProblemSlide as Slide, "ProblemBlank", JsonConvert.SerializeObject(Blanks, JLocalBlankInfosSetting));
                if (strict)
                {
                    // Error 102 is raised only in strict mode; otherwise, empty answers are shown
                    // through the warning tip instead.
                    if (IsAnswerEmpty())
                        throw new ProblemException(102, this);
                }

                AdjustSubmit(strict, submitShapes);
                ReadProblemSettings(strict);
                ResetSettingShape();
                ResetWarningTipShape();
                SetTypeMarker();

                base.BuildProblem(strict, ref warningMsg);


                #region PaperAssist
                // The paper-assist question is reset, and its Title becomes the text of the last
                // body shape that has a text frame, because each one overwrites the previous. Any
                // failure here is swallowed.
                try
                {
                    if (question is null)
                    {
                        question = new Question(-1, "", -1, null, "", "");
                    }
                    else
                    {
                        question.Options.Clear();
                        question.Title = "";
                    }

                    for (int i = 0; i < bodyShapes.Count; i++)
                    {
                        if (bodyShapes[i].HasTextFrame == MsoTriState.msoTrue)
                        {
                            question.Title = bodyShapes[i].TextFrame.TextRange.Text;
                        }
                    }
                }
                catch
                {
                }
                #endregion
                
            }
            finally
            {
                // Runs even when the strict check throws, so the next BuildProblem call is not
                // blocked.
                _building = false;
            }
        }

        /// <summary>
        /// Returns false when the tag is missing, empty or not a parsable boolean.
        /// </summary>
        private bool GetOrderInsensitiveFromSlide()
        {
            bool res = false;
            try
            {
                var tagRes = PPTTagUtils.GetSlideTag(problemSlide, "ProblemBlankOrder");
                if (!string.IsNullOrEmpty(tagRes))
                    res = Convert.ToBoolean(tagRes);
            }
            catch { }
            return res;
        }

        protected override void ReadProblemSettings(bool strict)
        {
            base.ReadProblemSettings(strict);
        }

        /// <summary>
        /// After the base creates the button, its caption is replaced with the subjective-question
        /// submit text, which matches SubmitText.
        /// </summary>
        protected override void AddSubmitButton()
        {
            base.AddSubmitButton();
            (base.Submit as Submit).Shape.TextFrame.TextRange.Text = Resources.String_RAINPROBLEM_SUBMIT_SUBJECTIVEQUESTION_TEXT;
        }
        /// <summary>
        /// Alongside the base behaviour, a hidden version tip is made visible; failures, such as a
        /// deleted shape, are ignored.
        /// </summary>
        public override void ShowCorrectAnswer()
        {
            base.ShowCorrectAnswer();
            try
            {
                if (VersionTipShape != null && VersionTipShape.Visible == MsoTriState.msoFalse)
                {
                    VersionTipShape.Visible = MsoTriState.msoTrue;
                }
            }
            catch { }
        }
        /// <summary>
        /// Hides the version tip again, mirroring ShowCorrectAnswer.
        /// </summary>
        public override void HideCorrectAnswer()
        {
            base.HideCorrectAnswer();
            try
            {
                if (VersionTipShape != null && VersionTipShape.Visible == MsoTriState.msoTrue)
                {
                    VersionTipShape.Visible = MsoTriState.msoFalse;
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns true when there are no blanks or when any blank's only answer is empty or
        /// whitespace. While scanning, it removes empty answers from blanks, but never the last
        /// one. For example, ["", " a ", " "] shrinks to [" a "], while ["", " "] shrinks to [" "]
        /// and counts as empty. The scan stops at the first empty blank, so later blanks are not
        /// cleaned on that call.
        /// </summary>
        private bool IsAnswerEmpty()
        {
            if (Blanks.Count > 0)
            {
                int i = 0;
                for (; i < Blanks.Count; i++)
                {
                    //去除空选项
                    for (int j = 0; j < Blanks[i].Answers.Count; j++)
                    {
                        // j-- re-checks the element that moved into the removed slot; the count
                        // test keeps at least one answer.
                        if (string.IsNullOrEmpty(Blanks[i].Answers[j].Trim()) && Blanks[i].Answers.Count > 1)
                        {
                            Blanks[i].Answers.RemoveAt(j);
                            j--;
                        }
                    }

                    if (Blanks[i].Answers.Count == 1 && string.IsNullOrEmpty(Blanks[i].Answers[0].Trim()))
                    {
                        break;
                    }
                }
                // Reaching the end without a break means every blank has a real answer.
                if (i == Blanks.Count)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Creates the warning textbox only when none is known, then applies text, font, geometry
        /// and fill on every call, so an existing tip is restyled and moved. Every exception is
        /// swallowed, so WarningTipShape can remain null if creation fails.
        /// </summary>
        protected void AddWarningTip(string text, float left, float top, float width, float height, float fontSize)
        {
            try
            {
                if (WarningTipShape == null)
                {
                    WarningTipShape = this.problemSlide.Shapes.AddTextbox(MsoTextOrientation.msoTextOrientationHorizontal, left, top, width, height);

                    try
                    {
                        // In the WPP host, the shape returned by AddTextbox is replaced by the
                        // last shape on the slide, which is the one just added.
                        if (Globals.ThisAddIn.AppVersion ==
                            ThisAddIn.ApplicationVersion.WPP)
                        {
                            //Wps的bug，插入textbox返回的shape是空的，
                            //用shape列表最后一个作为result
                            WarningTipShape = problemSlide.Shapes[problemSlide.Shapes.Count];
                        }

                    }
                    catch { }

                    // The tag lets findBulletsAndSubmit find this tip again after the problem is
                    // reloaded.
                    PPTTagUtils.SetShapeTag(WarningTipShape, PPTTagUtils.PROBLEM_TAG, "ProblemWarning", this.IsRainCourseware);
                }
                WarningTipShape.TextFrame.AutoSize = PpAutoSize.ppAutoSizeNone;
                WarningTipShape.TextFrame.TextRange.Font.Size = fontSize;
                WarningTipShape.TextFrame.TextRange.Font.Name = "Microsoft Yahei";
                WarningTipShape.TextFrame.TextRange.Font.NameAscii = "Microsoft Yahei";
                WarningTipShape.TextFrame.TextRange.Font.NameOther = "Microsoft Yahei";
                WarningTipShape.TextFrame.TextRange.Font.NameFarEast = "Microsoft Yahei";
                WarningTipShape.TextFrame.TextRange.Text = text;
                WarningTipShape.TextFrame.TextRange.ParagraphFormat.Bullet.Type = PpBulletType.ppBulletNone;
                WarningTipShape.Left = left;
                WarningTipShape.Top = top;
                WarningTipShape.Width = width;
                WarningTipShape.Height = height;
                WarningTipShape.TextFrame.WordWrap = MsoTriState.msoFalse;
                WarningTipShape.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
                WarningTipShape.TextFrame.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorCenter;
                WarningTipShape.TextFrame.Orientation = MsoTextOrientation.msoTextOrientationHorizontal;
                WarningTipShape.Fill.Visible = MsoTriState.msoTrue;
                WarningTipShape.Fill.Solid();
                WarningTipShape.Fill.ForeColor.RGB = 15727355;
                WarningTipShape.Fill.Transparency = 0.1f;
                WarningTipShape.Line.Visible = MsoTriState.msoFalse;
                WarningTipShape.TextFrame.TextRange.Font.Color.RGB = 4280312;
                WarningTipShape.TextFrame.TextRange.ParagraphFormat.Alignment = PpParagraphAlignment.ppAlignLeft;
                WarningTipShape.TextFrame.TextRange.IndentLevel = 1;
            }
            catch { }
        }

        /// <summary>
        /// Keeps the warning tip in step with the answers. When any blank is empty, the tip is
        /// created or unhidden. Otherwise it is deleted and the reference cleared. If Delete
        /// throws, the reference is kept.
        /// </summary>
        protected virtual void ResetWarningTipShape()
        {
            if (IsAnswerEmpty())
            {
                if (WarningTipShape == null)
                {
                    float left;
                    float top;
                    float width;
                    float height;
                    float fontSize;
                    ComputeWarningBorder(out left, out width, out height, out fontSize, out top);
                    AddWarningTip(Resources.String_RAINPROBLEM_WARNINGTIPTEXT_MULTIPLECHOICE, left, top, width, height, fontSize);
                    // After creation, the tip is pinned at top 50 and narrowed to the middle 80
                    // percent of the width value just received. For example, a width of 800 gives
                    // left 80 and width 640.
                    WarningTipShape.Top = 50f;
                    left = width * 0.1f;
                    width *= 0.8f;
                    WarningTipShape.Width = width;
                    WarningTipShape.Left = left;

                }
                else if (WarningTipShape.Visible == MsoTriState.msoFalse)
                {
                    WarningTipShape.Visible = MsoTriState.msoTrue;
                }
            }
            else
            {
                if (WarningTipShape != null)
                {
                    try
                    {
                        WarningTipShape.Delete();
                        WarningTipShape = null;
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Public way for callers to refresh the warning tip after answers change.
        /// </summary>
        public void ResetAnswerWarning()
        {
            ResetWarningTipShape();
        }
    }
}
