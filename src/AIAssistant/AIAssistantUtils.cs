/*
 * Reads interaction settings stored as tags on PowerPoint shapes and turns them into AIInteraction
 * records, either one shape at a time or for a whole slide. RebuildAIInteractionsForSlide calls
 * GetInteractionsFromSlide, which walks the slide's shapes (opening groups of up to 50 items) and
 * passes each shape to GetInteractionFromShape. That method reads the type tag, then reads the
 * other tags that type needs through the small getters. ResetInteractionFromShape repeats the same
 * mapping on an existing object instead of creating one. AddShapePic builds a picture-filled
 * rounded button. AIResourceUtils reads the video overlay tags in the same way.
 */
using System;
using System.Collections.Generic;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using PPT = Microsoft.Office.Interop.PowerPoint;

namespace Rain.AIAssistant
{
    /// <summary>
    /// All members are static; the class holds no state and only reads and writes COM objects
    /// passed in or reached through Globals.ThisAddIn.
    /// </summary>
    class AIAssistantUtils
    {
        /// <summary>
        /// 检查Shape是否已被删除
        /// </summary>
        /// <param name="targetShape">要检查的Shape</param>
        /// <returns>true: 已删除, false: 未删除</returns>
        public static Boolean IsShapeDeleted(PPT.Shape targetShape)
        {
            // A null reference counts as deleted, so callers can pass a cleared field without
            // checking it first.
            if (targetShape == null)
            {
                return true;
            }

            // 尝试访问一个属性来检测是否存在
            try
            {
                // Reading any property makes the COM call reach PowerPoint; Id is read only to
                // trigger an exception when the shape is gone, and its value is discarded.
                var id = targetShape.Id; // 这会在Shape不存在时抛出异常
                return false;
            }
            catch (System.Runtime.InteropServices.COMException e) when (e.ErrorCode == -2146827284)
            {
                // Only this one COM error code counts as deleted; any other COMException is not
                // caught here and reaches the caller.
                return true;
            }
            catch (System.Runtime.InteropServices.InvalidComObjectException)
            {
                // Thrown when the runtime wrapper has already been separated from its COM object,
                // so the shape can no longer be reached.
                return true;
            }
            catch (NullReferenceException)
            {
                return true;
            }
        }

        /// <summary>
        /// 获取互动类型
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public static InteractionType GetInteractionType(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            // Defaults to 0; a missing, empty or unparseable tag leaves 0, and the cast below
            // hands it to the switch in GetInteractionFromShape, where it falls to the None or
            // default branch.
            int interaction_type = 0;
            // Tags is read outside the try, so the shape must not be null; shapes with no tags
            // skip the lookup.
            if (shape.Tags.Count > 0)
            {
                try
                {
                    string tagValue = PPTTagUtils.GetShapeTag(shape, PPTTagUtils.AI_INTERACTION_TYPE_TAG);
                    if (!string.IsNullOrEmpty(tagValue))
                    {
                        // int.Parse throws on non-numeric text such as "abc" or on values beyond
                        // the int range; the empty catch keeps the default.
                        interaction_type = int.Parse(tagValue);
                    }
                }
                catch { }
            }

            // Any stored number is cast as it is, even one that matches no InteractionType member.
            return (InteractionType)interaction_type;
        }

        /// <summary>
        /// 获取互动按钮样式集合ID
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public static int GetInteractionButtonStyle(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            // -1 is returned when no style tag is present or its text cannot be parsed.
            int button_style = -1;
            if (shape.Tags.Count > 0)
            {
                try
                {
                    string tagValue = PPTTagUtils.GetShapeTag(shape, PPTTagUtils.AI_INTERACTION_BUTTON_STYLE_TAG);
                    if (!string.IsNullOrEmpty(tagValue))
                    {
                        button_style = int.Parse(tagValue);
                    }
                }
                catch { }
            }

            // The caller receives the raw style number; nothing checks it against a known set of
            // styles.
            return button_style;
        }

