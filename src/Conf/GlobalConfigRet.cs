/*
 * Response holding one keyed configuration value of type T, with creation and modification
 * timestamps.
 */
using System;

namespace Rain.Conf {
    public class GlobalConfigRet<T> : RainRet {
        public string key { get; set; }
        public T data { get; set; }
        public DateTime create_time { get; set; }
        public DateTime modify_time { get; set; }
    }
}
