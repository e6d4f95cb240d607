using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using Rain.AIAssistant;
using Rain.PPTalk;

namespace Rain.Lesson
{
    /// <summary>
    /// 授课演示文稿中的一页：封面、形状、动画和上传状态
    /// </summary>
    public class Slide : SlideBase
    {
        /// <summary>
        /// 对应的PPT幻灯片
        /// </summary>
        [JsonIgnore]
        public Microsoft.Office.Interop.PowerPoint.Slide PPTSlide { get; set; }

        /// <summary>
        /// 服务器分配的幻灯片ID
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "id")]
        public string SlideId { get; set; }

        /// <summary>
        /// 封面地址，失败时为rain://error/...
        /// </summary>
        [JsonProperty(PropertyName = "cover")]
        public string Cover { get; set; }

        /// <summary>
        /// Null values are left out of the JSON; the same holds for CoverBucket.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "coverProvider")]
        public string CoverProvider { get; set; }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "coverBucket")]
        public string CoverBucket { get; set; }

        [JsonIgnore]
        public string CoverLocalPath { get; set; }

        /// <summary>
        /// 封面已为服务器所知
        /// </summary>
        [JsonIgnore]
        public bool UpToDate { get; set; }

        /// <summary>
        /// 动画效果数，未读取时为null
        /// </summary>
        [JsonIgnore]
        public int? EffectCount { get; set; }

        /// <summary>
        /// 各形状（按PPT形状ID）的动画效果
        /// </summary>
        [JsonIgnore]
        public Dictionary<int, List<PPTalk.ShapeEffect>> ShapeEffectHash { get; set; }

        /// <summary>
        /// 形状已解析
        /// </summary>
        [JsonIgnore]
        public bool Parsed { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "shapes")]
        public List<ShapeBase> Shapes { get; set; }

        [DefaultValue(null)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "Background")]
        public PPTalk.Background Background { get; set; }

        /// <summary>
        /// -1 means unset. It matches DefaultValue, so unset indexes are left out of the JSON; the
        /// same holds for LayoutIndex.
        /// </summary>
        [DefaultValue(-1)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "MasterIndex")]
        public int MasterIndex { get; set; } = -1;

        [DefaultValue(-1)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "LayoutIndex")]
        public int LayoutIndex { get; set; } = -1;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "note")]
        public string Note { get; set; }

        /// <summary>
        /// 幻灯片内容的签名，内容变化时随之变化
        /// </summary>
        [JsonIgnore]
        public string SlideSignature { get; set; }

        /// <summary>
        /// 本页的AI互动
        /// </summary>
        [JsonIgnore]
        internal AIInteractions Interactions = null;

        /// <summary>
        /// 解析过的形状都已导出并上传：需要图片的形状都有了地址，只有文本的形状不需要图片
        /// </summary>
        [JsonProperty(PropertyName = "shapesExported")]
        public bool ShapesExported
        {
            get
            {
                // Shapes is set in the constructor, so once Parsed is true the loop can rely on
                // it.
                if (!this.Parsed)
                {
                    return false;
                }
                foreach (var shapeBase in this.Shapes)
                {
                    if (!string.IsNullOrEmpty(shapeBase.URL))
                    {
                        continue;
                    }
                    var shape = shapeBase as Shape;
                    // && binds before ||. A shape passes if it is not a Shape, or if it has no
                    // LocalPath and at least one paragraph, meaning text only.
                    if (shape == null || string.IsNullOrEmpty(shape.LocalPath) && shape.Paragraphs != null && shape.Paragraphs.Count > 0)
                    {
                        continue;
                    }
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 不随演示文稿序列化的信息
        /// </summary>
        [JsonIgnore]
        public SlideInfoIgnored SlideInfo_Ignored
        {
            get
            {
                // Needs PPTSlide. Index and pptSlideId are read from it on every call, so index
                // follows slides being moved.
                return new SlideInfoIgnored
                {
                    id = this.SlideId,
                    index = this.PPTSlide.SlideIndex,
                    pptSlideId = this.PPTSlide.SlideID,
                    effectCount = this.EffectCount,
                    signature = this.SlideSignature
                };
            }
        }

        /// <summary>
        /// 由PPT幻灯片构造，并读取其主动画序列
        /// </summary>
        public Slide(Microsoft.Office.Interop.PowerPoint.Slide pptSlide)
        {
            this.PPTSlide = pptSlide;
            this.Shapes = new List<ShapeBase>();
            this.ShapeEffectHash = new Dictionary<int, List<PPTalk.ShapeEffect>>();
            // Reading stops at the first failure; effects already read are kept, and EffectCount
            // stays null.
            try
            {
                Sequence mainSeq = pptSlide.TimeLine.MainSequence;
                // 非“与上一动画同时”“在上一动画之后”的效果开始新的一次单击
                int clickIndex = 0;
                foreach (Effect effect in mainSeq)
                {
                    int shapeId;
                    try
                    {
                        // Effects whose shape cannot be read are skipped but still counted in
                        // EffectCount.
                        shapeId = effect.Shape.Id;
                    }
                    catch
                    {
                        continue;
                    }
                    try
                    {
                        // The first on-click effect gets 1, and effects with or after the previous
                        // one share the current index. For example, click, after, click gives 1,
                        // 1, 2. Effects before any click get 0.
                        if (effect.Timing.TriggerType != MsoAnimTriggerType.msoAnimTriggerAfterPrevious && effect.Timing.TriggerType != MsoAnimTriggerType.msoAnimTriggerWithPrevious)
                        {
                            clickIndex++;
                        }
                    }
                    catch { }
                    PPTalk.ShapeEffect se = new PPTalk.ShapeEffect
                    {
                        Index = effect.Index,
                        EffectClickIndex = clickIndex,
                        EffectType = effect.EffectType.ToString(),
                        Duration = effect.Timing.Duration
                    };
                    // float.MaxValue is stored as 0, so it is never sent as a duration.
                    if (se.Duration == float.MaxValue)
                    {
                        se.Duration = 0;
                    }
                    // 1 强调，2 进入，3 退出
                    if (PPTalk.UploadForm.Animation_EmphasisList.Contains((int)effect.EffectType))
                        se.EffectCategory = 1;
                    else if (effect.Exit == MsoTriState.msoFalse)
                        se.EffectCategory = 2;
                    else
                        se.EffectCategory = 3;
                    try
                    {
                        // If Paragraph cannot be read, ParagraphEffect keeps its default.
                        int paragraph = effect.Paragraph;
                        se.ParagraphEffect = true;
                        se.ParagraphNumber = paragraph;
                    }
                    catch { }
                    // Effects are kept in sequence order, so effects[0] is the shape's earliest
                    // effect; Export relies on this.
                    if (!this.ShapeEffectHash.ContainsKey(shapeId))
                    {
                        this.ShapeEffectHash[shapeId] = new List<PPTalk.ShapeEffect>();
                    }
                    this.ShapeEffectHash[shapeId].Add(se);
                }
                // Counts every effect in the sequence, including those skipped above.
                this.EffectCount = mainSeq.Count;
            }
            catch { }
        }

        /// <summary>
        /// 按放映开始时的样子导出本页：首个效果为进入动画的形状先隐藏，导出后还原
        /// </summary>
        public bool Export(string path, string filter)
        {
            List<Microsoft.Office.Interop.PowerPoint.Shape> hidden = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
            try
            {
                // Only shapes that are visible now are hidden, so shapes that were already hidden
                // are never made visible.
                foreach (Microsoft.Office.Interop.PowerPoint.Shape shape in this.PPTSlide.Shapes)
                {
                    List<PPTalk.ShapeEffect> effects;
                    if (this.ShapeEffectHash.TryGetValue(shape.Id, out effects) && effects.Count > 0 && effects[0].EffectCategory == 2 && shape.Visible == MsoTriState.msoTrue)
                    {
                        shape.Visible = MsoTriState.msoFalse;
                        hidden.Add(shape);
                    }
                }
                int width = Globals.ThisAddIn.ActiveUser.PPT_Config_Data.LectureSlidesConfig.SlideWForExport;
                // Height keeps the layout's aspect ratio: width 1280 on a 960 by 540 layout gives
                // 720. Computed in float, then truncated.
                this.PPTSlide.Export(path, filter, width, (int)(this.PPTSlide.CustomLayout.Height * width / (float)this.PPTSlide.CustomLayout.Width));
                // Success means the file now exists. Any exception returns false, and the finally
                // block still restores the hidden shapes.
                return File.Exists(path);
            }
            catch
            {
                return false;
            }
            finally
            {
                foreach (var shape in hidden)
                {
                    try
                    {
                        shape.Visible = MsoTriState.msoTrue;
                    }
                    catch { }
                }
            }
        }
    }
}
