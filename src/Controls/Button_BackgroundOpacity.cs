/*
 * Turns the translucent label into a clickable button that paints a hover fill and a pressed fill
 * over its translucent background. Unset hover and pressed colours are derived from BackColor by
 * scaling alpha to 80% at each step. Hover is worked out from the cursor position at paint time.
 * The mouse events only track the pressed state and trigger repaints, and the base label's
 * grow-to-fit sizing is switched off.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Rain.Controls
{
    public class Button_BackgroundOpacity : Label_BackgroundOpacity
    {
        private System.ComponentModel.IContainer components;

        public Button_BackgroundOpacity() : base()
        {
            // StandardClick and Selectable let the control raise Click and receive focus the way a
            // button does.
            this.SetStyle(ControlStyles.StandardClick, true);
            this.SetStyle(ControlStyles.Selectable, true);
        }

        Color _backColor_MouseOver = Color.Empty;
        [Category("RainControl")]
        public virtual Color BackColor_MouseOver
        {
            get
            {
                // Example: a BackColor with alpha 255 gives a hover alpha of round(204.0)=204,
                // with the same RGB. An empty BackColor gives an empty hover colour.
                if (_backColor_MouseOver.IsEmpty)
                {
                    if (this.BackColor.IsEmpty)
                    {
                        return Color.Empty;
                    }
                    return Color.FromArgb((int)Math.Round(this.BackColor.A * 0.8), this.BackColor);
                }
                return _backColor_MouseOver;
            }
            set
            {
                _backColor_MouseOver = value;
            }
        }

        Color _backColor_MouseDown = Color.Empty;
        [Category("RainControl")]
        public virtual Color BackColor_MouseDown
        {
            get
            {
                // Derived from the hover colour, not from BackColor, so a fully opaque base goes
                // 255 → 204 → round(163.2)=163.
                if (_backColor_MouseDown.IsEmpty)
                {
                    if (this.BackColor_MouseOver.IsEmpty)
                    {
                        return Color.Empty;
                    }
                    return Color.FromArgb((int)Math.Round(this.BackColor_MouseOver.A * 0.8), this.BackColor_MouseOver);
                }
                return _backColor_MouseDown;
            }
            set
            {
                _backColor_MouseDown = value;
            }
        }

        /// <summary>
        /// Left empty so that setting Text or Font never resizes a button; its size stays whatever
        /// the layout gave it.
        /// </summary>
        protected override void AdjustSize(Graphics g)
        {
            return;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base paints the translucent background and the text. The overlay below would
            // cover that text, so it is drawn again afterwards.
            base.OnPaint(e);

            if (IsMouseOver)
            {
                // The pressed fill is drawn only while the cursor is also over the control.
                // Pressing and then dragging outside shows no overlay.
                if (_mouseDown)
                {
                    PaintBackground(e.Graphics, e.ClipRectangle, BackColor_MouseDown);
                }
                else
                {
                    PaintBackground(e.Graphics, e.ClipRectangle, BackColor_MouseOver);
                }
            }

            if (!string.IsNullOrEmpty(this.Text))
            {
                SizeF size = e.Graphics.MeasureString(this.Text, this.Font);
                RectangleF textRect = this.ClientRectangle;
                textRect.X = (float)((textRect.Width - size.Width) / 2.0f);
                textRect.Width = size.Width;
                textRect.Y = (float)((textRect.Height - size.Height) / 2.0f);
                textRect.Height = size.Height;
                e.Graphics.DrawString(this.Text, this.Font, new SolidBrush(this.ForeColor), textRect);
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.Invalidate();
        }

        bool _mouseDown = false;
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Pressed state is recorded wherever the press happened, but a repaint is requested
            // only while the cursor is over the control.
            _mouseDown = true;
            if (IsMouseOver)
            {
                this.Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _mouseDown = false;
            if (IsMouseOver)
            {
                this.Invalidate();
            }
        }

        /// <summary>
        /// Reads the live cursor position, so it stays correct even if a MouseLeave is missed. It
        /// is also evaluated during painting rather than cached.
        /// </summary>
        bool IsMouseOver
        {
            get
            {
                return this.ClientRectangle.Contains(this.PointToClient(Control.MousePosition));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }

}
