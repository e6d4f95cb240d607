/*
 * Adds centred text to the translucent panel and grows the control to fit the text. Setting Text
 * resizes and repaints, and a font change resizes; painting draws the translucent background first
 * and the text over it. Subclasses can override `AdjustSize` to change or disable the sizing.
 */
using Rain.Controls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Rain.Controls
{
    public class Label_BackgroundOpacity : Panel_BackgroundOpacity
    {
        private System.ComponentModel.IContainer components;

        public Label_BackgroundOpacity() : base()
        {
        }

        [Bindable(true), SettingsBindable(true), Browsable(true), EditorBrowsable(EditorBrowsableState.Always), Category("RainControl")]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                // The size is adjusted before Invalidate so that the repaint lays out the text
                // against the new bounds.
                base.Text = value;
                AdjustSize(this.CreateGraphics());
                this.Invalidate();
            }
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // A larger font can need more room, so the same grow-only sizing runs here.
            AdjustSize(this.CreateGraphics());
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base fills the translucent background, so the text is drawn on top of it.
            base.OnPaint(e);
            if (!string.IsNullOrEmpty(this.Text))
            {
                // Centres the text in the client rectangle, so a partial repaint centres against the
                // whole control rather than the invalidated area.
                SizeF size = e.Graphics.MeasureString(this.Text, this.Font);
                RectangleF textRect = this.ClientRectangle;
                textRect.X = (float)((textRect.Width - size.Width) / 2.0f);
                textRect.Width = size.Width;
                textRect.Y = (float)((textRect.Height - size.Height) / 2.0f);
                textRect.Height = size.Height;
                e.Graphics.DrawString(this.Text, this.Font, new SolidBrush(this.ForeColor), textRect);
            }
        }

        /// <summary>
        /// Grows the control to fit the text, with a margin of 6 pixels across and 4 pixels down;
        /// it never shrinks.
        /// </summary>
        protected virtual void AdjustSize(Graphics g)
        {
            // Example: with a width of 50 and measured text 80.6 wide, the new width is
            // floor(80.6)+6=86. A height already taller than the text is kept.
            SizeF textSize = g.MeasureString(this.Text, this.Font);
            Size newSize = this.Size;
            if (this.Size.Width < textSize.Width)
            {
                newSize.Width = (int)Math.Floor(textSize.Width);
                newSize.Width += 6;
            }
            if (this.Size.Height < textSize.Height)
            {
                newSize.Height = (int)Math.Floor(textSize.Height);
                newSize.Height += 4;
            }
            this.Size = newSize;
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