        /// <summary>
        ///  获取互动ID
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public static string GetInteractionId(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            // Returns null, not an empty string, when the tag is absent or empty, so callers
            // should test with IsNullOrEmpty or a null check.
            string interaction_id = null;
            if (shape.Tags.Count > 0)
            {
                try
                {
                    string tagValue = PPTTagUtils.GetShapeTag(shape, PPTTagUtils.AI_INTERACTION_ID_TAG);
                    if (!string.IsNullOrEmpty(tagValue))
                    {
                        interaction_id = tagValue;
                    }
                }
                catch { }
            }

            return interaction_id;
        }

        /// <summary>
        /// 获取环境ID
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public static EnvironmentId GetInteractionEnvId(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            // -1 is the fallback for a missing tag and is cast to EnvironmentId even when the enum
            // has no member with that value.
            int env_id = -1;
            if (shape.Tags.Count > 0)
            {
                try
                {
                    string tagValue = PPTTagUtils.GetShapeTag(shape, PPTTagUtils.AI_INTERACTION_ENV_ID_TAG);
                    if (!string.IsNullOrEmpty(tagValue))
                    {
                        env_id = int.Parse(tagValue);
                    }
                }
                catch
                {
                    // Resetting to -1 here matters only if the parse failed after env_id was
                    // changed; it keeps the fallback explicit.
                    env_id = -1;
                }
            }

            return (EnvironmentId)env_id;
        }

        /// <summary>
        /// 获取智能体ID
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public static string GetAIAgentId(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            // Null when there is no agent tag; the TOOLKIT branch below replaces that with "-1".
            string aiagent_id = null;
            if (shape.Tags.Count > 0)
            {
                try
                {
                    string tagValue = PPTTagUtils.GetShapeTag(shape, PPTTagUtils.AI_AGENT_ID_TAG);
                    if (!string.IsNullOrEmpty(tagValue))
                    {
                        aiagent_id = tagValue;
                    }
                }
                catch { }
            }

            return aiagent_id;
        }

        /// <summary>
        /// 获取插入互动时生成的唯一ID
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public static ulong GetTagId(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            // The zero check has a side effect: reading an interaction that has no local id yet
            // creates one from MakeLocalId and writes it to the shape with SetLocalShapeId, so
            // this getter can change the document.
            ulong tag_id = InteractionAssistant.GetLocalShapeId(shape);
            if (tag_id == 0)
            {
                tag_id = InteractionAssistant.MakeLocalId();
                InteractionAssistant.SetLocalShapeId(shape, tag_id);
            }            

            return tag_id;
        }
        
        /// <summary>
        /// 根据标签重建指定页的互动集
        /// </summary>
        /// <param name="pres"></param>
        /// <param name="slide"></param>
        /// <param name="interactions"></param>
        public static void RebuildAIInteractionsForSlide(Presentation pres, Microsoft.Office.Interop.PowerPoint.Slide slide, ref AIInteractions interactions)
        {
            try
            {
                // 根据特定的tag重建interactions列表
                List<AIInteraction> refined_interactions = null;
                // Builds a new list, or clears the old one, holding every interaction found on the
                // slide; it is never null after this call, though it may be empty.
                GetInteractionsFromSlide(pres, slide, ref refined_interactions);

                try
                {
                    // The caller's object is reused when it exists, so references held elsewhere
                    // see the rebuilt table; only a null reference gets a new AIInteractions.
                    if (interactions == null)
                    {
                        interactions = new AIInteractions(pres, slide);
                    }
                    else
                    {
                        interactions.PPTSlide = slide;
                        // The table is cleared before refilling, so interactions whose shapes were
                        // removed or untagged disappear from it.
                        interactions.CurInteractionTable.Clear();
                    }

                    if ((refined_interactions != null) && (refined_interactions.Count > 0))
                    {
                        foreach (var item in refined_interactions)
                        {
                            // 将Shape对象转换为string作为key，避免不同shape有相同的hashcode（不能保证hashcode的唯一性）
                            try
                            {
                                // The key is the shape's Id as text. When two found shapes share
                                // an Id, the later one in the list overwrites the earlier one. A
                                // shape whose Id can no longer be read is skipped by the empty
                                // catch.
                                interactions.CurInteractionTable[item._shape.Id.ToString()] = item;
                            }
                            catch { }
                        }                        
                    }
                }
                catch
                {
                }
            }
            catch { }
        }
        
