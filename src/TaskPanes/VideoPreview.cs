using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;
using RainData.Properties;

namespace Rain.Video
{
    /// <summary>
    /// Task pane of one MOOC video: shows which video it is and offers one action, INSERT (put
    /// the video on the current slide) or DELETE (remove the selected video shape).
    /// </summary>
    public class VideoPreview : UserControl
    {
        private readonly Label videoLabel = new Label();
        private readonly Button actionButton = new Button();
        private MOOCVideo _videoInfo;

        /// <summary>
        /// "INSERT" or "DELETE".
        /// </summary>
        public string action = "INSERT";

        public VideoPreview()
        {
            videoLabel.Dock = DockStyle.Top;
            videoLabel.Height = 48;
            actionButton.Dock = DockStyle.Top;
            actionButton.Click += ActionButton_Click;
            Controls.Add(actionButton);
            Controls.Add(videoLabel);
            VideoInfo = MOOCVideo.LoadingMOOCVideo;
            SetAction(action);
        }

        public MOOCVideo VideoInfo
        {
            get { return _videoInfo; }
            set
            {
                _videoInfo = value;
                videoLabel.Text = value == null ? "" : value.ID;
            }
        }

        /// <summary>
        /// The video shape the preview was opened from, or null.
        /// </summary>
        public Shape VideoShape { get; private set; }

        public void SetAction(string action)
        {
            this.action = action;
            actionButton.Text = action == "DELETE" ? Resources.String_VIDEOPREVIEW_DELETE : Resources.String_VIDEOPREVIEW_INSERT;
        }

        /// <summary>
        /// Previews the video of a selected shape.
        /// </summary>
        public void TrySetMOOCVideo(string videoID, Shape shape)
        {
            VideoShape = shape;
            VideoInfo = new MOOCVideo(videoID, MOOCVideoPPTHelper.GetMOOCFileType(shape));
        }

        /// <summary>
        /// The pane shows no player, so there is nothing to pause.
        /// </summary>
        public void PausePlayer()
        {
        }

        private void ActionButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (action == "DELETE")
                {
                    if (VideoShape != null)
                    {
                        VideoShape.Delete();
                        VideoShape = null;
                        VideoInfo = MOOCVideo.LoadingMOOCVideo;
                    }
                }
                else if (VideoInfo != null && VideoInfo.ID != MOOCVideo.LoadingMOOCVideo.ID)
                {
                    Slide slide = Globals.ThisAddIn.Application.ActiveWindow.View.Slide as Slide;
                    VideoShape = MOOCVideoPPTHelper.InsertMOOCVideo(slide, VideoInfo);
                    SetAction("DELETE");
                }
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("VideoPreview " + action + " Failed. " + ex.ToString(), Definations.LogLevel.Error);
            }
        }
    }
}
