/*
 * Builds the right-click menu for a virtual folder node, offering new folder, cut, paste and
 * delete, with a separator after new folder. The entries come from the command manager.
 * GetCommandHandler maps each command type to a tree-view handler bound to the folder passed in,
 * so the same menu actions run against whichever folder opened it.
 */
using PelreLin.DIAStudio.UIFramework.Commands;
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Collections.Generic;

namespace PelreLin.DranoVel.DranoVel.Common.Modules.TreeNodes
{
    public class VirtualDirectoryContextMenuViewModel : ContextMenuViewModel
    {
        private ITreeNodeItem treeNodeItem;

        /// <summary>
        /// The node is stored before the menu is filled, so handlers created later act on this
        /// folder.
        /// </summary>
        public VirtualDirectoryContextMenuViewModel(ITreeNodeItem treeNodeItem)
        {
            this.treeNodeItem = treeNodeItem;

            foreach (var menuItem in GetContextCommands())
            {
                ContextMenuCommands.Add(menuItem);
            }
        }

        /// <summary>
        /// Unlike the solution menu, the base implementation is never called; the handler depends
        /// only on the command's type.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            // Stays null for any command outside the four types handled below.
            ICommandHandler commandHandler = null;
            if (command is CutCommand)
            {
                commandHandler = new TreeViewCutCommandHandler(this.treeNodeItem);

            }
            else if (command is PasteCommand)
            {
                commandHandler = new TreeViewPasteCommandHandler(this.treeNodeItem);
            }
            else if (command is DeleteCommand)
            {
                commandHandler = new TreeViewDeleteCommandHandler(this.treeNodeItem);
            }
            else if (command is NewFolderCommand)
            {
                // Creates a nested virtual folder beneath this folder.
                commandHandler = new DranoVel.Common.Commands.NewVirtualFolderCommandHandler(this.treeNodeItem);
            }

            return commandHandler;
        }

        private IEnumerable<ICommandModel> GetContextCommands()
        {
            // Entries are looked up by command type in the shared ICommandManager.
            var commandManager = IoC.Get<ICommandManager>();
            var newFolderCommand = commandManager.GetCommand(typeof(NewFolderCommand));
            var seperator = new CommandViewModel() { IsSeparator = true }; ;
            var cutCommandViewModel = commandManager.GetCommand(typeof(CutCommand));
            var pasteCommandViewModel = commandManager.GetCommand(typeof(PasteCommand));
            var deleteCommandViewModel = commandManager.GetCommand(typeof(DeleteCommand));
            // Array order is menu order: New Folder, separator, Cut, Paste, Delete.
            return new CommandViewModel[] { newFolderCommand, seperator, cutCommandViewModel, pasteCommandViewModel, deleteCommandViewModel };
        }
    }
}
