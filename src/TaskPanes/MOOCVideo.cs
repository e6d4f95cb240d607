namespace Rain.Video
{
    /// <summary>
    /// A video or audio of the MOOC library, known by its library id (the MOOCVideo tag of the
    /// shape it is inserted as).
    /// </summary>
    public class MOOCVideo
    {
        /// <summary>
        /// Shown by the preview while no video is set yet; it is never inserted.
        /// </summary>
        public static readonly MOOCVideo LoadingMOOCVideo = new MOOCVideo("", PPTTagUtils.MOOC_FILETYPE_VIDEO);

        public MOOCVideo(string id, int fileType)
        {
            ID = id;
            FileType = fileType;
        }

        public string ID { get; private set; }

        /// <summary>
        /// PPTTagUtils.MOOC_FILETYPE_VIDEO or MOOC_FILETYPE_AUDIO.
        /// </summary>
        public int FileType { get; private set; }
    }
}
