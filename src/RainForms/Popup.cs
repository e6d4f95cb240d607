using System;
using System.Drawing;
using System.Windows.Forms;

namespace RainForms
{
    /// <summary>
    /// How a popup appears or disappears.
    /// </summary>
    public enum PopupAnimations
    {
        None
    }

    /// <summary>
    /// A drop-down window that hosts one control (a tip or a small panel) and shows it under
    /// another control.
    /// </summary>
    public class Popup : ToolStripDropDown
    {
        private readonly Control _content;
        private readonly ToolStripControlHost _host;

        public Popup(Control content)
        {
            _content = content;
            _host = new ToolStripControlHost(content);
            _host.Margin = Padding.Empty;
            _host.Padding = Padding.Empty;
            _host.AutoSize = false;
            _host.Size = content.Size;
            Padding = Padding.Empty;
            Margin = Padding.Empty;
            AutoSize = false;
            Size = content.Size;
            Items.Add(_host);
            content.SizeChanged += (s, e) => { _host.Size = _content.Size; Size = _content.Size; };
        }

        public bool FocusOnOpen { get; set; } = true;

        public PopupAnimations ShowingAnimation { get; set; } = PopupAnimations.None;

        public PopupAnimations HidingAnimation { get; set; } = PopupAnimations.None;

        /// <summary>
        /// Shows the popup just below the given control.
        /// </summary>
        public void Show(Control control)
        {
            Show(control, new Point(0, control.Height));
        }

        protected override void OnOpened(EventArgs e)
        {
            if (FocusOnOpen)
            {
                _content.Focus();
            }
            base.OnOpened(e);
        }
    }
}
