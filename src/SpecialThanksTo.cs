/*
 * A user control is relocalized in a fixed order. BeginApplyResources suspends layout and starts
 * picture-box initialization. ApplyResources reapplies each control's resources for the current
 * culture and records the resulting heights and close-button top. ResetUIAfterApplyResources
 * rescales the panels and button to the present size from those recorded values, and
 * EndApplyResources resumes layout. Outside that sequence, SizeChanged lays the parts out with
 * fixed pixel margins.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Rain
{
    public partial class SpecialThanksTo : UserControl
    {
        /// <summary>
        /// The height recorded by ApplyResources divides every scale in ResetUIAfterApplyResources,
        /// so ApplyResources must run first.
        /// </summary>
        private int height;
        private int b_height;
        private int s_height;
        private int closeTop;

        public SpecialThanksTo()
        {
            InitializeComponent();
        }

        internal void ApplyResources()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SpecialThanksTo));
            CultureInfo culture = ResourcesManager.CurrentResourcesCulture;
            // Applying "$this" resources can change Visible, so the previous value is put back.
            bool visible = this.Visible;
            resources.ApplyResources(this, "$this", culture);
            if (this.Visible != visible)
            {
                this.Visible = visible;
            }
            resources.ApplyResources(BoundsPanel, "BoundsPanel", culture);
            resources.ApplyResources(ScrollPanel, "ScrollPanel", culture);
            resources.ApplyResources(DataPanel, "DataPanel", culture);
            resources.ApplyResources(TitleLabel, "TitleLabel", culture);
            resources.ApplyResources(SeparaterPanel, "SeparaterPanel", culture);
            resources.ApplyResources(ThanksLabel_L2, "ThanksLabel_L2", culture);
            resources.ApplyResources(ThanksLabel_L1, "ThanksLabel_L1", culture);
            resources.ApplyResources(WebSiteLabel, "WebSiteLabel", culture);
            resources.ApplyResources(NameLabel_zgp, "NameLabel_zgp", culture);
            resources.ApplyResources(SchoolLabel_zgp, "SchoolLabel_zgp", culture);
            resources.ApplyResources(pictureBox_zgp, "pictureBox_zgp", culture);
            resources.ApplyResources(NameLabel_myc, "NameLabel_myc", culture);
            resources.ApplyResources(SchoolLabel_myc, "SchoolLabel_myc", culture);
            resources.ApplyResources(pictureBox_myc, "pictureBox_myc", culture);
            resources.ApplyResources(NameLabel_lml, "NameLabel_lml", culture);
            resources.ApplyResources(SchoolLabel_lml, "SchoolLabel_lml", culture);
            resources.ApplyResources(pictureBox_lml, "pictureBox_lml", culture);
            resources.ApplyResources(NameLabel_lz, "NameLabel_lz", culture);
            resources.ApplyResources(SchoolLabel_lz, "SchoolLabel_lz", culture);
            resources.ApplyResources(pictureBox_lz, "pictureBox_lz", culture);
            resources.ApplyResources(NameLabel_yxj, "NameLabel_yxj", culture);
            resources.ApplyResources(SchoolLabel_yxj, "SchoolLabel_yxj", culture);
            resources.ApplyResources(pictureBox_yxj, "pictureBox_yxj", culture);
            resources.ApplyResources(CloseBtn, "CloseBtn", culture);
            // These are the sizes the resources set for this culture, used later as the baseline
            // for scaling.
            height = this.Height;
            b_height = BoundsPanel.Height;
            s_height = ScrollPanel.Height;
            closeTop = CloseBtn.Top;
        }

        internal void ResetUIAfterApplyResources()
        {
            // Equal left and right margins mean Right equals Width minus Left; otherwise the width
            // is set to restore them.
            if (BoundsPanel.Right != this.Width - BoundsPanel.Left)
            {
                BoundsPanel.Width = this.Width - BoundsPanel.Left * 2;
            }
            // Scales the designed height by the current-to-designed ratio, for example 300 * 500 /
            // 400 = 375; multiplying first keeps integer division from losing the ratio.
            int boundsHeight = b_height * this.Height / height;
            if (BoundsPanel.Height != boundsHeight)
            {
                BoundsPanel.Height = boundsHeight;
            }
            if (ScrollPanel.Width != BoundsPanel.Width)
            {
                ScrollPanel.Width = BoundsPanel.Width;
            }
            int scrollHeight = s_height * this.Height / height;
            if (ScrollPanel.Height != scrollHeight)
            {
                ScrollPanel.Height = scrollHeight;
            }
            // Same proportional scaling for the button's top, for example 320 * 500 / 400 = 400.
            int closeBtnTop = closeTop * this.Height / height;
            if (CloseBtn.Top != closeBtnTop)
            {
                CloseBtn.Top = closeBtnTop;
            }
            // Centers the button horizontally.
            int closeBtnLeft = (this.Width - CloseBtn.Width) / 2;
            if (CloseBtn.Left != closeBtnLeft)
            {
                CloseBtn.Left = closeBtnLeft;
            }
        }

        /// <summary>
        /// Pairs with BeginApplyResources; only DataPanel is laid out at once.
        /// </summary>
        internal void EndApplyResources()
        {
            BoundsPanel.ResumeLayout(false);
            ScrollPanel.ResumeLayout(false);
            DataPanel.ResumeLayout(false);
            DataPanel.PerformLayout();
            ((ISupportInitialize)pictureBox_zgp).EndInit();
            ((ISupportInitialize)pictureBox_myc).EndInit();
            ((ISupportInitialize)pictureBox_lml).EndInit();
            ((ISupportInitialize)pictureBox_lz).EndInit();
            ((ISupportInitialize)pictureBox_yxj).EndInit();
            this.ResumeLayout(false);
        }

        internal void BeginApplyResources()
        {
            BoundsPanel.SuspendLayout();
            ScrollPanel.SuspendLayout();
            DataPanel.SuspendLayout();
            ((ISupportInitialize)pictureBox_zgp).BeginInit();
            ((ISupportInitialize)pictureBox_myc).BeginInit();
            ((ISupportInitialize)pictureBox_lml).BeginInit();
            ((ISupportInitialize)pictureBox_lz).BeginInit();
            ((ISupportInitialize)pictureBox_yxj).BeginInit();
            this.SuspendLayout();
        }

        private void CloseBtn_Click(object sender, EventArgs e)
        {
            this.Visible = false;
        }

        /// <summary>
        /// With a 400x300 client area and an 80x30 button, the button goes to (160, 256), the
        /// bounds panel becomes 386 by 237, and the scroll panel becomes 232 tall.
        /// </summary>
        private void SpecialThanksTo_SizeChanged(object sender, EventArgs e)
        {
            CloseBtn.Location = new Point((this.ClientSize.Width - CloseBtn.Width) / 2, this.ClientSize.Height - CloseBtn.Height - 14);
            BoundsPanel.Location = new Point(7, 7);
            BoundsPanel.Size = new Size(this.ClientSize.Width - 14, CloseBtn.Top - 19);
            ScrollPanel.Height = BoundsPanel.Height - 5;
        }
    }
}
