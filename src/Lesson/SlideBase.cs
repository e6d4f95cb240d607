using Newtonsoft.Json;

namespace Rain.Lesson
{
    /// <summary>
    /// 授课幻灯片的基类：本页关联的题目
    /// </summary>
    public class SlideBase
    {
        /// <summary>
        /// 本页为题目页时的题目，否则为null
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "problem")]
        public Problem.RainProblem Problem { get; set; }
    }
}
