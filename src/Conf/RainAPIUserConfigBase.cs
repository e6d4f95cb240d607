/*
 * Derived classes override UserID and Auth; callers set op and data before sending the body.
 */
namespace Rain.Conf
{
    /// <summary>
    /// 用户配置接口（/api/ppt_config）的请求体：用户身份加上操作与数据。
    /// </summary>
    public abstract class RainAPIUserConfigBase
    {
        public virtual long UserID { get; }
        public virtual string Auth { get; }
        public string op { get; set; }
        public object data { get; set; }
    }
}
