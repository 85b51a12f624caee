using System;
using System.Collections.Generic;
using Caliburn.Micro;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Programming.UI.Utility.Menu
{
    /// <summary>
    /// Context menu of a virtual folder of the programming tree: new folder, then cut, paste and
    /// delete. A folder made here takes the same drop rule as the folder it is made in.
    /// </summary>
    public class VirtualDirectoryContextMenuViewModel : ContextMenuViewModel
    {
        private readonly ITreeNodeItem treeNodeItem;

        private readonly Func<ITreeNodeItem, bool> dragAcceptCondition;

        public VirtualDirectoryContextMenuViewModel(ITreeNodeItem treeNodeItem, Func<ITreeNodeItem, bool> dragAcceptCondition = null)
        {
            this.treeNodeItem = treeNodeItem;
            this.dragAcceptCondition = dragAcceptCondition;

            foreach (var menuItem in GetContextCommands())
            {
                ContextMenuCommands.Add(menuItem);
            }
        }

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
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
                commandHandler = new NewVirtualFolderCommandHandler(this.treeNodeItem, this.dragAcceptCondition);
            }

            return commandHandler;
        }

        private IEnumerable<ICommandModel> GetContextCommands()
        {
            var commandManager = IoC.Get<ICommandManager>();
            var newFolderCommand = commandManager.GetCommand(typeof(NewFolderCommand));
            var seperator = new CommandViewModel() { IsSeparator = true };
            var cutCommandViewModel = commandManager.GetCommand(typeof(CutCommand));
            var pasteCommandViewModel = commandManager.GetCommand(typeof(PasteCommand));
            var deleteCommandViewModel = commandManager.GetCommand(typeof(DeleteCommand));
            return new CommandViewModel[] { newFolderCommand, seperator, cutCommandViewModel, pasteCommandViewModel, deleteCommandViewModel };
        }
    }
}
