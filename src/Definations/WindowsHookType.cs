namespace Rain.Definations
{
    /// <summary>
    /// SetWindowsHookEx 的钩子类型（数值与 Win32 相同）。
    /// </summary>
    public enum WindowsHookType
    {
        WH_CALLWNDPROCRET = 12,
    }
}
