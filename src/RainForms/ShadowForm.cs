using System;
using System.Drawing;
using System.Windows.Forms;

namespace RainForms
{
    /// <summary>
    /// Borderless dialog with a drop shadow, the base of the add-in's own dialogs. With SkinMobile
    /// set, the user moves the window by dragging any part of it that does not take the mouse
    /// itself (the form's background and the labels and pictures that pass the drag on).
    /// </summary>
    public class ShadowForm : Form
    {
        private const int CS_DROPSHADOW = 0x00020000;

        private bool _skinMobile;
        private bool _dragging;
        private Point _dragStart;

        public ShadowForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
        }

        /// <summary>
        /// Whether the form can be moved by dragging its body.
        /// </summary>
        public bool SkinMobile
        {
            get { return _skinMobile; }
            set
            {
                _skinMobile = value;
                if (_skinMobile)
                {
                    HookDrag(this);
                }
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ClassStyle |= CS_DROPSHADOW;
                return cp;
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (_skinMobile)
            {
                HookDrag(e.Control);
            }
        }

        // The form itself, and the passive children (labels, pictures, panels) that have no click
        // handling of their own in the usual layouts, start a drag.
        private void HookDrag(Control c)
        {
            if (c == this || c is Label || c is PictureBox || c is Panel)
            {
                c.MouseDown += Drag_MouseDown;
                c.MouseMove += Drag_MouseMove;
                c.MouseUp += Drag_MouseUp;
            }
            if (c == this || c is Panel)
            {
                foreach (Control child in c.Controls)
                {
                    HookDrag(child);
                }
            }
        }

        private void Drag_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && WindowState == FormWindowState.Normal)
            {
                _dragging = true;
                _dragStart = Control.MousePosition;
            }
        }

        private void Drag_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_dragging) return;
            Point p = Control.MousePosition;
            Location = new Point(Location.X + p.X - _dragStart.X, Location.Y + p.Y - _dragStart.Y);
            _dragStart = p;
        }

        private void Drag_MouseUp(object sender, MouseEventArgs e)
        {
            _dragging = false;
        }
    }
}
