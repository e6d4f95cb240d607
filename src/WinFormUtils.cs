using System.Windows.Forms;

using Rain;

namespace Rain
{
    /// <summary>
    /// Shared Windows Forms helpers.
    /// </summary>
    class WinFormUtils
    {
        /// <summary>
        /// 为多行文本绑定 Ctrl + A 全选快捷键.
        /// </summary>
        /// <param name="textBox"></param>
        /// <param name="e"></param>
        internal static void MultilineTextBoxKeyPress(TextBox textBox, ref KeyPressEventArgs e)
        {
            // KeyChar 1 is the control character Ctrl+A produces. Skip it if an earlier handler
            // already set Handled.
            if (textBox != null && e.KeyChar == 1 && !e.Handled) // Ctrl + A 绑定 全选快捷键.
            {
                textBox.SelectAll();
                // Marking it handled stops the default processing of the keystroke.
                e.Handled = true;
            }
        }
    }
}
