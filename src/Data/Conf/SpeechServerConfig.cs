namespace Rain.Data.Conf
{
    public static class SpeechServerConfig
    {
        /// <summary>
        /// The server environments by config index, as the settings form's server page numbers
        /// them (the Tag of each ServerRadioBtn_*).
        /// </summary>
        public enum ServerConfigForPost
        {
            本机 = 0,
            雷堂 = 1,
            云堂 = 2,
            全球 = 3,
            禾棠 = 4,
            长江 = 5,
            黄河 = 6,
            风堂 = 7,
            香蕉 = 8,
            内堂 = 9,
            禾棠EKS = 10,
            长江EKS = 11,
            黄河EKS = 12,
            光彩EKS = 13,
            光彩 = 14
        }
    }
}
