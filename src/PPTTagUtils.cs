using System.Collections.Generic;
using System.Linq;
using System;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using Rain.AIAssistant;

namespace Rain
{
    /// <summary>
    /// Every member is static, so the class holds no instance state and is used only through its
    /// type name.
    /// </summary>
    class PPTTagUtils
    {
        /// <summary>
        /// Each string[] pair is ordered {legacy key, RAINCOURSE key}; the array overloads of
        /// GetShapeTag, GetSlideTag, SetShapeTag and SetSlideTag index into it by position, so
        /// swapping the two elements would reverse which key is preferred and which one gets
        /// deleted.
        /// </summary>
        public static string[] PROBLEM_TAG = { "RainProblem", "RAINCOURSERAINPROBLEM" };
        public static string[] PROBLEM_REMARK = { "ProblemRemark", "RAINCOURSEPROBLEMREMARK" };
        public static string[] PROBLEM_REMARK_TITLE = { "ProblemRemarkTitle", "RAINCOURSEPROBLEMREMARKTITLE" };
        public static string[] PROBLEM_HAS_REMARK = { "ProblemHasRemark", "RAINCOURSEPROBLEMHASREMARK" };
        public static string[] BULLET_TAG = { "RainBullet", "RAINCOURSERAINBULLET" };
        public static string[] PROBLEM_TYPE_TAG = { "RainProblemType", "RAINCOURSERAINPROBLEMTYPE" };
        public static string[] PROBLEM_SCORE = { "ProblemScore", "RAINCOURSEPROBLEMSCORE" };
        public static string[] PROBLEM_HALFSCORE = { "ProblemScore_Half", "RAINCOURSEPROBLEMSCOREHALF" };
        public static string[] PROBLEM_VOICEALLOWED = { "ProblemVoiceAllowed", "RAINCOURSEPROBLEMVOICEALLOWED" };
        public static string[] PROBLEM_ANONYMOUSPOLLING = { "AnonymousPolling", "RAINCOURSEPROBLEMANONYMOUSPOLLING" };
        public static string[] PROBLEM_PROVIDER = { "ProblemProvider", "RAINCOURSEPROBLEMPROVIDER" };
        public static string[] PREVIEW_TAG = { "RainPreview", "RAINCOURSERAINPREVIEW" };
        public static string[] PAPER_TAG = { "RainPaper", "RAINCOURSERAINPAPER" };
        public static string[] MOOC_VIDEO_TAG = { "MOOCVideo", "RAINCOURSEMOOCVIDEO" };
        public static string[] WEB_VIDEO_TAG = { "WebVideo", "RAINCOURSEWEBVIDEO" };
        public static string[] MOOC_FILETYPE_TAG = { "MOOCFileType", "RAINCOURSEMOOCFILETYPE" };

        //知文AI助教互动工具
        public static string AI_INTERACTION_TYPE_TAG = "InteractionType";
        public static string AI_INTERACTION_ENV_ID_TAG = "InteractionEnvId";
        public static string AI_INTERACTION_ID_TAG = "InteractionId";
        public static string AI_INTERACTION_BUTTON_STYLE_TAG = "InteractionButtonStyle";
        public static string AI_INTERACTION_LABEL_TAG = "InteractionLabel";
        public static string AI_INTERACTION_PRES_ID_TAG = "LocalPresId";
        public static string AI_INTERACTION_SLIDE_ID_TAG = "LocalSlideId";
        public static string AI_INTERACTION_SHAPE_ID_TAG = "LocalShapeId";
        public static string AI_INTERACTION_PRES_TITLE_TAG = "PresTitle";
        public static string AI_AGENT_ID_TAG = "AIAgentId";

        public static string KNOWLEDGE_NODE_IDS_TAG = "KnowledgeNodeIds";

        //知文AI助教测评资源
        public static string AIRES_TEXT_TYPE_TAG = "AIResTextType";
        public static string AIRES_VIDEO_ENVID_TAG = "AIResVideoEnvId";
        public static string AIRES_VIDEO_TYPE_TAG = "AIResVideoType";
        public static string AIRES_VIDEO_ID_TAG = "AIResVideoId";

