namespace Rain.Data.Conf
{
    /// <summary>
    /// 本机设置（与客户端程序同步），目前为手写板/白板设置。
    /// </summary>
    public class RainLocalConfig
    {
        public BoardConfig BoardConfig { get; set; } = new BoardConfig();

        /// <summary>
        /// 复制 other 的设置；两种笔的颜色是否改变由 ref 参数带回。
        /// </summary>
        public void SetProperties(RainLocalConfig other, ref bool isPenColor1Changed, ref bool isPenColor2Changed)
        {
            BoardConfig b = other.BoardConfig;
            isPenColor1Changed = BoardConfig.PotPenColor1 != b.PotPenColor1;
            isPenColor2Changed = BoardConfig.PotPenColor2 != b.PotPenColor2;
            BoardConfig.PotBtnType_Display = b.PotBtnType_Display;
            BoardConfig.PotBtnType_Device = b.PotBtnType_Device;
            BoardConfig.PotFrameAngle_Display = b.PotFrameAngle_Display;
            BoardConfig.PotFrameAngle_Device = b.PotFrameAngle_Device;
            BoardConfig.PotEraserThreshold_Display = b.PotEraserThreshold_Display;
            BoardConfig.PotEraserThreshold_Device = b.PotEraserThreshold_Device;
            BoardConfig.PotPenSize_Display = b.PotPenSize_Display;
            BoardConfig.PotPenSize_Device = b.PotPenSize_Device;
            BoardConfig.PotPenColor1 = b.PotPenColor1;
            BoardConfig.PotPenColor2 = b.PotPenColor2;
        }
    }

    /// <summary>
    /// 手写板设置。_Display 为设置界面上的值，_Device 为设备当前的值。
    /// </summary>
    public class BoardConfig
    {
        public int PotBtnType_Display { get; set; }
        public int PotBtnType_Device { get; set; }
        public int PotFrameAngle_Display { get; set; }
        public int PotFrameAngle_Device { get; set; }
        public int PotEraserThreshold_Display { get; set; }
        public int PotEraserThreshold_Device { get; set; }
        public int PotPenSize_Display { get; set; }
        public int PotPenSize_Device { get; set; }
        public int PotPenColor1 { get; set; }
        public int PotPenColor2 { get; set; }
    }
}
