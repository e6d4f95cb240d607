/*
 * Describes one interaction insert as a JSON object whose keys, set through Newtonsoft.Json
 * attributes, are type, action, id, page, slideid and datastr. PageInt holds a numeric page that
 * is kept out of the JSON. It has its own field, apart from the string Page, so setting one leaves
 * the other unchanged.
 */
using Newtonsoft.Json;
using System;

namespace Rain.AIAssistant
{
    public class InsertInteractionItem
    {
        private string _type;
        private string _action;
        private string _id;
        private int _pageint;
        private string _pagestr;
        private string _slideid;
        private string _datastr;
        /// <summary>
        /// Marked JsonIgnore, so only the string Page reaches the output; a numeric page is not
        /// serialized unless it is copied into Page.
        /// </summary>
        [JsonIgnore]
        public int PageInt
        {
            get { return _pageint; }
            set { _pageint = value; }
        }
        [JsonProperty(PropertyName = "type")]
        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [JsonProperty(PropertyName = "action")]
        public string Action
        {
            get { return _action; }
            set { _action = value; }
        }

        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }
        [JsonProperty(PropertyName = "page")]
        public string Page
        {
            get { return _pagestr; }
            set { _pagestr = value; }
        }

        [JsonProperty(PropertyName = "slideid")]
        public string SlideId
        {
            get { return _slideid; }
            set { _slideid = value; }
        }
        [JsonProperty(PropertyName = "datastr")]
        public string DataStr
        {
            get { return _datastr; }
            set { _datastr = value; }
        }

        /// <summary>
        /// All strings start null and _pageint starts at 0, so under Newtonsoft's default settings
        /// any unset string property is written as JSON null.
        /// </summary>
        public InsertInteractionItem()
        {
            _type = null;
            _action = null;
            _id = null;
            _pageint = 0;
            _pagestr = null;
            _slideid = null;
            _datastr = null; 
        }
    }
}
