/*
 * Keeps one slide's AI interaction buttons in a table keyed by shape id, and keeps the shapes,
 * their tags and that table in step. SetAIInteraction reuses the shape recorded for an id or, when
 * that shape is gone, inserts a picture shape centred on the slide. It then writes the tags and
 * has AIAssistantUtils rebuild the record from the shape. HideInteractionShapes and
 * ShowInteractionShapes work as a pair through a shared list of the shapes hidden.
 */
using System.Collections.Generic;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace Rain.AIAssistant
{
    /// <summary>
    /// 一页幻灯片上的AI互动集：以形状ID为键的互动按钮
    /// </summary>
    public class AIInteractions
    {
        private Presentation _pres;

        /// <summary>
        /// 导出前被隐藏、需要还原的互动形状
        /// </summary>
        private List<PPT.Shape> _hiddenShapes = new List<PPT.Shape>();

        /// <summary>
        /// 所在幻灯片
        /// </summary>
        public PPT.Slide PPTSlide { get; set; }

        /// <summary>
        /// 当前页的互动，键为形状ID（shape.Id.ToString()）
        /// </summary>
        public Dictionary<string, AIInteraction> CurInteractionTable { get; } = new Dictionary<string, AIInteraction>();

        public int Count
        {
            get { return CurInteractionTable.Count; }
        }

        public AIInteractions(Presentation pres, PPT.Slide slide)
        {
            _pres = pres;
            PPTSlide = slide;
        }

        /// <summary>
        /// 设置互动：shapeId为空或对应的形状已不存在时，在本页中央插入新的图片按钮；否则更新该按钮的图片、文字和标签
        /// </summary>
        public void SetAIInteraction(string shapeId, int interactionType, string src, int buttonStyle, string label, string interactionId, int envId, string agentId, ulong tagId)
        {
            PPT.Shape shape = null;
            AIInteraction item = null;
            if (!string.IsNullOrEmpty(shapeId) && CurInteractionTable.TryGetValue(shapeId, out item))
            {
                shape = item._shape;
            }
            if (AIAssistantUtils.IsShapeDeleted(shape))
            {
                if (!string.IsNullOrEmpty(shapeId))
                {
                    // A replacement shape gets a new Id and is stored under that Id below, so the
                    // old key is removed here rather than left pointing at a deleted shape.
                    CurInteractionTable.Remove(shapeId);
                }
                // The stale record is dropped so that ResetInteractionFromShape is not handed the
                // old one.
                item = null;
                // A square a quarter of the shorter slide side, centred: on a 960 by 540 slide the
                // size is 135, at left 412.5 and top 202.5.
                float size = System.Math.Min(_pres.PageSetup.SlideWidth, _pres.PageSetup.SlideHeight) / 4f;
                shape = AIAssistantUtils.AddShapePic(PPTSlide, (_pres.PageSetup.SlideWidth - size) / 2f, (_pres.PageSetup.SlideHeight - size) / 2f, size, size, src);
            }
            else
            {
                shape.Fill.UserPicture(src);
            }
            // A null label keeps the shape's current text and label tag.
            if (label != null)
            {
                shape.TextFrame.TextRange.Text = label;
                PPTTagUtils.SetShapeTag(shape, PPTTagUtils.AI_INTERACTION_LABEL_TAG, label);
            }
            PPTTagUtils.SetShapeTag(shape, PPTTagUtils.AI_INTERACTION_TYPE_TAG, interactionType.ToString());
            PPTTagUtils.SetShapeTag(shape, PPTTagUtils.AI_INTERACTION_BUTTON_STYLE_TAG, buttonStyle.ToString());
            // The environment id is written only together with an interaction id.
            if (!string.IsNullOrEmpty(interactionId))
            {
                PPTTagUtils.SetShapeTag(shape, PPTTagUtils.AI_INTERACTION_ID_TAG, interactionId);
                PPTTagUtils.SetShapeTag(shape, PPTTagUtils.AI_INTERACTION_ENV_ID_TAG, envId.ToString());
            }
            if (!string.IsNullOrEmpty(agentId))
            {
                PPTTagUtils.SetShapeTag(shape, PPTTagUtils.AI_AGENT_ID_TAG, agentId);
            }
            // Zero means no local shape id is set.
            if (tagId != 0)
            {
                InteractionAssistant.SetLocalShapeId(shape, tagId);
            }
            AIAssistantUtils.ResetInteractionFromShape(_pres, PPTSlide, shape, ref item);
            // The key is the Id of the shape actually used, which differs from shapeId after a
            // replacement.
            CurInteractionTable[shape.Id.ToString()] = item;
        }

        /// <summary>
        /// 隐藏可见的互动形状（导出封面时互动由客户端呈现）
        /// </summary>
        public void HideInteractionShapes()
        {
            foreach (var item in CurInteractionTable.Values)
            {
                // Only shapes visible now are recorded, so ShowInteractionShapes does not reveal a
                // shape that was already hidden before.
                if (!AIAssistantUtils.IsShapeDeleted(item._shape) && item._shape.Visible == MsoTriState.msoTrue)
                {
                    item._shape.Visible = MsoTriState.msoFalse;
                    _hiddenShapes.Add(item._shape);
                }
            }
        }

        /// <summary>
        /// 还原由<see cref="HideInteractionShapes"/>隐藏的互动形状
        /// </summary>
        public void ShowInteractionShapes()
        {
            foreach (var shape in _hiddenShapes)
            {
                if (!AIAssistantUtils.IsShapeDeleted(shape))
                {
                    shape.Visible = MsoTriState.msoTrue;
                }
            }
            // Emptied so the next hide and show round starts fresh; shapes deleted in between were
            // skipped above.
            _hiddenShapes.Clear();
        }
    }
}
