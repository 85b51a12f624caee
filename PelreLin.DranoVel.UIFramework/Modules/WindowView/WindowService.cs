using System.Windows;

namespace PelreLin.DranoVel.UIFramework.Modules.WindowView
{
    /// <summary>Makes the pop-up windows that the views are shown in.</summary>
    public static class WindowService
    {
        /// <summary>A window of the title around the content, sized to it and owned by the main window.</summary>
        public static Window CreateWindow(string title, object content)
        {
            var window = new PopupWindowView
            {
                Title = title,
                CustomContent = content,
                SizeToContent = SizeToContent.WidthAndHeight,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            Window mainWindow = Application.Current?.MainWindow;
            if (mainWindow != null && mainWindow != window && mainWindow.IsLoaded)
            {
                window.Owner = mainWindow;
            }
            return window;
        }
    }
}
