/*
 * Base API response with status code, message and success flag, plus a derived OK check.
 */
using System;
using Newtonsoft.Json;
namespace Rain {
    public class RainRet {
        public int Status { get; set; }
        public String Msg { get; set; }
        public bool Success { get; set; }
        [JsonIgnore]
        public Boolean OK {
            get {
                // Either condition suffices, so Status 500 with Success true still yields OK.
                if (Status == 200 || Success) {
                    return true;
                }
                return false;
            }
        }
    }

}
