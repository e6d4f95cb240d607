/*
 * Exposes hyperlinks, their text bounds and shape animation effects to JSON through wrapper
 * classes, and defines plain data classes that describe animation behaviors. Each wrapper keeps
 * one private wrapped object. Every public property reads from that object and writes to it, and
 * the JSON attributes decide which values reach the output. When nothing is wrapped, getters
 * return null, 0 or false and setters silently do nothing. Nullable and string members are then
 * left out of the JSON, while non-nullable ones are written as their defaults. The data classes at
 * the end are ordinary auto-property holders with no logic, and almost all of their members are
 * omitted when null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Rain.PPTalk
{
    /// <summary>
    /// A wrapper that forwards every property to a private Hyperlink. Its IEquatable implementation
    /// treats two links as equal when they point to the same destination, whatever their display
    /// text or bounds.
    /// </summary>
    public class Hyperlink16 : IEquatable<Hyperlink16>
    {
        /// <summary>
        /// The wrapped hyperlink that every property forwards to. It stays null when the
        /// parameterless constructor is used, so every setter below is then a no-op and every
        /// getter returns null.
        /// </summary>
        private Hyperlink _hyperlink;
        /// <summary>
        /// JsonIgnore keeps the wrapped object out of the JSON, so only the forwarded properties
        /// below are written.
        /// </summary>
        [JsonIgnore]
        public Hyperlink Hyperlink { get { return _hyperlink; } }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<Bound16> Bounds
        {
            // The getter has three outcomes. With no wrapped hyperlink, or with a null Bounds on
            // it, the result is null and the property is omitted from the JSON. With an empty
            // Bounds, the result is an empty list, which serializes as []. Otherwise the result
            // holds one Bound16 per Bound, in the same order, so a hyperlink with two bounds
            // yields a two-element list.
            get
            {
                List<Bound16> bs = null;
                if (_hyperlink != null)
                {
                    if (_hyperlink.Bounds != null)
                    {
                        // A new list is built on every read, so adding or removing items in the
                        // returned list never changes the hyperlink's own Bounds collection.
                        bs = new List<Bound16>();
                        List<Bound> gbs = _hyperlink.Bounds;
                        // When the source list is empty the loop is skipped, and bs stays an empty
                        // list rather than null.
                        if (gbs.Count > 0)
                        {
                            foreach (Bound bound in gbs)
                            {
                                bs.Add(new Bound16(bound));
                            }
                        }
                    }
                }
                return bs;
            }
        }
        /// <summary>
        /// Display text is forwarded like the other members but is not part of Equals.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string TextToDisplay
        {
            get
            {
                if (_hyperlink != null)
                {
                    return _hyperlink.TextToDisplay;
                }
                return null;
            }
            set
            {
                if (_hyperlink != null)
                {
                    _hyperlink.TextToDisplay = value;
                }
            }
        }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Address
        {
            get
            {
                if (_hyperlink != null)
                {
                    return _hyperlink.Address;
                }
                return null;
            }
            set
            {
                if (_hyperlink != null)
                {
                    _hyperlink.Address = value;
                }
            }
        }
        /// <summary>
        /// Returns null both when nothing is wrapped and when the wrapped value itself is null, so
        /// JSON output cannot tell these two cases apart.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? SlideId
        {
            get
            {
                if (_hyperlink != null)
                {
                    return _hyperlink.SlideId;
                }
                return null;
            }
            set
            {
                if (_hyperlink != null)
                {
                    _hyperlink.SlideId = value;
                }
            }
        }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? SlideIndex
        {
            get
            {
                if (_hyperlink != null)
                {
                    return _hyperlink.SlideIndex;
                }
                return null;
            }
            set
            {
                if (_hyperlink != null)
                {
                    _hyperlink.SlideIndex = value;
                }
            }
        }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string SlideDes
        {
            get
            {
                if (_hyperlink != null)
                {
                    return _hyperlink.SlideDes;
                }
                return null;
            }
            set
            {
                if (_hyperlink != null)
                {
                    _hyperlink.SlideDes = value;
                }
            }
        }
        /// <summary>
        /// Leaves the wrapper empty, so Bounds and every other member read as null and assignments
        /// are discarded.
        /// </summary>
        public Hyperlink16()
        {

        }
        /// <summary>
        /// Stores h as the forwarding target. Passing null gives the same inert wrapper as the
        /// parameterless constructor.
        /// </summary>
        public Hyperlink16(Hyperlink h)
        {
            _hyperlink = h;
        }

        /// <summary>
        /// Compares Address, SlideId, SlideIndex and SlideDes with ==. The strings are compared
        /// ordinally, and two nullable ints match when both are null or both hold the same value.
        /// Two links with different TextToDisplay or Bounds but the same slide target compare
        /// equal. Two empty wrappers also compare equal, because all four getters return null.
        /// EqualityComparer&lt;Hyperlink16&gt;.Default, which List.Contains and IndexOf use, routes
        /// through this method.
        /// </summary>
        public bool Equals(Hyperlink16 other)
        {
            // Because == is not overloaded for this class, this is a reference check, and a null
            // argument yields false instead of throwing.
            if (other == null)
                return false;
            return Address == other.Address &&
                SlideId == other.SlideId &&
                SlideIndex == other.SlideIndex &&
                SlideDes == other.SlideDes;
        }
    }
    /// <summary>
    /// A wrapper over a single Bound, created by Hyperlink16.Bounds or directly. FontSize is the
    /// only member that can be omitted from the JSON.
    /// </summary>
    public class Bound16
    {
        /// <summary>
        /// The forwarding target. When it is null the four float properties read as 0 and FontSize
        /// reads as null.
        /// </summary>
        private Bound _bound;
        [JsonIgnore]
        public Bound Bound { get { return _bound; } }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? FontSize
        {
            get
            {
                if (_bound != null)
                {
                    return _bound.FontSize;
                }
                return null;
            }
            set
            {
                if (_bound != null)
                {
                    _bound.FontSize = value;
                }
            }
        }
        /// <summary>
        /// Width, Height, Left and Top have no NullValueHandling and cannot be null, so they are
        /// always written. An empty Bound16 serializes as a zero-size box at 0,0 with no FontSize.
        /// </summary>
        public float Width
        {
            get
            {
                if (_bound != null)
                {
                    return _bound.Width;
                }
                return 0;
            }
            set
            {
                if (_bound != null)
                {
                    _bound.Width = value;
                }
            }
        }
        public float Height
        {
            get
            {
                if (_bound != null)
                {
                    return _bound.Height;
                }
                return 0;
            }
            set
            {
                if (_bound != null)
                {
                    _bound.Height = value;
                }
            }
        }
        /// <summary>
        /// Same pattern as Width. Writing to an empty wrapper is discarded, and the next read still
        /// returns 0.
        /// </summary>
        public float Left
        {
            get
            {
                if (_bound != null)
                {
                    return _bound.Left;
                }
                return 0;
            }
            set
            {
                if (_bound != null)
                {
                    _bound.Left = value;
                }
            }
        }
        public float Top
        {
            get
            {
                if (_bound != null)
                {
                    return _bound.Top;
                }
                return 0;
            }
            set
            {
                if (_bound != null)
                {
                    _bound.Top = value;
                }
            }
        }
        public Bound16()
        {

        }
        public Bound16(Bound b)
        {
            _bound = b;
        }
    }
    /// <summary>
    /// A forwarding wrapper over a ShapeEffect that exposes its timing, trigger, text-range and
    /// direction settings. Index, ParagraphEffect, EffectClickIndex and EffectCategory are
    /// non-nullable and always serialized, defaulting to 0 or false when nothing is wrapped. All
    /// other members are nullable or strings and are omitted when null. Several enum-like or yes/no
    /// settings, such as AutoReverse, Restart and TriggerType, are carried as plain strings and are
    /// not parsed here.
    /// </summary>
    public class ShapeEffect16
    {
        /// <summary>
        /// The wrapped effect. When it is null, every getter returns a default and every setter
        /// returns without effect.
        /// </summary>
        private ShapeEffect _shapeEffect;
        /// <summary>
        /// Excluded from the JSON so that the effect appears only through the forwarded members
        /// below. The property name is ShapeEfect, which callers must use as spelled.
        /// </summary>
        [JsonIgnore]
        public ShapeEffect ShapeEfect { get { return _shapeEffect; } }

        /// <summary>
        /// 获取该动画效果在所有动画效果中的索引。一旦动画被删除，该索引自动更新。
        /// 若要执行添加自定义动画效果、删除动画效果，或重新排序动画效果等操作，请调用 AddEffect、Delete 或 Reorder 方法。
        /// </summary>
        public int Index { get { if (_shapeEffect != null) { return _shapeEffect.Index; } return 0; } set { if (_shapeEffect != null) { _shapeEffect.Index = value; } } }
        /// <summary>
        /// 如果动画用于一个段落，则返回TRUE；对于整组对象，则返回FALSE。 
        /// </summary>
        public bool ParagraphEffect { get { if (_shapeEffect != null) { return _shapeEffect.ParagraphEffect; } return false; } set { if (_shapeEffect != null) { _shapeEffect.ParagraphEffect = value; } } }
        /// <summary>
        /// 获取附加到动画效果的文本的段号。 
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? ParagraphNumber { get { if (_shapeEffect != null) { return _shapeEffect.ParagraphNumber; } return null; } set { if (_shapeEffect != null) { _shapeEffect.ParagraphNumber = value; } } }
        /// <summary>
        /// 一个触发级，表示当动画开始播放时所触发的单击动作的序号。
        /// </summary>
        public int EffectClickIndex { get { if (_shapeEffect != null) { return _shapeEffect.EffectClickIndex; } return 0; } set { if (_shapeEffect != null) { _shapeEffect.EffectClickIndex = value; } } }
        /// <summary>
        /// 表示幻灯片放映演示过程中动画效果类型的一个
        /// </summary>
        public int EffectCategory { get { if (_shapeEffect != null) { return _shapeEffect.EffectCategory; } return 0; } set { if (_shapeEffect != null) { _shapeEffect.EffectCategory = value; } } }
        /// <summary>
        /// 返回由Effect设置的动画效果的类型，由Effect.Category属性指定。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string EffectType { get { if (_shapeEffect != null) { return _shapeEffect.EffectType; } return null; } set { if (_shapeEffect != null) { _shapeEffect.EffectType = value; } } }
        /// <summary>
        /// 将动画附加到文本时返回或设置附加到动画的字符范围的开始。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? TextRangeStart { get { if (_shapeEffect != null) { return _shapeEffect.TextRangeStart; } return null; } set { if (_shapeEffect != null) { _shapeEffect.TextRangeStart = value; } } }
        /// <summary>
        /// 将动画附加到文本时返回或设置附加到动画的字符范围的长度
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? TextRangeLength { get { if (_shapeEffect != null) { return _shapeEffect.TextRangeLength; } return null; } set { if (_shapeEffect != null) { _shapeEffect.TextRangeLength = value; } } }
        /// <summary>
        /// 获取形状的段落数。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? Paragraph { get { if (_shapeEffect != null) { return _shapeEffect.Paragraph; } return null; } set { if (_shapeEffect != null) { _shapeEffect.Paragraph = value; } } }
        /// <summary>
        /// 动画的显示名称，与动画窗格中的名称一致。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string DisplayName { get { if (_shapeEffect != null) { return _shapeEffect.DisplayName; } return null; } set { if (_shapeEffect != null) { _shapeEffect.DisplayName = value; } } }
        /// <summary>
        /// 设置或返回时限属性的时间值（以秒为单位）。该属性等于时限值除以 1000。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? Duration { get { if (_shapeEffect != null) { return _shapeEffect.Duration; } return null; } set { if (_shapeEffect != null) { _shapeEffect.Duration = value; } } }
        /// <summary>
        /// Forwarded like the members around it. It returns null and is omitted from the JSON when
        /// nothing is wrapped.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? Accelerate { get { if (_shapeEffect != null) { return _shapeEffect.Accelerate; } return null; } set { if (_shapeEffect != null) { _shapeEffect.Accelerate = value; } } }
        /// <summary>
        /// 确定动画中弹跳的时长和强度。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? BounceEndIntensity { get { if (_shapeEffect != null) { return _shapeEffect.BounceEndIntensity; } return null; } set { if (_shapeEffect != null) { _shapeEffect.BounceEndIntensity = value; } } }
        /// <summary>
        /// Same null and omission rules as Accelerate. The wrapper does not check the value or
        /// relate it to Accelerate, and passes it straight through.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? Decelerate { get { if (_shapeEffect != null) { return _shapeEffect.Decelerate; } return null; } set { if (_shapeEffect != null) { _shapeEffect.Decelerate = value; } } }
        /// <summary>
        /// 设置或返回是否按相反的顺序自动播放动画。 
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string AutoReverse { get { if (_shapeEffect != null) { return _shapeEffect.AutoReverse; } return null; } set { if (_shapeEffect != null) { _shapeEffect.AutoReverse = value; } } }
        /// <summary>
        /// 确定动画中弹跳的时长和强度。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string BounceEnd { get { if (_shapeEffect != null) { return _shapeEffect.BounceEnd; } return null; } set { if (_shapeEffect != null) { _shapeEffect.BounceEnd = value; } } }
        /// <summary>
        /// 返回由动画效果触发的形状的标识符。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? TriggerShapeId { get { if (_shapeEffect != null) { return _shapeEffect.TriggerShapeId; } return null; } set { if (_shapeEffect != null) { _shapeEffect.TriggerShapeId = value; } } }
        /// <summary>
        /// 返回或设置MsoAnimTriggerType类型的常量，该常量表示 Effect 类型的触发器类型。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string TriggerType { get { if (_shapeEffect != null) { return _shapeEffect.TriggerType; } return null; } set { if (_shapeEffect != null) { _shapeEffect.TriggerType = value; } } }
        /// <summary>
        /// 设置或返回动画播放的延迟时间（以秒为单位）。 
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? TriggerDelayTime { get { if (_shapeEffect != null) { return _shapeEffect.TriggerDelayTime; } return null; } set { if (_shapeEffect != null) { _shapeEffect.TriggerDelayTime = value; } } }
        /// <summary>
        /// 设置或返回动画播放的速度。 
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? Speed { get { if (_shapeEffect != null) { return _shapeEffect.Speed; } return null; } set { if (_shapeEffect != null) { _shapeEffect.Speed = value; } } }
        /// <summary>
        /// 设置或获取动画效果应播放的次数
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? RepeatCount { get { if (_shapeEffect != null) { return _shapeEffect.RepeatCount; } return null; } set { if (_shapeEffect != null) { _shapeEffect.RepeatCount = value; } } }
        /// <summary>
        /// 设置或获取动画放映所用时间（以毫秒为单位）。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? RepeatDuration { get { if (_shapeEffect != null) { return _shapeEffect.RepeatDuration; } return null; } set { if (_shapeEffect != null) { _shapeEffect.RepeatDuration = value; } } }
        /// <summary>
        /// 设置或返回动画是否可通过单击或其他方式重新启动的值。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Restart { get { if (_shapeEffect != null) { return _shapeEffect.Restart; } return null; } set { if (_shapeEffect != null) { _shapeEffect.Restart = value; } } }
        /// <summary>
        /// 设置或返回动画是否在幻灯片结束放映时动画会产生反向回退效果
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string RewindAtEnd { get { if (_shapeEffect != null) { return _shapeEffect.RewindAtEnd; } return null; } set { if (_shapeEffect != null) { _shapeEffect.RewindAtEnd = value; } } }
        /// <summary>
        /// 设置或返回动画在加速状态下的时限百分比（以小数形式表示，0.5 表示 50&#37;）。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string SmoothStart { get { if (_shapeEffect != null) { return _shapeEffect.SmoothStart; } return null; } set { if (_shapeEffect != null) { _shapeEffect.SmoothStart = value; } } }
        /// <summary>
        /// 设置或返回动画在减速状态下的时限百分比（以小数形式表示，0.5 表示 50&#37;）。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string SmoothEnd { get { if (_shapeEffect != null) { return _shapeEffect.SmoothEnd; } return null; } set { if (_shapeEffect != null) { _shapeEffect.SmoothEnd = value; } } }
        /// <summary>
        /// 当且仅当Effect的属性Effect.Timing.TriggerType返回msoAnimTriggerWithBookmark时，返回动画效果的书签名。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string TriggerBookmark { get { if (_shapeEffect != null) { return _shapeEffect.TriggerBookmark; } return null; } set { if (_shapeEffect != null) { _shapeEffect.TriggerBookmark = value; } } }
        /// <summary>
        /// 返回动画方向值可返回或设置的 MsoAnimDirection 类型值。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Direction { get { if (_shapeEffect != null) { return _shapeEffect.Direction; } return null; } set { if (_shapeEffect != null) { _shapeEffect.Direction = value; } } }
        /// <summary>
        /// Produces an inert wrapper. Only the four non-nullable members appear in its JSON, each
        /// with value 0 or false.
        /// </summary>
        public ShapeEffect16()
        {

        }
        /// <summary>
        /// Stores s as the forwarding target. Passing null behaves like the parameterless
        /// constructor.
        /// </summary>
        public ShapeEffect16(ShapeEffect s)
        {
            _shapeEffect = s;
        }
    }
    /// <summary>
    /// A plain holder that pairs an AnimationType string with optional per-kind payloads. Nothing
    /// here ties the payload to the type: any payload may be set or left null, and null ones are
    /// omitted. The consumer decides which payload to read for a given AnimationType.
    /// </summary>
    public class ShapeAnimationBehavior
    {
        /// <summary>
        /// Flyin、Path、Filter、Compack、None、Add、
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string AnimationType { get; set; }
        /// <summary>
        /// Optional payloads follow. Each one is meaningful only for its matching kind of animation
        /// and disappears from the JSON when unset.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public MotionEffect MotionEffect { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ColorEffect ColorEffect { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public ScaleEffect ScaleEffect { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public RotationEffect RotationEffect { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public PropertyEffect PropertyEffect { get; set; }
    }
    /// <summary>
    /// Motion values as nullable floats. A missing coordinate is omitted rather than written as 0,
    /// which lets a reader tell "not set" from "zero offset".
    /// </summary>
    public class MotionEffect
    {
        /// <summary>
        /// 设置或返回相对于动画对象起始点的水平偏移量。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? ByX { get; set; }
        /// <summary>
        /// 设置或返回相对于动画对象起始点的垂直偏移量。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? ByY { get; set; }
        /// <summary>
        /// 设置或返回动画效果的起始位置距离放映现实中心的水平偏移量。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? FromX { get; set; }
        /// <summary>
        /// 设置或返回动画效果的起始位置距离放映现实中心的垂直偏移量。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? FromY { get; set; }
        /// <summary>
        /// 设置或返回动画效果的结束位置距离放映现实中心的水平偏移量。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? ToX { get; set; }
        /// <summary>
        /// 设置或返回动画效果的结束位置距离放映现实中心的垂直偏移量。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? ToY { get; set; }
        /// <summary>
        /// 设置或返回 动画效果路径上的坐标点集合，由逗号分隔，偏移原点为动画对象的左上角。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Path { get; set; }
    }
    /// <summary>
    /// Unlike the other data classes, these three properties have no NullValueHandling attribute.
    /// Under default serializer settings an unset By, From or To is written as an explicit null
    /// instead of being omitted.
    /// </summary>
    public class ColorEffect
    {
        /// <summary>
        /// Each of By, From and To is a full ColorFormat, so a color change can be expressed as an
        /// offset, a start value or an end value independently.
        /// </summary>
        public ColorFormat By { get; set; }
        public ColorFormat From { get; set; }
        public ColorFormat To { get; set; }
    }
    /// <summary>
    /// One color description. Every member is optional and omitted when null, and enum-style values
    /// are held as strings. No range check is applied here, so values outside the documented -1 to
    /// 1 ranges for TintAndShade and Brightness are stored and serialized as given.
    /// </summary>
    public class ColorFormat
    {
        /// <summary>
        /// 颜色
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? RGB { get; set; }
        /// <summary>
        /// ColorFormatType
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }
        /// <summary>
        /// PpColorSchemeIndex
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string SchemeColor { get; set; }
        /// <summary>
        /// 明度值（-1（白）到 1（黑））。0 值表示无修饰。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? TintAndShade { get; set; }
        /// <summary>
        /// MsoThemeColorIndex
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ObjectThemeColor { get; set; }
        /// <summary>
        /// -1 (dark) .. 0 (none) .. 1 (light). Values outside that range are invalid.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? Brightness { get; set; }
    }
    /// <summary>
    /// Scale values along each axis. Every value is optional and omitted when null, and none of
    /// them is validated or converted in this class.
    /// </summary>
    public class ScaleEffect
    {
        /// <summary>
        /// 缩放比例
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? ByX { get; set; }
        /// <summary>
        /// 缩放比例
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? ByY { get; set; }
        /// <summary>
        /// 缩放比例
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? FromX { get; set; }
        /// <summary>
        /// 缩放比例
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? FromY { get; set; }
        /// <summary>
        /// 缩放比例
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? ToX { get; set; }
        /// <summary>
        /// 缩放比例
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? ToY { get; set; }
    }
    /// <summary>
    /// Rotation angles, each optional and omitted when null, with no normalization of the values
    /// stored.
    /// </summary>
    public class RotationEffect
    {
        /// <summary>
        /// 角度
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? By { get; set; }
        /// <summary>
        /// 角度
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? From { get; set; }
        /// <summary>
        /// 角度
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? To { get; set; }
    }
    /// <summary>
    /// Animates a named property either between From and To or through a list of keyframe points.
    /// Both forms are optional, and nothing stops both from being set at once.
    /// </summary>
    public class PropertyEffect
    {
        /// <summary>
        /// 属性名称
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Property { get; set; }
        /// <summary>
        /// From and To are strings, so numeric or color values must be formatted by whoever fills
        /// this object.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string From { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string To { get; set; }
        /// <summary>
        /// Keyframes in list order. A null list is omitted from the JSON, while an empty list is
        /// written as [].
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<AnimationPoint> Points { get; set; }
    }
    /// <summary>
    /// One keyframe. Time, Value and Formula are each optional, so a point may carry a fixed Value,
    /// a Formula, or both.
    /// </summary>
    public class AnimationPoint
    {
        /// <summary>
        /// 动画点时间。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? Time { get; set; }
        /// <summary>
        /// 动画点值。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Value { get; set; }
        /// <summary>
        /// 动画值计算公式。
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Formula { get; set; }
    }
    /// <summary>
    /// A playback-control or sound command. Both members are free-form strings, and valid
    /// combinations are up to the producer and consumer of this object.
    /// </summary>
    public class CommandEffect
    {
        /// <summary>
        /// 播放控制或音效
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string CommandType { get; set; }
        /// <summary>
        /// 命令类：暂停、播放、继续；音效类：音效源；
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Command { get; set; }
    }
    /// <summary>
    /// A filter-style effect described by type and subtype names, both held as strings and omitted
    /// when null.
    /// </summary>
    public class FilterEffect
    {
        /// <summary>
        /// 动画类型
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }
        /// <summary>
        /// 子类型
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Subtype { get; set; }
        /// <summary>
        /// Carried as a string like the other members, and omitted from the JSON when null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Reveal { get; set; }
    }
    /// <summary>
    /// Sets one property to a single target value. There is no From and no keyframes, unlike
    /// PropertyEffect, and both strings are omitted when null.
    /// </summary>
    public class SetEffect
    {
        /// <summary>
        /// 动画类型
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Property { get; set; }
        /// <summary>
        /// 动画值
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string To { get; set; }
    }
}
