// Stand-in for WPF's XAML style connector (PresentationFramework), at run time under Mono only:
// the interface compiled XAML views implement, so their assemblies load when scanned.
namespace System.Windows.Markup
{
    public interface IStyleConnector
    {
        void Connect(int connectionId, object target);
    }
}
