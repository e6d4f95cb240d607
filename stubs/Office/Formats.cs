// Stand-in for Office core's object model (Microsoft.Office.Core): not the real library.
// Colour, fill, shadow, glow, reflection and soft-edge formats: plain values kept in memory.
using System;

namespace Microsoft.Office.Core
{
    public class ColorFormat
    {
        private readonly Func<int> _get;
        private readonly Action<int> _set;
        private readonly Func<MsoColorType> _type;
        private int _rgb;

        public ColorFormat() { }

        internal ColorFormat(Func<int> get, Action<int> set, Func<MsoColorType> type = null)
        {
            _get = get;
            _set = set;
            _type = type;
        }

        /// <summary>The colour as an Office RGB value (red in the low byte).</summary>
        public int RGB
        {
            get => _get != null ? _get() : _rgb;
            set { if (_set != null) _set(value); else _rgb = value; }
        }

        public MsoColorType Type => _type != null ? _type() : MsoColorType.msoColorTypeRGB;
        public float Brightness { get; set; }
        public float TintAndShade { get; set; }
    }

    public class FillFormat
    {
        public MsoTriState Visible { get; set; } = MsoTriState.msoTrue;
        public ColorFormat ForeColor { get; } = new ColorFormat { RGB = 0xFFFFFF };
        public ColorFormat BackColor { get; } = new ColorFormat { RGB = 0xFFFFFF };
        public MsoFillType Type => MsoFillType.msoFillSolid;
        public int GradientColorType => 0;
        public int GradientStyle => 0;
        public int GradientVariant => 0;
        public int Pattern => 0;
        public int PresetGradientType => 0;
        public int PresetTexture => 0;
        public int TextureType => 0;
    }

    public class ShadowFormat
    {
        public int Type { get; set; }
        public MsoTriState Visible { get; set; } = MsoTriState.msoFalse;
        public float Size { get; set; }
        public MsoShadowStyle Style { get; set; } = MsoShadowStyle.msoShadowStyleMixed;
        public float Blur { get; set; }
        public float OffsetX { get; set; }
        public float OffsetY { get; set; }
        public float Transparency { get; set; }
        public ColorFormat ForeColor { get; } = new ColorFormat();
        public MsoTriState Obscured => MsoTriState.msoFalse;
        public MsoTriState RotateWithShape => MsoTriState.msoFalse;
    }

    public class GlowFormat
    {
        public float Radius { get; set; }
        public float Transparency { get; set; }
        public ColorFormat Color { get; private set; } = new ColorFormat();

        internal GlowFormat Clone()
        {
            GlowFormat g = (GlowFormat)MemberwiseClone();
            g.Color = new ColorFormat { RGB = Color.RGB };
            return g;
        }
    }

    public class ReflectionFormat
    {
        public MsoReflectionType Type { get; set; } = MsoReflectionType.msoReflectionTypeNone;
        public float Transparency { get; set; }
        public float Offset { get; set; }
        public float Size { get; set; }
        public float Blur { get; set; }

        internal ReflectionFormat Clone() => (ReflectionFormat)MemberwiseClone();
    }

    public class SoftEdgeFormat
    {
        public float Radius { get; set; }
        public int Type { get; set; }

    }
}
