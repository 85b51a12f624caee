/*
 * Properties command, the only one in the BOP_PROPERTY group: after the base setup it sets the
 * BOP_PROPERTIES key and the property-window icon, with no shortcut.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Input;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 属性 命令
    /// </summary>
    public class PropertyCommand : CommandBases
    {
        public override string GroupKey => "BOP_PROPERTY";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_PROPERTIES";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_PropertyWindow.ico"));

        }
    }
}
