namespace Rain.Definations
{
    public static class Constants
    {
        /// <summary>
        /// 生成用户标识码时的加密密钥（只含 base64 字符，长度不足时由 Utils 按 KEY_LENGTH 补齐）。
        /// </summary>
        public const string RAINPASSWORD = "RainCoursewareUserCode";

        /// <summary>
        /// 课件授权校验接口。
        /// </summary>
        public const string API_RAIN_COURSEWARE_VERIFY = "/api/courseware/verify";
    }
}
