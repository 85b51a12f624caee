/*
 * Delete command in BOP_Edit, bound to the Delete key with "Del" passed as its text; one
 * constructor can swap in an outside ICommand.
 */
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// 删除命令
    /// </summary> 
    public class DeleteCommand : CommandBases
    {
        private string groupKey = "BOP_Edit";
        public override string GroupKey => groupKey;


        public DeleteCommand()
        { 
        }

        public DeleteCommand(ICommand command)
        {
            // This runs after the base constructor, so it replaces the handler-backed Command
            // built there, and the caller's command is the one that gets invoked.
            this.Command = command;
        }

        protected override void OnInitializeCommand()
        {
            base.OnInitializeCommand();

            Key = "BOP_DELETE";
            Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Delete.ico"));
            KeyGesture = Helpers.KeyGestureHelper.GetKeyGesure(this, System.Windows.Input.Key.Delete, "Del");

        }
    }
}
