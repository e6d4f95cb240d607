/*
 * Wraps a FontEx and a CustomFont in classes whose properties forward straight to the wrapped
 * object, so they can be written with Newtonsoft.Json and compared by value. The wrapped objects
 * are held by reference, so every setter edits the instance passed to the constructor. An instance
 * built with a parameterless constructor wraps nothing: its getters return defaults (empty string,
 * zero, false, null) and its setters are ignored. FontEx16 also caches a Shadow16 around the
 * font's shadow and rebuilds it when the font's shadow object changes.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Core;
using ppt = Microsoft.Office.Interop.PowerPoint;
using Rain.PPTalk;
using RainData;
using RainUtils;
using System.Drawing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Rain
{
    public class FontEx16: IEquatable<FontEx16>
    {
        /// <summary>
        /// The wrapped font. It is assigned only by the constructor, so it stays null for the
        /// parameterless one.
        /// </summary>
        private FontEx _fontEx;

        /// <summary>
        /// Left out of JSON so that only the forwarded properties are written, not the FontEx
        /// itself.
        /// </summary>
        [JsonIgnore]
        public FontEx FontEx { get { return _fontEx; } }

        public string Name
        {
            get { return _fontEx != null ? _fontEx.Name : ""; }
            set
            {
                if (_fontEx != null)
                    _fontEx.Name = value;
            }
        }

        public float Size
        {
            get { return _fontEx != null ? _fontEx.Size : 0; }
            set
            {
                if (_fontEx != null)
                    _fontEx.Size = value;
            }
        }

        public int RGB
        {
            get { return _fontEx != null ? _fontEx.RGB : 0; }
            set
            {
                if (_fontEx != null)
                    _fontEx.RGB = value;
            }
        }

        public bool Bold
        {
            get { return _fontEx != null ? _fontEx.Bold : false; }
            set
            {
                if (_fontEx != null)
                    _fontEx.Bold = value;
            }
        }

        public bool Underline
        {
            get { return _fontEx != null ? _fontEx.Underline : false; }
            set
            {
                if (_fontEx != null)
                    _fontEx.Underline = value;
            }
        }

        public bool Superscript
        {
            get { return _fontEx != null ? _fontEx.Superscript : false; }
            set
            {
                if (_fontEx != null)
                    _fontEx.Superscript = value;
            }
        }

        public bool Subscript
        {
            get { return _fontEx != null ? _fontEx.Subscript : false; }
            set
            {
                if (_fontEx != null)
                    _fontEx.Subscript = value;
            }
        }

        /// <summary>
        /// LinkStart and LinkEnd are left out of JSON but still take part in Equals.
        /// </summary>
        [JsonIgnore]
        public int LinkStart
        {
            get { return _fontEx != null ? _fontEx.LinkStart : 0; }
            set
            {
                if (_fontEx != null)
                    _fontEx.LinkStart = value;
            }
        }

        [JsonIgnore]
        public int LinkEnd
        {
            get { return _fontEx != null ? _fontEx.LinkEnd : 0; }
            set
            {
                if (_fontEx != null)
                    _fontEx.LinkEnd = value;
            }
        }

        public bool Italic
        {
            get { return _fontEx != null ? _fontEx.Italic : false; }
            set
            {
                if (_fontEx != null)
                    _fontEx.Italic = value;
            }
        }

        public bool Strike
        {
            get { return _fontEx != null ? _fontEx.Strike : false; }
            set
            {
                if (_fontEx != null)
                    _fontEx.Strike = value;
            }
        }

        public bool Symbol
        {
            get { return _fontEx != null ? _fontEx.Symbol : false; }
            set
            {
                if (_fontEx != null)
                    _fontEx.Symbol = value;
            }
        }

        /// <summary>
        /// Cached wrapper for _fontEx.Shadow. The getter replaces it whenever it no longer wraps
        /// the exact shadow object that the font holds.
        /// </summary>
        private PPTalk.Shadow16 _shadow;

        public PPTalk.Shadow16 Shadow
        {
            // Compares by reference. If the font's Shadow was replaced, a new Shadow16 is built
            // around it; otherwise the same wrapper is returned, so repeated reads give one
            // instance. A null font or a null shadow clears the cache and returns null.
            get
            {
                if (_fontEx != null && _fontEx.Shadow != null)
                {
                    if (_shadow == null || _shadow.Shadow != _fontEx.Shadow)
                        _shadow = new PPTalk.Shadow16(_fontEx.Shadow);
                }
                else
                    _shadow = null;

                return _shadow;
            }
            // Keeps the given wrapper and hands its inner shadow to the font, or clears the font's
            // shadow for null. With no font wrapped, the value is dropped and later reads return
            // null.
            set
            {
                if (_fontEx != null)
                {
                    _shadow = value;
                    if (_shadow != null)
                        _fontEx.Shadow = _shadow.Shadow;
                    else
                        _fontEx.Shadow = null;
                }
                else
                    _shadow = null;
            }
        }

        public int Highlight
        {
            get { return _fontEx != null ? _fontEx.Highlight : 0; }
            set
            {
                if (_fontEx != null)
                    _fontEx.Highlight = value;
            }
        }

        public FontEx16()
        {

        }

        /// <summary>
        /// Stores f itself, not a copy.
        /// </summary>
        public FontEx16(FontEx f)
        {
            _fontEx = f;
        }

        /// <summary>
        /// Compares every forwarded property, including the link range that JSON skips. Two
        /// wrappers around different FontEx objects with equal values are equal, and two empty
        /// wrappers are equal because both read as defaults. Shadows match when both are null or
        /// when Shadow16.Equals says so.
        /// </summary>
        public bool Equals(FontEx16 other)
        {
            if (other == null)
                return false;

            if (Name != other.Name ||
                Size != other.Size ||
                RGB != other.RGB ||
                Bold != other.Bold ||
                Underline != other.Underline ||
                Superscript != other.Superscript ||
                Subscript != other.Subscript ||
                LinkStart != other.LinkStart ||
                LinkEnd != other.LinkEnd ||
                Italic != other.Italic ||
                Strike != other.Strike ||
                Symbol != other.Symbol ||
                !((Shadow == null && Shadow == other.Shadow)
                    || (Shadow != null && Shadow.Equals(other.Shadow))) ||
                Highlight != other.Highlight)
                return false;

            return true;
        }
    }

    /// <summary>
    /// Same forwarding pattern for CustomFont. Reads give empty strings and writes are dropped
    /// until a CustomFont is wrapped.
    /// </summary>
    public class CustomFont16
    {
        private CustomFont _cfont;
        /// <summary>
        /// Hidden from JSON so that only FontFamily and FontFile are serialized.
        /// </summary>
        [JsonIgnore]
        public CustomFont CustomFont { get { return _cfont; } }

        public string FontFamily
        {
            get { return _cfont != null ? _cfont.FontFamily : ""; }
            set
            {
                if (_cfont != null)
                    _cfont.FontFamily = value;
            }
        }

        public string FontFile
        {
            get { return _cfont != null ? _cfont.FontFile : ""; }
            set
            {
                if (_cfont != null)
                    _cfont.FontFile = value;
            }
        }

        public CustomFont16()
        {

        }

        /// <summary>
        /// Shares f rather than copying it.
        /// </summary>
        public CustomFont16(CustomFont f)
        {
            _cfont = f;
        }
    }
}
