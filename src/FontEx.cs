/*
 * Describes text formatting as a JSON-serializable value that supports equality and copying.
 * Equals compares every property, including the link range that is left out of serialized output,
 * so two fonts that serialize identically can still compare unequal. Clone copies every property
 * and copies Shadow through Shadow.Clone.
 */
using System;
using Newtonsoft.Json;
using Rain.PPTalk;

namespace Rain {
    public class FontEx : IEquatable<FontEx> {
        public string Name { get; set; }
        public float Size { get; set; }
        public int RGB { get; set; }
        public bool Bold { get; set; }
        public bool Underline { get; set; }
        public bool Superscript { get; set; }
        public bool Subscript { get; set; }

        /// <summary>
        /// Left out of JSON, so after a round trip LinkStart and LinkEnd are zero.
        /// </summary>
        [JsonIgnore]
        public int LinkStart { get; set; }

        [JsonIgnore]
        public int LinkEnd { get; set; }

        public bool Italic { get; set; }
        public bool Strike { get; set; }
        public bool Symbol { get; set; }
        public Shadow Shadow { get; set; }
        public int Highlight { get; set; }

        public bool Equals (FontEx other) {
            if (other == null) return false;

            // Size is compared as an exact float. Two null shadows match, and a null shadow here
            // never matches a non-null one; otherwise the result is whatever Shadow.Equals
            // returns.
            return this.Name == other.Name
                && this.Size == other.Size
                && this.RGB == other.RGB
                && this.Bold == other.Bold
                && this.Underline == other.Underline
                && this.Superscript == other.Superscript
                && this.Subscript == other.Subscript
                && this.LinkStart == other.LinkStart
                && this.LinkEnd == other.LinkEnd
                && this.Italic == other.Italic
                && this.Strike == other.Strike
                && this.Symbol == other.Symbol

                && (this.Shadow == null && other.Shadow == null || this.Shadow != null && this.Shadow.Equals (other.Shadow))
                && this.Highlight == other.Highlight;
        }

        public FontEx Clone () => new FontEx {
            Name = this.Name,
            Size = this.Size,
            RGB = this.RGB,
            Bold = this.Bold,
            Underline = this.Underline,
            Superscript = this.Superscript,
            Subscript = this.Subscript,
            Italic = this.Italic,
            Strike = this.Strike,
            Symbol = this.Symbol,

            LinkStart = this.LinkStart,
            LinkEnd = this.LinkEnd,

            Shadow = Shadow == null ? null : Shadow.Clone (),
            Highlight = Highlight,
        };
    }
}
