using Newtonsoft.Json;

namespace Rain.Lesson
{
    /// <summary>
    /// 授课演示文稿的基类：所属课堂、服务器ID和封面上传进度
    /// </summary>
    public class PresentationBase
    {
        public PresentationBase(RainLesson lesson)
        {
            // A null lesson gives a null LessonId, which is left out of the JSON.
            this.LessonId = lesson == null ? null : lesson.Id;
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "lessonId")]
        public string LessonId { get; set; }

        /// <summary>
        /// 服务器分配的演示文稿ID
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "presentationId")]
        public string PresentationId { get; set; }

        [JsonProperty(PropertyName = "title")]
        public string Title { get; set; }

        /// <summary>
        /// 导出文件的临时目录
        /// </summary>
        [JsonIgnore]
        public string TempDir { get; set; }

        /// <summary>
        /// 封面导出或上传出错的页数
        /// </summary>
        [JsonIgnore]
        public int ErrCount { get; set; }

        /// <summary>
        /// 还未尝试过导出封面的页数，创建时为总页数
        /// </summary>
        [JsonIgnore]
        public int CoverRemain { get; set; }

        /// <summary>
        /// 所有页的封面都已上传
        /// </summary>
        [JsonIgnore]
        public bool DataCompleted
        {
            // Both counters must reach zero or below. For example, CoverRemain 0 with ErrCount 1
            // is not complete.
            get { return this.CoverRemain <= 0 && this.ErrCount <= 0; }
        }

        /// <summary>
        /// 封面、形状和字体都已提交给服务器
        /// </summary>
        [JsonIgnore]
        public bool FinalUpdated { get; set; }
    }
}
