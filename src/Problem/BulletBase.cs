/*
 * Each nullable field stays null until a value is fixed, so a derived getter can tell a fixed
 * value from none. IsRainCourseware is kept out of JSON output.
 */
using Newtonsoft.Json;

namespace Rain.Problem
{
    /// <summary>
    /// 选项标号：标号与位置。Bullet 从幻灯片上的形状读取这些值，字段保存序列化前固定下来的值
    /// </summary>
    public abstract class BulletBase
    {
        protected string _label;
        protected float? _width;
        protected float? _height;
        protected float? _left;
        protected float? _top;

        public abstract string Label { get; set; }

        public abstract float Width { get; set; }

        public abstract float Height { get; set; }

        public abstract float Left { get; set; }

        public abstract float Top { get; set; }

        [JsonIgnore]
        public bool IsRainCourseware { get; set; }
    }
}
