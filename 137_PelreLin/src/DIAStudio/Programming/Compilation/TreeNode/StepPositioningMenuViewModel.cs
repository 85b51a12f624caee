/*
 * Context menu view model whose constructor adds the command that the framework's command manager
 * returns for PropertyCommand, and no other.
 */
#region using directive

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;

#endregion using directive

namespace PelreLin.DIAStudio.Programming.Compilation.TreeNode
{
    public class StepPositioningMenuViewModel : ContextMenuViewModel
    {
        public StepPositioningMenuViewModel()
        {
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand)));
        }
    }
}
