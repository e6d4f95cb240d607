namespace Rain.Data.Conf
{
    /// <summary>
    /// 保存在服务器上的用户设置（/api/ppt_config）。
    /// </summary>
    public class RainUserConfig
    {
        public DanmakuConfig DanmakuConfig { get; set; } = new DanmakuConfig();
        public LectureSlidesConfig LectureSlidesConfig { get; set; } = new LectureSlidesConfig();
        public PreparationAssistantConfig PreparationAssistantConfig { get; set; }
        public bool? AIResourcePermission { get; set; }
        public int show_emoji { get; set; } = 1;

        /// <summary>
        /// 本地修改过、尚未与服务器确认。
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsModified { get; set; }

        public void SetProperties(RainUserConfig other)
        {
            if (other == null)
            {
                Reset();
                return;
            }
            DanmakuConfig.ShowAnim = other.DanmakuConfig.ShowAnim;
            DanmakuConfig.SpeedIndex = other.DanmakuConfig.SpeedIndex;
            LectureSlidesConfig.DelayingSendingSlides = other.LectureSlidesConfig.DelayingSendingSlides;
            LectureSlidesConfig.SlideNavInterval = other.LectureSlidesConfig.SlideNavInterval;
            LectureSlidesConfig.SlideWForExport = other.LectureSlidesConfig.SlideWForExport;
            PreparationAssistantConfig = other.PreparationAssistantConfig == null ? null : new PreparationAssistantConfig
            {
                Permission = other.PreparationAssistantConfig.Permission,
                ShowBtns = other.PreparationAssistantConfig.ShowBtns,
            };
            AIResourcePermission = other.AIResourcePermission;
            show_emoji = other.show_emoji;
            IsModified = other.IsModified;
        }

        public void Reset()
        {
            SetProperties(new RainUserConfig());
        }

        /// <summary>
        /// 两份设置的内容是否相同（IsModified 不比较）。
        /// </summary>
        public static bool Equals(RainUserConfig a, RainUserConfig b)
        {
            if (a == null || b == null)
            {
                return a == b;
            }
            return a.DanmakuConfig.ShowAnim == b.DanmakuConfig.ShowAnim
                && a.DanmakuConfig.SpeedIndex == b.DanmakuConfig.SpeedIndex
                && a.LectureSlidesConfig.DelayingSendingSlides == b.LectureSlidesConfig.DelayingSendingSlides
                && a.LectureSlidesConfig.SlideNavInterval == b.LectureSlidesConfig.SlideNavInterval
                && a.LectureSlidesConfig.SlideWForExport == b.LectureSlidesConfig.SlideWForExport
                && a.show_emoji == b.show_emoji;
        }
    }

    public class DanmakuConfig
    {
        public bool ShowAnim { get; set; } = true;
        /// <summary>弹幕速度档位（滑块位置）。</summary>
        public int SpeedIndex { get; set; } = 1;
    }

    public class LectureSlidesConfig
    {
        public const int STANDARD_WIDTH = 1280;
        public const int HIGH_WIDTH = 1920;

        /// <summary>放映时延迟发送课件页。</summary>
        public bool DelayingSendingSlides { get; set; }
        /// <summary>放映翻页上报间隔（毫秒）。</summary>
        public int SlideNavInterval { get; set; } = 2500;
        /// <summary>导出课件页图片的宽度（像素）。</summary>
        public int SlideWForExport { get; set; } = STANDARD_WIDTH;

        [Newtonsoft.Json.JsonIgnore]
        public bool IsHighResolution_Slides
        {
            get { return SlideWForExport > STANDARD_WIDTH; }
            set { SlideWForExport = value ? HIGH_WIDTH : STANDARD_WIDTH; }
        }

        [Newtonsoft.Json.JsonIgnore]
        public bool IsStandardResolution_Slides
        {
            get { return !IsHighResolution_Slides; }
        }
    }

    public class PreparationAssistantConfig
    {
        public bool Permission { get; set; }
        public bool ShowBtns { get; set; }
    }

    /// <summary>
    /// 用户设置接口的应答。
    /// </summary>
    public class RainUserConfigRet : RainRet
    {
        public RainUserConfig data { get; set; }
    }
}
