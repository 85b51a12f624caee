// Stand-in for WPF's application and window (PresentationFramework), which Mono does not ship: the
// application is the one made last, and its main window the one it was given, so the models that
// ask for them can be built and run; nothing is shown.
using System.Windows.Controls;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application : DispatcherObject
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public Window MainWindow { get; set; }
    }

    public class Window : Control
    {
    }
}
