/*
 * Detects and builds a preview presentation. IsPreview checks the first slide with
 * PPTTagUtils.IsPreviewTitle. PreparePreview creates a new windowed presentation, strips the
 * master's placeholders and custom layouts, and sets a vertical on-screen 16:10 size. It then adds
 * one layout with a centered title and inserts one tagged slide that uses it.
 */
using System.Collections.Generic;
using System.Drawing.Text;
using System.Drawing;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Core;
using System.Windows;
using System.Windows.Forms;

namespace Rain.PPTalk
{
    public class Preview
    {
        public static bool IsPreview(Presentation Pres)
        {
            bool isPreview = false;
            try
            {
                // Slides are 1-based; an empty presentation or any COM error counts as not a
                // preview.
                if (Pres.Slides.Count > 0)
                {
                    isPreview = Rain.PPTTagUtils.IsPreviewTitle(Pres.Slides[1]);
                }
            }
            catch
            {
            }
            return isPreview;
        }

        public static Presentation PreparePreview()
        {
            List<Microsoft.Office.Interop.PowerPoint.Shape> mShapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
            // msoTrue opens the new presentation in a window.
            Presentation new_pre = Rain.Globals.ThisAddIn.Application.Presentations.Add(MsoTriState.msoTrue);

            foreach (Microsoft.Office.Interop.PowerPoint.Shape s in new_pre.SlideMaster.Shapes.Placeholders)
            {
                mShapes.Add(s);
            }
            // Placeholders were copied to a list first, because deleting while enumerating the
            // live collection would skip items as it shrinks.
            foreach (Microsoft.Office.Interop.PowerPoint.Shape s in mShapes)
            {
                s.Delete();
            }
            List<CustomLayout> mCustomLayouts = new List<CustomLayout>();
            foreach (CustomLayout layout in new_pre.SlideMaster.CustomLayouts)
            {
                mCustomLayouts.Add(layout);
            }
            // The same two-pass delete for layouts leaves the master with no custom layouts before
            // one is added.
            foreach (CustomLayout layout in mCustomLayouts)
            {
                layout.Delete();
            }
            new_pre.PageSetup.SlideOrientation = MsoOrientation.msoOrientationVertical;

            new_pre.PageSetup.SlideSize = PpSlideSizeType.ppSlideSizeOnScreen16x10;
            // With no layouts left, index 1 places the new layout first.
            CustomLayout previewLayout = new_pre.SlideMaster.CustomLayouts.Add(1);
            previewLayout.Name = "雨课堂课前预习";
            if (previewLayout.Shapes.HasTitle == MsoTriState.msoTrue)
            {
                Microsoft.Office.Interop.PowerPoint.Shape shape = previewLayout.Shapes.Title;
                shape.TextFrame.HorizontalAnchor = MsoHorizontalAnchor.msoAnchorCenter;
                shape.TextFrame.VerticalAnchor = MsoVerticalAnchor.msoAnchorMiddle;
                shape.TextFrame.Orientation = MsoTextOrientation.msoTextOrientationHorizontal;
                shape.TextFrame.TextRange.Font.Size = 26;
                shape.TextFrame.TextRange.Text = "请填写课件标题";
                // Centers the title vertically; for example, a 100-pt title on a 720-pt layout
                // gets a Top of 310.
                shape.Top = (previewLayout.Height - shape.Height) / 2;
            }
            // Adds the slide at position 1 with the new layout and tags it with PREVIEW_TAG set to
            // "PreviewTitle".
            PPTTagUtils.SetSlideTag(new_pre.Slides.AddSlide(1, previewLayout), PPTTagUtils.PREVIEW_TAG, "PreviewTitle", false);
            return new_pre;
        }
    }
}
