/*
 * Holds two product versions, one stable and one beta, on a response type that extends RainRet.
 */
using Rain.Data;

namespace Rain
{
    /// <summary>
    /// 插件版本升级应答
    /// </summary>
    public class AddinVersionRet : RainRet
    {
        public ProductVersion Stable
        {
            get;
            set;
        }

        public ProductVersion Beta
        {
            get;
            set;
        }
    }
}
