using System;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.Office.Interop.PowerPoint;

namespace Rain.Controls.ButtonStripBox
{
    /// <summary>
    /// Button strip inside a presentation window, beside the selected shape or shapes.
    /// </summary>
    public class ShapeButtonStrip : ButtonStripWindow
    {
        [DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        public ShapeButtonStrip(DocumentWindow wnd)
        {
            _parentWnd = wnd;
            _hParentWnd = new IntPtr(wnd.HWND);
            this.ShowInTaskbar = false;
            this.WindowStyle = WindowStyle.None;
            this.ResizeMode = ResizeMode.NoResize;
            this.SizeToContent = SizeToContent.WidthAndHeight;
            Loaded += (sender, e) => SetParent(_hWnd, _hParentWnd);
        }

        /// <summary>
        /// Shows the strip at the shape (or shapes), hides it again when it cannot be placed, and
        /// gives the focus back to the slide.
        /// </summary>
        protected void ShowBeside(Shape shape, ShapeRange shapeRange)
        {
            _shape = shape;
            _shapeRange = shapeRange;
            if (Visibility != Visibility.Visible)
            {
                Show();
            }
            if (!Relocate())
            {
                Hide();
            }
            if (_parentWnd != null)
            {
                _parentWnd.Activate();
            }
        }

        /// <summary>
        /// Hides the strip and drops its shape.
        /// </summary>
        public void CollapseWindow()
        {
            if (IsLoaded && Visibility == Visibility.Visible)
            {
                Hide();
            }
            _shape = null;
            _shapeRange = null;
        }
    }
}
