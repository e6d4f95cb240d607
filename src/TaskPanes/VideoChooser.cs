namespace Rain.Video
{
    /// <summary>
    /// Task pane with the MOOC video library page. A video chosen there opens in the video
    /// preview, ready to be inserted.
    /// </summary>
    public class VideoChooser : LibraryPane
    {
        public VideoChooser()
            : base("/v2/web/repository/videolib")
        {
            web.Navigating += Web_Navigating;
        }

        /// <summary>
        /// The page links a video as rain://xtvideo/id/{id} or rain://xtaudio/id/{id}, the form
        /// PPTTagUtils.GetRainShapeURL_Media gives a video shape.
        /// </summary>
        private void Web_Navigating(object sender, RainWebControl.WebNavigatingEventArgs e)
        {
            string url = e.Url.OriginalString;
            bool audio = url.StartsWith("rain://xtaudio/id/");
            if (audio || url.StartsWith("rain://xtvideo/id/"))
            {
                e.Cancel = true;
                VideoPreview preview = Globals.ThisAddIn.GetRainTaskPanes().GetVideoPreview();
                preview.VideoInfo = new MOOCVideo(url.Substring(url.LastIndexOf('/') + 1), audio ? PPTTagUtils.MOOC_FILETYPE_AUDIO : PPTTagUtils.MOOC_FILETYPE_VIDEO);
                Globals.ThisAddIn.ShowVideoPreview(true);
            }
        }
    }
}
