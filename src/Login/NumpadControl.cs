using System;
using System.Drawing;
using System.Windows.Forms;

namespace Rain.Login
{
    /// <summary>
    /// What a numpad key press carries: Tag "Num" with the digit in Num, or "Del" for the delete
    /// key.
    /// </summary>
    public class ClickEventArgs : EventArgs
    {
        public string Tag { get; private set; }
        public int Num { get; private set; }

        public ClickEventArgs(string tag, int num)
        {
            Tag = tag;
            Num = num;
        }
    }

    /// <summary>
    /// On-screen keypad for the login code: digits 1-9, 0 and a delete key in a 3 x 4 grid that
    /// fills the control. Keys do nothing while the pad is disabled through Enable(false).
    /// </summary>
    public class NumpadControl : UserControl
    {
        public delegate void ClickEventHandler(ClickEventArgs args);
        public new event ClickEventHandler Click;

        private readonly TableLayoutPanel _grid = new TableLayoutPanel();
        private bool _enabled = true;

        public NumpadControl()
        {
            _grid.Dock = DockStyle.Fill;
            _grid.ColumnCount = 3;
            _grid.RowCount = 4;
            _grid.Margin = Padding.Empty;
            _grid.Padding = Padding.Empty;
            for (int i = 0; i < 3; i++)
            {
                _grid.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / 3));
            }
            for (int i = 0; i < 4; i++)
            {
                _grid.RowStyles.Add(new RowStyle(SizeType.Percent, 25f));
            }
            for (int n = 1; n <= 9; n++)
            {
                _grid.Controls.Add(NewKey(n.ToString(), "Num", n), (n - 1) % 3, (n - 1) / 3);
            }
            _grid.Controls.Add(NewKey("0", "Num", 0), 1, 3);
            _grid.Controls.Add(NewKey("\u2190", "Del", -1), 2, 3);
            Controls.Add(_grid);
        }

        /// <summary>
        /// Turns the keys on or off; the pad is shown dimmed while off.
        /// </summary>
        public void Enable(bool enable)
        {
            _enabled = enable;
            foreach (Control key in _grid.Controls)
            {
                key.ForeColor = enable ? Color.White : Color.Gray;
            }
        }

        private Button NewKey(string text, string tag, int num)
        {
            Button key = new Button();
            key.Text = text;
            key.Dock = DockStyle.Fill;
            key.Margin = new Padding(1);
            key.FlatStyle = FlatStyle.Flat;
            key.FlatAppearance.BorderSize = 0;
            key.ForeColor = Color.White;
            key.Font = new Font(Font.FontFamily, 12f);
            key.TabStop = false;
            key.Click += (s, e) =>
            {
                if (_enabled && Click != null)
                {
                    Click(new ClickEventArgs(tag, num));
                }
            };
            return key;
        }
    }
}
