// Stand-in for WPF (PresentationFramework): not the real library. Only the type, with no members,
// so that the add-in's WPF window classes load under Mono; any use of a WPF member still fails.
namespace System.Windows
{
    public class Window
    {
    }
}
