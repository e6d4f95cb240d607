namespace Rain
{
    /// <summary>
    /// 课件权限校验结果
    /// </summary>
    public class RainCourseInfo
    {
        /// <summary>
        /// 当前用户无权使用该课件
        /// </summary>
        public bool Denied { get; set; }
    }

    /// <summary>
    /// 课件权限校验的返回
    /// </summary>
    public class RainCourseRet : RainRet
    {
        public RainCourseInfo data { get; set; }
    }
}
