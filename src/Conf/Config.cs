/*
 * Holds static product and server settings selected by CONFIG_INDEX. The product name, logo and
 * server host are looked up by that index, and the link and log URLs are rebuilt from the host on
 * every read, so changing CONFIG_INDEX changes them at once. Only index 0 has a host; any other
 * index gives an empty host, so the URLs become bare paths such as /api/behavior_log. The
 * switchable index list comes from ConfigHelper and is parsed once.
 */
using System;
using System.Drawing;
using Rain.Definations;

namespace Rain.Conf
{
    /// <summary>
    /// 产品与服务器配置。每个配置索引对应一个产品（服务环境）；索引 0 为本机服务。
    /// 其余索引只保留代码中出现的名称，没有服务器地址，因此不会发出请求。
    /// </summary>
    public static class Config
    {
        public const string PRODUCT_VERSION = "5.7.0.1";
        public const string PRODUCT_ID = "RainClassroom";

        public static bool IS_DEBUG = false;
        public static LogLevel LOG_LEVEL = LogLevel.Low;
        public static bool SAVEFILEFORDEBUGLOG = false;
        public static bool USEIEPROXY = true;

        /// <summary>
        /// 服务协议编号（随日志与诊断信息上报）。
        /// </summary>
        public const int SERVER_INDEX = 3;

        /// <summary>
        /// 各配置索引的产品名称，下标即配置索引。
        /// </summary>
        private static readonly string[] PRODUCT_NAMES = new string[]
        {
            "Standard", "Thunder", "Cloud", "Global", "Hetang", "Changjiang", "Huanghe", "Wind", "Banana",
            "AliCloudDev", "HetangEKS", "ChangjiangEKS", "HuangheEKS", "GuangcaiEKS", "Guangcai",
            "Calrevex Weike", "Guangzhou HWS", "Yudou",
        };

        /// <summary>
        /// 各配置索引的服务器地址，下标即配置索引。只有本机（索引 0）有地址。
        /// </summary>
        private static readonly string[] SERVER_HOSTS = new string[]
        {
            "http://127.0.0.1:5380",
        };

        /// <summary>
        /// 当前使用的配置索引。
        /// </summary>
        public static int CONFIG_INDEX { get; set; }

        /// <summary>
        /// This is the cached parsed list. While it is null, the next read parses
        /// ConfigHelper.CurConfigIndexesStr again, so assigning null forces a re-parse.
        /// </summary>
        private static int[] _configIndexes = null;
        /// <summary>
        /// 可切换的配置索引列表：注册表里保存的列表，没有时为全部产品。
        /// </summary>
        public static int[] CONFIG_INDEXES
        {
            get
            {
                if (_configIndexes == null)
                {
                    // The parse never yields an empty array: with no valid number the list is just
                    // index 0.
                    _configIndexes = ConfigHelper.ParseConfigIndexes(ConfigHelper.CurConfigIndexesStr);
                }
                return _configIndexes;
            }
            set { _configIndexes = value; }
        }

        /// <summary>
        /// 是否在注册表中指定了默认配置索引。
        /// </summary>
        public static bool IsDefaultConfigIndexSpecified
        {
            // Read from the registry on every call, not cached; a stored negative number counts as
            // not specified.
            get { return ConfigHelper.CurDefaultConfigIndexValue >= 0; }
        }

        /// <summary>
        /// Is -1 when nothing usable is stored, so check IsDefaultConfigIndexSpecified first.
        /// </summary>
        public static int DEFAULT_CONFIG_INDEX
        {
            get { return ConfigHelper.CurDefaultConfigIndexValue; }
        }

        /// <summary>
        /// 当前配置索引的服务器地址（没有地址时为空串）。
        /// </summary>
        public static string SERVER_HOST
        {
            get
            {
                // An out-of-range index, including a negative one, gives an empty string rather
                // than an exception.
                return CONFIG_INDEX >= 0 && CONFIG_INDEX < SERVER_HOSTS.Length ? SERVER_HOSTS[CONFIG_INDEX] : string.Empty;
            }
        }

        public static string PRODUCT_NAME
        {
            get { return productName(CONFIG_INDEX); }
        }

        public static string productName(int index)
        {
            // An index outside the table falls back to the name of index 0; for example
            // productName(30) returns the first name.
            return index >= 0 && index < PRODUCT_NAMES.Length ? PRODUCT_NAMES[index] : PRODUCT_NAMES[0];
        }

        /// <summary>
        /// 产品图标：雨豆（17）用自己的图标，其余产品用当前的常规图标。
        /// </summary>
        public static Image productLogo(int index, bool small)
        {
            // Only index 17 has its own image; every other index, in range or not, gets the normal
            // logo.
            if (index == (int)Definations.PRODUCT.SHANG_LEARN)
            {
                return global::RainData.Properties.Resources.yudou34;
            }
            return global::RainData.CResources.NormalLogo;
        }

        public static Image PRODUCTLARGELOGO
        {
            get { return productLogo(CONFIG_INDEX, false); }
        }

        /// <summary>
        /// 网页链接（在浏览器中打开）。参数：用户编号、加密令牌、协议版本、语言、跳转路径。
        /// </summary>
        public static string PPT_LINKS
        {
            // This is a composite format string; callers fill {0} to {4} with string.Format.
            get { return SERVER_HOST + "/v/index/ppt_link?uid={0}&token={1}&ver={2}&lang={3}&next={4}"; }
        }

        /// <summary>
        /// 分享链接。参数：用户编号、加密令牌、协议版本、语言。
        /// </summary>
        public static string ADD_LINK
        {
            get { return SERVER_HOST + "/v/index/ppt_share?uid={0}&token={1}&ver={2}&lang={3}"; }
        }

        /// <summary>
        /// 课件市场。参数：用户编号、加密令牌、协议版本。
        /// </summary>
        public static string RAIN_COURSE_MARKET
        {
            get { return SERVER_HOST + "/v/course_market?uid={0}&token={1}&ver={2}"; }
        }

        /// <summary>
        /// 行为日志上报地址。
        /// </summary>
        public static string LOG_URL
        {
            get { return SERVER_HOST + "/api/behavior_log"; }
        }

        /// <summary>
        /// 上传时所有存储服务都已被忽略（连续失败），此时上传不再立即重试。
        /// </summary>
        public static bool Upload_AreAllProvidersIgnored
        {
            // Read through to the upload client each time.
            get { return Utils.UploadClient.AreAllProvidersIgnored; }
        }

        /// <summary>
        /// 插件版本号的数值形式：主版本 * 10000 + 次版本 * 100 + 修订号，例如 5.7.0.1 为 50700。
        /// </summary>
        public static int GetAddinVersionNumber()
        {
            string[] parts = PRODUCT_VERSION.Split('.');
            int number = 0;
            // Only the first three parts count, two decimal digits each; the fourth part is
            // ignored, and a part that does not parse adds 0 because TryParse sets n to 0.
            for (int i = 0; i < 3; i++)
            {
                int n = 0;
                if (i < parts.Length)
                {
                    int.TryParse(parts[i], out n);
                }
                number = number * 100 + n;
            }
            return number;
        }
    }
}
