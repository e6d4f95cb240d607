/*
 * Carries a slide's transition and advance settings for JSON under their C# names. Every member is
 * nullable and left out while null, so an untouched instance serializes as an empty object.
 */
using Newtonsoft.Json;
using System.ComponentModel;

namespace Rain.PPTalk
{
    public class SlideEffect
    {
        /// <summary>
        /// A float, unlike Speed, which is held as text.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? Duration { get; set; }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Speed { get; set; }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string EntryEffect { get; set; }

        /// <summary>
        /// Advance flags are held as strings and written only when set.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string AdvanceOnTime { get; set; }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string AdvanceOnClick { get; set; }

        /// <summary>
        /// Omitted when null, independent of the advance flags.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public float? AdvanceTime { get; set; }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Hidden { get; set; }

        /// <summary>
        /// Omitted when null, like every member.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string LoopSoundUntilNext { get; set; }
    }
}
