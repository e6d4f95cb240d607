/*
 * Gives names to the configuration indexes that code treats as special products.
 */
namespace Rain.Conf.Definations
{
    /// <summary>
    /// 与配置索引（Config.CONFIG_INDEX）对应的定制产品。
    /// </summary>
    public enum PRODUCT
    {
        CALREVEX_WEIKE = 15,
        GUANGZHOU_HWS = 16,
        SHANG_LEARN = 17,
    }
}
