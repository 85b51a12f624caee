// Stand-in for WPF's application and window (PresentationFramework), which Mono does not ship: the
// application is the one made last, and its main window the one it was given, so the models that
// ask for them can be built and run; nothing is shown.
using System.Windows.Controls;
using System.Windows.Threading;

namespace System.Windows
{
    public class Application : DispatcherObject
    {
        /// <summary>As in WPF, loading the application registers the pack:// scheme of resource addresses.</summary>
        static Application()
        {
            // "pack" is PackUriHelper.UriSchemePack, named here so that PackUriHelper's own type
            // initializer does not run (it fails once the scheme has been registered elsewhere).
            if (!UriParser.IsKnownScheme("pack"))
            {
                UriParser.Register(new GenericUriParser(GenericUriParserOptions.GenericAuthority), "pack", -1);
            }
        }

        public Application()
        {
            // As in WPF, the application's dispatcher is the one of the thread that made it.
            _ = Dispatcher.CurrentDispatcher;
            Current = this;
        }

        public static Application Current { get; private set; }

        /// <summary>No XAML is read under Mono: a page keeps only what its own code sets (its named parts stay null).</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
        }

        public Window MainWindow { get; set; }

        protected virtual void OnStartup(StartupEventArgs e)
        {
        }
    }

    public class StartupEventArgs : EventArgs
    {
        public string[] Args { get; } = new string[0];
    }

    public enum WindowStartupLocation
    {
        Manual = 0,
        CenterScreen = 1,
        CenterOwner = 2,
    }

    public enum ResizeMode
    {
        NoResize = 0,
        CanMinimize = 1,
        CanResize = 2,
        CanResizeWithGrip = 3,
    }

    public class Window : ContentControl
    {
        public string Title { get; set; }

        public ResizeMode ResizeMode { get; set; }

        public event EventHandler Closed;

        public SizeToContent SizeToContent { get; set; }

        public Window Owner { get; set; }

        public WindowStartupLocation WindowStartupLocation { get; set; }

        /// <summary>Nothing is shown under Mono: the dialog closes at once without a result.</summary>
        public bool? ShowDialog()
        {
            return null;
        }

        public void Close()
        {
        }
    }
}
