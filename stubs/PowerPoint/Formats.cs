// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint): not the real library.
// Fill, line, shadow and 3-D formats of a shape: plain values kept in memory.
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public class FillFormat
    {
        private MsoTriState _visible = MsoTriState.msoTrue;

        public MsoTriState Visible
        {
            get => _visible;
            set
            {
                _visible = value;
                if (value == MsoTriState.msoTrue && Type == 0) Type = MsoFillType.msoFillSolid;
            }
        }

        public ColorFormat ForeColor { get; private set; } = new ColorFormat { RGB = 0xFFFFFF };
        public ColorFormat BackColor { get; private set; } = new ColorFormat { RGB = 0xFFFFFF };
        public float Transparency { get; set; }
        public MsoFillType Type { get; private set; } = MsoFillType.msoFillSolid;

        public int GradientColorType => 0;
        public int GradientStyle => 0;
        public int GradientVariant => 0;
        public int Pattern => 0;
        public int PresetGradientType => 0;
        public int PresetTexture => 0;
        public int TextureType => 0;

        public void Solid()
        {
            Type = MsoFillType.msoFillSolid;
            _visible = MsoTriState.msoTrue;
        }

        /// <summary>Fills the shape with the picture in the file.</summary>
        public void UserPicture(string PictureFile)
        {
            if (!System.IO.File.Exists(PictureFile)) throw new System.IO.FileNotFoundException("Picture not found.", PictureFile);
            Type = MsoFillType.msoFillPicture;
            _visible = MsoTriState.msoTrue;
        }

        internal FillFormat Clone()
        {
            FillFormat f = (FillFormat)MemberwiseClone();
            f.ForeColor = new ColorFormat { RGB = ForeColor.RGB };
            f.BackColor = new ColorFormat { RGB = BackColor.RGB };
            return f;
        }
    }

    public class LineFormat
    {
        public MsoTriState Visible { get; set; } = MsoTriState.msoTrue;
        public ColorFormat ForeColor { get; private set; } = new ColorFormat();
        public ColorFormat BackColor { get; private set; } = new ColorFormat { RGB = 0xFFFFFF };
        public float Weight { get; set; } = 0.75f;
        public MsoLineDashStyle DashStyle { get; set; } = MsoLineDashStyle.msoLineSolid;
        public MsoLineStyle Style { get; set; } = MsoLineStyle.msoLineSingle;
        /// <summary>
        /// Read-only here and always 0, while in PowerPoint LineFormat.Transparency can be set as
        /// well as read.
        /// </summary>
        public float Transparency { get; }
        public int BeginArrowheadLength => 0;
        public int BeginArrowheadStyle => 0;
        public int BeginArrowheadWidth => 0;
        public int EndArrowheadLength => 0;
        public int EndArrowheadStyle => 0;
        public int EndArrowheadWidth => 0;
        public MsoTriState InsetPen => MsoTriState.msoFalse;
        public int Pattern => 0;

        internal LineFormat Clone()
        {
            LineFormat l = (LineFormat)MemberwiseClone();
            l.ForeColor = new ColorFormat { RGB = ForeColor.RGB };
            l.BackColor = new ColorFormat { RGB = BackColor.RGB };
            return l;
        }
    }

    public class ShadowFormat
    {
        /// <summary>0 when the shape has no shadow.</summary>
        public int Type { get; }
        /// <summary>
        /// The shadow values here are fixed, with no shadow, zero offsets and zero blur, and none
        /// can be set; in PowerPoint, Visible, OffsetX, OffsetY, Blur, Size and Transparency of
        /// ShadowFormat are read/write.
        /// </summary>
        public MsoTriState Visible { get; } = MsoTriState.msoFalse;
        public float Size { get; }
        public MsoShadowStyle Style { get; } = MsoShadowStyle.msoShadowStyleMixed;
        public float Blur { get; }
        public float OffsetX { get; }
        public float OffsetY { get; }
        public float Transparency { get; }
        public ColorFormat ForeColor { get; private set; } = new ColorFormat();
        public MsoTriState Obscured => MsoTriState.msoFalse;
        public MsoTriState RotateWithShape => MsoTriState.msoFalse;

        internal ShadowFormat Clone()
        {
            ShadowFormat s = (ShadowFormat)MemberwiseClone();
            s.ForeColor = new ColorFormat { RGB = ForeColor.RGB };
            return s;
        }
    }

    public class ThreeDFormat
    {
        /// <summary>
        /// Every 3-D value is fixed here, and ContourColor and ExtrusionColor are null; in
        /// PowerPoint these properties can be set and the two colors are ColorFormat objects.
        /// </summary>
        public float BevelBottomDepth => 0;
        public float BevelBottomInset => 0;
        public int BevelBottomType => 0;
        public float BevelTopDepth => 0;
        public float BevelTopInset => 0;
        public int BevelTopType => 0;
        public ColorFormat ContourColor { get; }
        public float ContourWidth => 0;
        public float Depth => 0;
        public ColorFormat ExtrusionColor { get; }
        public int ExtrusionColorType => 0;
        public float LightAngle => 0;
        public MsoTriState Perspective => MsoTriState.msoFalse;
        public int PresetCamera => 0;
        public int PresetExtrusionDirection => 0;
        public int PresetLighting => 0;
        public int PresetLightingDirection => 0;
        public int PresetMaterial => 0;
        public int PresetThreeDFormat => 0;
        public MsoTriState ProjectText => MsoTriState.msoFalse;
        public float RotationX => 0;
        public float RotationY => 0;
        public float RotationZ => 0;
        public MsoTriState Visible => MsoTriState.msoFalse;
        public float Z => 0;
    }
}
