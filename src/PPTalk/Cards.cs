/*
 * Holds the JSON payload for a whole presentation: its masters, slides, fonts, title and slide
 * size, plus the active user's ID and auth. Callers fill the lists with AddMaster and AddSlide and
 * call UpdateInfo to copy size and title from the presentation. Clear empties the lists so the
 * object can be refilled. NewCardsRet is a result type whose constructor sets empty defaults.
 */
using Microsoft.Office.Interop.PowerPoint;
using Newtonsoft.Json;
using Rain.Data;
using System;
using System.Collections.Generic;
using System.Windows.Forms;



namespace Rain.PPTalk
{
    public class Cards : IRainAPI
    {
        public const int CoverWidth = 1280;

        /// <summary>
        /// The presentation the cards describe; after construction, only UpdateInfo reads from it.
        /// </summary>
        private Presentation _Pres;
        private List<Master> _masters;
        private List<Slide> _slides;

        [JsonIgnore]
        internal bool DataCompleted;

        public virtual List<Master> Masters { get { return _masters; } }
        public List<Slide> Slides { get { return _slides; } }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public virtual List<CustomFont> Fonts { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string TagID { get; set; }

        public string Title { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        /// <summary>
        /// Read from the active user on each access, so the serialized value reflects whoever is
        /// active at that moment.
        /// </summary>
        public long UserID { get { return Globals.ThisAddIn.ActiveUser.UserIdInt; } }
        public string Auth { get { return Globals.ThisAddIn.ActiveUser.Auth; } }
        public string Version { get { return "5.7"; } }
        public string Language { get { return ResourcesManager.CurrentUsedCultureName; } }

        public Cards(Presentation Pres)
        {
            _Pres = Pres;
            TagID = null;
            // Capacity matches the presentation's slide count, but the list itself starts empty.
            _slides = new List<Slide>(Pres.Slides.Count);
            _masters = new List<Master>(8);
        }

        public void AddMaster(Master master)
        {
            _masters.Add(master);
        }

        public void AddSlide(Slide slide)
        {
            _slides.Add(slide);
        }

        /// <summary>
        /// Empties masters and slides but leaves Width, Height, Title, Fonts and TagID as they
        /// were.
        /// </summary>
        public void Clear()
        {
            _masters.Clear();
            _slides.Clear();
        }

        /// <summary>
        /// Width and Height are in points, as PageSetup reports them.
        /// </summary>
        public void UpdateInfo()
        {
            Width = _Pres.PageSetup.SlideWidth; 
            Height = _Pres.PageSetup.SlideHeight;
            Title = Utils.GetPresentationName(_Pres);
        }
                
    }

    public class NewCardsRet : RainRet
    {
        public bool Pushed { get; set; }
        public int ID { get; set; }
        public string URL { get; set; }

        /// <summary>
        /// An ID of -1 and a null URL are the values left when no result has been filled in.
        /// </summary>
        public NewCardsRet()
        {
            Status = 0;
            Pushed = false;
            URL = null;
            ID = -1;
        }
    }
}
