// Stand-in for WPF (PresentationFramework): not the real library. Only the type, with no members of
// its own, so that the add-in's WPF window classes load under Mono; any use of a WPF member but
// UIElement's Visibility (PresentationCore stand-in) still fails.
namespace System.Windows
{
    public class Window : UIElement
    {
    }
}
