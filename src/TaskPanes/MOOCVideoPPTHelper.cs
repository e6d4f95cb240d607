using Microsoft.Office.Interop.PowerPoint;

namespace Rain
{
    /// <summary>
    /// Reads and writes the tags that make a shape a MOOC video or audio.
    /// </summary>
    internal static class MOOCVideoPPTHelper
    {
        internal static string GetMOOCVideoID(Shape shape)
        {
            return PPTTagUtils.GetShapeTag(shape, PPTTagUtils.MOOC_VIDEO_TAG);
        }

        /// <summary>
        /// A shape without a file type is a video.
        /// </summary>
        internal static int GetMOOCFileType(Shape shape)
        {
            int type;
            return int.TryParse(PPTTagUtils.GetShapeTag(shape, PPTTagUtils.MOOC_FILETYPE_TAG), out type) ? type : PPTTagUtils.MOOC_FILETYPE_VIDEO;
        }

        /// <summary>
        /// Inserts the video as a tagged shape in the middle of the slide.
        /// </summary>
        internal static Shape InsertMOOCVideo(Slide slide, Video.MOOCVideo video)
        {
            Shape shape = AddMediaShape(slide);
            PPTTagUtils.SetShapeTag(shape, PPTTagUtils.MOOC_VIDEO_TAG[0], video.ID);
            PPTTagUtils.SetShapeTag(shape, PPTTagUtils.MOOC_FILETYPE_TAG[0], video.FileType.ToString());
            return shape;
        }

        /// <summary>
        /// A 16:9 rectangle half as wide as the slide, in its middle, for a video to be tagged on.
        /// </summary>
        internal static Shape AddMediaShape(Slide slide)
        {
            Presentation pres = slide.Parent as Presentation;
            float width = pres.PageSetup.SlideWidth / 2;
            float height = width * 9 / 16;
            return slide.Shapes.AddShape(Microsoft.Office.Core.MsoAutoShapeType.msoShapeRectangle,
                (pres.PageSetup.SlideWidth - width) / 2, (pres.PageSetup.SlideHeight - height) / 2, width, height);
        }
    }
}
