/*
 * Shows a message box on its owner control's UI thread when needed, and without an owner once that
 * control is disposed.
 */
namespace System.Windows.Forms
{
    /// <summary>
    /// 在正确的线程上显示消息框：owner 是需要 Invoke 的控件时，交给它的界面线程显示。
    /// </summary>
    public static class MessageBoxManager
    {
        public static DialogResult Show_InvokeRequired(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            Control control = owner as Control;
            // Invoke blocks until the box closes and hands back its result.
            if (control != null && !control.IsDisposed && control.InvokeRequired)
            {
                return (DialogResult)control.Invoke(new Func<DialogResult>(() => MessageBox.Show(owner, text, caption, buttons, icon, defaultButton)));
            }
            if (control != null && control.IsDisposed)
            {
                // A disposed control cannot own the dialog, so the box is shown ownerless.
                return MessageBox.Show(text, caption, buttons, icon, defaultButton);
            }
            return MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
        }

        public static DialogResult Show_InvokeRequired(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1)
        {
            // This overload shows the box on the calling thread.
            return MessageBox.Show(text, caption, buttons, icon, defaultButton);
        }
    }
}
