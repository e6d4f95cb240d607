using System.Collections.Generic;
using Newtonsoft.Json;

namespace Rain.PPTalk
{
    /// <summary>
    /// 形状基类：位置、大小、层级、链接和上传信息。课件形状<see cref="Shape"/>和授课形状<see cref="Rain.Lesson.Shape"/>都由此派生
    /// </summary>
    public class ShapeBase : IUploadable
    {
        public string Type { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public float Left { get; set; }
        public float Top { get; set; }
        public int ZOrderPosition { get; set; }
        public float Rotation { get; set; }

        /// <summary>
        /// Omitted from JSON when null; the IsMOOC, IsXTAudio and IsAIResVideo checks read this
        /// value.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string URL { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Html { get; set; }

        /// <summary>
        /// Nullable so that shapes without a font size leave the field out of JSON.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? FontSize { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Hyperlink Hyperlink { get; set; }

        public int ID { get; set; }

        /// <summary>
        /// 形状的动画效果
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<ShapeEffect> ShapeEffects { get; set; }

        /// <summary>
        /// PPT中的形状类型，对应<see cref="Microsoft.Office.Core.MsoShapeType"/>
        /// </summary>
        [JsonIgnore]
        public int PPTShapeType { get; set; }

        /// <summary>
        /// PPT中的形状ID
        /// </summary>
        [JsonIgnore]
        public int PPTShapeId { get; set; }

        /// <summary>
        /// JsonIgnore keeps this and the following in-memory fields out of the serialized output.
        /// </summary>
        [JsonIgnore]
        public string Text { get; set; }

        [JsonIgnore]
        public int SlideIndex { get; set; }

        [JsonIgnore]
        public string LocalPath { get; set; }

        [JsonIgnore]
        public bool IsVideo { get; set; }

        /// <summary>
        /// 是否包含公式文本，公式通过剪贴板转为图片导出
        /// </summary>
        [JsonIgnore]
        public bool IsFormula { get; set; }

        /// <summary>
        /// 文本中带超链接的文本段（List&lt;TextRange&gt;）
        /// </summary>
        [JsonIgnore]
        public object TextRanges { get; set; }

        /// <summary>
        /// 慕课视频（媒体地址由<see cref="PPTTagUtils.GetRainShapeURL_Media"/>给出）
        /// </summary>
        [JsonIgnore]
        public bool IsMOOC
        {
            get { return URL != null && URL.StartsWith("rain://xtvideo/"); }
        }

        /// <summary>
        /// 慕课音频
        /// </summary>
        [JsonIgnore]
        public bool IsXTAudio
        {
            get { return URL != null && URL.StartsWith("rain://xtaudio/"); }
        }

        /// <summary>
        /// AI资源库视频
        /// </summary>
        [JsonIgnore]
        public bool IsAIResVideo
        {
            // No one of the three prefixes starts another, so at most one of these flags is true
            // for a URL.
            get { return URL != null && URL.StartsWith("rain://resourcevideo/"); }
        }

        /// <summary>
        /// 导出为图片，由派生类实现；基类没有可导出的内容
        /// </summary>
        public virtual bool Export(string path)
        {
            // Returning false reports that nothing was exported, so callers see a failed export
            // for plain shapes.
            return false;
        }
    }
}
