/*
 * Only the four box values reach JSON, because Text is ignored. The nullable fields stay null
 * until SetPropertiesForJsonSerialize fixes them, so a derived getter can choose between a fixed
 * value and a live one.
 */
using Newtonsoft.Json;

namespace Rain.Problem
{
    /// <summary>
    /// 提交按钮：文字与位置。Submit 从幻灯片上的形状读取这些值，字段保存序列化前固定下来的值
    /// </summary>
    public abstract class SubmitBase
    {
        protected float? _width;
        protected float? _height;
        protected float? _left;
        protected float? _top;

        [JsonIgnore]
        public abstract string Text { get; set; }

        public abstract float Width { get; set; }

        public abstract float Height { get; set; }

        public abstract float Left { get; set; }

        public abstract float Top { get; set; }

        /// <summary>
        /// 序列化前固定位置的值，clear 时还原为读取形状
        /// </summary>
        public abstract void SetPropertiesForJsonSerialize(bool clear = false);
    }
}
