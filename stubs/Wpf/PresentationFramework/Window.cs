// Stand-in for WPF (PresentationFramework): not the real library. The window type, so that the
// add-in's WPF window classes load under Mono, and the few members through which the add-in
// places, hides and closes the overlay windows (those are never made here: their start-up fails,
// so the add-in meets them as null); any other use of WPF but UIElement's Visibility (PresentationCore
// stand-in) still fails.
namespace System.Windows
{
    public class FrameworkElement : UIElement
    {
        public double Width { get; set; }

        public double Height { get; set; }
    }

    public class Window : FrameworkElement
    {
        public double Left { get; set; }

        public double Top { get; set; }

        public void Hide()
        {
        }

        public void Close()
        {
        }
    }
}
