namespace Rain.Definations
{
    /// <summary>
    /// 日志级别。级别越高数值越大，低于 Config.LOG_LEVEL 的日志被丢弃。
    /// 同一级别的几种写法（如 Error / ERROR / ERR）取同一数值。
    /// </summary>
    public enum LogLevel
    {
        Low = 0,
        Trace = 1,
        Verbose = 2,
        Debug = 3,
        DEBUG = Debug,
        Normal = 4,
        Info = 5,
        INFO = Info,
        MESSAGE = Info,
        Warn = 6,
        WARN = Warn,
        Warning = Warn,
        WARNING = Warn,
        Warnning = Warn,
        Error = 7,
        ERROR = Error,
        ERR = Error,
        Exception = 8,
        Except = Exception,
        High = 9,
        SIGNIFICANT = High,
        Fatal = 10,
        FATAL = Fatal,
        CRITICAL = Fatal,
    }

    public static class LogLevelExtensions
    {
        /// <summary>
        /// 日志行中级别的固定宽度标记，例如 "[ERROR]   "。
        /// </summary>
        public static string GetLogLevelStr(this LogLevel logLevel)
        {
            string name;
            // Aliases share one value, so the switch can hold only one case per value and prints
            // the first-listed name, e.g. ERR gives "ERROR".
            switch (logLevel)
            {
                case LogLevel.Low: name = "LOW"; break;
                case LogLevel.Trace: name = "TRACE"; break;
                case LogLevel.Verbose: name = "VERBOSE"; break;
                case LogLevel.Debug: name = "DEBUG"; break;
                case LogLevel.Normal: name = "NORMAL"; break;
                case LogLevel.Info: name = "INFO"; break;
                case LogLevel.Warn: name = "WARN"; break;
                case LogLevel.Error: name = "ERROR"; break;
                case LogLevel.Exception: name = "EXCEPTION"; break;
                case LogLevel.High: name = "HIGH"; break;
                case LogLevel.Fatal: name = "FATAL"; break;
                // Values without a name print as their number, e.g. (LogLevel)11 gives "[11]".
                default: name = ((int)logLevel).ToString(); break;
            }
            // Pads to 12 so messages line up: "[EXCEPTION]" is 11 characters, and "[ERROR]" gets 5
            // trailing spaces.
            return ("[" + name + "]").PadRight(12);
        }
    }
}
