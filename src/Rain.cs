namespace Rain
{
    internal interface ILoadingData
    {
        /// <summary>
        /// The id passed in is an int, not an enum member.
        /// </summary>
        void SetLoadingData(int id);

        void ShowDataResult();

        void ClearData();

        /// <summary>
        /// 是否已获取到全部的数据。
        /// </summary>
        /// <returns>
        /// true: 已获取到全部的数据;
        /// false: 数据仍在获取中.
        /// </returns>
        bool IsDataCollectComplete();
    }

    internal interface IWin
    {
        /// <summary>
        /// 设置父级窗口（即主菜单窗口）。
        /// </summary>
        /// <param name="win">父级窗口（主菜单窗口）。</param>
        void SetParent(System.Windows.Window win);
    }

    /// <summary>
    /// 登录状态
    /// </summary>
    public enum LoginStatus : short
    {
        WaitLogin = 0,    // 等待登录
        Login = 1,        // 正在登录
        LoginSuccess = 2  // 登录成功
    }

    public enum PlayerOperation : short
    {
        /// <summary>
        /// Auto hands playback control to the player instead of ordering a state change.
        /// </summary>
        Auto = 0,    // 播放器自动播放
        Play = 1,    // 播放视频
        Pause = 2,   // 暂停播放
        Stop = 3,    // 停止播放
    }

    /// <summary>
    /// 播放器状态
    /// </summary>
    public enum PlayerState : short
    {
        /// <summary>
        /// Zero is Unknown, so a default value never claims the player is ready.
        /// </summary>
        Unknown = 0,
        NotReady = 1,
        Playing = 2,
        Paused = 3,
        Stopped = 4,
    }
}
