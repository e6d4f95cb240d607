/*
 * A WinForms row control whose layout and colours are driven by its owning DetailsListView.
 * RefreshDetailsUI places the icon, title and solution button along a 36-pixel title strip. While
 * the row is extended, it also stacks the detail labels below and resizes the row to fit. Every
 * setter that changes what is shown calls it again, as does a size change. Clicks anywhere on the
 * row except the button go through DoSelect, which lets the owner accept or refuse the selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Rain.Controls
{
    /// <summary>
    /// One row of a DetailsListView: an icon and a title, the detail lines added with NewItem
    /// under it while the row is extended, and a "solution" button on the right that the owner
    /// shows when it can offer a fix. The row's height follows its detail lines.
    /// </summary>
    public class DetailsListViewItem : UserControl
    {
        /// <summary>
        /// Pixel sizes: title strip height, detail line height, and left indent of detail lines.
        /// </summary>
        private const int TITLEHEIGHT = 36;
        private const int DETAILHEIGHT = 22;
        private const int DETAILINDENT = 44;

        private PictureBox IconPicBox;
        private Label TitleLabel;
        private Button SlnBtn;

        private readonly DetailsListView _parentView;
        private readonly List<Label> _details = new List<Label>();
        private bool _visible = true;
        private bool _showIcon;
        private bool _extended;
        private bool _slnBtnVisible;
        /// <summary>
        /// Negative until the owner assigns a row index; colours treat it as row 0.
        /// </summary>
        private int _indexInView = -1;

        public event EventHandler SlnBtnClick;

        public DetailsListViewItem(DetailsListView parentView, string text, bool selected)
        {
            _parentView = parentView;
            InitializeComponent();
            TitleLabel.Text = text;
            // Set directly, so the owner is not consulted for the initial selection.
            Selected = selected;
            ApplyResources();
            RefreshBackColor();
        }

        public bool Selected { get; private set; }

        public bool Extended
        {
            get { return _extended; }
            set
            {
                _extended = value;
                RefreshDetailsUI();
            }
        }

        public Image Icon
        {
            get { return IconPicBox.Image; }
            set { IconPicBox.Image = value; }
        }

        public bool ShowIcon
        {
            get { return _showIcon; }
            set
            {
                _showIcon = value;
                IconPicBox.Visible = value;
                RefreshDetailsUI();
            }
        }

        public bool SlnBtnVisible
        {
            get { return _slnBtnVisible; }
            set
            {
                _slnBtnVisible = value;
                SlnBtn.Visible = value;
                RefreshDetailsUI();
            }
        }

        /// <summary>
        /// Whether the row takes part in the list, independent of whether its window is shown yet.
        /// </summary>
        public new bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                base.Visible = value;
            }
        }

        public int IndexInView
        {
            get { return _indexInView; }
            set
            {
                _indexInView = value;
                RefreshBackColor();
            }
        }

        /// <summary>
        /// Adds a detail line under the item and returns its label, so the caller can change the
        /// text later. The item's height is updated by RefreshDetailsUI.
        /// </summary>
        public static Label NewItem(DetailsListViewItem item, string text)
        {
            Label label = new Label();
            label.AutoEllipsis = true;
            label.TextAlign = ContentAlignment.MiddleLeft;
            label.ForeColor = Color.FromArgb(102, 102, 102);
            label.Text = text;
            // A click on a detail line selects the row, as a click on the title does.
            label.Click += item.Row_Click;
            item._details.Add(label);
            item.Controls.Add(label);
            item.RefreshDetailsUI();
            return label;
        }

        /// <summary>
        /// Lays out the title row and, when extended, the detail lines, and sets the height to fit.
        /// </summary>
        public void RefreshDetailsUI()
        {
            int left = 12;
            IconPicBox.SetBounds(left, (TITLEHEIGHT - 20) / 2, 20, 20);
            if (_showIcon)
            {
                left += 28;
            }
            int right = Width - 12;
            // Placed even while hidden, so it is in position as soon as SlnBtnVisible turns it on.
            SlnBtn.SetBounds(right - SlnBtn.Width, (TITLEHEIGHT - SlnBtn.Height) / 2, SlnBtn.Width, SlnBtn.Height);
            if (_slnBtnVisible)
            {
                right = SlnBtn.Left - 8;
            }
            // Example, width 400 with icon and button shown: left is 40, the button starts at 300,
            // right becomes 292, and the title is 252 wide.
            TitleLabel.SetBounds(left, 0, Math.Max(0, right - left), TITLEHEIGHT);

            int top = TITLEHEIGHT;
            foreach (Label label in _details)
            {
                label.Visible = _extended;
                if (_extended)
                {
                    label.SetBounds(DETAILINDENT, top, Math.Max(0, Width - DETAILINDENT - 12), DETAILHEIGHT);
                    top += DETAILHEIGHT;
                }
            }
            // Three extended detail lines give a height of 36 + 66 + 8 = 110; collapsed, the row
            // is 36 high.
            if (_extended && _details.Count > 0)
            {
                top += 8;
            }
            // Set only on change: a new height raises OnSizeChanged, which runs this method again,
            // and that second pass finds the height equal and stops.
            if (Height != top)
            {
                Height = top;
            }
        }

        /// <summary>
        /// Sets the item's own texts for the current culture.
        /// </summary>
        public void ApplyResources()
        {
            // Any failure to load the resources is ignored, and the button keeps its current text.
            try
            {
                var rm = new ComponentResourceManager(typeof(DetailsListViewItem));
                rm.ApplyResources(this.SlnBtn, "SlnBtn", ResourcesManager.CurrentResourcesCulture);
            }
            catch { }
        }

        internal bool DoSelect(bool selected)
        {
            if (selected && !Selected)
            {
                // Marked selected before asking the owner, so DoItemSelected sees the new state; a
                // refusal rolls it back and returns false.
                Selected = true;
                if (_parentView != null && !_parentView.DoItemSelected(this))
                {
                    Selected = false;
                    RefreshBackColor();
                    return false;
                }
            }
            else if (!selected)
            {
                // Deselecting never asks the owner and always succeeds; selecting an already
                // selected row only repaints.
                Selected = false;
            }
            RefreshBackColor();
            return true;
        }

        private void RefreshBackColor()
        {
            if (_parentView == null)
            {
                return;
            }
            if (Selected)
            {
                BackColor = _parentView.BackColor_Selected;
            }
            else
            {
                Color[] colors = _parentView.BackColors_Normal;
                // A negative index counts as 0. Rows cycle through the owner's colours, so with
                // two colours row 3 gets the second.
                BackColor = colors[Math.Max(0, _indexInView) % colors.Length];
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            RefreshDetailsUI();
        }

        private void Row_Click(object sender, EventArgs e)
        {
            DoSelect(true);
        }

        private void SlnBtn_Click(object sender, EventArgs e)
        {
            // Raised with this row as sender, so one handler can serve every row.
            if (SlnBtnClick != null)
            {
                SlnBtnClick(this, e);
            }
        }

        /// <summary>
        /// The button's name matches the resource key used by ApplyResources, and RefreshDetailsUI
        /// places its fixed 88-pixel width from the right edge.
        /// </summary>
        private void InitializeComponent()
        {
            this.IconPicBox = new PictureBox();
            this.TitleLabel = new Label();
            this.SlnBtn = new Button();
            ((ISupportInitialize)(this.IconPicBox)).BeginInit();
            this.SuspendLayout();

            this.IconPicBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.IconPicBox.Visible = false;
            this.IconPicBox.Click += Row_Click;

            this.TitleLabel.AutoEllipsis = true;
            this.TitleLabel.TextAlign = ContentAlignment.MiddleLeft;
            this.TitleLabel.Font = new Font(this.Font, FontStyle.Bold);
            this.TitleLabel.Click += Row_Click;

            this.SlnBtn.Name = "SlnBtn";
            this.SlnBtn.Size = new Size(88, 26);
            this.SlnBtn.Visible = false;
            this.SlnBtn.Click += SlnBtn_Click;

            this.Controls.Add(this.IconPicBox);
            this.Controls.Add(this.TitleLabel);
            this.Controls.Add(this.SlnBtn);
            this.Height = TITLEHEIGHT;
            this.Click += Row_Click;
            ((ISupportInitialize)(this.IconPicBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
