/*
 * Builds the right-click menu for a solution node in the tree. The constructor fills the menu with
 * four commands from the command manager: new folder, cut, paste and delete, with a separator
 * after new folder. When one is invoked, GetCommandHandler picks a tree-view handler by command
 * type and binds it to the node given at construction.
 */
using PelreLin.DIAStudio.UIFramework.Commands;
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Collections.Generic;

namespace PelreLin.DranoVel.DranoVel.Common.Modules.TreeNodes
{
    public class SolutionContextMenuViewModel : ContextMenuViewModel
    {
        private ITreeNodeItem treeNodeItem;

        /// <summary>
        /// The node is stored before the menu is filled, so every handler created later acts on
        /// this node.
        /// </summary>
        public SolutionContextMenuViewModel(ITreeNodeItem treeNodeItem)
        {
            this.treeNodeItem = treeNodeItem;

            foreach (var menuItem in GetContextCommands())
            {
                ContextMenuCommands.Add(menuItem);
            }
        }

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            // The base method runs first, but its result is not returned; only the type checks
            // below decide the handler.
            base.GetCommandHandler(command);

            // Commands that are not one of the four types shown get null.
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
                // New Folder on a solution node creates a virtual folder, not a folder on disk.
                commandHandler = new DranoVel.Common.Commands.NewVirtualFolderCommandHandler(this.treeNodeItem);
            }

            return commandHandler;
        }

        private IEnumerable<ICommandModel> GetContextCommands()
        {
            // Commands come from the shared ICommandManager, so menu entries reuse the
            // application's registered command view models rather than new copies.
            var commandManager = IoC.Get<ICommandManager>();
            var newFolderCommand = commandManager.GetCommand(typeof(NewFolderCommand));
            // The separator is a fresh CommandViewModel flagged IsSeparator, not taken from the
            // command manager.
            var seperator = new CommandViewModel() { IsSeparator = true }; ;
            var cutCommandViewModel = commandManager.GetCommand(typeof(CutCommand));
            var pasteCommandViewModel = commandManager.GetCommand(typeof(PasteCommand));
            var deleteCommandViewModel = commandManager.GetCommand(typeof(DeleteCommand));
            // Array order is menu order: New Folder, separator, Cut, Paste, Delete.
            return new CommandViewModel[] { newFolderCommand, seperator, cutCommandViewModel, pasteCommandViewModel, deleteCommandViewModel };
        }
    }
}