        /// <summary>
        /// 快速答题
        /// </summary>
        public const string PROBLEM_BLANK = "ProblemBlank";
        public const string PROBLEM_BLANK_KEYWORD = "ProblemBlankKeyWord";
        public const string PROBLEM_BLANK_ORDER = "ProblemBlankOrder";
        /// <summary>
        /// 快速问答
        /// </summary>
        public const string PROBLEM_BODY = "ProblemBody";                        //快问题干
        public const string PROBLEM_ITEM = "ProblemItem";                  //快问选项
        public const string PROBLEM_BULLET = "ProblemBullet";                //快问目录
        public const string PROBLEM_SUBMIT = "ProblemSubmit";              //快问提交按钮
        /// <summary>
        /// 统一图形
        /// </summary>
        public const string PROBLEM_SETTING = "ProblemSetting";              //求答设置
        public const string POLLING_ANSWER = "PollingAnswer";               //快问答案
        public const string PROBLEM_WARNINGTIP = "ProblemWarning";          //快问测试提示图形,选项为空,不能发起快问提示      

        //经典答题公布答案备注板
        public const string PROBLEM_REMARKBOARD = "ProblemRemarkBoard";
        public const string PROBLEM_REMARK_BODY = "ProblemRemark";
        public const string PROBLEM_REMARKBOARDTITLE = "ProblemRemarkBoardTitle";
        public const string PROBLEM_REMARKBOARDTIP = "ProblemRemarkBoardTip";
        //_快问正确.错误图形
        public const string BULLET_CORRECT = "Correct";
        public const string BULLET_WRONG = "Wrong";

        //题目来源
        public const string PROVIDER_NEWCREATE = "NewCreate";
        public const string PROVIDER_AI_ONEKEY = "AI";
        public const string PROVIDER_XKW = "XKW";
        public const string PROVIDER_PROBLIB = "Library";
        public const string PROVIDER_AIRESOURCE_PROBLIST = "AIRes_ProbList";
        public const string PROVIDER_AIRESOURCE_AIGENQUES = "AIRes_GenQues";
        public const string PROVIDER_AIINTERACTION_ASSISTANT = "AIInteraction_Assistant";

        //有题无题的标志
        public const string PROBLEM_TYPE_MARKER = "ProblemTypeMarker";

        public const string PREVIEW_TITLE = "PreviewTitle";
        public const string PAPER_TITLE = "PaperTitle";

        public const string PAPRT_SCORE = "PaperScore";

        public const int MOOC_FILETYPE_VIDEO = 1;
        public const int MOOC_FILETYPE_AUDIO = 2;

        /// <summary>
        /// 课件灯塔版权相关
        /// </summary>
        public const string COURSEWARE = "METADATA";

        /// <summary>
        /// Holds the '-'-joined date-and-user entries that RainCoursewareHelper reads and rewrites
        /// on each slide or shape carrying a METADATA course id.
        /// </summary>
        public const string RCUSERS = "MARK";	//权限

        public const string COURSEWARETIPSHAPE = "RAINCOURSEWARETIP";	//灯塔提示
        public const string PRODUCTVERSIONTIPSHAPE = "PRODUCTVERSIONTIP"; //产品版本提示(Classin配置中定义)
        public const string PRODUCTVERSIONTIPSHAPE3 = "PRODUCTVERSIONTIP3";	//产品版本提示(灯塔2.9版本前导出,临时解决.  所使用形状的CustomerShape属性写的是"PRODUCTVERSIONTIPSHAPE", RAIN的系统用这个标记判断ppt中是否带有版本升级提示信息)

        public const string TAGVALUE_TRUE = "True";
        public const string TAGVALUE_FALSE = "False";

        public const int TAGNORMAL = 0;
        public const int TAGRAINCOURSEWARE = 1;

        /// <summary>
        /// True only when the paper tag (new key first, then legacy) holds exactly PAPER_TITLE;
        /// string.Equals here is ordinal and case-sensitive, and the read may delete the legacy key
        /// as a side effect of GetSlideTag.
        /// </summary>
        internal static bool IsPaperTitle(Slide slide)
        {
            string value = GetSlideTag(slide, PPTTagUtils.PAPER_TAG);
            return !string.IsNullOrEmpty(value) && value.Equals(PAPER_TITLE);

        }

