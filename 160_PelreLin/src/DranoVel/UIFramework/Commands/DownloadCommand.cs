/*
 * Download command with an icon and Ctrl+L in BOP_Operation, plus a project variant. The variant
 * takes a different key and builds a localized tooltip that ends with the shortcut text, and it
 * rebuilds that tooltip whenever the language changes.
 */
using System;
using System.Text;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 下载 命令
    /// </summary>
    public class DownloadCommand : CommandBases
    {
        public override string GroupKey => "BOP_Operation";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_Download";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Download.ico"));
            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.L, ModifierKeys.Control);

        }
    }

    /// <summary>
    /// 下载项目 命令
    /// </summary>
    public class DownloadProjectCommand : DownloadCommand
    {
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_MENU_DOWNLOAD";
            // KeyGesture was set by the base override. If it is null, the ?. yields null, which
            // concatenates as empty and gives "text ()".
            ToolTip = UIFrameworkManager.LanguageManager.GetString("BOP_DOWNLOAD_TOOLTIP") + " (" + KeyGesture?.DisplayString + ")";
        }

        /// <summary>
        /// Rebuilds the same tooltip so the text follows the current language.
        /// </summary>
        protected override void OnLanguageChanged()
        {
            ToolTip = UIFrameworkManager.LanguageManager.GetString("BOP_DOWNLOAD_TOOLTIP") + " (" + KeyGesture?.DisplayString + ")";
        }
    }
}
