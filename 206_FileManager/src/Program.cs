/*
 * Starts the file manager with a fixed dark theme that two custom controls read through static
 * delegates. It sets up WinForms text rendering and shows the main form modally until it closes.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Define.Enum;
using System;
using System.Windows.Forms;

namespace FileManager
{
    internal static class Program
    {
        public static EnvironmentSettingThemeStyle ThemeStyle { get; } = EnvironmentSettingThemeStyle.Dark;

        /// <summary>
        /// 應用程式的主要進入點。
        /// </summary>
        [STAThread]
        static void Main()
        {
            MyRestrictTreeList.GetThemeStyle = () => ThemeStyle;
            MyOverlayWindowPainter.GetThemeStyle = () => ThemeStyle;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            new FileManagerForm(new FileManagerInformation()).ShowDialog();
        }
    }
}
