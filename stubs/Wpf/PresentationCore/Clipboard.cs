// Stand-in for WPF (PresentationCore): not the real library. Only the member the add-in calls; the
// clipboard is the one WinForms uses.
namespace System.Windows
{
    public static class Clipboard
    {
        public static void Clear()
        {
            System.Windows.Forms.Clipboard.Clear();
        }
    }
}
