using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.DranoVel.Common.Commands;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Collections.Generic;

namespace PelreLin.DIAStudio.DIAStudio.Common.Modules.TreeNodes
{
    /// <summary>
    /// Project的右鍵菜單VM
    /// </summary>
    public class ProjectContextMenuViewModel : ContextMenuViewModel
    {
        /// <summary>
        /// 節點的具體實現
        /// </summary>
        private ITreeNodeItem treeNodeItem;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectContextMenuViewModel"/> class.
        /// </summary>
        /// <param name="treeNodeItem">The tree node item.</param>
        public ProjectContextMenuViewModel(ITreeNodeItem treeNodeItem)
        {
            this.treeNodeItem = treeNodeItem;
            foreach (var commandVM in this.GetContextCommands())
            {
                this.ContextMenuCommands.Add(commandVM);
            }
        }

        /// <summary>
        /// 根據指定的命令返回命令捕獲器
        /// </summary>
        /// <param name="command">命令ViewModle</param>
        /// <returns>命令的具體捕獲器</returns>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            // The base handler is computed and then discarded; only the property command gets a
            // handler here.
            base.GetCommandHandler(command);
            ICommandHandler handler = null;

            if (command is PropertyCommand)
            {
                handler = new SetProjectPropertiesCommandHandler(this.treeNodeItem);
            }

            // Any other command returns null.
            return handler;
        }

        /// <summary>
        /// Gets the context commands.
        /// </summary>
        /// <returns>ICommandModel list.</returns>
        private IEnumerable<ICommandModel> GetContextCommands()
        {
            // The menu shows a single entry, the property command.
            yield return PelreLin.DranoVel.UIFramework.UIFrameworkManager.CommandManager.GetCommand(typeof(PropertyCommand));
        }
    }
}
