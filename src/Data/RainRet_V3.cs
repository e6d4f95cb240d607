using Newtonsoft.Json;

namespace Rain.Data
{
    /// <summary>
    /// v3 接口的通用应答：{ code, success, msg, data }。
    /// </summary>
    public class RainRet_V3
    {
        public int code { get; set; }
        public bool success { get; set; }
        public string msg { get; set; }

        [JsonIgnore]
        public bool OK
        {
            get { return success; }
        }
    }
}
