/*
 * Base panel that fills its BackColor at an adjustable opacity, set as a 0–100 percentage and
 * stored as an alpha of 0–255. User painting and transparent back colours are enabled, and double
 * buffering is off. A region invalidation is pushed up to a translucent parent, or else to the
 * parent and every sibling, so overlapping controls repaint together. `PaintBackground` is shared
 * with subclasses for their state fills.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Rain.Controls
{
    public class Panel_BackgroundOpacity : Panel
    {
        bool _isParentDisplayChanged;
        bool IsParentPainted = false;
        /// <summary>
        /// Alpha used for the background fill; 255 is fully opaque and 0 skips the fill entirely.
        /// </summary>
        protected int _alpha = 255;
        private System.ComponentModel.IContainer components;

        public Panel_BackgroundOpacity() : base()
        {
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.Opaque, false);
            // Without this style, WinForms rejects a BackColor whose alpha is below 255.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, false);
            this.SetStyle(ControlStyles.DoubleBuffer, false);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
            InitializeComponent();
            BorderStyle = BorderStyle.None;
        }

        private void Panel_BackgroundOpacity_ParentChanged(object sender, EventArgs e)
        {
            if (this.Parent != null)
            {
                this.Parent.Paint += Parent_Paint;
            }
        }

        [Category("RainControl")]
        public virtual int BackgroundOpacity
        {
            get
            {
                // Converts back to a percentage. An alpha of 128 reads as round(50.2)=50.
                return (int)Math.Round(_alpha / 2.55);
            }
            set
            {
                // Out-of-range values are clamped rather than rejected. For example, 50 becomes
                // round(127.5)=128, and 150 is treated as 100, giving 255.
                if (value < 0)
                {
                    value = 0;
                }
                else if (value > 100)
                {
                    value = 100;
                }
                _alpha = (int)Math.Round(value * 2.55);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Declared with `new`, so it runs only when called through this type; calls through
        /// Control use the base Invalidate. The loop handles the direct parent level once and then
        /// exits.
        /// </summary>
        public new void Invalidate(Region region)
        {
            while (this.Parent != null)
            {
                if (this.Parent is Panel_BackgroundOpacity p)
                {
                    // A translucent parent takes over the whole invalidation and applies the same
                    // rules one level up.
                    p.Invalidate(region);
                }
                else
                {
                    // The parent is invalidated over this control's own Region, not the passed
                    // region, and without its children.
                    this.Parent.Invalidate(this.Region, false);
                    if (this.Parent.Controls != null)
                    {
                        foreach (Control ch in this.Parent.Controls)
                        {
                            if (ch != this)
                            {
                                // Each sibling gets a clone, so intersecting with that sibling's
                                // Region never changes the caller's region.
                                Region rgn = region.Clone();
                                if (ch.Region != null)
                                {
                                    rgn.Intersect(ch.Region);
                                }
                                if (ch is Panel_BackgroundOpacity opp)
                                {
                                    opp.Invalidate(rgn);
                                }
                                else
                                {
                                    ch.Invalidate(rgn);
                                }
                            }
                        }
                    }
                }
                if (this.Parent is Form)
                {
                    break;
                }
                break;
            }
        }

        private void Parent_Paint(object sender, PaintEventArgs e)
        {
            if (Visible)
            {
                IsParentPainted = true;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        internal bool IsParentDisplayChanged
        {
            get
            {
                return _isParentDisplayChanged;
            }
            // Setting true forces an immediate synchronous Refresh; setting false only stores the
            // flag.
            set
            {
                _isParentDisplayChanged = value;
                if (_isParentDisplayChanged)
                {
                    this.Refresh();
                }
            }
        }

        bool IsRefreshed = false;
        Image _backgroundParent;
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_alpha > 0)
            {
                // Example: a white BackColor at 50% opacity fills with alpha 128. Only the clip
                // rectangle is filled, so partial repaints stay cheap.
                PaintBackground(e.Graphics, e.ClipRectangle, Color.FromArgb(_alpha, this.BackColor));
            }
        }

        /// <summary>
        /// Subclasses also call this to lay hover and pressed colours over the base fill.
        /// </summary>
        protected static void PaintBackground(Graphics g, RectangleF rect, Color drawColor)
        {
            SolidBrush brush = new SolidBrush(drawColor);
            g.FillRectangle(brush, rect);
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
    }
}
