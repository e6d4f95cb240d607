/*
 * Holds a font family name alongside a font file string.
 */
namespace Rain {
    public class CustomFont {
        public string FontFamily { get; set; }
        public string FontFile { get; set; }
    }
}
