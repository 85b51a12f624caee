/*
 * View model behind a grid of address comments. It holds the comment rows for one address page,
 * tracks the selection and in-cell editing state, and exposes cut, copy, paste and delete
 * commands. Each command first checks IsEditing: while a cell editor is open it acts on the active
 * TextEdit, and otherwise it works on the selected rows through the copy manager or the undo
 * manager. Page setup, teardown and batch-update calls arrive through IUpdateVisual and are passed
 * on to subscribers as events. GetCommandHandler wraps the same cached commands for an outside
 * command system, and the view supplies row lookups through the delegate properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Commands;
using System.Collections.ObjectModel;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.Programming.Address.View.Module.BaseCommand;
using PelreLin.DranoVel.Undo;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Communication;
using System.ComponentModel;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    /// <summary>
    /// Implements IUpdateVisual, so callers can push page setup and batch-update notifications, and
    /// ICommandRerouter, so an outside command bar can reach the four grid commands.
    /// </summary>
    public class AddressCommentGridViewModel : ViewModelBase, ICommandRerouter, IUpdateVisual
    {
        #region === Event ===
        /// <summary>
        /// Raised by BeginUpdateVisual with null event args.
        /// </summary>
        public event EventHandler BeginUpdateEvent;
        /// <summary>
        /// Number of current subscribers, or 0 when none is attached; the three count properties
        /// below follow the same pattern.
        /// </summary>
        public int BeginUpdateEventCount
        {
            get
            {
                if (BeginUpdateEvent == null)
                {
                    return 0;
                }
                else
                {
                    return BeginUpdateEvent.GetInvocationList().Length;
                }
            }
        }

        /// <summary>
        /// Raised by EndUpdateVisual with null event args, as the counterpart of BeginUpdateEvent.
        /// </summary>
        public event EventHandler EndUpdateEvent;
        public int EndUpdateEventCount
        {
            get
            {
                if (EndUpdateEvent == null)
                {
                    return 0;
                }
                else
                {
                    return EndUpdateEvent.GetInvocationList().Length;
                }
            }
        }

        /// <summary>
        /// Raised by SetupSingleAddressPage with the resolved page location and the row list it has
        /// just stored.
        /// </summary>
        public event Action<string, ObservableCollection<AddressComment>> SetupSingleAddressPageEvent;
        public int SetupSingleAddressPageEventCount
        {
            get
            {
                if (SetupSingleAddressPageEvent == null)
                {
                    return 0;
                }
                else
                {
                    return SetupSingleAddressPageEvent.GetInvocationList().Length;
                }
            }
        }

        /// <summary>
        /// Raised by UnSetupSingleAddressPage; unlike setup, the stored row list is left unchanged.
        /// </summary>
        public event Action<string, ObservableCollection<AddressComment>> UnSetupSingleAddressPageEvent;
        public int UnSetupSingleAddressPageEventCount
        {
            get
            {
                if (UnSetupSingleAddressPageEvent == null)
                {
                    return 0;
                }
                else
                {
                    return UnSetupSingleAddressPageEvent.GetInvocationList().Length;
                }
            }
        }
        #endregion

        #region === AddressComment List with UI===

        /// <summary>
        /// Rows of the current page, null until SetupSingleAddressPage, RefreshLayout with a list,
        /// or the setter assigns them. Rows whose names contain a dot live in their parent's
        /// ChildAddress collection.
        /// </summary>
        private ObservableCollection<AddressComment> addressCommentList;
        public ObservableCollection<AddressComment> AddressCommentList
        {
            get { return addressCommentList; }
            // The setter raises no change notification; RefreshLayout is the path that notifies
            // bindings.
            set { addressCommentList = value; }
        }
        #endregion

        #region === Active Editor ====
        /// <summary>
        /// Editor control open in a cell while IsEditing is true; the clipboard and delete commands
        /// act on it only when it is a TextEdit.
        /// </summary>
        private object activeEditor;

        public object ActiveEditor
        {
            get { return this.activeEditor; }
            set { this.SetProperty(ref this.activeEditor, value, () => this.ActiveEditor); }
        }

        #endregion

        private AddressManager addressManager;
        private AddressCommentManager addressCommentManager;
        private IRegCmtCopyManager regCmtCopyManager;      // RegCmtCopy Manager
        /// <summary>
        /// Shared undo history: delete records a transaction into it, paste clears it, and
        /// CanDeleteExecute reads ActionIsExecuting from it.
        /// </summary>
        private UndoableActionManager undoActionManager;

        private AddressInfo addressInfo;

        /// <summary>
        /// Page description whose Location fills in empty locations in the setup calls and whose
        /// CanDot decides whether ClearAllComment resets child rows; it must be assigned before
        /// either use.
        /// </summary>
        public AddressInfo AddressInfo
        {
            get { return addressInfo; }
            set { addressInfo = value; }
        }

        /// <summary>
        /// Starts in whole-row selection.
        /// </summary>
        private MultiSelectMode selectionMode = MultiSelectMode.Row;

        /// <summary>
        /// Rows currently selected in the grid, filled from outside; copy, delete, CanDeleteExecute
        /// and ClearSelectedComment use this list rather than SelectedItem.
        /// </summary>
        private ObservableCollection<object> selectedItems = new ObservableCollection<object>();
        public ObservableCollection<object> SelectedItems
        {
            get { return selectedItems; }
        }

        /// <summary>
        /// Set by the view: checks that the selected cells share one column and is passed straight
        /// to the copy manager when writing the clipboard.
        /// </summary>
        public Func<string, bool> ChkSelCellsInSameColFunc { get; set; }

        /// <summary>
        /// Returns the row handle of the selected cell for paste; when it is unset, paste uses -1.
        /// </summary>
        public Func<int> GetSelCellRowHandleFunc { get; set; }
        /// <summary>
        /// Maps a row handle back to its row object and is handed to the copy manager during paste.
        /// </summary>
        public Func<int, object> GetItemByRowHandleFunc { get; set; }

        public MultiSelectMode SelectionMode
        {
            get { return this.selectionMode; }
            set { this.SetProperty(ref this.selectionMode, value, () => this.SelectionMode); }
        }

        // 根據目前Address Tab page 判斷是否為Row/Cell Mode
        // true: Row select (因為Row與Cell都會從GetSelectCell,所以需要判斷)
        // false:Cell select 
        private bool isRowCellSel;

        public bool IsRowCellSel
        {
            get { return this.isRowCellSel; }
            set { this.isRowCellSel = value; }
        }

        private bool isEditing;

        /// <summary>
        /// True while a cell editor is open; it switches every clipboard and delete command between
        /// editing text and operating on rows.
        /// </summary>
        public bool IsEditing
        {
            get { return isEditing; }
            set { this.SetProperty(ref this.isEditing, value, () => this.IsEditing); }
        }

        private object selectedItem;

        public object SelectedItem
        {
            get { return this.selectedItem; }
            set { this.SetProperty(ref this.selectedItem, value, () => this.SelectedItem); }
        }

        private object currentItem;

        public object CurrentItem
        {
            get { return this.currentItem; }
            // Null assignments are ignored, so the current row stays on the last non-null value;
            // SelectedItem has no such guard.
            set
            {
                if (value != null)
                {
                    this.SetProperty(ref this.currentItem, value, () => this.CurrentItem);
                }
            }
        }

        private ICommand deleteCommand;
        private ICommand copyCommand;
        private ICommand cutCommand;
        private ICommand pasteCommand;

        /// <summary>
        /// Each command is created on first read and then cached, so the view and the command
        /// handlers share one instance and its CanExecute logic.
        /// </summary>
        public ICommand PasteCommand
        {
            get { return this.pasteCommand = this.pasteCommand ?? DelegateCommandFactory.Create(this.PasteExecute, this.CanPasteExecute); }
        }

        /// <summary>
        /// In edit mode the clipboard goes into the open TextEdit. Otherwise the copy manager
        /// parses the clipboard text into comments, starting at the selected row handle and using
        /// isRowCellSel to choose row or cell layout.
        /// </summary>
        private void PasteExecute()
        {
            if (this.IsEditing == true)
            {
                if (this.ActiveEditor is TextEdit)
                {
                    (this.ActiveEditor as TextEdit).Paste();
                }
            }
            else
            {
                if (this.regCmtCopyManager == null)
                    return;

                // History is emptied before the manager receives it and again after the paste, so
                // nothing the paste records is left on the undo stack.
                undoActionManager.Clear();

                this.regCmtCopyManager.UndoActionManager = undoActionManager;

                string strRecordClipCopy = ClipboardUtil.TryGetClipboardText(200);

                // Falls back to -1 when no row-handle delegate has been assigned.
                int selectRowHandle = GetSelCellRowHandleFunc?.Invoke() ?? -1;

                // 將Copy的內容存入RegCmt
                this.regCmtCopyManager.ReadClipboardToRegCmt(strRecordClipCopy, this.addressCommentManager, this.isRowCellSel, selectRowHandle, GetItemByRowHandleFunc);

                undoActionManager.Clear();
            }
        }

        /// <summary>
        /// Enabled whenever a cell is being edited; otherwise only when the clipboard holds
        /// non-empty text, with canPaste staying false as the result for an empty clipboard.
        /// </summary>
        private bool CanPasteExecute()
        {
            bool canPaste = false;

            if (this.IsEditing == true)
            {
                return true;
            }
            else
            {
                if (ClipboardUtil.TryGetClipboardText(200) != string.Empty && ClipboardUtil.TryGetClipboardText(200) != "")
                {
                    return true;
                }
            }

            return canPaste;
        }

        public ICommand CopyCommand
        {
            get { return this.copyCommand = this.copyCommand ?? DelegateCommandFactory.Create(this.CopyExecute, this.CanCopyExecute); }
        }

        /// <summary>
        /// Outside edit mode nothing happens when the selection is empty or no copy manager was
        /// given; otherwise the selected rows are written to the clipboard as rows or cells
        /// according to isRowCellSel.
        /// </summary>
        private void CopyExecute()
        {
            if (this.IsEditing == true)
            {
                if (this.ActiveEditor is TextEdit)
                {
                    (this.ActiveEditor as TextEdit).Copy();
                }
            }
            else if(this.SelectedItems.Count > 0)
            {
                if (this.regCmtCopyManager == null)
                    return;

                this.regCmtCopyManager.WriteRegCmtToClipboard(this.SelectedItems, this.isRowCellSel, ChkSelCellsInSameColFunc);
            }
        }

        /// <summary>
        /// Enabled while editing or whenever the page has any rows; the selection is not checked
        /// here, and CopyExecute handles the empty case itself.
        /// </summary>
        private bool CanCopyExecute()
        {
            bool canCopy = false;

            if (this.isEditing == true)
            {
                return true;
            }
            else
            {
                if (this.addressCommentList != null && this.addressCommentList.Count > 0)
                {
                    canCopy = true;
                }
            }

            return canCopy;
        }

        public ICommand CutCommand
        {
            get { return this.cutCommand = this.cutCommand ?? DelegateCommandFactory.Create(this.CutExecute, this.CanCutExecute); }
        }
        /// <summary>
        /// Cut only affects text inside an open TextEdit; outside edit mode this does nothing on
        /// the rows.
        /// </summary>
        private void CutExecute()
        {
            if (this.IsEditing == true && this.ActiveEditor is TextEdit)
            {
                (this.ActiveEditor as TextEdit).Cut();
            }
        }

        /// <summary>
        /// Matches CutExecute: enabled only while a cell is being edited.
        /// </summary>
        private bool CanCutExecute()
        {
            bool canCut = false;

            if (this.isEditing == true)
            {
                canCut = true;
            }

            return canCut;
        }

        public ICommand DeleteCommand
        {
            get { return this.deleteCommand = this.deleteCommand ?? DelegateCommandFactory.Create(this.DeleteExecute, this.CanDeleteExecute); }
        }

        /// <summary>
        /// Outside edit mode the selected rows are removed inside one undo transaction bracketed by
        /// begin-update and end-update actions. Childless rows are gathered and removed by a single
        /// action at the end, while dotted child rows are removed one at a time from their parent's
        /// ChildAddress.
        /// </summary>
        private void DeleteExecute()
        {
            if (this.IsEditing == false)
            {
                undoActionManager.CreateTransaction(false);

                // Snapshot of the selection, so any change to SelectedItems while actions are
                // recorded does not disturb the loop.
                List<object> addrs = new List<object>(this.SelectedItems);
                // The last selected parent that still had children; it is deleted only when a
                // later child deletion leaves its ChildAddress empty.
                AddressComment lastCmt = null;
                List<object> deleteContentList = new List<object>();

                undoActionManager.RecordAction(new BeginUpdateUndoableAction(this));

                foreach (AddressComment selAddr in addrs)
                {
                    // A dot marks a child row. Its parent is the one row named Location plus
                    // Length of the parsed address, and Single throws when no row or more than one
                    // row matches.
                    if (selAddr.AddressName.Contains("."))
                    {
                        Addressing tempAddressing;

                        addressManager.ValidateAddressFormat(selAddr.AddressName, out tempAddressing);

                        //刪除childAddress
                        undoActionManager.RecordAction(new DeleteCommentUndoableAction(addressManager, this.addressCommentManager, selAddr, this.AddressCommentList.Single(x => x.AddressName == (tempAddressing.Location + tempAddressing.Length)).ChildAddress));
                        
                        // parent is deleted
                        if (lastCmt != null && lastCmt.ChildAddress.Count() == 0)
                        {
                            // Example: selecting parent A, then A.0 and A.1, sets lastCmt to A;
                            // once A.1 is recorded and A's child count reads 0, A itself is
                            // removed from the page list and lastCmt is reset.
                            undoActionManager.RecordAction(new DeleteCommentUndoableAction(addressManager, this.addressCommentManager, lastCmt, this.AddressCommentList));
                            lastCmt = null;
                        }
                    }
                    else if (selAddr.ChildAddress.Count() == 0)//parent
                    {
                        // A new comment carrying only the name and text is queued, not the grid
                        // row itself.
                        AddressComment deleteCmt = new AddressComment
                        {
                            AddressName = selAddr.AddressName,
                            Comment = selAddr.Comment,
                        };

                        deleteContentList.Add(deleteCmt);
                    }
                    else //兩者都delete
                    {
                        // A parent with children is deferred; if no child of it follows in the
                        // selection, it is never deleted.
                        lastCmt = selAddr;
                    }
                }

                if (deleteContentList.Count > 0)
                {
                    // All childless rows go into one recorded action instead of one action per
                    // row.
                    undoActionManager.RecordAction(new DeleteMultipleCommentUndoableAction(this, addressManager, this.addressCommentManager, deleteContentList, this.AddressCommentList));
                }

                undoActionManager.RecordAction(new EndUpdateUndoableAction(this));
                undoActionManager.CommitTransaction();
            }
            else
            {
                // In edit mode Delete removes text in the open TextEdit instead of rows.
                if (this.ActiveEditor is TextEdit)
                {
                    (this.ActiveEditor as TextEdit).Delete();
                }
            }

        }

        /// <summary>
        /// Disabled while the undo manager is executing an action. Otherwise it is enabled unless
        /// any selected row has a system default comment, and this check also applies in edit mode;
        /// with an empty page and no open editor the loop is skipped and the result is true.
        /// </summary>
        private bool CanDeleteExecute()
        {
            if (undoActionManager.ActionIsExecuting) { return false; }

            var editor = ActiveEditor;

            bool canDelete = true;

            if ((this.AddressCommentList != null && this.AddressCommentList.Count > 0) || this.IsEditing == true)
            {
                List<object> addrs = new List<object>(this.SelectedItems);

                foreach (AddressComment addrCom in addrs)
                {
                    string defaultCmt;

                    if (addrCom != null && this.addressCommentManager.TryGetSysDefCmtByAddress(addrCom.AddressName, out defaultCmt) == true)
                    {
                        //defaultCmt 存在
                        canDelete = false;
                        break;
                    }
                }
            }

            return canDelete;
        }

        /// <summary>
        /// Only stores the collaborators; AddressInfo and the row list arrive later through their
        /// setters or the IUpdateVisual calls.
        /// </summary>
        public AddressCommentGridViewModel(AddressManager addressManager, AddressCommentManager addressCommentManager, IRegCmtCopyManager regCmtCopyManager, UndoableActionManager undoActionManager)
        {
            this.addressManager = addressManager;
            this.addressCommentManager = addressCommentManager;
            this.regCmtCopyManager = regCmtCopyManager;
            this.undoActionManager = undoActionManager;
        }

        #region === IUpdateVisual ===
        /// <summary>
        /// Called by EditorService when multiple address needs to be load. <see cref="EditorService.BeginUpdateVisual"/>
        /// </summary>
        public void BeginUpdateVisual()
        {
            this.BeginUpdateEvent?.Invoke(this, null);
        }

        /// <summary>
        /// Called by AddressManager / UndoableActionManager. <see cref="AddressManager.RefreshCurrentAddressInfoCollectionView"/>
        /// </summary>
        /// <param name="AddressInfoLocation"></param>
        /// <param name="addressCommentList"></param>
        public void SetupSingleAddressPage(string AddressInfoLocation, ObservableCollection<AddressComment> addressCommentList)
        {
            this.addressCommentList = addressCommentList;
            // An empty location falls back to AddressInfo.Location, so AddressInfo must be set for
            // that case.
            AddressInfoLocation = AddressInfoLocation == string.Empty ? this.AddressInfo.Location : AddressInfoLocation;
            this.SetupSingleAddressPageEvent?.Invoke(AddressInfoLocation, addressCommentList);
        }

        /// <summary>
        /// Called when Sub Address page is refreshing (change page). <see cref="AddressPageViewModel.RefreshLayout"/>
        /// </summary>
        public void UnSetupSingleAddressPage(string AddressInfoLocation, ObservableCollection<AddressComment> addressCommentList)
        {
            AddressInfoLocation = AddressInfoLocation == string.Empty ? this.AddressInfo.Location : AddressInfoLocation;
            this.UnSetupSingleAddressPageEvent?.Invoke(AddressInfoLocation, addressCommentList);
        }

        /// <summary>
        /// Called when EditAddressUndoableAction is executing.
        /// <para>Does not need to be event because addressCommentList has already been set up inside <see cref="AddressManager.ChangeAddressInfo(AddressInfo, Addressing, bool, bool, bool, bool)"/> </para>
        /// </summary>
        public void RefreshLayout(ObservableCollection<AddressComment> addressCommentList = null)
        {
            if (addressCommentList != null)
                this.addressCommentList = addressCommentList;

            // Raised whether or not a new list was passed, so bindings re-read AddressCommentList
            // after the setter, which stays silent.
            this.RaisePropertyChanged(nameof(AddressCommentList));
        }

        /// <summary>
        /// Called by EditorService when multiple address needs to be load. <see cref="EditorService.EndUpdateVisual"/>
        /// </summary>
        public void EndUpdateVisual()
        {
            this.EndUpdateEvent?.Invoke(this, null);
        }
        #endregion

        //=== CurrentItem ===
        public void MoveCurrentItem(object currentItem)
        {
            this.CurrentItem = currentItem;
            this.SelectedItem = currentItem;
        }

        public void MoveToComment(Addressing addressing)
        {
            // Cleared first, so a failed match below leaves no row selected.
            this.SelectedItem = null;

            // Rows are matched by Location + Length. When no row matches, curAddress is null, and
            // no row is selected.
            AddressComment curAddress = addressCommentList.FirstOrDefault(x => x.AddressName == addressing.Location + addressing.Length);
            
            AddressComment targetAddress;

            // With a decimal part the target is a child of the matched row, named Location +
            // Length + "." + DecimalPlaceValue; for example, a parent named A with
            // DecimalPlaceValue 2 looks for A.2 in A's ChildAddress.
            if (addressing.DecimalPlaceValue != string.Empty)
            {
                targetAddress = curAddress?.ChildAddress.FirstOrDefault(y => y.AddressName == addressing.Location + addressing.Length + "." + addressing.DecimalPlaceValue);                
            }
            else
            {
                targetAddress = curAddress;
            }
            // When targetAddress is null, CurrentItem keeps its previous row because its setter
            // ignores null.
            this.CurrentItem = targetAddress;
            this.SelectedItem = targetAddress;
        }

        /// <summary>
        /// Each selected row gets its system default comment when its address is a system-default
        /// or special-comment register and a default is found, and an empty comment otherwise.
        /// Children of a selected parent are not touched, and no undo action is recorded.
        /// </summary>
        public void ClearSelectedComment()
        {
            if (this.SelectedItems.Count() <= 0)
                return;

            foreach (object item in this.SelectedItems)
            {
                string strCmt = string.Empty;

                if (addressManager.CheckSystemDefaultComment((item as AddressComment).AddressName) || addressManager.CheckSpecialCommentRegister((item as AddressComment).AddressName))
                {
                    string defaultCmt = string.Empty;
                    if (addressCommentManager.TryGetSysDefCmtByAddress((item as AddressComment).AddressName, out defaultCmt) == true)
                    {
                        strCmt = defaultCmt;
                    }
                }

                (item as AddressComment).Comment = strCmt;
            }
        }

        /// <summary>
        /// Applies the same reset as ClearSelectedComment to every page row, and to each row's
        /// children when AddressInfo.CanDot is true; both the row list and AddressInfo must be set.
        /// </summary>
        public void ClearAllComment()
        {
            foreach (var cmt in this.addressCommentList)
            {
                string strCmt = string.Empty;

                if (addressManager.CheckSystemDefaultComment(cmt.AddressName) || addressManager.CheckSpecialCommentRegister(cmt.AddressName))
                {
                    string defaultCmt = string.Empty;
                    if (addressCommentManager.TryGetSysDefCmtByAddress(cmt.AddressName, out defaultCmt) == true)
                    {
                        strCmt = defaultCmt;
                    }
                }

                cmt.Comment = strCmt;
                if (this.addressInfo.CanDot == true)
                {
                    foreach (var cmtChild in cmt.ChildAddress)
                    {
                        string strChildCmt = string.Empty;

                        if (addressManager.CheckSystemDefaultComment(cmtChild.AddressName) || addressManager.CheckSpecialCommentRegister(cmtChild.AddressName))
                        {
                            string defaultCmt = string.Empty;
                            if (addressCommentManager.TryGetSysDefCmtByAddress(cmtChild.AddressName, out defaultCmt) == true)
                            {
                                strChildCmt = defaultCmt;
                            }
                        }

                        cmtChild.Comment = strChildCmt;
                    }
                }
            }
        }

        #region Handler2
        /// <summary>
        /// Maps the four command types to handlers that drive this view model's cached commands;
        /// any other command yields null. A new handler is built on each call.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler handler = null;
            if (command is CutCommand) { handler = new CutCommandHandler(this); }
            else if (command is CopyCommand) { handler = new CopyCommandHandler(this); }
            else if (command is PasteCommand) { handler = new PasteCommandHandler(this); }
            else if (command is DeleteCommand) { handler = new DeleteCommandHandler(this); }

            return handler;
        }

        /// <summary>
        /// Run executes the view model's CutCommand, and Update copies its CanExecute result into
        /// IsEnabled; the other three handlers follow the same pattern for their own commands.
        /// </summary>
        public class CutCommandHandler : ICommandHandler
        {
            private AddressCommentGridViewModel vm;

            public CutCommandHandler(AddressCommentGridViewModel vm)
            {
                this.vm = vm;
            }

            public void Run(CommandViewModel command)
            {
                ((ICommand)this.vm.CutCommand).Execute(null);
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = ((ICommand)this.vm.CutCommand).CanExecute(null);
            }
        }

        /// <summary>
        /// Update enables Copy for any non-empty page even with no selection, in which case Run has
        /// no effect.
        /// </summary>
        public class CopyCommandHandler : ICommandHandler
        {
            private AddressCommentGridViewModel vm;

            public CopyCommandHandler(AddressCommentGridViewModel vm)
            {
                this.vm = vm;
            }

            public void Run(CommandViewModel command)
            {
                ((ICommand)this.vm.CopyCommand).Execute(null);
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = ((ICommand)this.vm.CopyCommand).CanExecute(null);
            }
        }

        /// <summary>
        /// Update enables Paste whenever a cell is being edited, whatever the clipboard holds.
        /// </summary>
        public class PasteCommandHandler : ICommandHandler
        {
            private AddressCommentGridViewModel vm;

            public PasteCommandHandler(AddressCommentGridViewModel vm)
            {
                this.vm = vm;
            }

            public void Run(CommandViewModel command)
            {
                ((ICommand)this.vm.PasteCommand).Execute(null);
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = ((ICommand)this.vm.PasteCommand).CanExecute(null);
            }
        }

        /// <summary>
        /// Update disables Delete while an undo action runs or while a selected row has a system
        /// default comment.
        /// </summary>
        public class DeleteCommandHandler : ICommandHandler
        {
            private AddressCommentGridViewModel vm;

            public DeleteCommandHandler(AddressCommentGridViewModel vm)
            {
                this.vm = vm;
            }

            public void Run(CommandViewModel command)
            {
                ((ICommand)this.vm.DeleteCommand).Execute(null);
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = ((ICommand)this.vm.DeleteCommand).CanExecute(null);
            }
        }
        #endregion

    }
}
