// Stand-in for Caliburn.Micro (WPF platform part): the window manager that subclasses extend.
using System.Linq;
using System.Windows;

namespace Caliburn.Micro
{
    public class WindowManager
    {
        /// <summary>Wraps a view that is not a window in a new window.</summary>
        protected virtual Window EnsureWindow(object model, object view, bool isDialog)
        {
            Window window = view as Window;
            bool generated = window == null;
            if (generated)
            {
                window = new Window { Content = view, SizeToContent = SizeToContent.WidthAndHeight };
                window.SetValue(View.IsGeneratedProperty, true);
            }
            if (generated || isDialog)
            {
                window.Owner = InferOwnerOf(window);
            }
            return window;
        }

        /// <summary>The application's active window (else its main window), unless that is the window itself.</summary>
        protected virtual Window InferOwnerOf(Window window)
        {
            Application application = Application.Current;
            if (application == null)
            {
                return null;
            }
            Window active = application.Windows.OfType<Window>().FirstOrDefault(x => x.IsActive) ?? application.MainWindow;
            return ReferenceEquals(active, window) ? null : active;
        }
    }
}
