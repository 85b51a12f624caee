// Stand-in for WPF's PresentationCore (run time under Mono): how a window sizes itself to its
// content, set by the models that build pop-up windows; nothing is shown.
namespace System.Windows
{
    public enum SizeToContent
    {
        Manual = 0,
        Width = 1,
        Height = 2,
        WidthAndHeight = 3,
    }
}
