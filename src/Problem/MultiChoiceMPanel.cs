/*
 * Shows a multiple-answer problem's options as check boxes laid out four per row, followed by a
 * button that adds an option. Setting Problem syncs the controls from its Bullets: existing check
 * boxes are reused by index, missing ones are created, extra ones are hidden, and then the add
 * button moves to the next free slot. Ticking or unticking a box reports its text and state to the
 * problem, and AfterOptionsAndButtonMoved tells the owner each time the button actually moves.
 */
using Rain.PaperGenerateTool;
using RainData.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Rain.Problem
{
    public class MultiChoiceMPanel : Panel
    {
        /// <summary>
        /// checkList and eventList run in parallel: eventList[i] is the handler attached to
        /// checkList[i], kept so it can be detached during syncs.
        /// </summary>
        List<CheckBox> checkList;
        List<EventHandler> eventList;

        MultipleChoiceMA _problem = null;
        Button _addOptionBtn = null;
        /// <summary>
        /// Height scale factor, read again on every sync; all sizes and gaps are 40, 21 or 6 times
        /// it.
        /// </summary>
        double _screenScale = 1;

        internal event MultipleChoiceOptions.AfterChildUpgraded AfterOptionsAndButtonMoved;

        public MultiChoiceMPanel()
        {
            _screenScale = Utils.GetHeightScale_Real();
            checkList = new List<CheckBox>();
            eventList = new List<EventHandler>();
            this.AutoScroll = false;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _addOptionBtn = new Button();
            this.Controls.Add(_addOptionBtn);
            _addOptionBtn.BackgroundImage = RainData.Properties.Resources.add_option_rect;
            _addOptionBtn.BackgroundImageLayout = ImageLayout.Zoom;
            _addOptionBtn.FlatAppearance.BorderSize = 0;
            _addOptionBtn.FlatStyle = FlatStyle.Flat;
            // At scale 1.5 the button starts as 60 x 31 (31.5 truncated).
            _addOptionBtn.Size = new Size((int)(40d * _screenScale), (int)(21d * _screenScale));
            _addOptionBtn.Name = "AddOptionBtn";
            _addOptionBtn.TabStop = true;
            _addOptionBtn.Click += AddOptionBtn_Click;
        }

        public MultipleChoiceMA Problem
        {
            get { return _problem; }
            set
            {
                _problem = value;
                UpdateCheckBoxes();
            }
        }

        /// <summary>
        /// Controls past the bullet count are hidden, not removed, so later syncs can show and
        /// reuse them.
        /// </summary>
        private void UpdateCheckBoxes()
        {
            int index = 0;
            _screenScale = Rain.Utils.GetHeightScale_Real();
            foreach (Bullet b in _problem.Bullets)
            {
                AddOptionControl(index, b);
                index++;
            }
            ResetAddButton(index, false);//update add button
            while (index < checkList.Count)
            {
                checkList[index++].Hide();
            }
        }

        private void AddOptionControl(int index, Bullet bullet)
        {
            CheckBox c;
            if (index < checkList.Count)
            {
                c = checkList[index];
                if (!c.Visible) { c.Show(); }
            }
            else
            {
                c = new CheckBox();
                c.AutoSize = true;
                c.TabIndex = index + 1;
                c.Name = "checkBox" + c.TabIndex;
                c.TabStop = true;
                this.Controls.Add(c);
                checkList.Add(c);
                // The handler is stored so the exact same delegate can be removed and re-added
                // below.
                eventList.Add(new EventHandler(checkBox_CheckedChanged));
                c.CheckedChanged += eventList[index];
            }
            if (!string.Equals(c.Text, bullet.Text, StringComparison.Ordinal))
            {
                c.Text = bullet.Text;
            }
            if (c.Checked != bullet.Checked)
            {
                // Detaching around the assignment keeps a sync from the bullet from calling
                // ModifyAnswer.
                c.CheckedChanged -= eventList[index];
                c.Checked = bullet.Checked;
                c.CheckedChanged += eventList[index];
            }
            int top, left;
            GetLocation(index, out top, out left);
            if (c.Location.X != left || c.Location.Y != top)
            {
                c.Location = new Point(left, top);
            }
        }

        /// <summary>
        /// Needs controls for every index below the one asked for, since it reads the first control
        /// of the row above and the previous control. A gap is 40 x scale, or the neighbour's size
        /// plus ceil(6 x scale) when that neighbour is at least as big. At scale 1, index 5 is row
        /// 1, column 1; if box 4 sits at Left 3 with Width 55, the gap is 61 and left is 64.
        /// </summary>
        private void GetLocation(int index, out int top, out int left)
        {
            int row = index / 4;
            int column = index % 4;
            top = 3;
            if (row == 0)
            {
                // Row 0 keeps top 3 and scrolls the first control into view.
                this.ScrollControlIntoView(checkList[0]);
            }
            else
            {
                CheckBox lastRow = checkList[(row - 1) * 4];
                int space = (int)(40d * _screenScale);
                if (space <= lastRow.Height)
                {
                    space = lastRow.Height + (int)Math.Ceiling(6d * _screenScale);
                }
                top = lastRow.Top + space;
            }
            left = 3;
            if (column > 0)
            {
                CheckBox preOption = checkList[index - 1];
                int space = (int)(40d * _screenScale);
                if (space <= preOption.Width)
                {
                    space = preOption.Width + (int)Math.Ceiling(6d * _screenScale);
                }
                left = preOption.Left + space;
            }
            else if (row > 0)
            {
                left = checkList[0].Left;
            }

        }

        private void ResetAddButton(int bulletsCount, bool showBottom)
        {
            // At scale 1 the button is 40 x 21; with a 17-high first check box it becomes 32 x 17
            // (680 / 21 truncated), keeping its width to height ratio.
            Size s = new Size((int)(40d * _screenScale), (int)(21d * _screenScale));
            if (checkList.Count > 0 && s.Height != checkList[0].Height)
            {
                s = new Size(s.Width * checkList[0].Height / s.Height, checkList[0].Height);
            }
            if (_addOptionBtn.Width != s.Width || _addOptionBtn.Height != s.Height)
            {
                _addOptionBtn.Size = s;
            }
            // The button tabs after every option.
            _addOptionBtn.TabIndex = bulletsCount + 1;
            int top = 3, left = 3;
            if (bulletsCount > 0)
            {
                GetLocation(bulletsCount, out top, out left);
            }
            // The event fires only when the button really moves; showBottom is true only after a
            // click.
            if (_addOptionBtn.Location.X != left || _addOptionBtn.Location.Y != top)
            {
                _addOptionBtn.Location = new Point(left, top);
                if (AfterOptionsAndButtonMoved != null)
                {
                    AfterOptionsAndButtonMoved(_screenScale, this.Height, showBottom);
                }
            }
        }

        /// <summary>
        /// Reads the new bullet at the old count, so it relies on AddOptions appending one bullet
        /// at the end; only the new control and the button are laid out, not a full sync.
        /// </summary>
        private void AddOptionBtn_Click(object sender, EventArgs e)
        {
            if (this.Problem != null)
            {
                int index = this.Problem.Bullets.Count;
                this.Problem.AddOptions();
                AddOptionControl(index, this.Problem.Bullets[index] as Bullet);
                ResetAddButton(index + 1, true);
            }
        }

        /// <summary>
        /// Both checking and unchecking are sent with the box text, so answers are identified by
        /// option text.
        /// </summary>
        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox radioButton = sender as CheckBox;
            if (radioButton != null)
                this.Problem.ModifyAnswer(radioButton.Text, radioButton.Checked);
        }
    }
}
