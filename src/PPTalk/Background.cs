/*
 * Describes a slide's background for upload. A solid fill is carried as an HTML color string. Any
 * other fill is captured by rendering the sample slide to a JPG with its shapes hidden, and with
 * its master shapes hidden too when a fill was given. The constructors fix Type, Color and
 * Transparency, while URL and LocalPath are left for the caller to set; Data then picks Color or
 * URL by Type. Export changes the slide's visibility settings and switches them back after the
 * export attempt, using the list from HideVisibleShapes so that only the shapes it hid are shown
 * again.
 */
using System.Collections.Generic;
using Microsoft.Office.Interop.PowerPoint;
using System.Drawing;
using System;
using Microsoft.Office.Core;
using Newtonsoft.Json;

namespace Rain.PPTalk
{
    public class Background : IUploadable
    {
        public const string FILL_PICTURE = "FillPicture";
        public const string FILL_SOLID = "FillSolid";
        /// <summary>
        /// The slide whose rendering supplies the picture for non-solid fills; Export hides and
        /// restores shapes on it.
        /// </summary>
        private Microsoft.Office.Interop.PowerPoint.Slide sampleSlide;
        /// <summary>
        /// True only when built from a real fill; only then does Export hide the master shapes, so
        /// in the no-fill case master art stays in the image.
        /// </summary>
        private bool _hasBackground;

        public Background(Microsoft.Office.Interop.PowerPoint.FillFormat background, Microsoft.Office.Interop.PowerPoint.Slide sample)
        {
            sampleSlide = sample;
            _hasBackground = true;
            switch (background.Type)
            {
                case MsoFillType.msoFillSolid:
                    Type = FILL_SOLID;
                    // ForeColor.RGB is a Win32 color with red in the low byte, so FromWin32
                    // reorders it. For example, 0x0000FF becomes the unnamed color written as
                    // "#FF0000".
                    Color = ColorTranslator.ToHtml(ColorTranslator.FromWin32(background.ForeColor.RGB));
                    break;
                case MsoFillType.msoFillPicture:
                // Picture fills and every other fill type fall here, so they are all exported as
                // an image.
                default:
                    Type = FILL_PICTURE;
                    break;
            }
            Transparency = background.Transparency;
            URL = null;
        }

        public Background(Microsoft.Office.Interop.PowerPoint.Slide sample)
        {
            sampleSlide = sample;
            _hasBackground = false;
            Type = FILL_PICTURE;
            // With no fill given, the type is still picture and transparency is 1, so Export still
            // renders the slide.
            Transparency = 1f;
            URL = null;
        }

        [JsonIgnore]
        public int Index { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// The single value sent for the background: the HTML color for solid fills, otherwise URL,
        /// which is null until set.
        /// </summary>
        public string Data
        {
            get
            {
                switch (Type)
                {
                    case FILL_SOLID:
                        return Color;
                    case FILL_PICTURE:
                        return URL;
                    default:
                        return URL;
                }
            }
        }

        [JsonIgnore]
        public string URL { get; set; }

        [JsonIgnore]
        public string Color { get; set; }

        public float Transparency { get; set; }

        [JsonIgnore]
        public string LocalPath { get; set; }

        [JsonIgnore]
        public bool ExportRequired
        {
            get
            {
                return Type != FILL_SOLID;
            }
        }

        [JsonIgnore]
        public int SlideIndex { get; set; }

        /// <summary>
        /// Writes a JPG of the slide background to path and returns true only if the slide export
        /// succeeded. Solid fills return false at once, and any COM error outside the inner guarded
        /// steps also yields false.
        /// </summary>
        public bool Export(string path)
        {
            if (!ExportRequired)
            {
                return false;
            }

            try
            {
                // The master-shape setting is remembered so that it is switched back only if this
                // call turned it off.
                bool hasMaster = sampleSlide.DisplayMasterShapes == MsoTriState.msoTrue;
                if (_hasBackground && hasMaster)
                {
                    sampleSlide.DisplayMasterShapes = MsoTriState.msoFalse;
                }
                // Range(Missing) covers every shape on the slide: Visible is msoTrue when all are
                // shown and msoTriStateMixed when only some are. If reading it throws, the value
                // stays msoFalse and no shapes are hidden.
                MsoTriState shapesVisible = MsoTriState.msoFalse;
                try
                {
                    shapesVisible = sampleSlide.Shapes.Range(System.Type.Missing).Visible;
                }
                catch
                {
                }

                List<Microsoft.Office.Interop.PowerPoint.Shape> hiddenShapes = null;
                if (shapesVisible == MsoTriState.msoTrue)
                {
                    try
                    {
                        sampleSlide.Shapes.Range(System.Type.Missing).Visible = MsoTriState.msoFalse;
                    }
                    catch
                    {
                    }
                }
                else if (shapesVisible == MsoTriState.msoTriStateMixed)
                {
                    // With mixed visibility, only the shapes visible now are hidden and
                    // remembered, so shapes that were already hidden stay hidden afterwards. Shape
                    // indexes start at 1.
                    hiddenShapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>();
                    for (int i = 1; i <= sampleSlide.Shapes.Count; i++)
                    {
                        var ret = HideVisibleShapes(sampleSlide.Shapes[i]);
                        if (ret != null && ret.Count > 0)
                        {
                            hiddenShapes.AddRange(ret);
                        }
                    }
                }

                // A failed export still falls through to the restore steps below, and this flag
                // carries the result.
                bool exported = false;
                try
                {
                    sampleSlide.Export(path, "JPG", 0, 0);
                    exported = true;
                }
                catch
                {
                }
                // Restoring mirrors the hiding branch: show all, or show only the remembered
                // shapes.
                if (shapesVisible == MsoTriState.msoTrue)
                {
                    try
                    {
                        sampleSlide.Shapes.Range(System.Type.Missing).Visible = MsoTriState.msoTrue;
                    }
                    catch
                    {
                    }
                }
                else if (shapesVisible == MsoTriState.msoTriStateMixed)
                {
                    if (hiddenShapes != null && hiddenShapes.Count > 0)
                    {
                        foreach (Microsoft.Office.Interop.PowerPoint.Shape shape in hiddenShapes)
                        {
                            shape.Visible = MsoTriState.msoTrue;
                        }
                    }
                }

                if (_hasBackground && hasMaster)
                {
                    sampleSlide.DisplayMasterShapes = MsoTriState.msoTrue;
                }
                return exported;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Hides the shape if it is fully visible and returns it. For a group whose children differ
        /// in visibility, it recurses into GroupItems (1-based) and returns the children it hid.
        /// Already hidden shapes yield an empty list.
        /// </summary>
        private List<Microsoft.Office.Interop.PowerPoint.Shape> HideVisibleShapes(Microsoft.Office.Interop.PowerPoint.Shape shape)
        {
            List<Microsoft.Office.Interop.PowerPoint.Shape> hiddenShapes = new List<Microsoft.Office.Interop.PowerPoint.Shape>();

            if (shape.Visible == MsoTriState.msoTrue)
            {
                hiddenShapes.Add(shape);
                shape.Visible = MsoTriState.msoFalse;
            }
            else if (shape.Visible == MsoTriState.msoTriStateMixed &&
                    shape.Type == MsoShapeType.msoGroup)
            {
                for (int i = 1; i <= shape.GroupItems.Count; i++)
                {
                    var ret = HideVisibleShapes(shape.GroupItems[i]);
                    if (ret != null && ret.Count > 0)
                    {
                        hiddenShapes.AddRange(ret);
                    }
                }
            }
            return hiddenShapes;
        }
    }
}
