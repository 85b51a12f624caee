/*
 * Save-as command in BOP_File: after the base setup it sets the BOP_SaveAsProject key and its
 * icon; unlike SaveProjectCommand, it gets no shortcut.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 另存为项目命令
    /// </summary> 
    public class SaveAsProjectCommand : CommandBases
    {
        public override string GroupKey => "BOP_File";

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_SaveAsProject";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_SaveAsProject.ico"));

        }
    }
}
