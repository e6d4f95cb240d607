// Stand-in for the VSTO runtime (Microsoft.Office.Tools custom task panes): not the real library.
// A visible pane shows its UserControl in a small tool window of its own, at the screen's right.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Office.Core;

namespace Microsoft.Office.Tools
{
    public class CustomTaskPane : IDisposable
    {
        private Form _form;
        private bool _visible;
        private int _width;

        public event EventHandler VisibleChanged;

        internal CustomTaskPane(UserControl control, string title)
        {
            Control = control;
            Title = title;
            _width = control.Width;
            DockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
        }

        public UserControl Control { get; private set; }

        public string Title { get; private set; }

        /// <summary>
        /// Only stored: the pane's window does not move when this changes, whereas Office moves the
        /// pane to the chosen side.
        /// </summary>
        public MsoCTPDockPosition DockPosition { get; set; }

        public int Width
        {
            get { return _width; }
            set
            {
                _width = value;
                if (_form != null)
                {
                    _form.ClientSize = new System.Drawing.Size(_width, _form.ClientSize.Height);
                }
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value)
                {
                    return;
                }
                _visible = value;
                if (_visible)
                {
                    if (_form == null)
                    {
                        _form = new Form();
                        _form.Text = Title;
                        _form.FormBorderStyle = FormBorderStyle.SizableToolWindow;
                        _form.ShowInTaskbar = false;
                        // Docked at the right, as Office docks a task pane beside the slide.
                        _form.StartPosition = FormStartPosition.Manual;
                        _form.Location = new System.Drawing.Point(Screen.PrimaryScreen.WorkingArea.Right - _width - 16, Screen.PrimaryScreen.WorkingArea.Top);
                        _form.ClientSize = new System.Drawing.Size(_width, Math.Max(Control.Height, 400));
                        Control.Dock = DockStyle.Fill;
                        _form.Controls.Add(Control);
                        // Closing the window hides the pane, as the close button of a task pane does.
                        _form.FormClosing += (sender, e) =>
                        {
                            if (e.CloseReason == CloseReason.UserClosing)
                            {
                                e.Cancel = true;
                                Visible = false;
                            }
                        };
                    }
                    _form.Show();
                }
                else if (_form != null)
                {
                    _form.Hide();
                }
                VisibleChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Dispose()
        {
            if (_form != null)
            {
                _form.Controls.Remove(Control);
                _form.Dispose();
                _form = null;
            }
            _visible = false;
        }
    }

    public class CustomTaskPaneCollection : IEnumerable<CustomTaskPane>, IDisposable
    {
        private readonly List<CustomTaskPane> _panes = new List<CustomTaskPane>();

        /// <summary>
        /// The window argument is ignored, so each pane here stands alone, whereas VSTO ties the
        /// pane to that Office document window.
        /// </summary>
        public CustomTaskPane Add(UserControl control, string title, object window)
        {
            CustomTaskPane pane = new CustomTaskPane(control, title);
            _panes.Add(pane);
            return pane;
        }

        public bool Remove(CustomTaskPane customTaskPane)
        {
            if (_panes.Remove(customTaskPane))
            {
                customTaskPane.Dispose();
                return true;
            }
            return false;
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        public void Dispose()
        {
            foreach (CustomTaskPane pane in _panes)
            {
                pane.Dispose();
            }
            _panes.Clear();
        }

        public IEnumerator<CustomTaskPane> GetEnumerator()
        {
            return _panes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _panes.GetEnumerator();
        }
    }
}