        /// <summary>
        /// 解析Slide对象的所有互动形状
        /// </summary>
        /// <param name="pres"></param>
        /// <param name="slide"></param>
        /// <param name="interactions"></param>
        private static void GetInteractionsFromSlide(Presentation pres, Microsoft.Office.Interop.PowerPoint.Slide slide, ref List<AIInteraction> interactions)
        {
            // The list is passed by ref so a null one can be created here and a reused one cleared
            // before filling.
            if (interactions == null)
            {
                interactions = new List<AIInteraction>();
            }
            else
            {
                interactions.Clear();
            }

            // A null slide leaves an empty list, which the caller treats as no interactions.
            if (slide == null)
            {
                return;
            }
            else
            {
                if (pres == null)
                {
                    // Falls back to the active presentation, because GetShapeId below reads
                    // pres.FullName.
                    pres = Globals.ThisAddIn.Application.ActivePresentation;
                }
            }
                        
            AIInteraction ai_interaction = null;
            // PowerPoint shape collections are 1-based, so the loop runs from 1 to Count
            // inclusive. A shape that throws is skipped by the catch at the bottom of the loop and
            // the scan continues.
            for (int i = 1; i <= slide.Shapes.Count; i++)
            {
                try
                {
                    Microsoft.Office.Interop.PowerPoint.Shape shape = slide.Shapes[i];

                    // 默认隐藏的互动Shape要做特殊处理
                    if (shape.Visible == MsoTriState.msoFalse)
                    {
                        // A hidden shape is kept only when it carries a positive interaction type,
                        // and that tag is read only while logged in with an active lesson and
                        // presentation; otherwise the value stays 0 and the shape is skipped.
                        int default_hide_interaction_type = 0;
                        try
                        {
                            if (Globals.ThisAddIn.IsLogin && Globals.ThisAddIn.ActiveLesson != null && Globals.ThisAddIn.ActivePres != null)
                            {
                                default_hide_interaction_type = (int)AIAssistantUtils.GetInteractionType(shape);
                            }
                        }
                        catch { }

                        if (default_hide_interaction_type <= 0)
                        {
                            continue;
                        }
                    }

                    // Groups with at most 50 items are opened and their members checked; a larger
                    // group goes to the else branch and is checked as one shape by its own tags.
                    if (shape.Type == MsoShapeType.msoGroup && shape.GroupItems.Count <= 50)
                    {
                        List<Microsoft.Office.Interop.PowerPoint.Shape> arry_shape = new List<Microsoft.Office.Interop.PowerPoint.Shape>();

                        // UploadForm.GetShapes fills arry_shape with the shapes collected from the
                        // group, and each one is checked separately, so one group can add several
                        // interactions.
                        Rain.PPTalk.UploadForm.GetShapes(shape, arry_shape);

                        foreach (var child_shape in arry_shape)
                        {
                            ai_interaction = GetInteractionFromShape(pres, slide, child_shape);
                            if (ai_interaction != null)
                            {
                                interactions.Add(ai_interaction);
                                ai_interaction = null;
                            }
                        }
                    }
                    else
                    {                        
                        // A shape that is not a group, or a group with more than 50 items, is
                        // matched by its own tags.
                        ai_interaction = GetInteractionFromShape(pres, slide, shape);
                        if (ai_interaction != null)
                        {
                            interactions.Add(ai_interaction);
                            ai_interaction = null;
                        }
                    }
                }
                catch
                {
                }
            }
        }

