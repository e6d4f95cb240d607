/*
 * Builds the WinForms options panel for a fill-in-the-blank problem: one group of rows per blank,
 * holding the blank title, a score box, fuzzy and case-sensitive check boxes, and one answer row
 * per answer. Assigning Problem records the blank count and shows or hides the empty-state tip.
 * ResizeChildren throws away all rows and rebuilds them from Problem.Blanks through
 * AddScoreAndAnswer, which lays out rows by advancing the shared top offset. Each editing handler
 * maps its control back to a blank through the control's Tag, updates the BlankInfo and writes the
 * whole list as JSON to the slide tag "ProblemBlank". The add and remove answer buttons also call
 * the parent window's ResizePanel, so SetParent must be called before they are used.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RainForms;
using ImageButton = Rain.ImageButton;
using Rain.Controls.ButtonStripBox;
using Microsoft.Office.Interop.PowerPoint;
using RainData;

namespace Rain.Problem
{
    public class FillBlankControl : System.Windows.Forms.UserControl
    {
        private FillBlank _problem;
        public FillBlank Problem
        {
            get { return _problem; }
            // The value must not be null, since its Blanks count is read at once.
            set
            {
                _problem = value;
                num = _problem.Blanks.Count;
                UpdateUI();
            }
        }

        /// <summary>
        /// The scale never drops below 1, so rows and popup sizes only grow on high-resolution
        /// screens.
        /// </summary>
        private double _screenScale = 1;

        /// <summary>
        /// lineHeight and left are base sizes at scale 1; the constructor multiplies both by the
        /// screen scale, so 33 becomes 49 at a scale of 1.5.
        /// </summary>
        private int lineHeight = 33;

        /// <summary>
        /// num is the blank count taken when Problem was last assigned; the title text uses it, and
        /// UpdateUI shows the tip only when it is zero.
        /// </summary>
        private int num;
        private int numAns;

        /// <summary>
        /// top is the running vertical offset inside BlanksPanel: ResizeChildren resets it to 0 and
        /// each AddScoreAndAnswer call moves it to the bottom of the group it just added.
        /// </summary>
        private int top;

        private int left = 12;

        private MultipleChoiceOptions parentWin;
        Popup toolTip;
        System.Windows.Forms.Label tipLabel;
        System.Windows.Forms.Panel tipPanel;
        internal bool Loaded = false;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label TitleLabel;
        private System.Windows.Forms.Label TipLabel;
        private System.Windows.Forms.Panel BlanksPanel;
        private System.Windows.Forms.CheckBox ROrderCB;

        public FillBlankControl()
        {
            InitializeComponent();

            _screenScale = Rain.Utils.GetHeightScale_Real();
            if (_screenScale < 1)
            {
                _screenScale = 1;
            }
            lineHeight = (int)(lineHeight * _screenScale);
            left = (int)(left * _screenScale);

            // Before any problem is assigned, the title shows a count of 0 and a score of "0".
            TitleLabel.Text = RainData.Properties.Resources.String_RAINPROBLEM_BLANKTITLE1 + num.ToString() + RainData.Properties.Resources.String_RAINPROBLEM_BLANKTITLE2 + "0" + RainData.Properties.Resources.String_RAINPROBLEM_BLANKTITLE3;

            tipLabel = new System.Windows.Forms.Label();
            tipLabel.AutoSize = false;
            tipLabel.Width = (int)(148 * _screenScale);
            tipLabel.Height = (int)(34 * _screenScale);
            tipLabel.Left = (int)(7 * _screenScale);
            tipLabel.Top = (int)(7 * _screenScale);
            tipLabel.ForeColor = System.Drawing.Color.FromArgb(0x66, 0x66, 0x66);
            tipLabel.Font = new System.Drawing.Font(RainData.Properties.Resources.String_RAINPROBLEM_BLANK_TITLE_FONT, 9, FontStyle.Regular);
            tipPanel = new System.Windows.Forms.Panel();
            tipPanel.Width = (int)(170 * _screenScale);
            tipPanel.Height = (int)(42 * _screenScale);
            tipPanel.BackColor = System.Drawing.Color.White;
            tipPanel.BorderStyle = System.Windows.Forms.BorderStyle.None;
            tipPanel.Paint += TipPanel_Paint;
            tipPanel.Controls.Add(tipLabel);
            toolTip = new Popup(tipPanel);
            // AutoClose is off, so the popup stays open until MouseLeave on the help icon closes
            // it, and FocusOnOpen is off, so an answer box keeps keyboard focus while the tip
            // shows.
            toolTip.AutoClose = false;
            toolTip.FocusOnOpen = false;
            toolTip.DropShadowEnabled = false;
            toolTip.ShowingAnimation = toolTip.HidingAnimation = RainForms.PopupAnimations.None;
        }

        private void TipPanel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            // Width - 1 and Height - 1 keep the one-pixel border inside the panel; a 170 by 42
            // panel gets a rectangle from 0,0 to 169,41.
            e.Graphics.DrawRectangle(new System.Drawing.Pen(System.Drawing.Color.FromArgb(255, 151, 151, 151), 1),
                0, 0, (sender as System.Windows.Forms.Control).Width - 1, (sender as System.Windows.Forms.Control).Height - 1);
        }
        private void FillBlankControl_Load(object sender, EventArgs e)
        {
            ApplyResources();
            Loaded = true;
        }

        internal void ApplyResources()
        {
            // Only ROrderCB, TipLabel and the control itself get culture-specific resources again;
            // TitleLabel and the blank rows are rebuilt in code from resource strings instead.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FillBlankControl));
            System.Globalization.CultureInfo cultureInfo = Rain.ResourcesManager.CurrentResourcesCulture;
            this.SuspendLayout();
            resources.ApplyResources(this.ROrderCB, "ROrderCB", cultureInfo);
            resources.ApplyResources(this.TipLabel, "TipLabel", cultureInfo);
            resources.ApplyResources(this, "$this", cultureInfo);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public void SetParent(MultipleChoiceOptions win)
        {
            parentWin = win;
        }

        /// <summary>
        /// The scale argument is not read. insertHeight is always -1, and insertTop is the
        /// control's height after the rows are rebuilt.
        /// </summary>
        internal void ResizeChildren(double scale, out int insertTop, out int insertHeight)
        {
            insertHeight = -1;
            if (this.Problem != null)
            {
                // Controls.Clear only detaches the rows, so they are copied out first and disposed
                // one by one afterwards.
                System.Windows.Forms.Control[] oldRows = new System.Windows.Forms.Control[BlanksPanel.Controls.Count];
                BlanksPanel.Controls.CopyTo(oldRows, 0);
                System.Drawing.Font[] oldFonts = new System.Drawing.Font[oldRows.Length];
                for (int i = 0; i < oldRows.Length; i++)
                {
                    // A row that has no font of its own returns its parent's font; only fonts that
                    // differ from the panel's are disposed, so the panel's own font stays usable.
                    if (oldRows[i].Font != BlanksPanel.Font)
                    {
                        oldFonts[i] = oldRows[i].Font;
                    }
                }
                BlanksPanel.Controls.Clear();
                for (int i = 0; i < oldRows.Length; i++)
                {
                    oldRows[i].Dispose();
                    if (oldFonts[i] != null)
                    {
                        oldFonts[i].Dispose();
                    }
                }
                top = 0;
                // Setting Checked raises Order_CheckedChanged when the value changes, which writes
                // the same value back to the model.
                ROrderCB.Checked = this.Problem.OrderInsensitive;
                // With no blanks the panel is collapsed to height 0; otherwise each
                // AddScoreAndAnswer call sets the panel height.
                if (Problem.Blanks.Count == 0)
                {
                    BlanksPanel.Height = 0;
                }
                for (int i = 0; i < this.Problem.Blanks.Count; i++)
                {
                    AddScoreAndAnswer(this.Problem.Blanks[i]);
                }
                TitleLabel.Text = RainData.Properties.Resources.String_RAINPROBLEM_BLANKTITLE1 + num.ToString() + RainData.Properties.Resources.String_RAINPROBLEM_BLANKTITLE2 + Problem.Score.ToString() + RainData.Properties.Resources.String_RAINPROBLEM_BLANKTITLE3;
            }
            // The control's height ends at the bottom of BlanksPanel. Two blanks with one answer
            // each take four lines apiece, so at scale 1 the panel is 264 high and the control
            // becomes BlanksPanel.Top + 264.
            int BlanksHeight = BlanksPanel.Top + BlanksPanel.Height;

            if (this.Height != BlanksHeight)
            {
                this.Height = BlanksHeight;
            }
            insertTop = this.Height;
        }

        void UpdateUI()
        {
            // The tip shows only when the problem has no blanks.
            if (num == 0)
            {
                TipLabel.Visible = true;
            }
            else
            {
                TipLabel.Visible = false;
            }
            int BlanksHeight = BlanksPanel.Top + BlanksPanel.Height;

            if (this.Height != BlanksHeight)
            {
                this.Height = BlanksHeight;
            }
        }

        //重新调整高度
        void AddScoreAndAnswer(BlankInfo item)
        {
            int lineCount = 0;
            Label Line = new Label();
            Line.AutoSize = false;
            Line.BorderStyle = BorderStyle.Fixed3D;
            Line.Height = 2;
            Line.Width = BlanksPanel.Width;
            Line.Left = left;
            Line.Top = top;
            BlanksPanel.Controls.Add(Line);

            Label BlankTitle = new Label();
            BlankTitle.AutoSize = true;
            BlankTitle.Text = RainData.Properties.Resources.String_RAINPROBLEM_BLANK_LEFT + RainData.Properties.Resources.String_RAINPROBLEM_BLANK + item.Num.ToString() + RainData.Properties.Resources.String_RAINPROBLEM_BLANK_RIGHT;
            BlankTitle.Font = new System.Drawing.Font(RainData.Properties.Resources.String_RAINPROBLEM_BLANK_TITLE_FONT, 11F, System.Drawing.FontStyle.Regular);
            BlankTitle.ForeColor = System.Drawing.Color.FromArgb(0x63, 0x9e, 0xf4);
            BlankTitle.Left = left;
            // The title sits 8 pixels below the separator; labels further down are offset by 3 to
            // line up with the text in the input boxes beside them.
            BlankTitle.Top = top + 8;
            BlanksPanel.Controls.Add(BlankTitle);

            lineCount++;

            System.Windows.Forms.Label BlankScoreLabel = new Label();
            BlankScoreLabel.AutoSize = true;
            BlankScoreLabel.Text = RainData.Properties.Resources.String_RAINPROBLEM_BLANKSCORE;
            BlankScoreLabel.Left = left;
            BlankScoreLabel.Top = top + lineHeight * lineCount + 3;
            BlanksPanel.Controls.Add(BlankScoreLabel);

            NumericUpDown ItemScore = new NumericUpDown();
            ItemScore.MouseWheel += DisableMouseWheel;
            ItemScore.DecimalPlaces = 1;
            // decimal(int[]) takes the low, middle and high words and then a flags word whose bits
            // 16 to 23 hold the scale; 65536 gives a scale of 1, so both Increment and Minimum
            // equal 0.5.
            ItemScore.Increment = new decimal(new int[]
                            {
                                5,
                                0,
                                0,
                                65536
                            });
            ItemScore.Minimum = new decimal(new int[]
                            {
                                5,
                                0,
                                0,
                                65536
                            });
            // Value must lie between 0.5 and the default maximum of 100, or NumericUpDown throws.
            // The value is set before ValueChanged is attached, so building the rows writes
            // nothing back.
            ItemScore.Value = (decimal)item.Score;
            ItemScore.Width = (int)(80 * _screenScale);
            ItemScore.Left = left + BlankScoreLabel.Width + 3;
            ItemScore.Top = top + lineHeight * lineCount;
            // The score box and both check boxes carry the 1-based blank number; their handlers
            // subtract 1 to index Blanks.
            ItemScore.Tag = item.Num;
            ItemScore.ValueChanged += new EventHandler(ItemScore_ValueChanged);
            BlanksPanel.Controls.Add(ItemScore);

            lineCount++;

            CheckBox cbFuzzy = new CheckBox();
            cbFuzzy.AutoSize = true;
            cbFuzzy.Text = RainData.Properties.Resources.String_RAINPROBLEM_BLANK_FUZZY;
            cbFuzzy.Left = left + 2;
            cbFuzzy.Top = top + lineHeight * lineCount;
            cbFuzzy.Tag = item.Num;
            // Checked is set before CheckedChanged is attached, so restoring stored flags raises
            // no handler.
            cbFuzzy.Checked = item.FuzzyMatch;
            cbFuzzy.CheckedChanged += new EventHandler(FuzzyMatch_CheckedChanged);
            BlanksPanel.Controls.Add(cbFuzzy);

            Panel usePanel = new Panel();
            usePanel.Top = top + lineHeight * lineCount;
            usePanel.Left = left + cbFuzzy.Width + 2;
            usePanel.Height = (int)(12 * _screenScale);
            usePanel.Width = usePanel.Height;
            usePanel.BackColor = BlanksPanel.BackColor;
            usePanel.BackgroundImage = RainData.Properties.Resources.helpicon;
            usePanel.BackgroundImageLayout = ImageLayout.Zoom;
            usePanel.MouseEnter += new EventHandler(usePanel_MouseEnter);
            usePanel.MouseLeave += new EventHandler(usePanel_MouseLeave);
            // The help icon keeps a reference to the fuzzy check box, and the popup is anchored to
            // that check box rather than to the small icon.
            usePanel.Tag = cbFuzzy;
            BlanksPanel.Controls.Add(usePanel);

            CheckBox cbCaseSensitive = new CheckBox();
            cbCaseSensitive.AutoSize = true;
            cbCaseSensitive.Text = RainData.Properties.Resources.String_RAINPROBLEM_BLANK_CASESENSITIVE;
            cbCaseSensitive.Left = left + cbFuzzy.Width + usePanel.Width + 25;
            cbCaseSensitive.Top = top + lineHeight * lineCount;
            cbCaseSensitive.Tag = item.Num;
            cbCaseSensitive.Checked = item.CaseSensitive;
            cbCaseSensitive.CheckedChanged += new EventHandler(CaseSensitive_CheckedChanged);
            BlanksPanel.Controls.Add(cbCaseSensitive);

            lineCount++;


            int answercount = 1;
            // A blank with no answers is given one empty answer, so every group shows at least one
            // answer row.
            if (item.Answers.Count == 0)
            {
                item.Answers.Add("");
            }
            for (answercount = 1; answercount <= item.Answers.Count; answercount++)
            {
                System.Windows.Forms.Label BlankAnswerLabel = new Label();
                BlankAnswerLabel.AutoSize = true;
                BlankAnswerLabel.Text = RainData.Properties.Resources.String_RAINPROBLEM_BLANK_ANSWER + answercount.ToString();
                BlankAnswerLabel.Left = left;
                BlankAnswerLabel.Top = top + 3 + lineHeight * lineCount;
                BlanksPanel.Controls.Add(BlankAnswerLabel);

                System.Windows.Forms.TextBox txtAnswer = new System.Windows.Forms.TextBox();
                txtAnswer.Text = item.Answers[answercount - 1];
                txtAnswer.Width = (int)(85 * _screenScale);
                txtAnswer.Left = left + BlankAnswerLabel.Width + 3;
                txtAnswer.Top = top + lineHeight * lineCount;
                // Answer boxes and their buttons are tagged "blank#answer", both 1-based; "2#3"
                // means the third answer of the second blank.
                txtAnswer.Tag = item.Num.ToString() + "#" + answercount.ToString();
                BlanksPanel.Controls.Add(txtAnswer);
                txtAnswer.LostFocus += new System.EventHandler(TxtA_LostFocus);

                System.Windows.Forms.Button AnswerOptBtn = new System.Windows.Forms.Button();
                AnswerOptBtn.BackgroundImageLayout = ImageLayout.Zoom;
                AnswerOptBtn.FlatAppearance.BorderSize = 0;
                AnswerOptBtn.FlatStyle = FlatStyle.Flat;
                AnswerOptBtn.Size = new Size((int)(12 * _screenScale), (int)(12 * _screenScale));
                AnswerOptBtn.TabStop = true;
                AnswerOptBtn.Left = txtAnswer.Left + txtAnswer.Width + 3;
                AnswerOptBtn.Top = top + lineHeight * lineCount + 2;
                AnswerOptBtn.Tag = item.Num.ToString() + "#" + answercount.ToString();
                // Only the last answer row gets the add button; every earlier row gets a remove
                // button, so answers are always added at the end.
                if (answercount == item.Answers.Count)
                {
                    AnswerOptBtn.BackgroundImage = RainData.Properties.Resources.new_course;
                    AnswerOptBtn.Click += new System.EventHandler(this.AddAnswerBtn_Click);
                }
                else
                {
                    AnswerOptBtn.BackgroundImage = RainData.Properties.Resources.minus;
                    AnswerOptBtn.Click += new System.EventHandler(this.RemoveAnswerBtn_Click);
                }
                BlanksPanel.Controls.Add(AnswerOptBtn);

                lineCount++;
            }
            // The panel grows to the bottom of this group, and top moves there for the next blank.
            BlanksPanel.Height = top + lineHeight * lineCount;
            top = BlanksPanel.Height;
        }

        private void usePanel_MouseLeave(object sender, EventArgs e)
        {
            toolTip.Close();
        }

        private void usePanel_MouseEnter(object sender, EventArgs e)
        {
            tipLabel.Text = RainData.Properties.Resources.String_RAINPROBLEM_BLANK_FUZZY_TIP;
            var ctl = sender as System.Windows.Forms.Control;
            // When the icon's Tag holds a control, the popup is shown at that control.
            if (ctl != null && ctl.Tag is System.Windows.Forms.Control)
            {
                ctl = ctl.Tag as System.Windows.Forms.Control;
            }
            if (ctl != null)
            {
                toolTip.Show(ctl);
            }
        }

        private void ItemScore_ValueChanged(object sender, EventArgs e)
        {
            NumericUpDown ItemScore = sender as NumericUpDown;
            // Blank numbers are used as positions, which requires Num to equal the blank's index
            // plus 1; out-of-range numbers are ignored.
            int blankIndex = Convert.ToInt32(ItemScore.Tag) - 1;
            if (blankIndex >= 0 && blankIndex < this.Problem.Blanks.Count)
            {
                this.Problem.Blanks[blankIndex].Score = (float)ItemScore.Value;
                this.Problem.Score = 0;
                // The total is summed again rather than adjusted by the difference: with blanks
                // scored 1 and 2, changing the first to 1.5 gives 3.5.
                for (int i = 0; i < this.Problem.Blanks.Count; i++)
                {
                    this.Problem.Score += this.Problem.Blanks[i].Score;
                }
                TitleLabel.Text = RainData.Properties.Resources.String_RAINPROBLEM_BLANKTITLE1 + this.num.ToString() + RainData.Properties.Resources.String_RAINPROBLEM_BLANKTITLE2 + Problem.Score.ToString() + RainData.Properties.Resources.String_RAINPROBLEM_BLANKTITLE3;
                Rain.PPTTagUtils.SetSlideTag(this.Problem.ProblemSlide as Slide, "ProblemBlank",
                    Newtonsoft.Json.JsonConvert.SerializeObject(this.Problem.Blanks, FillBlank.JLocalBlankInfosSetting));
            }
        }

        private void CaseSensitive_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            int blankIndex = Convert.ToInt32(cb.Tag) - 1;
            if (blankIndex >= 0 && blankIndex < this.Problem.Blanks.Count)
            {
                this.Problem.Blanks[blankIndex].CaseSensitive = cb.Checked;
                Rain.PPTTagUtils.SetSlideTag(this.Problem.ProblemSlide as Slide, "ProblemBlank",
                    Newtonsoft.Json.JsonConvert.SerializeObject(this.Problem.Blanks, FillBlank.JLocalBlankInfosSetting));
            }
        }

        private void FuzzyMatch_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            int blankIndex = Convert.ToInt32(cb.Tag) - 1;
            if (blankIndex >= 0 && blankIndex < this.Problem.Blanks.Count)
            {
                this.Problem.Blanks[blankIndex].FuzzyMatch = cb.Checked;
                Rain.PPTTagUtils.SetSlideTag(this.Problem.ProblemSlide as Slide, "ProblemBlank",
                    Newtonsoft.Json.JsonConvert.SerializeObject(this.Problem.Blanks, FillBlank.JLocalBlankInfosSetting));
            }
        }

        private void DisableMouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                var me = (e as System.Windows.Forms.HandledMouseEventArgs);
                if (me != null)
                {
                    // Marking the wheel event handled stops the score box from changing its value
                    // when the user scrolls the panel over it.
                    me.Handled = true;
                }
            }
            catch { }
        }

        private void TxtA_LostFocus(object sender, EventArgs e)
        {
            var tb = (sender as System.Windows.Forms.TextBox);
            // Empty or whitespace-only input leaves the stored answer unchanged and writes
            // nothing.
            if (string.IsNullOrEmpty(tb.Text.Trim()))
            {
                return;
            }
            // With Tag "2#3", blankIndex is 1 and ansNum is 2.
            string[] nums = (tb.Tag as string).Split(new char[] { '#' });
            int blankIndex = Convert.ToInt32(nums[0]) - 1;
            int ansNum = Convert.ToInt32(nums[1]) - 1;
            if (blankIndex >= 0 && blankIndex < this.Problem.Blanks.Count)
            {
                // An index inside the list replaces that answer; any other index inserts the text
                // at that position.
                if (ansNum >= 0 && ansNum < this.Problem.Blanks[blankIndex].Answers.Count)
                {
                    this.Problem.Blanks[blankIndex].Answers[ansNum] = tb.Text.Trim();
                }
                else
                {
                    this.Problem.Blanks[blankIndex].Answers.Insert(ansNum, tb.Text.Trim());
                }
                this.Problem.ResetAnswerWarning();
            }
            // The tag is written whenever the text is not blank, even if the blank index is out of
            // range.
            Rain.PPTTagUtils.SetSlideTag(this.Problem.ProblemSlide as Slide, "ProblemBlank",
                    Newtonsoft.Json.JsonConvert.SerializeObject(this.Problem.Blanks, FillBlank.JLocalBlankInfosSetting));
        }

        private void RemoveAnswerBtn_Click(object sender, EventArgs e)
        {
            string[] nums = (sender as Button).Tag.ToString().Split(new char[] { '#' });
            int blankIndex = Convert.ToInt32(nums[0]) - 1;
            int ansNum = Convert.ToInt32(nums[1]) - 1;
            // The answer is removed only when both indices are in range, but ResizePanel and the
            // tag write run in every case.
            if (blankIndex >= 0 && blankIndex < this.Problem.Blanks.Count && ansNum >= 0 && ansNum < this.Problem.Blanks[blankIndex].Answers.Count)
            {
                this.Problem.Blanks[blankIndex].Answers.RemoveAt(ansNum);
                numAns--;
            }
            parentWin.ResizePanel();
            Rain.PPTTagUtils.SetSlideTag(this.Problem.ProblemSlide as Slide, "ProblemBlank",
                            Newtonsoft.Json.JsonConvert.SerializeObject(this.Problem.Blanks, FillBlank.JLocalBlankInfosSetting));
        }

        private void AddAnswerBtn_Click(object sender, EventArgs e)
        {
            string[] nums = (sender as Button).Tag.ToString().Split(new char[] { '#' });
            int blankIndex = Convert.ToInt32(nums[0]) - 1;
            int ansNum = Convert.ToInt32(nums[1]) - 1;
            if (blankIndex >= 0 && blankIndex < this.Problem.Blanks.Count && ansNum >= 0 && ansNum < this.Problem.Blanks[blankIndex].Answers.Count)
            {
                // The empty answer is appended to the end, which is where the clicked add button's
                // row sits.
                this.Problem.Blanks[blankIndex].Answers.Add("");
                numAns++;
            }
            parentWin.ResizePanel();
            Rain.PPTTagUtils.SetSlideTag(this.Problem.ProblemSlide as Slide, "ProblemBlank",
                            Newtonsoft.Json.JsonConvert.SerializeObject(this.Problem.Blanks, FillBlank.JLocalBlankInfosSetting));
        }

        private void Order_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            // Only the model is changed here; no slide tag is written.
            this.Problem.OrderInsensitive = cb.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: each control takes its size and position from the resources, and
        /// scaling follows screen DPI.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FillBlankControl));
            this.TitleLabel = new System.Windows.Forms.Label();
            this.TipLabel = new System.Windows.Forms.Label();
            this.BlanksPanel = new System.Windows.Forms.Panel();
            this.ROrderCB = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // TitleLabel
            // 
            resources.ApplyResources(this.TitleLabel, "TitleLabel");
            this.TitleLabel.Name = "TitleLabel";
            // 
            // TipLabel
            // 
            resources.ApplyResources(this.TipLabel, "TipLabel");
            this.TipLabel.Name = "TipLabel";
            // 
            // BlanksPanel
            // 
            resources.ApplyResources(this.BlanksPanel, "BlanksPanel");
            this.BlanksPanel.Name = "BlanksPanel";
            // 
            // ROrderCB
            // 
            resources.ApplyResources(this.ROrderCB, "ROrderCB");
            this.ROrderCB.Name = "ROrderCB";
            this.ROrderCB.UseVisualStyleBackColor = true;
            this.ROrderCB.CheckedChanged += new System.EventHandler(this.Order_CheckedChanged);
            // 
            // FillBlankControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.ROrderCB);
            this.Controls.Add(this.BlanksPanel);
            this.Controls.Add(this.TipLabel);
            this.Controls.Add(this.TitleLabel);
            this.Name = "FillBlankControl";
            this.Load += new System.EventHandler(this.FillBlankControl_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
