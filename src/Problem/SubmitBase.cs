using Newtonsoft.Json;

namespace Rain.Problem
{
    /// <summary>
    /// 提交按钮：文字与位置。Submit 从幻灯片上的形状读取这些值，本类只保存设置的值
    /// </summary>
    public class SubmitBase
    {
        protected string _text;
        protected float? _width;
        protected float? _height;
        protected float? _left;
        protected float? _top;

        [JsonIgnore]
        public virtual string Text
        {
            get { return _text; }
            set { _text = value; }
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

        public SubmitBase()
        {
        }

        /// <summary>
        /// 序列化前固定位置的值；本类的值本来就是固定的，无需处理
        /// </summary>
        public virtual void SetPropertiesForJsonSerialize(bool clear = false)
        {
        }
    }
}