       /// <summary>
       /// 解析Shape的互动参数
       /// </summary>
       /// <param name="pres"></param>
       /// <param name="slide"></param>
       /// <param name="shape"></param>
       /// <returns></returns>
        public static AIInteraction GetInteractionFromShape(Presentation pres, Microsoft.Office.Interop.PowerPoint.Slide slide, Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            AIInteraction ret = null;
            // The type tag picks which other tags are read. A shape with no recognised type
            // returns null, and the slide scan ignores it.
            InteractionType ai_interaction_type = AIAssistantUtils.GetInteractionType(shape);
            switch (ai_interaction_type)
            {
                case InteractionType.DANMU:
                case InteractionType.SUBMISSION:
                case InteractionType.ROLLCALL:
                case InteractionType.QUICKANSWER:
                    {
                        // Simple types record only shape identity, local tag id, type and button
                        // style; interaction_id, env_id and agent_id are left at their defaults.
                        ret = new AIInteraction
                        {
                            _shape = shape,
                            shape_id = GetShapeId(pres, slide, shape),
                            tag_id = AIAssistantUtils.GetTagId(shape),
                            interaction_type = ai_interaction_type,
                            button_style = AIAssistantUtils.GetInteractionButtonStyle(shape),
                        };
                    }
                    break;
                case InteractionType.GROUPDISCUSS:
                case InteractionType.AGENT:
                case InteractionType.REPORT:
                case InteractionType.AGENTSTUDENT:
                case InteractionType.PAPER:
                case InteractionType.STUDENTTOOLKIT:
                    {
                        // These types also need the server-side interaction id and the
                        // environment. Either may be null or -1 when their tag is missing; the
                        // object is still created.
                        string interaction_id = AIAssistantUtils.GetInteractionId(shape);
                        EnvironmentId env_id = AIAssistantUtils.GetInteractionEnvId(shape);
                        ret = new AIInteraction
                        {
                            _shape = shape,
                            shape_id = GetShapeId(pres, slide, shape),
                            tag_id = AIAssistantUtils.GetTagId(shape),
                            interaction_type = ai_interaction_type,
                            button_style = AIAssistantUtils.GetInteractionButtonStyle(shape),
                            interaction_id = interaction_id,
                            env_id = env_id,
                        };
                    }
                    break;
                case InteractionType.TOOLKIT:
                    {
                        string interaction_id = AIAssistantUtils.GetInteractionId(shape);
                        EnvironmentId env_id = AIAssistantUtils.GetInteractionEnvId(shape);
                        string agent_id = AIAssistantUtils.GetAIAgentId(shape);
                        // TOOLKIT additionally needs an agent id; a missing or empty tag becomes
                        // "-1", so agent_id is never null for this type.
                        if (string.IsNullOrEmpty(agent_id))
                        {
                            agent_id = "-1";
                        }
                        ret = new AIInteraction
                        {
                            _shape = shape,
                            shape_id = GetShapeId(pres, slide, shape),
                            tag_id = AIAssistantUtils.GetTagId(shape),
                            interaction_type = ai_interaction_type,
                            button_style = AIAssistantUtils.GetInteractionButtonStyle(shape),
                            interaction_id = interaction_id,
                            env_id = env_id,
                            agent_id = agent_id,
                        };
                    }
                    break;
                // Unknown numeric types cast from tags also land in default and give null.
                case InteractionType.None:
                default:
                    break;
            }

            return ret;
        }
        
        
        /// <summary>
        /// 同步刷新指定图形的的互动参数，不重新创建新的AIInteraction类
        /// </summary>
        /// <param name="pres"></param>
        /// <param name="slide"></param>
        /// <param name="shape"></param>
        /// <returns></returns>
        public static void ResetInteractionFromShape(Presentation pres, Microsoft.Office.Interop.PowerPoint.Slide slide, Microsoft.Office.Interop.PowerPoint.Shape shape, ref AIInteraction item)
        {
            // Passing null creates a new object, which is then filled below, or left at its
            // defaults for an unrecognised type.
            if (item == null)
            {
                item = new AIInteraction();
            }

            // Only the fields the matched branch lists are written; any other field keeps its old
            // value. For example, a shape changed from TOOLKIT to DANMU keeps its old
            // interaction_id, env_id and agent_id.
            InteractionType ai_interaction_type = AIAssistantUtils.GetInteractionType(shape);
            switch (ai_interaction_type)
            {
                case InteractionType.DANMU:
                case InteractionType.SUBMISSION:
                case InteractionType.ROLLCALL:
                case InteractionType.QUICKANSWER:
                    {
                        item._shape = shape;
                        item.shape_id = GetShapeId(pres, slide, shape);
                        item.tag_id = AIAssistantUtils.GetTagId(shape);
                        item.interaction_type = ai_interaction_type;
                        item.button_style = AIAssistantUtils.GetInteractionButtonStyle(shape);
                    }
                    break;
                case InteractionType.GROUPDISCUSS:
                case InteractionType.AGENT:
                case InteractionType.REPORT:
                case InteractionType.AGENTSTUDENT:
                case InteractionType.PAPER:
                case InteractionType.STUDENTTOOLKIT:
                    {
                        // Same tag reads as the matching branch in GetInteractionFromShape,
                        // applied to the existing item so references to it stay valid.
                        string interaction_id = AIAssistantUtils.GetInteractionId(shape);
                        EnvironmentId env_id = AIAssistantUtils.GetInteractionEnvId(shape);
                        item._shape = shape;
                        item.shape_id = GetShapeId(pres, slide, shape);
                        item.tag_id = AIAssistantUtils.GetTagId(shape);
                        item.interaction_type = ai_interaction_type;
                        item.button_style = AIAssistantUtils.GetInteractionButtonStyle(shape);
                        item.interaction_id = interaction_id;
                        item.env_id = env_id;
                    }
                    break;
                case InteractionType.TOOLKIT:
                    {
                        string interaction_id = AIAssistantUtils.GetInteractionId(shape);
                        EnvironmentId env_id = AIAssistantUtils.GetInteractionEnvId(shape);
                        string agent_id = AIAssistantUtils.GetAIAgentId(shape);
                        if (string.IsNullOrEmpty(agent_id))
                        {
                            agent_id = "-1";
                        }
                        // A missing agent tag becomes "-1" here too, so this path and
                        // GetInteractionFromShape give the same agent_id.
                        item._shape = shape;
                        item.shape_id = GetShapeId(pres, slide, shape);
                        item.tag_id = AIAssistantUtils.GetTagId(shape);
                        item.interaction_type = ai_interaction_type;
                        item.button_style = AIAssistantUtils.GetInteractionButtonStyle(shape);
                        item.interaction_id = interaction_id;
                        item.env_id = env_id;
                        item.agent_id = agent_id;
                    }
                    break;
                // For None or an unknown type the item is not touched, so it still describes
                // whatever it held before.
                case InteractionType.None:
                default:
                    break;
            }            
        }

