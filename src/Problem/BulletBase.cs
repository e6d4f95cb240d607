using Newtonsoft.Json;

namespace Rain.Problem
{
    /// <summary>
    /// 选项标号：标号与位置。Bullet 从幻灯片上的形状读取这些值，本类只保存设置的值
    /// </summary>
    public class BulletBase
    {
        protected string _label;
        protected float? _width;
        protected float? _height;
        protected float? _left;
        protected float? _top;

        public virtual string Label
        {
            get { return _label; }
            set { _label = value; }
        }

        public virtual float Width
        {
            get { return _width.HasValue ? _width.Value : 0f; }
            set { _width = value; }
        }

        public virtual float Height
        {
            get { return _height.HasValue ? _height.Value : 0f; }
            set { _height = value; }
        }

        public virtual float Left
        {
            get { return _left.HasValue ? _left.Value : 0f; }
            set { _left = value; }
        }

        public virtual float Top
        {
            get { return _top.HasValue ? _top.Value : 0f; }
            set { _top = value; }
        }

        [JsonIgnore]
        public bool IsRainCourseware { get; set; }

        public BulletBase()
        {
        }
    }
}
