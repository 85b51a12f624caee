using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.Output;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.UpdateDeviceReport;

namespace PelreLin.DranoVel.UIFramework
{
    /// <summary>
    /// The framework's shared managers. Each is taken from the container (the MEF exports) the
    /// first time it is asked for, and kept.
    /// </summary>
    public static class UIFrameworkManager
    {
        private static ILanguageManager languageManager;
        private static ILayoutManager layoutManager;
        private static ICommandManager commandManager;
        private static IErrorListManager errorListManager;
        private static IOutputManager outputManager;
        private static ITreeViewManager treeViewManager;
        private static IUpdateDeviceReportManager updateDeviceReportManager;

        public static ILanguageManager LanguageManager
        {
            get { return languageManager ?? (languageManager = IoC.Get<ILanguageManager>()); }
            set { languageManager = value; }
        }

        public static ILayoutManager LayoutManager
        {
            get { return layoutManager ?? (layoutManager = IoC.Get<ILayoutManager>()); }
            set { layoutManager = value; }
        }

        public static ICommandManager CommandManager
        {
            get { return commandManager ?? (commandManager = IoC.Get<ICommandManager>()); }
            set { commandManager = value; }
        }

        public static IErrorListManager ErrorListManager
        {
            get { return errorListManager ?? (errorListManager = IoC.Get<IErrorListManager>()); }
            set { errorListManager = value; }
        }

        public static IOutputManager OutputManager
        {
            get { return outputManager ?? (outputManager = IoC.Get<IOutputManager>()); }
            set { outputManager = value; }
        }

        public static ITreeViewManager TreeViewManager
        {
            get { return treeViewManager ?? (treeViewManager = IoC.Get<ITreeViewManager>()); }
            set { treeViewManager = value; }
        }

        public static IUpdateDeviceReportManager UpdateDeviceReportManager
        {
            get { return updateDeviceReportManager ?? (updateDeviceReportManager = IoC.Get<IUpdateDeviceReportManager>()); }
            set { updateDeviceReportManager = value; }
        }

        public static WeakEventHandlerManager WeakEventHandlerManager { get; } = new WeakEventHandlerManager();

        public static LoadingDecoratorManager LoadingDecoratorManager { get; } = new LoadingDecoratorManager();

        /// <summary>The shell's main window (the application's), null before the shell starts.</summary>
        public static System.Windows.Window MainWindow => System.Windows.Application.Current?.MainWindow;

        // dispatcher of the running application (used by 119)
        public static System.Windows.Threading.Dispatcher Dispatcher => System.Windows.Application.Current?.Dispatcher;

        /// <summary>
        /// Any other manager that the shell has registered in its container.
        /// </summary>
        public static T GetManager<T>()
        {
            return IoC.Get<T>();
        }
    }
}
