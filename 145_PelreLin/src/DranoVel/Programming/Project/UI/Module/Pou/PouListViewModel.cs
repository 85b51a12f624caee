/*
 * Merges a PouManager's program, function block and function POU lists into one flat collection
 * for the grid and mirrors their additions and removals. Cut, copy, paste and delete from the grid
 * are forwarded to the POU tree. For edit commands, the selected POU's tree node is found through
 * PouTreeNodeManager. For paste, the clipboard format picks a mother node. A language change makes
 * every POU re-raise its PouType change notification.
 */
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Pou
{
    /// <summary>
    /// The edit handlers returned by GetCommandHandler call back into CommandExecuted and
    /// CanCommandExecuted. Those methods forward to the tree node's own rerouter, not to this one,
    /// so the calls do not loop.
    /// </summary>
    public class PouListViewModel : ViewModelBase, ICommandRerouter
    {
        #region FIELD

        private PouManager pouManager;
        private PouTreeNodeManager pouTreeNodeManager;

        #endregion // FIELD
        

        #region PROPERTY
        

        public PouManager PouManager
        {
            get => pouManager;
            set
            {
                // Unhooking the old lists first keeps them from still pushing into PouList. If the
                // same manager is assigned again, it ends up with exactly one subscription.
                if (pouManager != null)
                {
                    pouManager.GetProgramPouList().CollectionChanged -= PouListViewModel_CollectionChanged;
                    pouManager.GetFbPouList().CollectionChanged -= PouListViewModel_CollectionChanged;
                    pouManager.GetFunctionPouList().CollectionChanged -= PouListViewModel_CollectionChanged;
                }
                pouManager = value;
                // This also runs when the value is null, which leaves PouList empty and unhooked.
                InitialPouList();
                // The collection instance never changes; this notification only prompts bindings
                // to re-read it.
                RaisePropertyChanged(nameof(PouList));
            }
        }

        public PouTreeNodeManager PouTreeNodeManager
        {
            get => pouTreeNodeManager;
            set => pouTreeNodeManager = value;
        }

        /// <summary>
        /// Only a POU here is usable, because the command methods cast it with as.
        /// </summary>
        private object selectedItem;
        public object SelectedItem
        {
            get => selectedItem;
            set => selectedItem = value;
        }


        /// <summary>
        /// After a load, the order is programs, then function blocks, then functions. Later
        /// additions are appended at the end whatever their type.
        /// </summary>
        private ObservableCollectionFast<POU> pouListCollection = new ObservableCollectionFast<POU>();
        public ObservableCollectionFast<POU> PouList => pouListCollection;
        #endregion // PROPERTY

        #region CONSTRUCTOR

        public PouListViewModel()
        {
            // A weak registration keeps the language manager from holding this view model alive.
            // The last lambda calls the private LanguageChanged on the listener.
            WeakEventHandler.Register<ILanguageManager, PouListViewModel>(
                UIFrameworkManager.LanguageManager,
                (source, eventHandler) => source.LanguageChanged += eventHandler,
                (source, eventHandler) => source.LanguageChanged -= eventHandler,
                this,
                (Listener, sender, eventArgs) => Listener.LanguageChanged(sender, eventArgs));

            // The context menu shows cut, copy, paste and delete in that order.
            pouListContextMenu.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand)));
            pouListContextMenu.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand)));
            pouListContextMenu.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
            pouListContextMenu.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand)));
        }

        #endregion // CONSTRUCTOR

        #region METHOD

        private void LanguageChanged(object sender, EventArgs e)
        {
            if (this.pouManager == null)
                return;

            // The manager's source lists are walked rather than PouList, which holds the same
            // POUs.
            foreach (POU pou in this.pouManager.GetProgramPouList())
            {
                pou.RaiseProperty(nameof(pou.PouType));
            }

            foreach (POU pou in this.pouManager.GetFbPouList())
            {
                pou.RaiseProperty(nameof(pou.PouType));
            }

            foreach (POU pou in this.pouManager.GetFunctionPouList())
            {
                pou.RaiseProperty(nameof(pou.PouType));
            }
        }


        ObservableCollection<ICommandModel> pouListContextMenu = new ObservableCollection<ICommandModel>();
        public IEnumerable<ICommandModel> ContextMenuCommands => pouListContextMenu;

        /// <summary>
        /// Only Add and Remove are mirrored; Replace, Move and Reset raised by the source lists
        /// leave PouList unchanged. Remove drops the first equal item.
        /// </summary>
        private void PouListViewModel_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (POU pou in e.NewItems)
                {
                    pouListCollection.Add(pou);
                }
            }
            else if(e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (POU pou in e.OldItems)
                {
                    pouListCollection.Remove(pou);
                }
            }
        }

        private void InitialPouList()
        {
            // Clear raises its own Reset before the three Resets that AddRange raises.
            pouListCollection.Clear();
            if (pouManager != null)
            {
                // For example, 2 programs, 1 function block and 3 functions give 6 items in that
                // order.
                pouListCollection.AddRange(pouManager.GetProgramPouList());
                pouListCollection.AddRange(pouManager.GetFbPouList());
                pouListCollection.AddRange(pouManager.GetFunctionPouList());

                pouManager.GetProgramPouList().CollectionChanged += PouListViewModel_CollectionChanged;
                pouManager.GetFbPouList().CollectionChanged += PouListViewModel_CollectionChanged;
                pouManager.GetFunctionPouList().CollectionChanged += PouListViewModel_CollectionChanged;
            }
        }

        #endregion // METHOD

        #region ICommandRerouter METHOD

        /// <summary>
        /// Delete, copy and cut share EditCommandHandler, which acts on the selected POU's tree
        /// node. Paste gets PasteCommandHanlder because it targets a mother node chosen from the
        /// clipboard. Any other command gets null.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler handler = null;

            if (command is DeleteCommand) { handler = new EditCommandHandler(this); }
            else if (command is CopyCommand) { handler = new EditCommandHandler(this); }
            else if (command is CutCommand) { handler = new EditCommandHandler(this); }
            else if (command is PasteCommand) { handler = new PasteCommandHanlder(this); }

            return handler;
        }

        /// <summary>
        /// Finds the child of the matching mother node whose ContentId equals the POU's GlobalId.
        /// It returns null when there is no tree manager, no match, or the type is not one of the
        /// three.
        /// </summary>
        private ITreeNodeItem GetPouTreeNode(POU pou)
        {
            if (null == PouTreeNodeManager)
                return null;

            switch (pou.PouType)
            {
                case PouType.PROGRAM:
                    return PouTreeNodeManager.ProgMotherNode.Nodes.FirstOrDefault(node => node.ContentId.Equals(pou.GlobalId));
                case PouType.FUNCTION_BLOCK:
                    return PouTreeNodeManager.FbMotherNode.Nodes.FirstOrDefault(node => node.ContentId.Equals(pou.GlobalId));
                case PouType.FUNCTION:
                    return PouTreeNodeManager.FuncMotherNode.Nodes.FirstOrDefault(node => node.ContentId.Equals(pou.GlobalId));
            }

            return null;
        }

        /// <summary>
        /// The command is handed to the handler of the selected POU's tree node. Nothing happens
        /// when there is no selection, no matching node, or the node gives no handler.
        /// </summary>
        public void CommandExecuted(CommandViewModel command)
        {
            if (SelectedItem != null)
            {
                //執行POU 對應TreeNode
                POU selectedPou = SelectedItem as POU;
                ITreeNodeItem treeNode = GetPouTreeNode(selectedPou);
                if (treeNode != null)
                {
                    //執行與之對應的TreeNode的Handler
                    (treeNode as ICommandRerouter)?.GetCommandHandler(command)?.Run(command);
                }
            }
        }

        /// <summary>
        /// The node's handler sets command.IsEnabled through Update, and that value is read back.
        /// Without a selection, a node or a handler, the command is forced to disabled.
        /// </summary>
        public bool CanCommandExecuted(CommandViewModel command)
        {
            bool canExecute = false;
            if (SelectedItem != null)
            {
                POU selectedPou = SelectedItem as POU;
                ITreeNodeItem treeNode = GetPouTreeNode(selectedPou);
                if (treeNode != null)
                {
                    var handler = (treeNode as ICommandRerouter)?.GetCommandHandler(command);
                    if (handler != null)
                    {
                        //執行更新TreeNode Command Handler
                        handler.Update(command);
                        canExecute = command.IsEnabled;
                    }
                }
            }

            // Assigning here also covers the fallback path, where Update was never called.
            command.IsEnabled = canExecute;
            return canExecute;
        }

        #endregion // ICommandRerouter METHOD
    }

    /// <summary>
    /// Paste ignores the selected POU. It picks the mother node whose type matches the clipboard
    /// content and lets that node's handler paste.
    /// </summary>
    public class PasteCommandHanlder : ICommandHandler
    {
        PouListViewModel vm;
        public PasteCommandHanlder(PouListViewModel vm)
        {
            this.vm = vm;
        }

        /// <summary>
        /// Maps a POU type to the mother node for programs, function blocks or functions. It
        /// returns null without a tree manager or for any other type.
        /// </summary>
        private ITreeNodeItem GetMotherNode(PouType type)
        {
            if (null == vm.PouTreeNodeManager)
                return null;

            switch (type)
            {
                case PouType.PROGRAM:
                    return vm.PouTreeNodeManager.ProgMotherNode;
                case PouType.FUNCTION_BLOCK:
                    return vm.PouTreeNodeManager.FbMotherNode;
                case PouType.FUNCTION:
                    return vm.PouTreeNodeManager.FuncMotherNode;
            }

            return null;
        }
        public void Run(CommandViewModel command)
        {
            PouType type;
            // Clipboard formats are named by PouType enum names and checked in the order program,
            // function block, function. If both PROGRAM and FUNCTION data are present, program
            // wins.
            if (System.Windows.Clipboard.ContainsData(PouType.PROGRAM.ToString()))
            {
                type = PouType.PROGRAM;
            }
            else if (System.Windows.Clipboard.ContainsData(PouType.FUNCTION_BLOCK.ToString()))
            {
                type = PouType.FUNCTION_BLOCK;
            }
            else if (System.Windows.Clipboard.ContainsData(PouType.FUNCTION.ToString()))
            {
                type = PouType.FUNCTION;
            }
            else
                return;

            ITreeNodeItem treeNode = GetMotherNode(type);
            if (treeNode != null)
            {
                //執行與之對應的TreeNode的Handler
                (treeNode as ICommandRerouter)?.GetCommandHandler(command)?.Run(command);
            }
        }

        /// <summary>
        /// Enables paste exactly when Run would find a format to act on.
        /// </summary>
        public void Update(CommandViewModel command)
        {
            if (System.Windows.Clipboard.ContainsData(PouType.PROGRAM.ToString()))
            {
                command.IsEnabled = true;
            }
            else if (System.Windows.Clipboard.ContainsData(PouType.FUNCTION_BLOCK.ToString()))
            {
                command.IsEnabled = true;
            }
            else if (System.Windows.Clipboard.ContainsData(PouType.FUNCTION.ToString()))
            {
                command.IsEnabled = true;
            }
            else
                command.IsEnabled = false;
        }
    }

    /// <summary>
    /// Cut, copy and delete all run through the view model, so they always act on the currently
    /// selected POU's tree node.
    /// </summary>
    public class EditCommandHandler : ICommandHandler
    {
        PouListViewModel vm;

        public EditCommandHandler(PouListViewModel vm)
        {
            this.vm = vm;
        }
        public void Run(CommandViewModel command)
        {
            vm.CommandExecuted(command);
        }

        public void Update(CommandViewModel command)
        {
            vm.CanCommandExecuted(command);
        }
    }
}