        /// <summary>
        /// 获取幻灯片在PPT中的唯一ID前缀:PPT文件全名_幻灯片ID
        /// </summary>
        /// <param name="pres">Presentation</param>
        /// <param name="slide">Slide</param>
        /// <returns>字符串ID</returns>
        internal static string GetShapeIdPrefix(Presentation pres, Microsoft.Office.Interop.PowerPoint.Slide slide)
        {
            // For a deck whose FullName is Deck.pptx and SlideID 256, this gives "Deck.pptx_256_",
            // the same text with which every GetShapeId result on that slide begins.
            return string.Format("{0}_{1}_", pres.FullName, slide.SlideID);
        }

        /// <summary>
        /// 获取Shape在Slide中的唯一ID: PPT文件全名_幻灯片ID_ShapeID
        /// </summary>
        /// <param name="pres">Presentation</param>
        /// <param name="slide">Slide</param>
        /// <param name="shape">Shape</param>
        /// <returns>字符串ID</returns>
        internal static string GetShapeId(Presentation pres, Microsoft.Office.Interop.PowerPoint.Slide slide, Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            // Example: FullName Deck.pptx, SlideID 256, shape Id 7 gives "Deck.pptx_256_7". The
            // key changes if the file is saved under another name.
            return string.Format("{0}_{1}_{2}", pres.FullName, slide.SlideID, shape.Id);
        }

