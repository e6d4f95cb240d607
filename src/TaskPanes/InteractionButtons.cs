using System;
using System.Runtime.InteropServices;
using System.Windows;
using Microsoft.Office.Interop.PowerPoint;
using Rain.Controls.ButtonStripBox;

namespace Rain.AIAssistant
{
    /// <summary>
    /// Button strip beside a selected interaction shape. Its button opens the interaction in the
    /// AI assistant window to edit it.
    /// </summary>
    public class InteractionButtons : ButtonStripWindow
    {
        [DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        private readonly ImageButton editBtn = new ImageButton();
        private Presentation _pres;

        public InteractionButtons(DocumentWindow wnd)
        {
            _parentWnd = wnd;
            _hParentWnd = new IntPtr(wnd.HWND);
            editBtn.Click += EditBtn_Click;
            panel.Children.Add(editBtn);
            Loaded += (sender, e) =>
            {
                SetParent(_hWnd, _hParentWnd);
                editBtn.Text = RainData.Properties.Resources.edititem;
            };
        }

        public void ShowWindow(InteractionType interType, Shape shape, Presentation pres)
        {
            _pres = pres;
            if (Visibility != Visibility.Visible)
            {
                Show();
            }
            _shape = shape;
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
        }

        private void EditBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_shape != null)
                {
                    Slide slide = ThisAddIn.GetCurrentSlide(_shape);
                    AIInteraction interaction = AIAssistantUtils.GetInteractionFromShape(_pres, slide, _shape);
                    Globals.ThisAddIn.ShowAIAssistantCtrlWithSelectedShape(_pres, false, interaction);
                }
            }
            catch (Exception ex)
            {
                Globals.ThisAddIn.log("InteractionButtons Edit Failed. " + ex.ToString(), Definations.LogLevel.Error);
            }
        }
    }
}
