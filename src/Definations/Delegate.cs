namespace Rain.Definations.Delegate
{
    /// <summary>
    /// 写日志的委托，与 ThisAddIn.log 的参数一致。
    /// </summary>
    public delegate void LogDelegate(string logText, LogLevel logLevel, string filename);
}
