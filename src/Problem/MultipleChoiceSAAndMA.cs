/*
 * Models two slide-backed choice questions that derive from MultipleChoice: MultipleChoiceSA keeps
 * exactly one correct option and MultipleChoiceMA keeps any number, with a separate score for a
 * partly correct answer. BuildProblem drives both: it scans the slide's shapes into title, bullet,
 * submit and option lists and rejects slides with fewer than two bullets. It then calls
 * AdjustBullets, which reconciles the stored Bullets with the bullet shapes found and derives the
 * answer, before the submit button, settings and markers are refreshed and the base build runs.
 * Last, it refills the question object's title and options from the scanned shapes. ModifyAnswer
 * changes the Checked flags and reruns a lenient BuildProblem, so the answer is always re-derived
 * from the bullets. A per-instance _building flag stops a nested BuildProblem call while one is
 * running.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Rain.Data;
using Rain.PaperGenerateTool;
using RainData;
using System;
using System.Collections.Generic;
using System.Text;


namespace Rain.Problem
{
    /// <summary>
    /// 单选题
    /// </summary>
    public class MultipleChoiceSA : MultipleChoice
    {
        /// <summary>
        /// Re-entry guard for BuildProblem: it is set on entry and cleared in a finally block, so a
        /// nested call made during a build returns at once and does nothing.
        /// </summary>
        bool _building = false;

        

        /// <summary>
        /// Numeric type code for the single-answer question; MultipleChoiceMA returns 2.
        /// </summary>
        public override int ProblemType { get { return 1; } }
        public override string Type { get { return "MultipleChoice"; } }
        public override string TypeText { get { return RainData.Properties.Resources.String_RAINPROBLEM_TYPE_MULTIPLECHOICESA_TEXT; } }
        /// <summary>
        /// AdjustBullets forces every bullet shape to this shape type, so single-answer bullets end
        /// up as ovals while multiple-answer bullets become rectangles.
        /// </summary>
        protected override Microsoft.Office.Core.MsoAutoShapeType AnswerShape { get { return Microsoft.Office.Core.MsoAutoShapeType.msoShapeOval; } }

        /// <summary>
        /// 从零新建一道题，提供必要的信息
        /// </summary>
        /// <param name="afterSlide"></param> 新题出现位置的幻灯片
        /// <param name="score_"></param> 题目分数
        public MultipleChoiceSA(Microsoft.Office.Interop.PowerPoint.Slide afterSlide, float score_ = 1f, int libraryID = 0)
            : base(afterSlide, score_, libraryID) { }

        /// <summary>
        /// 以已有幻灯片为问题构造对象
        /// </summary>
        /// <param name="slide"></param>
        public MultipleChoiceSA(Microsoft.Office.Interop.PowerPoint.Slide slide, bool strict)
            : base(slide, strict) { }

        public MultipleChoiceSA(Microsoft.Office.Interop.PowerPoint.Slide afterSlide, PaperGenerateTool.Question question, Microsoft.Office.Interop.PowerPoint.Slide shapeSlide)
            :base(afterSlide, question, shapeSlide) 
        {
            // Each constructor that imports a question from another source refreshes the warning
            // tip shape once the base constructor has run.
            ResetWarningTipShape();
        }
        public MultipleChoiceSA(Microsoft.Office.Interop.PowerPoint.Slide afterSlide, PaperGenerateTool.Question question, PaperGenerateTool.HtmlParseResult htmlRes)
            : base(afterSlide, question, htmlRes)
        {
            ResetWarningTipShape();
        }
        public MultipleChoiceSA(Microsoft.Office.Interop.PowerPoint.Slide afterSlide, LibQuestion question, Rain.HtmlParseResult htmlRes)
            : base(afterSlide, question, htmlRes)
        {
            ResetWarningTipShape();
        }
        public MultipleChoiceSA(Microsoft.Office.Interop.PowerPoint.Slide afterSlide, Rain.CardsAI.Question question)
            : base(afterSlide, question)
        {
            ResetWarningTipShape();
        }

        public override void NewProblemSlide()
        {
            base.NewProblemSlide();
            // The type marker is set after the base class has created the slide.
            SetTypeMarker();
        }

        /// <summary>
        /// 根据当前幻灯片状态构建问题
        /// </summary>
        /// <param name="strict"></param> strict 为true 检查必要元素，缺失抛出异常，state_为false时检查元素是否在PPT中存在，不存在则抛出异常。
        /// 为false时有容错处理。
        /// <param name="warningMsg"></param> 警告信息，为null时按需新建
        public override void BuildProblem(bool strict, ref List<string> warningMsg)
        {
            // A nested call made while a build is running returns here, leaving the state of the
            // outer build untouched.
            if (_building)
                return;
            _building = true;
            try {
                List<Microsoft.Office.Interop.PowerPoint.Shape> titleShapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
                List<Microsoft.Office.Interop.PowerPoint.Shape> bulletShapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
                List<Microsoft.Office.Interop.PowerPoint.Shape> submitShapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
                List<Microsoft.Office.Interop.PowerPoint.Shape> optionsShapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
                // Clear the cached shape references before rescanning, so that no reference left
                // from an earlier build survives into this one.
                TypeGroupShape = null;
                TitleBackgroundShape = null;
                TypeBlockShape = null;
                TypeTextShape = null;
                TipShape = null;
                SettingShape = null;
                WarningTipShape = null;


                // Each top-level shape on the slide goes to findBulletsAndSubmit, which sorts
                // shapes into the four lists passed by ref.
                foreach (Microsoft.Office.Interop.PowerPoint.Shape shape in problemSlide.Shapes)
                {
                    findBulletsAndSubmit(shape, ref titleShapes, ref bulletShapes, ref submitShapes, ref optionsShapes);
                }

                CheckTypeMarker();

                // These two checks throw whether or not strict is set, so even a lenient build
                // needs at least two bullets; the finally block still clears _building.
                if (bulletShapes.Count == 0)
                {
                    throw new ProblemException(ProblemException.Reason.NoBullet, this);
                }
                if (bulletShapes.Count < 2)
                {
                    throw new ProblemException(ProblemException.Reason.OnlyOneBullet, this);
                }

                // Bullets are adjusted first, so the answer is settled before the settings and
                // markers are redrawn; the highest label value that AdjustBullets returns is not
                // used here.
                AdjustBullets(strict, bulletShapes, ref warningMsg);
                AdjustSubmit(strict, submitShapes);
                ReadProblemSettings(strict);

                ResetSettingShape();
                SetTypeMarker();

                base.BuildProblem(strict, ref warningMsg);

                // Any exception while refreshing the question object is swallowed, so a failure
                // here can leave it partly filled but never aborts the build.
                try
                {
                    if (question == null)
                    {
                        // Creates a blank placeholder question when none exists yet; an existing
                        // one is cleared and reused instead.
                        question = new Question(-1, "", -1, null, "", "", 0);
                    }
                    else
                    {
                        question.Options.Clear();
                        question.Title = "";
                    }
                    // Each title shape with a text frame overwrites Title, so the last one wins;
                    // if none has text, Title stays empty.
                    for (Int32 i = 0; i < titleShapes.Count; i++)
                    {
                        if (titleShapes[i].HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue)
                        {
                            question.Title = titleShapes[i].TextFrame.TextRange.Text;
                        }
                    }

                    if (Bullets != null && Bullets.Count > 0)
                    {
                        for (int i = 0; i < Bullets.Count; i++)
                        {
                            String qLabel = Bullets[i].Label;
                            String text = "";
                            // Option texts are paired with bullets by index; a missing, null or
                            // textless option shape gives an empty text. For example, with four
                            // bullets and three option shapes the fourth option gets "".
                            if (i < optionsShapes.Count && optionsShapes[i] != null &&
                                optionsShapes[i].HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue)
                            {
                                text = optionsShapes[i].TextFrame.TextRange.Text;
                            }
                            if (text == null)
                            {
                                text = "";
                            }
                            question.Options.Add(new QueOption(qLabel, text));
                        }
                    }

                }
                catch
                {

                }
            }
            finally {
                _building = false;
            }
        }

        /// <summary>
        /// 题面文本框、选项文本框、提交按钮 准备好后，
        /// 调整选项标识字符和选项说明文本，
        /// 添加整理好的选项信息，
        /// 调整选项框文本
        /// </summary>
        /// <param name="strict"></param> // strict 为true 检查必要元素，缺失抛出异常，state_为false时检查元素是否在PPT中存在，不存在则抛出异常。
        /// 为false时有容错处理。
        /// <param name="bulletShapes"></param> 选项标识框
        /// <param name="warningMsg"></param> 警告信息，为null时按需新建
        /// <returns> 返回最大的选项标识字符。</returns>
        public override int AdjustBullets(bool strict, List<Microsoft.Office.Interop.PowerPoint.Shape> bulletShapes, ref List<string> warningMsg)
        {

            bool answerAdjusted = false;    // 是否修改了答案的显示方式

            // The answer is rebuilt from scratch out of the bullets' Checked flags on every call.
            _Answer = null;
            _answer.Clear();
            int maxBulletlabel = 0;
            // Collects the labels seen so far, so that duplicate labels can be detected.
            List<string> bBwTexts = new List<string>();

            //修改预留的选项信息
            int i = 0;
            Bullet currentBullet;
            // A while loop with a manual index, because RemoveAt shrinks the list; i only advances
            // when a bullet is kept.
            while (i < Bullets.Count)
            {
                currentBullet = Bullets[i] as Bullet;
                if (bulletShapes.Contains(currentBullet.Shape))
                {
                    // Duplicate label: strict mode throws, and lenient mode relabels the bullet
                    // with the character after the highest label seen so far. For example, labels
                    // A, B and then another A give a maximum of 'B' (66), so the third bullet
                    // becomes 'C'.
                    if (bBwTexts.Contains(currentBullet.Text))
                    {
                        if (strict)
                            throw new ProblemException(ProblemException.Reason.BulletLabelDuplicated, this);
                        currentBullet.Text = ((char)(maxBulletlabel + 1)).ToString();
                    }
                    bBwTexts.Add(currentBullet.Text);

                    // Only the first character's code is compared, and maxBulletlabel holds that
                    // code as an int.
                    if (currentBullet.Text[0] > maxBulletlabel)
                    {
                        maxBulletlabel = currentBullet.Text[0];
                    }
                    // The first checked bullet becomes the answer. A later checked bullet makes
                    // strict mode clear the answer and throw, while lenient mode unchecks it. For
                    // example, with B and D checked, B is kept and D is unchecked.
                    if (currentBullet.Checked)
                    {
                        if (_answer.Count == 0)
                        {
                            _Answer = currentBullet.Text;
                            _answer.Add(currentBullet.Text);
                            // The answer bullet is drawn according to CorrectAnswerShown and other
                            // bullets with false; whenever CheckBullet returns true, the answer
                            // display is treated as changed and a warning is raised later.
                            if (currentBullet.CheckBullet(CorrectAnswerShown))
                            {
                                answerAdjusted = true;
                            }
                        }
                        else
                        {
                            if (strict)
                            {
                                // In strict mode the answer is cleared before the exception, so
                                // the object holds no answer after this error.
                                _Answer = null;
                                _answer.Clear();
                                if (currentBullet.CheckBullet(CorrectAnswerShown))
                                {
                                    answerAdjusted = true;
                                }
                                throw new ProblemException(ProblemException.Reason.MoreThanOneRightOption, this);
                            }
                            else
                            {
                                currentBullet.Checked = false;
                                if (currentBullet.CheckBullet(false))
                                {
                                    answerAdjusted = true;
                                }
                            }

                        }
                    }
                    else
                    {
                        if (currentBullet.CheckBullet(false))
                        {
                            answerAdjusted = true;
                        }
                    }

                    // Shape types are normalised so that the look of the bullets matches the
                    // question kind.
                    if (currentBullet.Shape.AutoShapeType != AnswerShape)
                    {
                        currentBullet.Shape.AutoShapeType = AnswerShape;
                    }
                    // The matched shape is removed from the list, so that after this loop
                    // bulletShapes holds only shapes with no existing Bullet.
                    bulletShapes.Remove(currentBullet.Shape);
                    i++;
                }
                else
                {
                    // A stored bullet whose shape is no longer on the slide is dropped; i stays
                    // put, because the next item shifts into this slot.
                    Bullets.RemoveAt(i);
                }
            }

            //添加新出现的选项信息

            Bullet newBullet;
            // Each remaining shape is new and is wrapped in a Bullet; the same duplicate, answer
            // and shape rules apply as for existing bullets.
            foreach (Microsoft.Office.Interop.PowerPoint.Shape bulletShape in bulletShapes)
            {
                newBullet = new Bullet(bulletShape, IsRainCourseware);
                if (bBwTexts.Contains(newBullet.Text))
                {
                    if (strict)
                        throw new ProblemException(ProblemException.Reason.BulletLabelDuplicated, this);
                    newBullet.Text = ((char)(maxBulletlabel + 1)).ToString();
                }
                bBwTexts.Add(newBullet.Text);

                if (newBullet.Text[0] > maxBulletlabel)
                {
                    maxBulletlabel = newBullet.Text[0];
                }
                if (newBullet.Checked)
                {
                    if (_answer.Count == 0)
                    {
                        _Answer = newBullet.Text;
                        _answer.Add(newBullet.Text);
                        if (newBullet.CheckBullet(CorrectAnswerShown))
                        {
                            answerAdjusted = true;
                        }
                    }
                    else
                    {
                        if (strict)
                        {
                            _Answer = null;
                            _answer.Clear();
                            if (newBullet.CheckBullet(CorrectAnswerShown))
                            {
                                answerAdjusted = true;
                            }
                            throw new ProblemException(ProblemException.Reason.MoreThanOneRightOption, this);
                        }
                        else
                        {
                            newBullet.Checked = false;
                            if (newBullet.CheckBullet(false))
                            {
                                answerAdjusted = true;
                            }
                        }

                    }
                }
                else
                {
                    if (newBullet.CheckBullet(false))
                    {
                        answerAdjusted = true;
                    }
                }

                if (bulletShape.AutoShapeType != AnswerShape)
                {
                    bulletShape.AutoShapeType = AnswerShape;
                }
                // New bullets are appended after the kept ones, and this order decides which
                // option shape each bullet is paired with in BuildProblem.
                Bullets.Add(newBullet);   //添加新出现的选项信息
            }


            // Only strict mode needs a correct option; a lenient build may end with no answer at
            // all.
            if (strict)
            {
                if (_answer == null || _answer.Count == 0)
                {
                    throw new ProblemException(ProblemException.Reason.NoRightOptions, this);
                }
            }

            ResetWarningTipShape();

            // When any answer display changed, three lines are added: the message with the slide
            // index, the closing part, and the answer label followed by each answer and a space.
            // For example, answer B gives the label text plus "B ".
            if (answerAdjusted)
            {
                String message = null;
                ProblemFactory.AppendMessage(ref message, RainData.Properties.Resources.String_RAINPROBLEM_WARNINGMSG_ANSWERDISPLAYCHANGED,
                    (ProblemSlide as Microsoft.Office.Interop.PowerPoint.Slide).SlideIndex);
                // The list is created on demand, so a caller passing null gets the new list back
                // through ref.
                if (warningMsg == null)
                {
                    warningMsg = new List<string>();
                }
                warningMsg.Add(message);
                warningMsg.Add(RainData.Properties.Resources.String_RAINPROBLEM_WARNINGMSG_ANSWERDISPLAYCHANGED_ENDPART);
                StringBuilder bld = new StringBuilder(RainData.Properties.Resources.String_RAINPROBLEM_WARNINGMSG_ANSWERDISPLAYCHANGED_ANSWERLABEL);
                if (_answer != null && _answer.Count > 0)
                {
                    for (int j = 0; j < _answer.Count; ++j)
                    {
                        bld.Append(_answer[j]);
                        bld.Append(' ');
                    }
                }
                warningMsg.Add(bld.ToString());
            }

            // Returns the highest label's character code, for example 68 for 'D', or 0 when there
            // are no bullets.
            return maxBulletlabel;
        }
        /// <summary>
        /// Checks only the bullet whose label equals answer exactly and unchecks all others; if
        /// nothing matches, every bullet ends unchecked. The lenient rebuild then re-derives
        /// _Answer and the display, and its warnings are thrown away.
        /// </summary>
        public void ModifyAnswer(String answer)
        {
            if (Bullets != null && Bullets.Count > 0)
            {
                try
                {
                    for (int i = 0; i < Bullets.Count; i++)
                    {
                        try
                        {
                            Bullet bullet = Bullets[i] as Bullet;
                            if (bullet != null)
                            {
                                // Errors on a single bullet are swallowed so that the rest can
                                // still be updated.
                                bullet.Checked = bullet.Text == answer;
                            }
                        }
                        catch
                        {

                        }
                    }
                }
                catch
                {

                }
            }
            List<string> msg = null;
            // Lenient rebuild, so a bad slide state does not throw here; any warnings are
            // discarded.
            BuildProblem(false, ref msg);
        }
    }


    /// <summary>
    /// 多选题
    /// </summary>
    public class MultipleChoiceMA : MultipleChoice
    {
        /// <summary>
        /// Backing field for HalfScore, always written through the setter's clamp and rounding.
        /// </summary>
        protected float _score_AnswerMissed;
        bool _building = false;

        /// <summary>
        /// User setting key and its values; the constructors compare the setting with
        /// SCOREMODE_HALFALLOWED to decide whether to seed a half score.
        /// </summary>
        internal const String SCOREMODE_KEY = "PROBLEMSCOREMODE";                                                            // 题目分数模式, 是否允许缺答案得减分
        internal const String SCOREMODE_HALFALLOWED = "SCOREMODE_HALFALLOWED";                                               // 允许缺答案得减分
        internal const String SCOREMODE_ALLANSWERREQUIRED = "SCOREMODE_ALLANSWERREQUIRED";                                   // 必须全选正确答案才得分

        public override int ProblemType { get { return 2; } }
        public override string Type { get { return "MultipleChoiceMA"; } }
        public override string TypeText { get { return RainData.Properties.Resources.String_RAINPROBLEM_TYPE_MULTIPLECHOICEMA_TEXT; } }

        /// <summary>
        /// 多选题漏选时的分值
        /// </summary>
        public int halfScore
        {
            // Half score scaled by 100 and truncated to an int; for example, 1.5 gives 150.
            get { return (int)(HalfScore * 100); }
        }

        /// <summary>
        /// 多选题漏选时的分值
        /// </summary>
        public float HalfScore {
            get { return _score_AnswerMissed; } 
            // Negative values become 0, and values above Score − 0.1 fall back to Score / 2; the
            // result is rounded to one decimal place. For example, with Score 2, 1.95 exceeds 1.9
            // and becomes 1.0, while 1.94 becomes 1.9. The slide tag is written, formatted as F1,
            // only when it differs from the value stored on the slide.
            set {
                if (value < 0)
                {
                    value = 0;
                }
                else if (value > Score - 0.1f)
                {
                    value = Score / 2.0f;
                }
                _score_AnswerMissed = (float)Rain.Data.Utils.RoundWithDecimalPlaces(value, 1);
                if (problemSlide != null && GetHalfScoreFromSlide() != _score_AnswerMissed)
                {
                    Rain.PPTTagUtils.SetSlideTag(problemSlide, PPTTagUtils.PROBLEM_HALFSCORE, _score_AnswerMissed.ToString("F1"), IsRainCourseware);
                }
            }
        }

        /// <summary>
        /// Keeps the shape type out of Newtonsoft JSON serialization.
        /// </summary>
        [JsonIgnore]
        protected override Microsoft.Office.Core.MsoAutoShapeType AnswerShape { get { return Microsoft.Office.Core.MsoAutoShapeType.msoShapeRectangle; } }

        /// <summary>
        /// 从零新建一道题，提供必要的信息
        /// </summary>
        /// <param name="afterSlide"></param> 新题出现位置的幻灯片
        /// <param name="score_"></param> 题目分数
        public MultipleChoiceMA(Microsoft.Office.Interop.PowerPoint.Slide afterSlide, float score_ = 1f, int libraryID = 0)
            : base(afterSlide, score_, libraryID) {
            // The half score is seeded only when the user's setting allows partial credit;
            // otherwise _score_AnswerMissed stays 0. For example, Score 3 gives 1.5.
            if (Rain.Utils.GetUserSettingsValue(SCOREMODE_KEY) == SCOREMODE_HALFALLOWED)
            {
                HalfScore = Score / 2.0f;
            }
        }

        /// <summary>
        /// 以已有幻灯片为问题构造对象
        /// </summary>
        /// <param name="slide"></param>
        public MultipleChoiceMA(Microsoft.Office.Interop.PowerPoint.Slide slide, bool strict)
            : base(slide, strict) { }

        public MultipleChoiceMA(Microsoft.Office.Interop.PowerPoint.Slide afterSlide, PaperGenerateTool.Question question, Microsoft.Office.Interop.PowerPoint.Slide shapeSlide)
            :base(afterSlide, question, shapeSlide) 
        {
            // As in the other import constructors, the warning tip is refreshed before the
            // optional half score is seeded.
            ResetWarningTipShape();
            if (Rain.Utils.GetUserSettingsValue(SCOREMODE_KEY) == SCOREMODE_HALFALLOWED)
            {
                HalfScore = Score / 2.0f;
            }
        }
        public MultipleChoiceMA(Microsoft.Office.Interop.PowerPoint.Slide afterSlide, PaperGenerateTool.Question question, PaperGenerateTool.HtmlParseResult htmlRes)
            : base(afterSlide, question, htmlRes)
        {
            ResetWarningTipShape();
            if (Rain.Utils.GetUserSettingsValue(SCOREMODE_KEY) == SCOREMODE_HALFALLOWED)
            {
                HalfScore = Score / 2.0f;
            }
        }
        public MultipleChoiceMA(Microsoft.Office.Interop.PowerPoint.Slide afterSlide, LibQuestion question, Rain.HtmlParseResult htmlRes)
            : base(afterSlide, question, htmlRes)
        {
            ResetWarningTipShape();
            if (Rain.Utils.GetUserSettingsValue(SCOREMODE_KEY) == SCOREMODE_HALFALLOWED)
            {
                // A LibQuestion brings its own half score, which is used instead of Score / 2 but
                // still passes through the setter's clamp.
                HalfScore = question.HalfScore;
            }
        }
        public MultipleChoiceMA(Microsoft.Office.Interop.PowerPoint.Slide afterSlide, Rain.CardsAI.Question question)
            : base(afterSlide, question)
        {
            ResetWarningTipShape();
            if (Rain.Utils.GetUserSettingsValue(SCOREMODE_KEY) == SCOREMODE_HALFALLOWED)
            {
                HalfScore = Score / 2.0f;
            }
        }

        /// <summary>
        /// The type marker is set after the base class has created the slide.
        /// </summary>
        public override void NewProblemSlide()
        {
            base.NewProblemSlide();
            SetTypeMarker();
        }

        public override void BuildProblem(bool strict, ref List<string> warningMsg)
        {
            // Same re-entry guard as the single-answer build; it is cleared in the finally block
            // below.
            if (_building)
                return;
            _building = true;
            try
            {
                List<Microsoft.Office.Interop.PowerPoint.Shape> titleShapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
                List<Microsoft.Office.Interop.PowerPoint.Shape> bulletShapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
                List<Microsoft.Office.Interop.PowerPoint.Shape> submitShapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
                List<Microsoft.Office.Interop.PowerPoint.Shape> optionsShapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
                TypeGroupShape = null;
                TitleBackgroundShape = null;
                TypeBlockShape = null;
                TypeTextShape = null;
                TipShape = null;
                SettingShape = null;
                WarningTipShape = null;
                // Shapes are sorted into the four lists exactly as in the single-answer build.
                foreach (Microsoft.Office.Interop.PowerPoint.Shape shape in problemSlide.Shapes)
                {
                    findBulletsAndSubmit(shape, ref titleShapes, ref bulletShapes, ref submitShapes, ref optionsShapes);
                }
                CheckTypeMarker();
                // Fewer than two bullets is rejected even in lenient mode.
                if (bulletShapes.Count == 0)
                {
                    throw new ProblemException(ProblemException.Reason.NoBullet, this);
                }
                if (bulletShapes.Count < 2)
                {
                    throw new ProblemException(ProblemException.Reason.OnlyOneBullet, this);
                }

                AdjustBullets(strict, bulletShapes, ref warningMsg);
                AdjustSubmit(strict, submitShapes);
                ReadProblemSettings(strict);
                // Reads the half score back from the slide tag; a missing, empty or unparseable
                // tag gives 0. It goes through the setter, which runs after ReadProblemSettings,
                // so it is clamped against the Score that step leaves. For example, tag "1.5" with
                // Score 1 becomes 0.5, and the tag is rewritten.
                float hs = 0;
                try {
                    String halfScore = Rain.PPTTagUtils.GetSlideTag(problemSlide, Rain.PPTTagUtils.PROBLEM_HALFSCORE);
                    if (!String.IsNullOrEmpty(halfScore))
                    {
                        hs = float.Parse(halfScore);
                    }
                } catch {
                }
                HalfScore = hs;

                ResetSettingShape();
                SetTypeMarker();

                // The base build runs after the bullets, settings and half score are settled.
                base.BuildProblem(strict, ref warningMsg);

                // Failures while refreshing the question object are swallowed, as in the
                // single-answer build.
                try
                {
                    if (question == null)
                    {
                        question = new Question(-1, "", -1, null, "", "", 0);
                    }
                    else
                    {
                        question.Options.Clear();
                        question.Title = "";
                    }
                    // Each title shape with text overwrites Title, so the last one wins.
                    for (Int32 i = 0; i < titleShapes.Count; i++)
                    {
                        if (titleShapes[i].HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue)
                        {
                            question.Title = titleShapes[i].TextFrame.TextRange.Text;
                        }
                    }

                    if (Bullets != null && Bullets.Count > 0)
                    {
                        for (int i = 0; i < Bullets.Count; i++)
                        {
                            String qLabel = Bullets[i].Label;
                            String text = "";
                            // Options are paired with bullets by index; a missing or textless
                            // option shape yields "".
                            if (i < optionsShapes.Count && optionsShapes[i] != null &&
                                optionsShapes[i].HasTextFrame == Microsoft.Office.Core.MsoTriState.msoTrue)
                            {
                                text = optionsShapes[i].TextFrame.TextRange.Text;
                            }
                            if (text == null)
                            {
                                text = "";
                            }
                            question.Options.Add(new QueOption(qLabel, text));
                        }
                    }
                }
                catch
                {

                }
            }
            finally
            {
                _building = false;
            }
        }



        /// <summary>
        /// 题面文本框、选项文本框、提交按钮 准备好后，
        /// 调整选项标识字符和选项说明文本，
        /// 添加整理好的选项信息，
        /// 调整选项框文本
        /// </summary>
        /// <param name="strict"></param> // strict 为true 检查必要元素，缺失抛出异常，state_为false时检查元素是否在PPT中存在，不存在则抛出异常。
        /// 为false时有容错处理。
        /// <param name="bulletShapes"></param> 选项标识框
        /// <param name="warningMsg"></param> 警告信息，为null时按需新建
        /// <returns> 返回最大的选项标识字符。</returns>
        public override int AdjustBullets(bool strict, List<Microsoft.Office.Interop.PowerPoint.Shape> bulletShapes, ref List<string> warningMsg)
        {

            bool answerAdjusted = false;    // 是否修改了答案的显示方式

            // Answer state is rebuilt from the Checked flags; _Answer starts as null so that the
            // labels can be concatenated.
            _Answer = null;
            _answer.Clear();
            int maxBulletlabel = 0;         // 最大的选项标识字符
            // Duplicate detection works as in the single-answer version.
            List<string> bBwTexts = new List<string>();     // 所有预设选项文本

            //修改预留的选项信息
            int i = 0;
            Bullet currentBullet;
            // Manual index, because removing a stale bullet shrinks the list.
            while (i < Bullets.Count)
            {
                currentBullet = Bullets[i] as Bullet;
                if (bulletShapes.Contains(currentBullet.Shape))
                {
                    // A duplicate label throws in strict mode; otherwise the bullet is relabelled
                    // with the character after the highest label seen so far.
                    if (bBwTexts.Contains(currentBullet.Text))
                    {
                        if (strict)
                            throw new ProblemException(ProblemException.Reason.BulletLabelDuplicated, this);
                        else
                        {
                            currentBullet.Text = ((char)(maxBulletlabel + 1)).ToString();
                        }
                    }
                    bBwTexts.Add(currentBullet.Text);

                    if (currentBullet.Text[0] > maxBulletlabel)
                    {
                        maxBulletlabel = currentBullet.Text[0];
                    }
                    // Unlike the single-answer version, every checked bullet counts. _Answer
                    // concatenates the labels in bullet order, since null + "A" is "A" in C#; for
                    // example, A and C checked give "AC".
                    if (currentBullet.Checked)
                    {
                        _Answer += currentBullet.Text;
                        _answer.Add(currentBullet.Text);
                        if (currentBullet.CheckBullet(CorrectAnswerShown))
                        {
                            answerAdjusted = true;
                        }
                    }
                    else
                    {
                        if (currentBullet.CheckBullet(false))
                        {
                            answerAdjusted = true;
                        }
                    }

                    // Bullets are forced to the rectangle shape used for multiple-answer
                    // questions.
                    if (currentBullet.Shape.AutoShapeType != AnswerShape)
                    {
                        currentBullet.Shape.AutoShapeType = AnswerShape;
                    }
                    // Removing the matched shape leaves only new shapes for the next loop.
                    bulletShapes.Remove(currentBullet.Shape);
                    i++;
                }
                else
                {
                    // Stale bullets whose shapes are gone are dropped without advancing i.
                    Bullets.RemoveAt(i);
                }
            }


            //添加新出现的选项信息
            Bullet newBullet;
            // Shapes still in the list are new bullets and are appended after the kept ones, under
            // the same label and answer rules.
            foreach (Microsoft.Office.Interop.PowerPoint.Shape bulletShape in bulletShapes)
            {
                newBullet = new Bullet(bulletShape, IsRainCourseware);
                if (bBwTexts.Contains(newBullet.Text))
                {
                    if (strict)
                        throw new ProblemException(ProblemException.Reason.BulletLabelDuplicated, this);
                    else
                    {
                        newBullet.Text = ((char)(maxBulletlabel + 1)).ToString();
                    }
                }
                bBwTexts.Add(newBullet.Text);
                if (newBullet.Text[0] > maxBulletlabel)
                {
                    maxBulletlabel = newBullet.Text[0];
                }
                if (newBullet.Checked)
                {
                    _Answer += newBullet.Text;
                    _answer.Add(newBullet.Text);
                    if (newBullet.CheckBullet(CorrectAnswerShown))
                    {
                        answerAdjusted = true;
                    }
                }
                else
                {
                    if (newBullet.CheckBullet(false))
                    {
                        answerAdjusted = true;
                    }
                }

                if (bulletShape.AutoShapeType != AnswerShape)
                {
                    bulletShape.AutoShapeType = AnswerShape;
                }
                Bullets.Add(newBullet);   //添加新出现的选项信息
            }


            // Strict mode needs at least one correct option; lenient mode accepts none.
            if (strict)
            {
                if (_answer == null || _answer.Count == 0)
                {
                    throw new ProblemException(ProblemException.Reason.NoRightOptions, this);
                }
            }

            ResetWarningTipShape();

            // Adds the three warning lines only when some bullet's answer display changed; for
            // example, answers A and C give the label text plus "A C ".
            if (answerAdjusted)
            {
                String message = null;
                ProblemFactory.AppendMessage(ref message, RainData.Properties.Resources.String_RAINPROBLEM_WARNINGMSG_ANSWERDISPLAYCHANGED, 
                    (ProblemSlide as Microsoft.Office.Interop.PowerPoint.Slide).SlideIndex);
                // Created on demand and returned to the caller through ref.
                if (warningMsg == null)
                {
                    warningMsg = new List<string>();
                }
                warningMsg.Add(message);
                warningMsg.Add(RainData.Properties.Resources.String_RAINPROBLEM_WARNINGMSG_ANSWERDISPLAYCHANGED_ENDPART);
                StringBuilder bld = new StringBuilder(RainData.Properties.Resources.String_RAINPROBLEM_WARNINGMSG_ANSWERDISPLAYCHANGED_ANSWERLABEL);
                if (_answer != null && _answer.Count > 0)
                {
                    for (int j = 0; j < _answer.Count; ++j)
                    {
                        bld.Append(_answer[j]);
                        bld.Append(' ');
                    }
                }
                warningMsg.Add(bld.ToString());
            }

            // Returns the highest label's character code, or 0 when there are no bullets.
            return maxBulletlabel;
        }
        /// <summary>
        /// Sets the Checked flag of bullets whose label equals answer exactly and leaves every
        /// other bullet as it is, then rebuilds leniently to re-derive the answer.
        /// </summary>
        public void ModifyAnswer(String answer, bool state)
        {
            foreach (Bullet b in Bullets) {
                if (b.Text == answer) {
                    b.Checked = state;
                }
            }
            List<string> msg = null;
            BuildProblem(false, ref msg);
        }
        /// <summary>
        /// Replaces the whole answer: every bullet is checked or unchecked by whether its label
        /// appears in answer, then a lenient rebuild re-derives _Answer.
        /// </summary>
        public void ModifyAnswer(String answer)
        {
            if (Bullets != null && Bullets.Count > 0)
            {
                try
                {
                    for (int i = 0; i < Bullets.Count; i++)
                    {
                        try
                        {
                            Bullet bullet = Bullets[i] as Bullet;
                            if (bullet != null)
                            {
                                // A substring test, so "AC" checks A and C and unchecks the rest;
                                // if answer is null, each bullet's exception is swallowed and its
                                // flag stays as it was.
                                bullet.Checked = answer.Contains(bullet.Text);
                            }
                        }
                        catch
                        {

                        }
                    }
                }
                catch
                {

                }
            }
            // Warnings from this rebuild are discarded.
            List<string> msg = null;
            BuildProblem(false, ref msg);
        }
    }

    
}
