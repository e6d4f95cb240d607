namespace Rain.PPTalk
{
    /// <summary>
    /// 可导出为本地文件并上传的课件对象（幻灯片封面、形状、背景）
    /// </summary>
    public interface IUploadable
    {
        /// <summary>
        /// 导出文件的本地路径
        /// </summary>
        string LocalPath { get; set; }

        /// <summary>
        /// 所在幻灯片的索引
        /// </summary>
        int SlideIndex { get; set; }

        /// <summary>
        /// 上传后的地址
        /// </summary>
        string URL { get; set; }

        /// <summary>
        /// 导出到指定路径，成功时返回true
        /// </summary>
        bool Export(string path);
    }
}
