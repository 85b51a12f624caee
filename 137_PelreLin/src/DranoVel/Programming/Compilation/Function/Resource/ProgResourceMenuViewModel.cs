/*
 * Context menu model for the resources tree node, offering just the shared property command taken
 * from the framework command manager.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Programming.Compilation.Function.Resource
{
    public class ProgResourceMenuViewModel : ContextMenuViewModel
    {
        #region 1.1 Constructor
        public ProgResourceMenuViewModel(ITreeNodeItem node)
        {
            this.node = node;
            // The command is fetched from the shared command manager by type rather than created
            // here.
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UIFramework.Commands.PropertyCommand)));
        }
        #endregion

        #region 5.1 Public Method

        #endregion

        #region 6.1 Private Method

        #endregion

        #region 7.1 Private Data Member
        private ITreeNodeItem node;
        #endregion
    }
}
