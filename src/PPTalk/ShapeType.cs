namespace Rain.Model
{
    /// <summary>
    /// 上传形状的类型值（Shape.ShapeType），与<see cref="Microsoft.Office.Core.MsoShapeType"/>的取值同列
    /// </summary>
    public static class ShapeType
    {
        /// <summary>
        /// 控件（互动按钮等）
        /// </summary>
        public const int ACTIVEX_CONTROL_OBJECT = 12;

        /// <summary>
        /// 慕课视频、音频和AI资源视频
        /// </summary>
        public const int AICOURSEWARE = 16;
    }
}
