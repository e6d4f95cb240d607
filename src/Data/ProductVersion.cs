using System;

namespace Rain.Data
{
    /// <summary>
    /// 一个发布版本：版本号、发布日期、更新说明、下载地址和重要提示。
    /// </summary>
    public class ProductVersion
    {
        public string Version { get; set; }
        public DateTime LaunchDate { get; set; }
        public string ChangeLog { get; set; }
        public string DownloadURL { get; set; }
        public string important_info { get; set; }

        /// <summary>
        /// version 比本版本旧时为 true，即本版本是更新的版本。
        /// </summary>
        public bool ElderThan(string version)
        {
            return Utils.VersionCompare(this.Version, version);
        }
    }

    /// <summary>
    /// 版本检查应答中的一个版本。
    /// </summary>
    public class VersionItem : ProductVersion
    {
    }

    /// <summary>
    /// 版本检查应答：稳定版与测试版，没有时为 null。
    /// </summary>
    public class VersionRet : RainRet
    {
        public VersionItem Stable { get; set; }
        public VersionItem Beta { get; set; }
    }
}