        /// <summary>
        /// Same rule as IsPaperTitle, but for the preview tag and PREVIEW_TITLE.
        /// </summary>
        internal static bool IsPreviewTitle(Slide slide)
        {
            string value = GetSlideTag(slide, PPTTagUtils.PREVIEW_TAG);
            return !string.IsNullOrEmpty(value) && value.Equals(PREVIEW_TITLE);
        }

        /// <summary>
        /// Probes three tag sources in a fixed order and returns the first that matches: MOOC id,
        /// then web video URI, then AI resource video id, so a shape carrying several of them gets
        /// the earlier kind. Each probe has its own empty catch, so a failing tag read only skips
        /// that probe. Returns null for a shape with no tags or none of these tags.
        /// </summary>
        internal static string GetRainShapeURL_Media(Shape shape)
        {
            if (shape.Tags.Count > 0)
            {
                try
                {
                    string moocVideoId = PPTTagUtils.GetShapeTag(shape, MOOC_VIDEO_TAG);
                    if (!string.IsNullOrEmpty(moocVideoId))
                    {
                        int temp;
                        string filetype = PPTTagUtils.GetShapeTag(shape, PPTTagUtils.MOOC_FILETYPE_TAG);
                        if (!string.IsNullOrEmpty(filetype) && int.TryParse(filetype, out temp) && temp == PPTTagUtils.MOOC_FILETYPE_AUDIO)
                        {
                            return string.Format("rain://xtaudio/id/{0}", moocVideoId);
                        }
                        else
                            return string.Format("rain://xtvideo/id/{0}", moocVideoId);

                    }
                }
                catch { }

                try
                {
                    string webVideoUri = PPTTagUtils.GetShapeTag(shape, WEB_VIDEO_TAG);
                    if (!string.IsNullOrEmpty(webVideoUri))
                    {
                        return string.Format("rain://{0}", webVideoUri);
                    }
                }
                catch { }

                try
                {
                    //知文AI助教资源库
                    string aiResVideoId = PPTTagUtils.GetShapeTag(shape, AIRES_VIDEO_ID_TAG);
                    if (!string.IsNullOrEmpty(aiResVideoId))
                    {
                        string aiResVideoType = PPTTagUtils.GetShapeTag(shape, AIRES_VIDEO_TYPE_TAG);
                        string aiResVideoEnvId = PPTTagUtils.GetShapeTag(shape, AIRES_VIDEO_ENVID_TAG);
                        return string.Format("rain://resourcevideo/{0}/{1}/{2}", aiResVideoEnvId, aiResVideoType, aiResVideoId);
                    }
                }
                catch { }
            }

            return null;
        }

        internal static string GetRainShapeURL_Control(Shape shape)
        {
            string url = null;
            if (shape.Tags.Count > 0)
            {
                try
                {
                    //知文AI助教
                    InteractionType interactionType = AIAssistantUtils.GetInteractionType(shape);
                    int buttonStyle = AIAssistantUtils.GetInteractionButtonStyle(shape);
                    switch (interactionType)
                    {
                        case InteractionType.DANMU:
                        case InteractionType.SUBMISSION:
                        case InteractionType.ROLLCALL:
                        case InteractionType.QUICKANSWER:
                            url = string.Format("rain://interaction/{0}/{1}", buttonStyle, (int)interactionType);
                            break;
                        case InteractionType.GROUPDISCUSS:
                        case InteractionType.AGENT:
                        case InteractionType.REPORT:
                        case InteractionType.AGENTSTUDENT:
                        case InteractionType.PAPER:
                        case InteractionType.STUDENTTOOLKIT:
                            string envId = PPTTagUtils.GetShapeTag(shape, AI_INTERACTION_ENV_ID_TAG);
                            string id = PPTTagUtils.GetShapeTag(shape, AI_INTERACTION_ID_TAG);
                            // If either id is missing no URL is produced at all, rather than one
                            // with empty segments.
                            if (!string.IsNullOrEmpty(envId) && !string.IsNullOrEmpty(id))
                            {
                                url = string.Format("rain://interaction/{0}/{1}/{2}/{3}", buttonStyle, (int)interactionType, envId, id);
                            }
                            break;
                        case InteractionType.TOOLKIT:
                            string envId_ = PPTTagUtils.GetShapeTag(shape, AI_INTERACTION_ENV_ID_TAG);
                            string id_ = PPTTagUtils.GetShapeTag(shape, AI_INTERACTION_ID_TAG);
                            string agentId_ = PPTTagUtils.GetShapeTag(shape, AI_AGENT_ID_TAG);
                            if (!string.IsNullOrEmpty(envId_) && !string.IsNullOrEmpty(id_))
                            {
                                // A missing agent id becomes "-1" so the URL always has five
                                // segments; IsFakeWndShape applies the same default, so the URL
                                // built here equals the one it compares against findItem for the
                                // same shape.
                                if (string.IsNullOrEmpty(agentId_))
                                    agentId_ = "-1";
                                url = string.Format("rain://interaction/{0}/{1}/{2}/{3}/{4}", buttonStyle, (int)interactionType, envId_, id_, agentId_);
                            }
                            break;

                        case InteractionType.None:
                        default:
                            break;
                    }
                }
                catch { }
            }

            return url;
        }

