/*
 * Holds one question as plain data: its ID, type, score, option limit, title and answer. Its
 * option and blank lists are created with the object and have no setters, so JSON population fills
 * those existing lists. Index and Group are left out of serialized output when they are null.
 */
using System.Collections.Generic;
using Rain.Problem;
using Rain.PaperGenerateTool;
using Newtonsoft.Json;

namespace Rain.CardsAI
{
    #region AI课件
    public class Question
    {
        public int ID { get; set; }
        public int ProblemType { get; set; }
        public float Score { get; set; }
        public int PollingOptionLimit { get; set; }
        public string Title { get; set; }
        public string Answer { get; set; }

        private List<QueOption> m_options = new List<QueOption>();
        public List<QueOption> Options
        {
            get
            {
                return m_options;
            }
        }

        private List<BlankInfo> m_blanks = new List<BlankInfo>();
        public List<BlankInfo> Blanks
        {
            get
            {
                return m_blanks;
            }
        }

        // 后台题位置
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? Index { get; set; }

        // 后台题组
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? Group { get; set; }
    }
    #endregion
}
