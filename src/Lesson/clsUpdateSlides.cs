/*
 * Defines the JSON payload for a slide update. UpdateSlides carries the presentation id, a fixed
 * version string, the current culture name, optional masters and fonts, and a list of ChangedSlide
 * entries. Each ChangedSlide holds one slide's id, cover, optional problem, cover provider and
 * bucket, shapes, background, master and layout indexes, note and an export flag.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.ComponentModel;
using Microsoft.Office.Interop.PowerPoint;
using Rain.PPTalk;
using Rain.Data;

namespace Rain.Lesson
{
    public class ChangedSlide
    {
        public ChangedSlide()
        {

        }

        public string id;

        public string cover;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Problem.RainProblem problem;

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "coverProvider")]
        public string CoverProvider { get; set; }

        [DefaultValue(null)]
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "coverBucket")]
        public string CoverBucket { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<ShapeBase> shapes;
        [DefaultValue(null)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "Background")]
        public PPTalk.Background Background { get; set; }

        /// <summary>
        /// With -1 as both the initializer and the DefaultValue, DefaultValueHandling.Ignore omits
        /// unset indexes from the JSON. Index 0 is still written.
        /// </summary>
        [DefaultValue(-1)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "MasterIndex")]
        public int MasterIndex { get; set; } = -1;

        [DefaultValue(-1)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore, PropertyName = "LayoutIndex")]
        public int LayoutIndex { get; set; } = -1;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string note;

        /// <summary>
        /// id, cover and shapesExported have no ignore setting of their own, unlike the optional
        /// members above.
        /// </summary>
        public bool shapesExported;
    }

    public class UpdateSlides
    {
        public UpdateSlides()
        {

        }

        public string presentationId;

        [JsonProperty(PropertyName = "version")]
        public string Version
        {
            get
            {
                return "5.7";
            }
        }

        [JsonProperty(PropertyName = "lang")]
        public string Language
        {
            get => Rain.ResourcesManager.CurrentUsedCultureName;
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "Masters")]
        public List<Rain.PPTalk.Master> Masters { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "Fonts")]
        public List<CustomFont> Fonts { get; set; }

        /// <summary>
        /// The list starts empty so that changed slides can be added without a null check.
        /// </summary>
        public List<ChangedSlide> slides = new List<ChangedSlide>();
    }
}
