// Stand-in for WPF's WindowsFormsHost (WindowsFormsIntegration), which Mono does not ship: it holds
// the hosted WinForms control; nothing is shown.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows.Forms.Integration
{
    public class WindowsFormsHost : System.Windows.Interop.HwndHost
    {
        public Control Child { get; set; }
    }
}
