/*
 * Feature switches are public static fields rather than constants, so code may change them at run
 * time and every reader sees the new value at once.
 */
namespace Rain.Conf
{
    /// <summary>
    /// 产品功能开关。
    /// </summary>
    public static class FuncStatus
    {
        /// <summary>个人版（影响版本检查的参数）。</summary>
        public static bool IsPersonal = false;
        /// <summary>是否允许在各产品（配置索引）之间切换。</summary>
        public static bool SwitchRain = true;
        /// <summary>是否支持在电脑上用短信或密码登录。</summary>
        public static bool IsPCLoginSupported = true;
        /// <summary>客户端程序随 PowerPoint 关闭，不提供开机启动设置。</summary>
        public static bool CloseExeWithoutClient = false;
        public static bool IsPotSupported = true;
        public static bool IsWhiteBoardSupported = true;
        /// <summary>插件只为当前用户部署（按 Office 2007 上报）。</summary>
        public static bool DeployedForCurUser = false;
    }
}
