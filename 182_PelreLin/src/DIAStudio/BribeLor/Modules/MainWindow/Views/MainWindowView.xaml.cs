/*
 * Hosts the main DevExpress window and connects it to its view model, the theme system, a
 * window-message hook and global error reporting. The constructor registers a theme, loads the
 * XAML and subscribes to load and unhandled-exception events. When the native window handle
 * exists, its messages are routed to the screen tag-sharing manager. On the first Loaded event the
 * view attaches to the IMainWindow view model's theme, close and closing-reset events, then
 * applies the current view mode, language and theme. Both exception handlers log the error, show a
 * localized message box and write to the Windows event log.
 */
using PelreLin.DIAStudio.BribeLor.Modules.MainWindow.ViewModels;
using PelreLin.DIAStudio.BribeLor.Modules.Option;
using PelreLin.DIAStudio.BribeLor.Modules.TagSharing;
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.Threading;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.WinOS;
using PelreLin.DranoVel.IO;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Core.Internal;
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;

namespace PelreLin.DIAStudio.BribeLor.Modules.MainWindow.Views
{
    /// <summary>
    /// Interaction logic for MainWindowView.xaml
    /// </summary>
    public partial class MainWindowView : DXWindow
    {
        private bool initialized = false;

        /// <summary>
        /// Reflection-built setter that writes DXWindow's non-public isClosing instance field; the
        /// closing-reset handler uses it to write false.
        /// </summary>
        Action<DXWindow, bool> set_IsClosing = ReflectionHelper.CreateFieldSetter<DXWindow, bool>(typeof(DXWindow), "isClosing", BindingFlags.Instance | BindingFlags.NonPublic);

        public MainWindowView()
        {
            // Registered before InitializeComponent, so the theme exists by the time the XAML
            // loads.
            Theme theme = new Theme("NewTheme", "DevExpress.Xpf.Themes.NewTheme.v17.2", "Standard Themes") { AssemblyName = "DevExpress.Xpf.Themes.NewTheme.v17.2" };
            Theme.RegisterTheme(theme);

            InitializeComponent();

            // InvokeHelper is initialized only once, when it does not yet report support.
            if (!InvokeHelper.IsSupported)
            {
                InvokeHelper.Initialize();
            }

            this.Loaded += MainWindowView_Loaded;
            this.Dispatcher.UnhandledException += Dispatcher_UnhandledException;

            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            // The manager is resolved from the Caliburn IoC container; the HwndSource is only
            // available once the source is initialized, which is why the hook is added in this
            // override.
            var screenTagSharing = Caliburn.Micro.IoC.Get<DiaScreenTagShaingManager>();
            base.OnSourceInitialized(e);
            var source = (PresentationSource.FromVisual(this) as HwndSource);
            source.AddHook(screenTagSharing.WndProc);
        }

        /// <summary>
        /// An AppDomain unhandled exception cannot be cancelled, so this handler only reports it;
        /// any exception raised while reporting is discarded.
        /// </summary>
        void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                var ex = (Exception)e.ExceptionObject;
                LogService.Fatal(ex.Message, ex);

                string messageBoxErrorString = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError");

                MessageBoxService.Show(ex.Message, messageBoxErrorString, MessageBoxImage.Error);
                WinApi.WriteToWindowsEvent("Designer", ex.Message);
            }
            catch
            { }
        }

        void Dispatcher_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                LogService.Fatal(e.Exception.Message, e.Exception);

                string messageBoxErrorString = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError");
                // Marking the dispatcher exception handled lets the UI keep running after the
                // error is reported.
                e.Handled = true;

                MessageBoxService.Show(e.Exception.Message, messageBoxErrorString, MessageBoxImage.Error);

                WinApi.WriteToWindowsEvent("Designer", e.Exception.Message);
            }
            catch
            {

            }

        }

        void timer_Tick(object sender, EventArgs e)
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            this.Title = string.Format("{0} KB", GC.GetTotalMemory(true) / 1024);
        }

        void MainWindowView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once for a WPF window, so the flag keeps the subscriptions
            // and setup from repeating.
            if (!initialized)
            {
                //如果使用IMainShell作為ViewModel的話，ViewModel將會是monbed do的shell model
                //能有一致的ViewModel進行UI操作
                IMainWindow mainWindow = (DataContext as IMainWindow);
                mainWindow.Shell.ThemeChanged += Shell_ThemeChanged;
                mainWindow.CloseEvent += ViewModel_CloseEvent;
                mainWindow.DXWindowsClosingResetEvent += ViewModel_DXWindowsClosingResetEvent;
                (mainWindow as MainWindowViewModel).OnViewChange();
                EnvironmentGeneralSettingOption.Instance().UpdateLanguage();

                ApplicationThemeHelper.ApplicationThemeName = mainWindow.Shell.ThemeName;

                initialized = true;
            }
        }

        private void ViewModel_DXWindowsClosingResetEvent()
        {
            // Writes false into the base window's private closing flag when the view model raises
            // its reset event.
            set_IsClosing(this, false);
        }

        private void ViewModel_CloseEvent(object sender, EventArgs e)
        {
            this.Close();
        }

        void Shell_ThemeChanged(object sender, EventArgs e)
        {
            IShell theShell = sender as IShell;
            // The sender must be an IShell; the theme is set both on this window and
            // application-wide.
            ThemeManager.SetThemeName(this, theShell.ThemeName);
            ApplicationThemeHelper.ApplicationThemeName = theShell.ThemeName;
        }

        private void DXWindow_StateChanged(object sender, EventArgs e)
        {
            switch (this.WindowState)
            {
                case System.Windows.WindowState.Normal:
                case System.Windows.WindowState.Minimized:
                    break;
                // Only in DXWindow view mode is the maximize re-applied under a single-border
                // style, after which the border is removed again; Normal and Minimized need no
                // handling.
                case System.Windows.WindowState.Maximized:
                    if ((DataContext as MainWindowViewModel).ViewStatus == MainViewStatus.DXWindow && this.WindowState == WindowState.Maximized)
                    {
                        this.WindowStyle = System.Windows.WindowStyle.SingleBorderWindow;
                        this.WindowState = System.Windows.WindowState.Maximized;
                        this.WindowStyle = System.Windows.WindowStyle.None;
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