        /// <summary>
        /// Appends to result every shape in shapes, expanding small groups, that carries a MOOC
        /// video id, web video URI, AI resource video id or TOOLKIT interaction type, and sets
        /// exists to true if one of them matches findItem. result is created when null; exists is
        /// only ever set to true, never reset, so callers must initialise it and may accumulate
        /// over several calls. An exception while enumerating stops the scan but keeps what was
        /// collected.
        /// </summary>
        internal static void GetFakeWndShapes(Shapes shapes, ref List<Shape> result, string findItem, ref bool exists)
        {
            if (result == null)
                result = new List<Shape>();

            try
            {
                foreach (Shape shape in shapes)
                {
                    IsFakeWndShape(shape, ref result, findItem, ref exists);
                }
            }
            catch { }
        }

        private static void IsFakeWndShape(Shape shape, ref List<Shape> result, string findItem, ref bool exists)
        {
            try
            {
                // A group of 50 items or fewer is expanded and the group shape itself is never
                // added; a larger group, or one whose GroupItems access throws, falls through and
                // has its own tags probed like any other shape.
                if (shape.Type == MsoShapeType.msoGroup && shape.GroupItems.Count <= 50)
                {
                    foreach (Shape item in shape.GroupItems)
                    {
                        IsFakeWndShape(item, ref result, findItem, ref exists);
                    }
                    return;
                }
            }
            catch { }

            try
            {
                string moocVideoId = PPTTagUtils.GetShapeTag(shape, PPTTagUtils.MOOC_VIDEO_TAG);
                if (!string.IsNullOrEmpty(moocVideoId))
                {
                    result.Add(shape);
                    if (moocVideoId == findItem)
                        exists = true;
                    return;
                }

            }
            catch { }

            try
            {
                string webVideoUri = PPTTagUtils.GetShapeTag(shape, PPTTagUtils.WEB_VIDEO_TAG);
                if (!string.IsNullOrEmpty(webVideoUri))
                {
                    result.Add(shape);
                    if (webVideoUri == findItem)
                        exists = true;
                    return;
                }
            }
            catch { }

            try
            {
                string aiResVideoId = PPTTagUtils.GetShapeTag(shape, PPTTagUtils.AIRES_VIDEO_ID_TAG);
                if (!string.IsNullOrEmpty(aiResVideoId))
                {
                    result.Add(shape);
                    string aiResVideoType = PPTTagUtils.GetShapeTag(shape, PPTTagUtils.AIRES_VIDEO_TYPE_TAG);
                    string aiResVideoEnvId = PPTTagUtils.GetShapeTag(shape, PPTTagUtils.AIRES_VIDEO_ENVID_TAG);
                    string url = string.Format("rain://resourcevideo/{0}/{1}/{2}", aiResVideoEnvId, aiResVideoType, aiResVideoId);
                    // This comparison URL has the same format GetRainShapeURL_Media produces for
                    // the same tags, so findItem must be given in that form.
                    if (url == findItem)
                        exists = true;
                    return;
                }
            }
            catch { }

            try
            {
                //知文AI助教
                InteractionType interactionType = AIAssistantUtils.GetInteractionType(shape);
                if (interactionType == InteractionType.TOOLKIT)
                {
                    // The shape is added as soon as the type is TOOLKIT, even when env id or id is
                    // empty; the URL is then still built and simply contains empty segments.
                    result.Add(shape);

                    int buttonStyle = AIAssistantUtils.GetInteractionButtonStyle(shape);

                    string envId = PPTTagUtils.GetShapeTag(shape, AI_INTERACTION_ENV_ID_TAG);
                    string id = PPTTagUtils.GetShapeTag(shape, AI_INTERACTION_ID_TAG);
                    string agentId = PPTTagUtils.GetShapeTag(shape, AI_AGENT_ID_TAG);

                    if (string.IsNullOrEmpty(agentId))
                        agentId = "-1";
                    string url = string.Format("rain://interaction/{0}/{1}/{2}/{3}/{4}", buttonStyle, (int)interactionType, envId, id, agentId);
                    if (url == findItem)
                        exists = true;
                    return;
                }
            }
            catch { }

        }
        #region Tags
        /// <summary>
        /// 获取幻灯片对象的标签，若读取不到该标签或值为空则返回null
        /// </summary>
        /// <param name="shape">幻灯片对象</param>
        /// <param name="tag">目标标签</param>
        /// <returns>幻灯片标签值</returns>
        public static string GetShapeTag(Microsoft.Office.Interop.PowerPoint.Shape shape, string tag)
        {
            var v = shape.Tags[tag];
            // Empty results, whether from an absent key or a stored empty value, are normalised to
            // null so callers only need a null check.
            if (string.IsNullOrEmpty(v))
            {
                v = null;
            }
            return v;
        }
        /// <summary>
        /// 获取幻灯片对象的标签，优先读取新版标签(用编辑课件灯塔插件时写入的)；若读取不到该标签或值为空，则读取传统标签(用编辑网络灯塔插件的写入的)；若都读取不到或者值都为空则返回null
        /// </summary>
        /// <param name="shape">幻灯片对象</param>
        /// <param name="tagKeys">目标标签值数组</param>
        /// <returns>幻灯片标签值</returns>
        public static string GetShapeTag(Microsoft.Office.Interop.PowerPoint.Shape shape, string[] tagKeys)
        {
            // Reading has a side effect: when the RAINCOURSE key (index 1) has a value and the
            // legacy key (index 0) also does, the legacy key is deleted and its value discarded
            // even if it differed. When only the legacy key has a value it is returned and left in
            // place.
            var v = shape.Tags[tagKeys[1]];
            if (string.IsNullOrEmpty(v))
            {
                v = shape.Tags[tagKeys[0]];
                if (string.IsNullOrEmpty(v))
                {
                    v = null;
                }
            }
            else
            {
                // Any exception from Tags.Delete propagates out of this getter, which is one
                // reason callers wrap reads in try/catch.
                if (!string.IsNullOrEmpty(shape.Tags[tagKeys[0]]))
                {
                    shape.Tags.Delete(tagKeys[0]);
                }
            }
            return v;
        }
        /// <summary>
        /// 向图形写入标签
        /// </summary>
        /// <param name="shape">幻灯片对象</param>
        /// <param name="tag">目标标签</param>
        /// <param name="value">标签值</param>
        public static void SetShapeTag(Microsoft.Office.Interop.PowerPoint.Shape shape, string tag, string value)
        {
            // Tags.Add replaces the value when the name already exists, which CheckSlide and
            // CheckShape rely on when rewriting the MARK tag.
            shape.Tags.Add(tag, value);
        }
        /// <summary>
        /// 向图形写入标签
        /// </summary>
        /// <param name="shape">幻灯片对象</param>
        /// <param name="tagKeys">目标标签值数组</param>
        /// <param name="value">标签值</param>
        /// <param name="convertToRainCourseware">是否转换成玩课堂PPT</param>
        public static void SetShapeTag(Microsoft.Office.Interop.PowerPoint.Shape shape, string[] tagKeys, string value, bool convertToRainCourseware)
        {
            // The RAINCOURSE key is written when it already holds a value or
            // convertToRainCourseware is true, and then any legacy value is removed so only one
            // copy remains; otherwise only the legacy key is written. Example: a shape with just
            // the legacy key and convertToRainCourseware false keeps being updated under the
            // legacy key.
            if (!string.IsNullOrEmpty(shape.Tags[tagKeys[1]]) || convertToRainCourseware)
            {
                if (!string.IsNullOrEmpty(shape.Tags[tagKeys[0]]))
                {
                    shape.Tags.Delete(tagKeys[0]);
                }
                shape.Tags.Add(tagKeys[1], value);
            }
            else
            {
                shape.Tags.Add(tagKeys[0], value);
            }
        }

