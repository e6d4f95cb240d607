/*
 * Builds a PowerPoint information slide that only shows a question's title and has no answers,
 * tips, remarks or type markers. Each constructor lets the base create the slide, keeps it in
 * InfomationSlide and lays out the title. The shape-slide constructor does this through AddItem,
 * which splits the tagged title into text runs and embedded shapes and places them left to right,
 * wrapping when they reach the right edge. AddTextAndOMath and CopyShape find source shapes on the
 * shape slide by their SHAPE_ID tag, paste them onto the new slide through the clipboard and
 * delete the source, so a second lookup for the same ID finds nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Rain.PPTalk;
using MSOPPT = Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;
using Rain.CardsAI;
using Rain.PaperGenerateTool;

namespace Rain.Problem
{
    /// <summary>
    /// Answers every problem query with an empty value: ProblemType is 0, Type is null, TypeText is
    /// empty and HasCountableAnswers is null, and the layout, marker, tip and remark overrides do
    /// nothing.
    /// </summary>
    public class InfoSlide : PPTProblem
    {
        /// <summary>
        /// The slide created by the base (problemSlide); pasted shapes go here, and the wrap checks
        /// use its layout width.
        /// </summary>
        public MSOPPT.Slide InfomationSlide;

        public override int ProblemType
        {
            get { return 0; }
        }
        public override string Type
        {
            get
            {
                return null;
            }
        }
        public override string TypeText
        {
            get
            {
                return string.Empty;
            }
        }

        public override bool? HasCountableAnswers
        {
            get { return null; }
        }

        public InfoSlide(MSOPPT.Slide afterSlide, Rain.PaperGenerateTool.Question question, MSOPPT.Slide shapeSlide)
            : base(afterSlide, question, shapeSlide)
        {
            InfomationSlide = problemSlide;
            float problemL = InfomationSlide.CustomLayout.Width;
            float problemT = InfomationSlide.CustomLayout.Height;
            // Text box from the layout size: with a 960 x 540 layout, left is 96, top is 33.75,
            // width is 768 (eight tenths) and height is 168.75 (five sixteenths).
            float left = problemL / 10;
            float top = problemT / 16;
            float width = problemL / 10 * 8;
            float height = problemT / 16 * 5;
            AddItem(shapeSlide, question.Title.Trim(), left, top, width, height);
        }

        /// <summary>
        /// tagText内的图形和公式按顺序拷贝粘贴到信息页
        /// </summary>
        /// <param name="shapeSlide"></param>
        /// <param name="tagText"></param>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void AddItem(MSOPPT.Slide shapeSlide, string tagText, float left, float top, float width, float height)
        {
            string[] mAttrs, mShapeOrIDs, math;
            // Splits the tagged text into attribute, formula and shape-or-ID tags; only the
            // formula and shape tags are used below.
            Rain.Utils.GetShapeTagTexts(tagText, out mAttrs, out math, out mShapeOrIDs);
            // With no shape tags, the whole text goes into one rectangle at the given box, and
            // formulas are still pasted into it.
            if (mShapeOrIDs.Length == 0)
            {
                //若图形和公式都没有
                //增加文本
                AddTextAndOMath(shapeSlide, tagText, math, left, top, width, height);
                return;
            }
            // texts holds the runs around each tag and has one more entry than mShapeOrIDs, so
            // after the loop texts[i] is the trailing run.
            string[] texts = Rain.Utils.ArraySplit(tagText, mShapeOrIDs);//按照MShapeAndIDs数组内的每个内容拆开
            // l is the running x position; top only grows, by 30 for each wrap.
            float l = left;
            int i = 0;
            while (i < mShapeOrIDs.Length)
            {
                if (!string.IsNullOrEmpty(texts[i]))
                {
                    MSOPPT.Shape addShape = AddTextAndOMath(shapeSlide, texts[i], math, l, top, width, height);
                    // Shrinks the rectangle to its text plus margins, so the next item starts
                    // right after the text rather than after the full box width.
                    addShape.Width = addShape.TextFrame.TextRange.BoundWidth + addShape.TextFrame.MarginLeft + addShape.TextFrame.MarginRight;
                    //增加文本长度超出新页面边界时，使新增的文本换行
                    l = addShape.Left + addShape.Width;
                    // Wrap: once the right edge reaches the layout width, the next item starts
                    // back at left and 30 points lower; the item just placed keeps its position.
                    if (l >= InfomationSlide.CustomLayout.Width)
                    {
                        l = left;
                        top += 30;
                    }
                }
                // The shape's bottom goes on top + height, the bottom line of the text box,
                // whatever the shape's own height.
                MSOPPT.ShapeRange copyShape = CopyShape(shapeSlide, mShapeOrIDs[i], l, top + height);
                //增加文本长度超出新页面边界时，使新增的图片换行
                l = copyShape.Left + copyShape.Width;
                if (l >= InfomationSlide.CustomLayout.Width)
                {
                    l = left;
                    top += 30;
                }
                i++;
            }
            // Trailing run after the last shape; unlike the runs in the loop it never wraps and is
            // only narrowed to end at the slide's right edge.
            if (!string.IsNullOrEmpty(texts[i]))
            {
                //添加末尾文本并防止文字溢出
                MSOPPT.Shape addShape = AddTextAndOMath(shapeSlide, texts[i], math, l, top, width, height);
                addShape.Width = addShape.TextFrame.TextRange.BoundWidth + addShape.TextFrame.MarginLeft + addShape.TextFrame.MarginRight;
                l = addShape.Left + addShape.Width;

                if (addShape.Left + addShape.Width >= InfomationSlide.CustomLayout.Width)
                {
                    // For example, at Left 900 on a 960-wide layout the width becomes 60.
                    addShape.Width = InfomationSlide.CustomLayout.Width - addShape.Left;
                }
            }
        }

        /// <summary>
        /// Creates the text rectangle, then for each formula tag finds the source shape with the
        /// matching SHAPE_ID and pastes its text over the placeholder Spliter + tag + Spliter + '_'
        /// inside that rectangle.
        /// </summary>
        private MSOPPT.Shape AddTextAndOMath(MSOPPT.Slide shapeSlide, string tagText, string[] math, float left, float top, float width, float height)
        {
            MSOPPT.Shape addShape = AddRect(left, top, width, height, tagText, 26f);
            for (int j = 0; j < math.Length; j++)
            {
                // Shapes is a 1-based COM collection.
                for (int i = 1; i <= shapeSlide.Shapes.Count; i++)
                {
                    MSOPPT.Shape _shape = shapeSlide.Shapes[i];
                    string shapeId = PPTTagUtils.GetShapeTag(_shape, "SHAPE_ID");
                    if (string.IsNullOrEmpty(shapeId))
                    {
                        continue;
                    }
                    string shapeOrId, mShapeOrType;
                    Rain.Utils.GetShapeIDAndType(math[j], out shapeOrId, out mShapeOrType);
                    // The tag's ID is parsed from math[j] again for each candidate; shapes without
                    // a SHAPE_ID tag or with a different one are skipped.
                    if (string.IsNullOrEmpty(shapeOrId) || shapeId != shapeOrId)
                    {
                        continue;
                    }
                    System.Windows.Forms.Clipboard.Clear();
                    // A matching shape that has no text is not used, and the search goes on
                    // through the remaining shapes.
                    if (_shape.TextFrame.HasText == MsoTriState.msoTrue)
                    {
                        _shape.TextFrame.TextRange.Copy();
                        //文本复制到指定位置
                        MSOPPT.TextRange range = addShape.TextFrame.TextRange.Find(Rain.Utils.Spliter + math[j] + Rain.Utils.Spliter + '_');
                        // If the placeholder is not in the rectangle, the source shape is kept and
                        // the search for this tag ends.
                        if (range == null)
                        {
                            break;
                        }
                        range.Paste();
                        //粘贴文本后，无用回车键需自行删除
                        range.Find("\r").Delete();

                        // Deleting shifts the later indexes in Shapes, so the loop must stop right
                        // after.
                        _shape.Delete();
                        break;
                    }
                }
            }
            return addShape;
        }

        /// <summary>
        /// Moves the shape whose SHAPE_ID matches tagText onto InfomationSlide with its left edge
        /// at left and its bottom edge at bottom, then deletes the source; returns null when no
        /// shape matches.
        /// </summary>
        private MSOPPT.ShapeRange CopyShape(MSOPPT.Slide shapeSlide, string tagText, float left, float bottom)
        {
            MSOPPT.ShapeRange pasteRange = null;
            for (int i = 1; i <= shapeSlide.Shapes.Count; i++)
            {
                MSOPPT.Shape _shape = shapeSlide.Shapes[i];
                string shapeId = PPTTagUtils.GetShapeTag(_shape, "SHAPE_ID");
                if (string.IsNullOrEmpty(shapeId))
                {
                    continue;
                }
                string shapeOrId, mShapeOrType;
                Rain.Utils.GetShapeIDAndType(tagText, out shapeOrId, out mShapeOrType);
                if (string.IsNullOrEmpty(shapeOrId) || shapeId != shapeOrId)
                {
                    continue;
                }
                System.Windows.Forms.Clipboard.Clear();
                _shape.Copy();
                //粘贴图形到指定位置
                pasteRange = InfomationSlide.Shapes.Paste();
                //调整图形x轴坐标
                pasteRange.Left = left;
                //调整图形y轴坐标
                pasteRange.Top = bottom - pasteRange.Height;
                // The copy now has Top equal to bottom minus its height, so a 50-point-high shape
                // with bottom 200 lands at Top 150; as above, the loop stops after deleting
                // because indexes shift.
                _shape.Delete();
                break;
            }
            return pasteRange;
        }

        /// <summary>
        /// Uses the whole layout at (0, 0) as the text box and sets DefaultHeight to the layout
        /// height; the base AddItem overload that takes HTML results does the layout. Prompts are
        /// shown for every question type except PREFACE.
        /// </summary>
        public InfoSlide(MSOPPT.Slide afterSlide, Rain.PaperGenerateTool.Question question, PaperGenerateTool.HtmlParseResult htmlRes)
            : base(afterSlide, question, htmlRes)
        {
            InfomationSlide = problemSlide;
            float problemW = InfomationSlide.CustomLayout.Width;
            float problemH = InfomationSlide.CustomLayout.Height;
            DefaultHeight = problemH;
            AddItem(question.Title.Trim(), htmlRes, 0, 0, problemW, problemH, "", Color.Black);
            if (question.Type == QUESTION_TYPE.PREFACE)
            {
                question.ShowPrompt = false;
            }
            else
            {
                question.ShowPrompt = true;
            }
        }

        /// <summary>
        /// Same full-slide layout, but the text is the untrimmed Body and ShowPrompt is left as it
        /// is.
        /// </summary>
        public InfoSlide(MSOPPT.Slide afterSlide, LibQuestion question, Rain.HtmlParseResult htmlRes)
            : base(afterSlide, question, htmlRes)
        {
            InfomationSlide = problemSlide;
            float problemW = InfomationSlide.CustomLayout.Width;
            float problemH = InfomationSlide.CustomLayout.Height;
            DefaultHeight = problemH;
            string title = question.Body;
            AddItem(title, htmlRes, 0, 0, problemW, problemH, "", Color.Black);
        }

        /// <summary>
        /// Same full-slide layout with the trimmed title and a null HTML result.
        /// </summary>
        public InfoSlide(MSOPPT.Slide afterSlide, Rain.CardsAI.Question question)
            : base(afterSlide, question)
        {
            InfomationSlide = problemSlide;
            float problemW = InfomationSlide.CustomLayout.Width;
            float problemH = InfomationSlide.CustomLayout.Height;
            DefaultHeight = problemH;
            PaperGenerateTool.HtmlParseResult htmlRes = null;
            AddItem(question.Title.Trim(), htmlRes, 0, 0, problemW, problemH, "", Color.Black);
        }
        /// <summary>
        /// Moves nothing and returns top unchanged; fontSize keeps its value.
        /// </summary>
        public override float RelocateShapes(List<MSOPPT.Shape> shapeList, float lineH, ref float fontSize, float designH, float designW, float left, float top, List<int> newLineShapeIndexes = null)
        {
            return top;
        }
        public override void InitRainProblemData() { }

        /// <summary>
        /// Every NewProblemSlide overload ignores its arguments and only calls NewSlide.
        /// </summary>
        public override void NewProblemSlide(PaperGenerateTool.Question question, MSOPPT.Slide shapeSlide)
        {
            NewSlide();
        }

        public override void NewProblemSlide(PaperGenerateTool.Question question, PaperGenerateTool.HtmlParseResult htmlRes)
        {
            NewSlide();
        }

        public override void NewProblemSlide(LibQuestion question, Rain.HtmlParseResult htmlRes)
        {
            NewSlide();
        }

        public override void NewProblemSlide(CardsAI.Question question)
        {
            NewSlide();
        }
        /// <summary>
        /// Building does nothing and adds no warnings.
        /// </summary>
        public override void BuildProblem(bool strict, ref List<string> warningMsg)
        {
            
        }

        public override void CheckTypeMarker()
        {
            return;
        }
        public override void SetTypeMarker()
        {
            return;
        }
        public override void AddTipShape(string tip)
        {
            return;
        }
        public override void SetTip(string tip)
        {
            return;
        }
        public override void ResetTipShape()
        {
            return;
        }
        public override void DeleteTipShape()
        {
            return;
        }
        public override void SetRemarkRich() { }


        public override bool ContainRemarkShape(string shapeId) { return false; }
        public override Rain.PPTalk.ShapeBase GetRemarkShape(string shapeId) { return null; }
        public override void AddRemark() { }
        public override void ScrolltoRemark() { }
        public override void ScrollBack() { }
        public override void HideRemarks() { }
    }
}
