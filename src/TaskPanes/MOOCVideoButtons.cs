using System;
using System.Windows;
using Microsoft.Office.Interop.PowerPoint;
using Rain.Controls.ButtonStripBox;

namespace Rain.Video
{
    /// <summary>
    /// Button strip beside a selected video shape. Its button previews the video: a MOOC video in
    /// the video preview pane, an AI resource video in the companion program.
    /// </summary>
    public class MOOCVideoButtons : ShapeButtonStrip
    {
        private readonly ImageButton previewBtn = new ImageButton();
        private string _videoID;
        private string _envId;
        private string _mediaType;
        private string _resourceId;

        public MOOCVideoButtons(DocumentWindow wnd)
            : base(wnd)
        {
            previewBtn.Click += PreviewBtn_Click;
            panel.Children.Add(previewBtn);
            Loaded += (sender, e) => ApplyResources();
        }

        private void ApplyResources()
        {
            previewBtn.Text = RainData.Properties.Resources.String_MOOCVIDEOBUTTON_PREVIEW;
            double fontSize;
            if (double.TryParse(RainData.Properties.Resources.String_MOOCVIDEOBUTTON_FONTSIZE, out fontSize) && fontSize > 0)
            {
                previewBtn.FontSize = fontSize;
            }
        }

        /// <summary>
        /// For a MOOC video (videoID null: the id is read from the shape's media link).
        /// </summary>
        public void ShowWindow(string videoID, int type, Shape shape)
        {
            _videoID = videoID;
            _envId = null;
            ShowBeside(shape, null);
        }

        /// <summary>
        /// For a video of the AI resource library.
        /// </summary>
        public void ShowWindow(string envId, string mediaType, string resourceId, Shape shape)
        {
            _videoID = null;
            _envId = envId;
            _mediaType = mediaType;
            _resourceId = resourceId;
            ShowBeside(shape, null);
        }

        private void PreviewBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_envId != null)
                {
                    Globals.Ribbons.RainRibbon.PreviewResourceVideo(Globals.ThisAddIn.Application.ActivePresentation, _envId, _mediaType, _resourceId);
                }
                else if (_shape != null)
                {
                    string videoID = _videoID;
                    if (videoID == null)
                    {
                        string url = PPTTagUtils.GetRainShapeURL_Media(_shape);
                        videoID = url.Substring(url.LastIndexOf('/') + 1);
                    }
                    Globals.ThisAddIn.GetRainTaskPanes().GetVideoPreview().TrySetMOOCVideo(videoID, _shape);
                    Globals.ThisAddIn.ShowVideoPreview(false);
                }
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("MOOCVideoButtons Preview Failed. " + ex.ToString(), Definations.LogLevel.Error);
            }
        }
    }
}
