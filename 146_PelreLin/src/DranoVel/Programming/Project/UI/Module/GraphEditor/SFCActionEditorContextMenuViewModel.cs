/*
 * Builds the action editor's right-click menu and ties each entry to the ActionEditorViewModel
 * passed to the constructor. The constructor stores that view model first, then adds five entries
 * to ContextMenuCommands: Add, Insert, Delete, a separator and Select all. Insert and Delete take
 * their enabled state from CanInsert and CanDelete. For an item that is a DeleteCommand,
 * GetCommandHandler falls back to the nested handler when the base class returns none, and that
 * handler calls the same Delete and CanDelete.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 右键菜单的ViewModel类
    /// </summary>
    public class SFCActionEditorContextMenuViewModel : ContextMenuViewModel
    {
        private ActionEditorViewModel viewModel;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="viewModel">菜单的命令处理类，用于被菜单内的命令调用</param>
        public SFCActionEditorContextMenuViewModel(ActionEditorViewModel viewModel)
        {
            // Must be assigned before GetContextCommands runs, because the delegates built there
            // call this field.
            this.viewModel = viewModel;

            // Entries are added in the order the array below returns them, which is the order
            // shown in the menu.
            foreach (var command in GetContextCommands())
            {
                ContextMenuCommands.Add(command);
            }
        }

        private IEnumerable<ICommandModel> GetContextCommands()
        {
            // Add has no can-execute check and is marked enabled outright.
            CommandViewModel newStep = new CommandViewModel("Add", DelegateCommandFactory.Create(() =>
             {
                 viewModel.Add();
             }), null)
                                  {
                                      Key = "BOP_ADD",
                                      IsEnabled = true
                                  };
            // CanInsert is passed as the can-execute check, so this entry's availability follows
            // the view model.
            CommandViewModel insertAction = new CommandViewModel("Insert", DelegateCommandFactory.Create(() =>
             {
                 viewModel.Insert();
             },
            viewModel.CanInsert), null)
                                  {
                                      Key = "PRG_EditMode_Insertion"
                                  };
            CommandViewModel delete = new CommandViewModel("Delete", DelegateCommandFactory.Create(() =>
            {
                viewModel.Delete();
            },
                viewModel.CanDelete), null)
            {
                Key = "BOP_DELETE"
            };
            // Binds the Delete key to this entry and shows "Del" as its shortcut text.
            delete.KeyGesture = KeyGestureHelper.GetKeyGesure(delete, System.Windows.Input.Key.Delete, "Del");

            // The separator has no command and divides the editing entries from Select all.
            CommandViewModel cmdSeparator3 = new CommandViewModel
            {
                IsSeparator = true
            };
            CommandViewModel selectAll = new CommandViewModel("Select all", DelegateCommandFactory.Create(() =>
             {
                 // SelectAll is invoked with a null check, so clicking does nothing when no
                 // handler is assigned.
                 viewModel.SelectAll?.Invoke();
             }), null)
                                  {
                                      Key = "NWC_SelectAll",
                                      IsEnabled = true
                                  };

            return new CommandViewModel[] { newStep, insertAction, delete, cmdSeparator3, selectAll };
        }
        /// <summary>
        /// 获得指定命令的命令处理类，扩展用
        /// </summary>
        /// <param name="command">需要处理的菜单项</param>
        /// <returns>命令处理类</returns>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = base.GetCommandHandler(command);

            // The fallback applies only when the base class finds no handler and the item is a
            // DeleteCommand. In every other case the base result is returned unchanged, which may
            // be null.
            if (commandHandler == null && command is DeleteCommand)
            {
                commandHandler = new ActionEditorDeleteCommandHandler(this.viewModel);
            }
            return commandHandler;
        }

        /// <summary>
        /// Handles a DeleteCommand item by forwarding both execution and enablement to the view
        /// model.
        /// </summary>
        public class ActionEditorDeleteCommandHandler : ICommandHandler
        {
            private ActionEditorViewModel vm;

            public ActionEditorDeleteCommandHandler(ActionEditorViewModel vm)
            {
                this.vm = vm;
            }

            public void Run(CommandViewModel command)
            {
                vm.Delete();
            }

            public void Update(CommandViewModel command)
            {
                // Recomputes the enabled state from CanDelete on each call, so the item tracks the
                // current selection.
                command.IsEnabled = vm.CanDelete();
            }
        }



    }

}
