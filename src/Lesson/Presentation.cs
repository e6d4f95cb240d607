/*
 * Wraps one open PowerPoint presentation as the lesson's JSON document. The constructor stores the
 * live presentation handle and starts empty slide and master lists. It also creates three lookup
 * tables keyed by object, gives the instance a fresh GUID and copies the client name and version
 * from the add-in. Slides are added through AddSlide and InsertSlide. The COM handle, the lookup
 * tables and the export flags carry JsonIgnore and stay out of the JSON.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using Rain.Data.Lesson;

namespace Rain.Lesson
{
    public class Presentation : PresentationBase
    {
        private List<Slide> _slides;
        private List<PPTalk.Master> _masters;

        private Microsoft.Office.Interop.PowerPoint.Presentation oPres;

        /// <summary>
        /// The lookup tables start empty in the constructor and are filled elsewhere. Keys are
        /// plain objects, so a lookup relies on the key type's own equality.
        /// </summary>
        [JsonIgnore]
        public Dictionary<object, PPTalk.Layout> LayoutTable;

        [JsonIgnore]
        public Dictionary<object, PPTalk.Master> MasterTable;
        [JsonIgnore]
        public Dictionary<object, PPTalk.Background> BackgroundTable;
        public Presentation(RainLesson lesson, Microsoft.Office.Interop.PowerPoint.Presentation oPres)
            : base(lesson)
        {
            this.oPres = oPres;
            this._slides = new List<Slide>();
            this._masters = new List<PPTalk.Master>();
            this.LayoutTable = new Dictionary<object, PPTalk.Layout>();
            this.MasterTable = new Dictionary<object, PPTalk.Master>();
            this.BackgroundTable = new Dictionary<object, PPTalk.Background>();
            // A new GUID is made for each instance, so two wrappers of the same presentation get
            // different IDs.
            this.PresGUID = System.Guid.NewGuid().ToString();

            string client, clientVersion;
            // Both values come back through out parameters. They overwrite the empty-string
            // initializers declared on the client properties below.
            Globals.ThisAddIn.GetAppVersionInfo(out client, out clientVersion);
            this.client = client;
            this.clientVersion = clientVersion;
        }

        public string client { get; set; } = string.Empty;
        public string clientVersion { get; set; } = string.Empty;
        /// <summary>
        /// The value is read from the configuration on every access rather than stored on the
        /// instance.
        /// </summary>
        public int addinVersionNumber
        {
            get
            {
                return Conf.Config.GetAddinVersionNumber();
            }
        }
        public string addinVersionCode
        {
            get
            {
                return Conf.Config.PRODUCT_VERSION;
            }
        }
        [JsonIgnore]
        public bool SaveAsUpToDate { get; set; }
        [JsonIgnore]
        public string SaveAsLocalPath { get; set; }

        [JsonIgnore]
        public Microsoft.Office.Interop.PowerPoint.Presentation OPres
        {
            get
            {
                return this.oPres;
            }
        }

        /// <summary>
        /// 演示ID
        /// </summary>
        [JsonIgnore]
        public string PresGUID { get; private set; }

        /// <summary>
        /// 幻灯片
        /// </summary>
        [JsonProperty(PropertyName = "slides")]
        public List<Slide> Slides
        {
            get { return this._slides; }
        }

        /// <summary>
        /// 模板母版
        /// </summary>
        [JsonProperty(PropertyName = "Masters")]
        public List<PPTalk.Master> Masters
        {
            get { return this._masters; }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "Fonts")]
        public List<CustomFont> Fonts { get; set; }

        [JsonIgnore]
        public bool FontsExported { get; set; }
        //onyl for update pres fonts
        [JsonIgnore]
        public bool FontsUpdated { get; set; }

        /// <summary>
        /// UserID and Auth are read from the add-in's active user each time the getter runs, and
        /// neither carries JsonIgnore.
        /// </summary>
        public string UserID
        {
            get => Globals.ThisAddIn.ActiveUser.UserId;
        }

        public string Auth
        {
            get => Globals.ThisAddIn.ActiveUser.Auth;
        }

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

        [JsonIgnore]
        public bool ShapesExported
        {
            // The result is true only when every slide reports its shapes as exported. With no
            // slides the loop never runs and the result is true.
            get
            {
                foreach (var slide in this.Slides)
                {
                    if (!slide.ShapesExported)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public string GetTempDir()
        {
            // A new temporary directory is requested from Utils when none is recorded or the
            // recorded one no longer exists on disk. Otherwise the same directory is reused across
            // calls.
            if (string.IsNullOrEmpty(this.TempDir) || !Directory.Exists(this.TempDir))
            {
                this.TempDir = Utils.GetTemporaryDirectory();
            }
            return this.TempDir;
        }

        public void AddSlide(Slide slide)
        {
            this._slides.Add(slide);
        }

        /// <summary>
        /// index must lie between 0 and Slides.Count inclusive, or List.Insert throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void InsertSlide(int index, Slide slide)
        {
            this._slides.Insert(index, slide);
        }
    }
}
