using System;
using System.IO;
using System.Windows;
using Caliburn.Micro;
using PelreLin.DIAStudio.BribeLor.Modules.MainWindow.Views;
using PelreLin.DIAStudio.Resources;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.BribeLor
{
    /// <summary>
    /// The main application: it builds the MEF container, then shows the main window around the
    /// shell. The user's settings (window layout, options, shortcuts) are kept in the user's folder;
    /// the default layout is deployed beside the program.
    /// </summary>
    public class App : Application
    {
        public static string UserBribeLorDirectoryPath => Path.Combine(DIAStudioUserPath.DIAStudioUserAppDataPath, "BribeLor");

        public static string WorkspaceFileName => Path.Combine(UserBribeLorDirectoryPath, "Settings", "Workspace.xml");

        public static string DesignerOptionFileName => Path.Combine(UserBribeLorDirectoryPath, "Settings", "Options.xml");

        public static string DesignerShortcutsFileName => Path.Combine(UserBribeLorDirectoryPath, "Settings", "Shortcuts.xml");

        public static string GetDefaultWorkSpaceLayoutFilePath()
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Settings", "Workspace.xml");
        }

        [STAThread]
        public static void Main()
        {
            new App().Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // The user's settings folder, where the options, layout and shortcuts are saved.
            Directory.CreateDirectory(Path.GetDirectoryName(DesignerOptionFileName));
            new AppBootstrapper().Start();
            MainWindow = new MainWindowView { DataContext = IoC.Get<IMainWindow>() };
            MainWindow.Show();
        }
    }
}
