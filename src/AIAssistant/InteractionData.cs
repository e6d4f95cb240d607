/*
 * Carries one interaction's settings for Newtonsoft.Json, mapping each property to a lowercase
 * key: type, src, label, buttonstyle, interactionid, envid, agentid and pptnote. Type, ButtonStyle
 * and EnvId are ints and serialize as JSON numbers, while the other properties are strings.
 */
using Newtonsoft.Json;
using System;

namespace Rain.AIAssistant
{
    public class InteractionData
    {
        private int _type;
        private string _src;
        private string _label;
        private int _buttonstyle;
        private string _interactionid;
        private int _envid;
        /// <summary>
        /// A string, not an int like EnvId, so the constructor's "-1" is written to JSON as a
        /// quoted string.
        /// </summary>
        private string _agentid;
        private string _pptnote;
        [JsonProperty(PropertyName = "type")]
        public int Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [JsonProperty(PropertyName = "src")]
        public string Src
        {
            get { return _src; }
            set { _src = value; }
        }
        [JsonProperty(PropertyName = "label")]
        public string Label
        {
            get { return _label; }
            set { _label = value; }
        }
        [JsonProperty(PropertyName = "buttonstyle")]
        public int ButtonStyle
        {
            get { return _buttonstyle; }
            set { _buttonstyle = value; }
        }
        [JsonProperty(PropertyName = "interactionid")]
        public string InteractionId
        {
            get { return _interactionid; }
            set { _interactionid = value; }
        }
        [JsonProperty(PropertyName = "envid")]
        public int EnvId
        {
            get { return _envid; }
            set { _envid = value; }
        }

        [JsonProperty(PropertyName = "agentid")]
        public string AgentId
        {
            get { return _agentid; }
            set { _agentid = value; }
        }
        [JsonProperty(PropertyName = "pptnote")]
        public string PPTNote
        {
            get { return _pptnote; }
            set { _pptnote = value; }
        }
		
        /// <summary>
        /// Numbers start at 0 and strings at null, except AgentId, which starts at "-1". An object
        /// whose agent is never set therefore still serializes agentid as "-1" rather than null.
        /// </summary>
        public InteractionData()
        {
            _type = 0;
            _src = null;
            _label = null;
            _buttonstyle = 0;
            _interactionid = null;
            _envid = 0;
            _agentid = "-1";
            _pptnote = null;
        }
    }

}
