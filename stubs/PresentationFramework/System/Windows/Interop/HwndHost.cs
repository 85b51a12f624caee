// Stand-in for WPF's HwndHost (PresentationFramework), which Mono does not ship: the base of
// WindowsFormsHost, whose Dispose its users call; no window is hosted.
namespace System.Windows.Interop
{
    public abstract class HwndHost : FrameworkElement, IDisposable
    {
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
