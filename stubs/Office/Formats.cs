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

        internal ColorFormat() { }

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
        public float Brightness { get; }
        public float TintAndShade { get; }
    }

    public class FillFormat
    {
        public MsoTriState Visible { get; }
        /// <summary>
        /// ForeColor and BackColor are never assigned, so they are null in this stub, unlike
        /// Office, which always returns a ColorFormat.
        /// </summary>
        public ColorFormat ForeColor { get; }
        public ColorFormat BackColor { get; }
        /// <summary>
        /// The fill type is always solid and the gradient, pattern and texture values are fixed at
        /// 0, whereas Office reports the fill's actual kind.
        /// </summary>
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
        public int Type { get; }
        public MsoTriState Visible { get; } = MsoTriState.msoFalse;
        public float Size { get; }
        public MsoShadowStyle Style { get; } = MsoShadowStyle.msoShadowStyleMixed;
        public float Blur { get; }
        public float OffsetX { get; }
        public float OffsetY { get; }
        public float Transparency { get; }
        public ColorFormat ForeColor { get; } = new ColorFormat();
        public MsoTriState Obscured => MsoTriState.msoFalse;
        public MsoTriState RotateWithShape => MsoTriState.msoFalse;
    }

    public class GlowFormat
    {
        public float Radius { get; }
        public float Transparency { get; }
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
        public MsoReflectionType Type { get; } = MsoReflectionType.msoReflectionTypeNone;
        public float Transparency { get; }
        public float Offset { get; }
        public float Size { get; }
        public float Blur { get; }
    }

    public class SoftEdgeFormat
    {
        public float Radius { get; }
        public int Type { get; }
    }
}