        /// <summary>
        /// 获取幻灯片对象的标签，若读取不到该标签或值为空则返回null
        /// </summary>
        /// <param name="slide">幻灯片对象</param>
        /// <param name="tag">目标标签</param>
        /// <returns>幻灯片标签值</returns>
        public static string GetSlideTag(Microsoft.Office.Interop.PowerPoint.Slide slide, string tag)
        {
            // Slide counterpart of the single-key shape getter, with the same empty-to-null rule.
            var v = slide.Tags[tag];
            if (string.IsNullOrEmpty(v))
            {
                v = null;
            }
            return v;
        }
        /// <summary>
        /// 获取幻灯片对象的标签，优先读取新版标签(用编辑课件灯塔插件时写入的)；若读取不到该标签或值为空，则读取传统标签(用编辑网络灯塔插件的写入的)；若都读取不到或者值都为空则返回null
        /// </summary>
        /// <param name="slide">幻灯片对象</param>
        /// <param name="tagKeys">目标标签值数组</param>
        /// <returns>幻灯片标签值</returns>
        public static string GetSlideTag(Microsoft.Office.Interop.PowerPoint.Slide slide, string[] tagKeys)
        {
            // Same preference and legacy-deletion side effect as the shape overload; IsPaperTitle
            // and IsPreviewTitle go through this path, so checking a slide can modify it.
            var v = slide.Tags[tagKeys[1]];
            if (string.IsNullOrEmpty(v))
            {
                v = slide.Tags[tagKeys[0]];
                if (string.IsNullOrEmpty(v))
                {
                    v = null;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(slide.Tags[tagKeys[0]]))
                {
                    slide.Tags.Delete(tagKeys[0]);
                }
            }
            return v;
        }
        /// <summary>
        /// 向幻灯片写入标签
        /// </summary>
        /// <param name="slide">幻灯片对象</param>
        /// <param name="tag">目标标签</param>
        /// <param name="value">标签值</param>
        public static void SetSlideTag(Microsoft.Office.Interop.PowerPoint.Slide slide, string tag, string value)
        {
            slide.Tags.Add(tag, value);
        }
        /// <summary>
        /// 向幻灯片写入标签
        /// </summary>
        /// <param name="slide">幻灯片对象</param>
        /// <param name="tagKeys">目标标签值数组</param>
        /// <param name="value">标签值</param>
        /// <param name="convertToRainCourseware">是否转换成玩课堂PPT</param>
        public static void SetSlideTag(Microsoft.Office.Interop.PowerPoint.Slide slide, string[] tagKeys, string value, bool convertToRainCourseware)
        {
            // Same write rule as the shape overload: the new key wins when present or when
            // converting, and the legacy copy is deleted first.
            if (!string.IsNullOrEmpty(slide.Tags[tagKeys[1]]) || convertToRainCourseware)
            {
                if (!string.IsNullOrEmpty(slide.Tags[tagKeys[0]]))
                {
                    slide.Tags.Delete(tagKeys[0]);
                }
                slide.Tags.Add(tagKeys[1], value);
            }
            else
            {
                slide.Tags.Add(tagKeys[0], value);
            }
        }

        /// <summary>
        /// 获取PPT对象的标签，若读取不到该标签或值为空则返回null
        /// </summary>
        /// <param name="pres">PPT对象</param>
        /// <param name="tag">目标标签</param>
        /// <returns>PPT标签值</returns>
        public static string GetPresentationTag(Microsoft.Office.Interop.PowerPoint.Presentation pres, string tag)
        {
            // Presentation-level tags have only single-key overloads here, with no legacy fallback
            // or migration.
            var v = pres.Tags[tag];
            if (string.IsNullOrEmpty(v))
            {
                v = null;
            }
            return v;
        }
        /// <summary>
        /// 向PPT写入标签
        /// </summary>
        /// <param name="pres">PPT对象</param>
        /// <param name="tag">目标标签</param>
        /// <param name="value">标签值</param>
        public static void SetPresentationTag(Microsoft.Office.Interop.PowerPoint.Presentation pres, string tag, string value)
        {
            pres.Tags.Add(tag, value);
        }
        #endregion
    }
}
