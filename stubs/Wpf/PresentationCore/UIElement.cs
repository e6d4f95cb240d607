// Stand-in for WPF (PresentationCore): not the real library. Only the Visibility the add-in reads
// before it hides a button strip or side box; WPF windows can't be created here, so none is shown.
namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Hidden,
        Collapsed,
    }

    public class UIElement
    {
        public Visibility Visibility => Visibility.Collapsed;
    }
}
