/*
 * Upload command with an icon and Ctrl+U in BOP_Operation, plus a project variant. The variant
 * takes a different key and a localized tooltip that ends with the shortcut text, and it rebuilds
 * that tooltip when the language changes.
 */
using System;
using System.Text;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 上传 命令
    /// </summary>
    public class UploadCommand : CommandBases
    {
        public override string GroupKey => "BOP_Operation";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_Upload";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Upload.ico"));
            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.U, ModifierKeys.Control);

        }
    }

    /// <summary>
    /// 上传项目 命令
    /// </summary>
    public class UploadProjectCommand : UploadCommand
    {
        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_MENU_UPLOAD";
            // The base override has already set KeyGesture, so the shortcut text can be appended;
            // a null gesture gives empty parentheses, as in "text ()".
            ToolTip = UIFrameworkManager.LanguageManager.GetString("BOP_UPLOAD_TOOLTIP") + " (" + KeyGesture?.DisplayString + ")";
        }

        /// <summary>
        /// Re-runs the same tooltip formula so the text follows the newly chosen language.
        /// </summary>
        protected override void OnLanguageChanged()
        {
            ToolTip = UIFrameworkManager.LanguageManager.GetString("BOP_UPLOAD_TOOLTIP") + " (" + KeyGesture?.DisplayString + ")";
        }
    }
}