        /// <summary>
        /// 添加图片按钮
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        public static PPT.Shape AddShapePic(PPT.Slide slide, 
                                            float left, float top, float width, float height, 
                                            string picPath)
        {
            // The rounded rectangle is created first; its fill, outline and text are set below.
            PPT.Shape shape = slide.Shapes.AddShape(MsoAutoShapeType.msoShapeRoundedRectangle, 
                left, top, width, height);

            try
            {
                // On WPP the shape returned by AddShape is replaced by the last item of the
                // slide's Shapes collection, and the later settings are applied to that shape.
                if (Globals.ThisAddIn.AppVersion == ThisAddIn.ApplicationVersion.WPP)
                {
                    shape = slide.Shapes[slide.Shapes.Count];
                }
            }
            catch { }

            try
            {
                if (Globals.ThisAddIn.AppVersion != ThisAddIn.ApplicationVersion.WPP)
                {
                    // The first adjustment of a rounded rectangle sets its corner rounding; it is
                    // set to 0.1 only outside WPP and only when the shape exposes adjustments. Any
                    // error is ignored.
                    if (shape.Adjustments.Count > 0)
                    {
                        // Adjustments is 1-based like other PowerPoint collections.
                        shape.Adjustments[1] = 0.1f;
                    }
                }
            }
            catch { }

            // The aspect ratio is locked before the picture fill, so later resizing keeps the
            // button's proportions.
            shape.LockAspectRatio = MsoTriState.msoTrue;
            // Fills the shape with the image at picPath; this call is outside any try, so an error
            // from it reaches the caller.
            shape.Fill.UserPicture(picPath);
            shape.Fill.Visible = MsoTriState.msoTrue;

            shape.Line.Style = MsoLineStyle.msoLineSingle;
            shape.Line.DashStyle = MsoLineDashStyle.msoLineSolid;
            shape.Line.ForeColor.RGB = 16031331;
            shape.Line.Weight = 3f;
            // Colour, style and weight are set on the outline, then it is hidden; the button shows
            // no border unless Line.Visible is set again.
            shape.Line.Visible = MsoTriState.msoFalse;

            // Text is not auto-sized, so the button keeps the given size. Any label is centred
            // horizontally and anchored to the bottom edge in the set font, size and colour.
            shape.TextFrame.AutoSize = PpAutoSize.ppAutoSizeNone;
            shape.TextFrame.TextRange.Font.Color.RGB = 16316664;
            shape.TextFrame.TextRange.Font.Size = 16f;
            Utils.SetShapeFontFamily(shape, "Microsoft Yahei");
            shape.TextFrame.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorCenter;
            shape.TextFrame.VerticalAnchor = Microsoft.Office.Core.MsoVerticalAnchor.msoAnchorBottom;
            shape.TextFrame.Orientation = MsoTextOrientation.msoTextOrientationHorizontal;

            return shape;
        }
    }

    /// <summary>
    /// AI分发素材工具类
    /// </summary>
    internal class AIResourceUtils
    {
        /// <summary>
        /// 获取视频叠加层的环境id
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public static string GetAIResVideoEnvID(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            // Unlike the AIAssistantUtils getters, these video getters return an empty string
            // rather than null when the tag is missing or cannot be read.
            string video_env = "";
            if (shape.Tags.Count > 0)
            {
                try
                {
                    // The same Tags.Count check and empty catch as the getters above, so a null
                    // shape throws while a failed tag read gives "".
                    string tagValue = PPTTagUtils.GetShapeTag(shape, PPTTagUtils.AIRES_VIDEO_ENVID_TAG);
                    if (!string.IsNullOrEmpty(tagValue))
                    {
                        video_env = tagValue;
                    }
                }
                catch { }
            }

            return video_env;
        }

        /// <summary>
        /// 获取视频叠加层的媒体类型
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public static string GetAIResVideoType(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            // The media type is returned as raw tag text with no parsing, so any value stored on
            // the shape comes back unchanged.
            string video_type = "";
            if (shape.Tags.Count > 0)
            {
                try
                {
                    string tagValue = PPTTagUtils.GetShapeTag(shape, PPTTagUtils.AIRES_VIDEO_TYPE_TAG);
                    if (!string.IsNullOrEmpty(tagValue))
                    {
                        video_type = tagValue;
                    }
                }
                catch { }
            }

            return video_type;
        }

        /// <summary>
        /// 获取视频叠加层的ID值
        /// </summary>
        /// <param name="shape"></param>
        /// <returns></returns>
        public static string GetAIResVideoId(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            // Empty string means no id tag; callers should check for "" rather than null.
            string video_id = "";
            if (shape.Tags.Count > 0)
            {
                try
                {
                    string tagValue = PPTTagUtils.GetShapeTag(shape, PPTTagUtils.AIRES_VIDEO_ID_TAG);
                    if (!string.IsNullOrEmpty(tagValue))
                    {
                        video_id = tagValue;
                    }
                }
                catch { }
            }

            return video_id;
        }
    }
}
