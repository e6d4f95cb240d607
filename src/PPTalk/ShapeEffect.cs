/*
 * Carries the settings of one shape animation effect for JSON, under camelCase property names.
 * Index, ParagraphEffect, EffectClickIndex and EffectCategory are always written. Every other
 * member is nullable and left out of the output while null, so only the values a caller sets
 * appear.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace Rain.PPTalk
{
    public class ShapeEffect
    {
        /// <summary>
        /// Written even when zero, since it is a plain int.
        /// </summary>
        [JsonProperty(PropertyName = "index")]
        public int Index { get; set; }

        /// <summary>
        /// Always written as true or false.
        /// </summary>
        [JsonProperty(PropertyName = "paragraphEffect")]
        public bool ParagraphEffect { get; set; }

        /// <summary>
        /// Omitted from JSON while null, through NullValueHandling.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "paragraphNumber")]
        public int? ParagraphNumber { get; set; }

        /// <summary>
        /// Always written, like Index and EffectCategory.
        /// </summary>
        [JsonProperty(PropertyName = "effectClickIndex")]
        public int EffectClickIndex { get; set; }

        [JsonProperty(PropertyName = "effectCategory")]
        public int EffectCategory { get; set; }

        /// <summary>
        /// Text value; it is dropped from JSON when null.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "effectType")]
        public string EffectType { get; set; }

        /// <summary>
        /// Paired with TextRangeLength; each is written only when set.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "textRangeStart")]
        public int? TextRangeStart { get; set; }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "textRangeLength")]
        public int? TextRangeLength { get; set; }

        /// <summary>
        /// Nullable, so a zero paragraph is still written while null is left out.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "paragraph")]
        public int? Paragraph { get; set; }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "displayName")]
        public string DisplayName { get; set; }

        /// <summary>
        /// Timing values are floats and are omitted when null.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "duration")]
        public float? Duration { get; set; }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "accelerate")]
        public float? Accelerate { get; set; }

        /// <summary>
        /// Written only when assigned, as are the other timing values below.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "bounceEndIntensity")]
        public float? BounceEndIntensity { get; set; }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "decelerate")]
        public float? Decelerate { get; set; }

        /// <summary>
        /// This and the other on/off-style settings below are held as strings rather than bools, so
        /// any text passes through unchanged.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "autoReverse")]
        public string AutoReverse { get; set; }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "bounceEnd")]
        public string BounceEnd { get; set; }

        /// <summary>
        /// Written only when assigned, so effects without a trigger carry none of the trigger
        /// fields.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "triggerShapeId")]
        public int? TriggerShapeId { get; set; }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "triggerType")]
        public string TriggerType { get; set; }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "triggerDelayTime")]
        public float? TriggerDelayTime { get; set; }

        /// <summary>
        /// Omitted when null, like every nullable member.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "speed")]
        public float? Speed { get; set; }

        /// <summary>
        /// An int count, unlike the float RepeatDuration; each is omitted when null.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "repeatCount")]
        public int? RepeatCount { get; set; }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "repeatDuration")]
        public float? RepeatDuration { get; set; }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "restart")]
        public string Restart { get; set; }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "rewindAtEnd")]
        public string RewindAtEnd { get; set; }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "smoothStart")]
        public string SmoothStart { get; set; }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "smoothEnd")]
        public string SmoothEnd { get; set; }

        /// <summary>
        /// Omitted when null, like the other trigger fields.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "triggerBookmark")]
        public string TriggerBookmark { get; set; }

        /// <summary>
        /// The last text setting; it is omitted when null, so an effect without it sends no
        /// direction key.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "direction")]
        public string Direction { get; set; }
    }
}
