/*
 * Drives a tabbed editor for address comments, with one grid view model for each comment
 * collection in the AddressCommentManager whose location the AddressManager can resolve. A single
 * UndoableActionManager is shared by every grid, by the comment manager and, during import, by the
 * CSV import manager. The editor subscribes to collection and property changes on every comment
 * and child comment. Adding, removing or editing a comment then selects the tab of the matching
 * grid through the dispatcher. Printing flattens all collections into one ordered list, and
 * command routing serves undo and redo here and passes every other command to the selected grid.
 */
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using DelegateFunction = PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Undo;
using DevExpress.Xpf.Core;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    using System.Collections.Specialized;

    /// <summary>
    /// Document panel view model that also reroutes framework commands via GetCommandHandler.
    /// </summary>
    public class AddressCommentViewModel : DeviceDocumentPanelViewModel, ICommandRerouter
    {
        /// <summary>
        /// Raised by AddCommentCommand with the selected tab's location and the shared undo
        /// manager; the adding itself happens in whatever handler subscribes.
        /// </summary>
        public event Action<string, UndoableActionManager> AddAddressComment;
        /// <summary>
        /// Same as AddAddressComment but also carries UserInputKey, the text the user typed.
        /// </summary>
        public event Action<string, string, UndoableActionManager> AddAddressKeyboardComment;
        /// <summary>
        /// Raised by ReloadSMSRComment with the current UI culture and whether the reload comes
        /// from a language change; the constructor subscribes the comment manager's
        /// ReloadDefaultCommentXMLByCulture to it.
        /// </summary>
        public event Action<CultureInfo, bool> ReloadSMSRCommentLocalization;

        /// <summary>
        /// One entry per comment collection whose location resolved in SetUpAddressPage, in manager
        /// order; SelectedIndex indexes into this list and the clear and export commands act on the
        /// entry at that index.
        /// </summary>
        public ObservableCollection<AddressCommentGridViewModel> AddressCommentGridViewModelList { get; private set; }
        private ObservableCollection<ICommandModel> contextMenuCommands;
        ICommand addCommentCommand;
        ICommand addCommentKeyboardCommand;
        ICommand goToCommentCommand;
        ICommand cleanSelectedCommentCommand;
        ICommand cleanPageCommentCommand;
        ICommand cleanAllCommentCommand;
        ICommand importCsvCommand;
        ICommand exportCsvCommand;
        ICommand undoCommand;
        ICommand redoCommand;
        AddressManager addressManager;
        AddressCommentManager addressCommentManager;
        IRegCmtImportManager regCmtImportManager;
        IRegCmtCopyManager regCmtCopyManager;
        /// <summary>
        /// The one undo stack for this panel, handed to every grid, to the comment manager and to
        /// the import manager, so undo and redo here cover edits made in any of them.
        /// </summary>
        UndoableActionManager undoActionManager;

        /// <summary>
        /// The tab item currently selected in the view; GetCurrentSelectedViewModel reads the grid
        /// from its DataContext.
        /// </summary>
        object selectedContainter;
        /// <summary>
        /// Flat list used for printing, refilled by SetUpPrintAddressesComment; the setter replaces
        /// the list without raising a change notification.
        /// </summary>
        public ObservableCollection<AddressComment> AddressCommentList
        {
            get
            {
                return addressCommentPrintList;
            }

            set
            {
                addressCommentPrintList = value;
            }
        }

        /// <summary>
        /// Index of the shown tab within AddressCommentGridViewModelList; the change handlers below
        /// set it through the dispatcher to bring the affected tab forward.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                SetProperty(ref selectedIndex, value, () => this.SelectedIndex);
            }
        }

        public object SelectedContainer
        {
            get
            {
                return selectedContainter;
            }
            set
            {
                SetProperty(ref selectedContainter, value, () => this.SelectedContainer);
            }
        }

        int selectedIndex;
        string searchText;

        /// <summary>
        /// Read by GoToExecute; the setter stores the text without raising a change notification.
        /// </summary>
        public string SearchText
        {
            get
            {
                return searchText;
            }
            set
            {
                searchText = value;
            }
        }

        /// <summary>
        /// When true, GoToExecute does nothing, whatever the search text holds.
        /// </summary>
        public bool IsSearchTextInvalid { get; set; }

        /// <summary>
        /// These three delegates are not used here; they are passed on unchanged to every grid view
        /// model built in SetUpAddressPage.
        /// </summary>
        public Func<string, bool> ChkSelCellsInSameColFunc { get; private set; }
        public Func<int> GetSelCellRowHandleFunc { get; private set; }
        public Func<int, object> GetItemByRowHandleFunc { get; private set; }

        /// <summary>
        /// Proxies the selected grid's flag: it reads false when no tab is selected, and a set with
        /// no selected grid is dropped without notification.
        /// </summary>
        public bool IsRowCellSel
        {
            get
            {
                return GetCurrentSelectedViewModel()?.IsRowCellSel ?? false;
            }
            set
            {
                var grdFocusedViewModel = GetCurrentSelectedViewModel();
                if (grdFocusedViewModel != null)
                {
                    grdFocusedViewModel.IsRowCellSel = value;
                    RaisePropertyChanged(nameof(IsRowCellSel));
                }
            }
        }

        /// <summary>
        /// Created on first read and cached, so the view and UndoCommandHandler share one command
        /// instance.
        /// </summary>
        public ICommand UndoCommand
        {
            get
            {
                return undoCommand ?? (undoCommand = DelegateCommandFactory.Create(UndoExecute, CanUndoExecute));
            }
        }

        private void UndoExecute()
        {
            undoActionManager.Undo();
        }

        /// <summary>
        /// Undo is disabled when the stack has nothing to undo or when any grid reports IsEditing.
        /// </summary>
        private bool CanUndoExecute()
        {
            if (!undoActionManager.CanUndo || this.IsAnyGridEditing())
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public ICommand RedoCommand
        {
            get
            {
                return redoCommand ?? (redoCommand = DelegateCommandFactory.Create(RedoExecute, CanRedoExecute));
            }
        }

        private void RedoExecute()
        {
            undoActionManager.Redo();
        }

        /// <summary>
        /// Mirrors CanUndoExecute: disabled with an empty redo stack or while any grid is editing.
        /// </summary>
        private bool CanRedoExecute()
        {
            if (!undoActionManager.CanRedo || this.IsAnyGridEditing())
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Unlike the cached commands, this getter builds a new command on every read and
        /// overwrites the field; it passes the selected tab's address location to
        /// AddAddressComment.
        /// </summary>
        public ICommand AddCommentCommand
        {
            get
            {
                return addCommentCommand =  DelegateCommandFactory.Create
                    (
                        () =>
                        {
                            AddAddressComment?.Invoke(GetCurrentSelectedViewModel().AddressInfo.Location, undoActionManager);
                        },
                        CanEditLocation
                    );
            }
        }

        /// <summary>
        /// Like AddCommentCommand, rebuilt on each read; it also forwards UserInputKey so the
        /// handler can act on the typed key.
        /// </summary>
        public ICommand AddCommentKeyboardCommand
        {
            get
            {
                return addCommentKeyboardCommand = DelegateCommandFactory.Create
                    (
                        () =>
                        {
                            AddAddressKeyboardComment?.Invoke(GetCurrentSelectedViewModel().AddressInfo.Location, UserInputKey, undoActionManager);
                        },
                        CanEditLocation
                    );
            }
        }
        
        /// <summary>
        /// Returns true in every case, so the add and clear commands that use it are always
        /// enabled.
        /// </summary>
        private bool CanEditLocation()
        {
            return true;
        }

        public ICommand GoToCommentCommand
        {
            get
            {
                return goToCommentCommand ?? (goToCommentCommand = DelegateCommandFactory.Create(GoToExecute, true));
            }
        }

        /// <summary>
        /// Uppercases the search text and hands it to GoToAddressByName; empty or null text, or
        /// text marked invalid, makes the command do nothing.
        /// </summary>
        private void GoToExecute()
        {
            if (searchText != string.Empty && searchText != null && !IsSearchTextInvalid)
            {
                var location = searchText.ToUpper();

                // Text that Double.TryParse accepts, such as 100 or 1.5, is taken as an address
                // inside the selected tab, so that tab's location is put in front: with location
                // M, the text 100 becomes M100.
                if (Double.TryParse(location, out double n))
                {
                    var tempAddressInfo = GetCurrentSelectedViewModel().AddressInfo;

                    location = GetCurrentSelectedViewModel().AddressInfo.Location + location;
                }
                GoToAddressByName(location);
            }
        }

        public ICommand CleanSelectedCommentCommand
        {
            get
            {
                return cleanSelectedCommentCommand ?? (cleanSelectedCommentCommand = DelegateCommandFactory.Create(CleanSelectedCommandExecute, CanEditLocation));
            }
        }

        /// <summary>
        /// Raised by OnPrintPreview and OnPrint, and only when a handler is attached.
        /// </summary>
        public event DelegateFunction.PrintPreviewHandler PrintPreviewEvent;
        public event DelegateFunction.PrintHandler PrintEvent;

        /// <summary>
        /// Runs only when a tab is selected and its grid has a selected item; the clearing is then
        /// done by the grid at SelectedIndex.
        /// </summary>
        private void CleanSelectedCommandExecute()
        {
            if (this.GetCurrentSelectedViewModel() != null && this.GetCurrentSelectedViewModel().SelectedItem != null)
            {
                this.AddressCommentGridViewModelList[selectedIndex].ClearSelectedComment();
            }
        }

        public ICommand CleanPageCommentCommand
        {
            get
            {
                return cleanPageCommentCommand ?? (cleanPageCommentCommand = DelegateCommandFactory.Create(CleanPageCommentExecute, CanEditLocation));
            }
        }

        /// <summary>
        /// The page clear is wrapped in one transaction on the shared stack, so its removals are
        /// grouped into one undo step.
        /// </summary>
        private void CleanPageCommentExecute()
        {
            undoActionManager.CreateTransaction(true);
            this.AddressCommentGridViewModelList[selectedIndex].ClearAllComment();
            undoActionManager.CommitTransaction();
        }

        public ICommand CleanAllCommentCommand
        {
            get
            {
                return cleanAllCommentCommand ?? (cleanAllCommentCommand = DelegateCommandFactory.Create(CleanAllCommentExecute, CanEditLocation));
            }
        }

        /// <summary>
        /// Every page is cleared inside a single transaction, grouping the removals of all grids
        /// into one undo step.
        /// </summary>
        private void CleanAllCommentExecute()
        {
            undoActionManager.CreateTransaction(true);
            foreach (AddressCommentGridViewModel addressCommentGridViewModel in AddressCommentGridViewModelList)
            {
                addressCommentGridViewModel.ClearAllComment();
            }
            undoActionManager.CommitTransaction();
        }

        public ICommand ImportCsvCommand
        {
            get
            {
                // Enabled from the address options through CanRegCmtImpExport; export uses the
                // same check.
                return importCsvCommand ?? (importCsvCommand = DelegateCommandFactory.Create(ImportCsvExecute, CanRegCmtImpExport));
            }
        }

        /// <summary>
        /// Asks for a CSV file and reads it into the comment manager through the import manager; if
        /// the manager is missing the command returns without any message, and any exception during
        /// the read shows the localized error box.
        /// </summary>
        private void ImportCsvExecute()
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog
            {
                Filter = "Import files (*.csv)|*.CSV"
            };

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var selectedFile = dialog.FileName;
                try
                {
                    var regCmtImportMng = regCmtImportManager;
                    if (regCmtImportMng == null)
                    {
                        return;
                    }
                    // The undo history is cleared both before and after the read, so neither the
                    // import nor any earlier edit can be undone once the import has run.
                    ClearUndoRedo();
                    regCmtImportMng.UndoActionManager = undoActionManager;
                    regCmtImportMng.ReadCsvFileToRegCmt(selectedFile, addressCommentManager);
                    ClearUndoRedo();
                }
                catch
                {
                    MessageBoxService.Show(
                        UIFrameworkManager.LanguageManager.GetString("BOP_Err_Msg_File_Cant_Imported"),
                        UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), "", MessageBoxButton.OK,
                        MessageBoxImage.Error, ButtonType.OK);
                }
            }
        }

        public ICommand ExportCsvCommand
        {
            get
            {
                return exportCsvCommand ?? (exportCsvCommand = DelegateCommandFactory.Create(ExportCsvExecute, CanRegCmtImpExport));
            }
        }

        /// <summary>
        /// Writes only the comments of the grid at SelectedIndex to the chosen CSV file; a missing
        /// import manager ends the command silently and any exception shows the error box.
        /// </summary>
        private void ExportCsvExecute()
        {
            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog
            {
                Filter = "Export files (*.csv)|*.CSV"
            };

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                var selectedFile = dialog.FileName;
                try
                {
                    var regCmtImportMng = regCmtImportManager;
                    if (regCmtImportMng == null)
                    {
                        return;
                    }
                    regCmtImportMng.WriteRegCmtToCsvFile(selectedFile, AddressCommentGridViewModelList[selectedIndex].AddressCommentList);
                }
                catch
                {
                    MessageBoxService.Show(
                        UIFrameworkManager.LanguageManager.GetString("BOP_Err_Msg_File_Cant_Imported"),
                        UIFrameworkManager.LanguageManager.GetString("EPT_INFO"), "", MessageBoxButton.OK,
                        MessageBoxImage.Error, ButtonType.OK);
                }
            }
        }

        /// <summary>
        /// Re-read from the address options on each query, so command enablement follows the
        /// current option value.
        /// </summary>
        public bool CanRegCmtImpExport
        {
            get
            {
                return addressManager.AddressOptionManager.CanRegCmtImpExport;
            }
        } 

        private ICommand _printPreviewCommand;
        public ICommand PrintPreviewCommand
        {
            get
            {
                return _printPreviewCommand ?? (_printPreviewCommand = DelegateCommandFactory.Create(OnPrintPreview, true));
            }
        }

        /// <summary>
        /// Printing from the panel opens the preview instead of printing directly, and reports
        /// success in every case.
        /// </summary>
        public override bool PrintDocument(object sender)
        {
            OnPrintPreview();
            return true;
        }

        /// <summary>
        /// The print list is rebuilt only when a preview handler is attached, so without
        /// subscribers nothing is prepared.
        /// </summary>
        public void OnPrintPreview()
        {
            if(PrintPreviewEvent != null)
            {
                SetUpPrintAddressesComment();
                PrintPreviewEvent();
            }
        }

        public override bool CanPrintDocument(object sender)
        {
            return true;
        }

        private ICommand _printCommand;
        public ICommand PrintCommand
        {
            get
            {
                return _printCommand ?? (_printCommand = DelegateCommandFactory.Create(OnPrint, true));
            }
        }

        public void OnPrint()
        {
            if (PrintEvent != null)
            {
                SetUpPrintAddressesComment();
                PrintEvent();
            }
        }

        /// <summary>
        /// Matches a top-level comment whose name is the parsed location followed by its length,
        /// such as location D and length 100 giving D100.
        /// </summary>
        private bool ContainsAddressComment(Addressing tempAddressing, AddressCommentGridViewModel tempGridViewModel)
        {
            return tempGridViewModel.AddressCommentList.FirstOrDefault(x => x.AddressName == (tempAddressing.Location + tempAddressing.Length)) != null;
        }

        /// <summary>
        /// Finds the parent comment the same way, then a child named parent name, a dot and
        /// DecimalPlaceValue, such as D100.3; with no parent the result is false, and
        /// SingleOrDefault throws if two parents share the name.
        /// </summary>
        private bool ContainsChildAddressComment(Addressing tempAddressing, AddressCommentGridViewModel tempGridViewModel)
        {
            AddressComment parent = tempGridViewModel.AddressCommentList.SingleOrDefault(x => x.AddressName == (tempAddressing.Location + tempAddressing.Length));
            return parent?.ChildAddress.FirstOrDefault(y => y.AddressName == (tempAddressing.Location + tempAddressing.Length + "." + tempAddressing.DecimalPlaceValue)) != null;
        }

        /// <summary>
        /// Created on first read; nothing shown here adds entries to it.
        /// </summary>
        public ObservableCollection<ICommandModel> ContextMenuCommands
        {
            get
            {
                if (this.contextMenuCommands == null)
                {
                    this.contextMenuCommands = new ObservableCollection<ICommandModel>();
                }

                return this.contextMenuCommands;
            }
        }

        /// <summary>
        /// 儲存使用者輸入內容，以進行快捷判斷與處理(如:左Shift輸出&lt;)
        /// </summary>
        public string UserInputKey { get; set; }

        public AddressCommentViewModel(AddressManager addressManager, AddressCommentManager addressCommentManager, IRegCmtImportManager regCmtImportManager, IRegCmtCopyManager regCmtCopyManager, Func<string, bool> ChkSelCellsInSameColFunc, Func<int> GetSelCellRowHandleFunc, Func<int, object> GetItemByRowHandleFunc)
        {
            // The undo manager and print list must exist before SetUpAddressPage, which hands the
            // undo manager to every grid it creates.
            undoActionManager = new UndoableActionManager();
            addressCommentPrintList = new ObservableCollection<AddressComment>();

            this.addressManager = addressManager;
            this.addressCommentManager = addressCommentManager;
            this.regCmtImportManager = regCmtImportManager;
            this.regCmtCopyManager = regCmtCopyManager;

            // The delegates are stored before SetUpAddressPage because it copies them into each
            // grid.
            this.ChkSelCellsInSameColFunc = ChkSelCellsInSameColFunc;
            this.GetSelCellRowHandleFunc = GetSelCellRowHandleFunc;
            this.GetItemByRowHandleFunc = GetItemByRowHandleFunc;
            SetUpAddressPage();

            addressCommentManager.SetUndoActionManager(undoActionManager);
            // Subscribing before the first ReloadSMSRComment lets the initial load reach the
            // comment manager; the reload passes isLangChanged false.
            ReloadSMSRCommentLocalization += addressCommentManager.ReloadDefaultCommentXMLByCulture;
            ReloadSMSRComment();
            // Later UI language switches trigger a reload with isLangChanged set to true.
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            ReloadSMSRComment(true);
        }

        /// <summary>
        /// Clears the print list and refills it collection by collection, each sorted by the
        /// integer parsed after the location prefix: with location D, names D10 and D2 sort as 2
        /// and 10, so D2 prints first; a non-numeric suffix makes int.Parse throw.
        /// </summary>
        private void SetUpPrintAddressesComment()
        {
            AddressCommentList.Clear();

            foreach (var AddressCommentCollection in addressCommentManager.AddressCommentCollectionList)
            {
                var locationDescription = AddressCommentCollection.AddressInfo.Location;
                var orderedAddressCommentCollection = AddressCommentCollection.AddressCommentList.OrderBy(x => int.Parse(x.AddressName.Substring(locationDescription.Length)));

                foreach (var AddressComment in orderedAddressCommentCollection)
                {
                    addressCommentPrintList.Add(AddressComment);
                }
            }

            // Notifies the view that AddressCommentList changed after the refill.
            RaisePropertyChanged(nameof(AddressCommentList));
        }

        /// <summary>
        /// Rebuilds the grid list from the manager; a collection whose location TryGetAddressInfo
        /// cannot resolve gets no grid, but its comments are still watched by the change handlers
        /// below.
        /// </summary>
        private void SetUpAddressPage()
        {
            AddressCommentGridViewModelList = new ObservableCollection<AddressCommentGridViewModel>();
            foreach (var addressCommentCollection in addressCommentManager.AddressCommentCollectionList)
            {
                AddressInfo addressInfo;
                if (addressManager.TryGetAddressInfo(addressCommentCollection.AddressInfo.Location, out addressInfo))
                {
                    // Each grid is given the manager's comment list, the resolved address info,
                    // the shared undo stack and the row delegates.
                    var tempGridViewModel = new AddressCommentGridViewModel(this.addressManager, this.addressCommentManager, this.regCmtCopyManager, undoActionManager)
                    {
                        AddressCommentList = addressCommentCollection.AddressCommentList,
                        AddressInfo = addressInfo,
                        ChkSelCellsInSameColFunc = ChkSelCellsInSameColFunc,
                        GetSelCellRowHandleFunc = this.GetSelCellRowHandleFunc,
                        GetItemByRowHandleFunc = this.GetItemByRowHandleFunc,
                    };

                    // Each handler is attached only when the grid reports no existing subscriber
                    // for that event, which keeps one subscription per event.
                    if (tempGridViewModel.BeginUpdateEventCount == 0)
                        tempGridViewModel.BeginUpdateEvent += TempGridViewModel_BeginUpdateEvent;
                    if (tempGridViewModel.EndUpdateEventCount == 0)
                        tempGridViewModel.EndUpdateEvent += TempGridViewModel_EndUpdateEvent;
                    if (tempGridViewModel.SetupSingleAddressPageEventCount == 0)
                        tempGridViewModel.SetupSingleAddressPageEvent += SetupSingleAddressPage;
                    if (tempGridViewModel.UnSetupSingleAddressPageEventCount == 0)
                        tempGridViewModel.UnSetupSingleAddressPageEvent += UnSetupSingleAddressPage;

                    AddressCommentGridViewModelList.Add(tempGridViewModel);
                }

                // The list, each comment's ChildAddress list and each comment and child are
                // watched so that adds, removals and comment edits at either level reach this view
                // model.
                addressCommentCollection.AddressCommentList.CollectionChanged += CommentCollectionChanged;
                foreach (var item in addressCommentCollection.AddressCommentList)
                {
                    item.ChildAddress.CollectionChanged += CommentCollectionChanged;
                    item.PropertyChanged += AddressComment_PropertyChanged;
                    foreach (var child in item.ChildAddress)
                    {
                        child.PropertyChanged += AddressComment_PropertyChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the comment list of every manager collection with the given location and
        /// returns whether any matched.
        /// </summary>
        private bool SyncToAddressCommentManagerModel(string AddressInfoLocation, ObservableCollection<AddressComment> addressCommentList)
        {
            var status = false;
            foreach (var addressCommentCollect in addressCommentManager.AddressCommentCollectionList)
            {
                if (addressCommentCollect.AddressInfo.Location == AddressInfoLocation)
                {
                    addressCommentCollect.AddressCommentList = addressCommentList;
                    status = true;
                }
            }

            return status;
        }

        /// <summary>
        /// Hooked to a grid's SetupSingleAddressPageEvent: gives the new list to the manager,
        /// watches it at both levels, then refreshes the grid for that location, with First
        /// throwing if no grid has the location.
        /// </summary>
        public void SetupSingleAddressPage(string AddressInfoLocation, ObservableCollection<AddressComment> addressCommentList)
        {
            this.SyncToAddressCommentManagerModel(AddressInfoLocation, addressCommentList);

            addressCommentList.CollectionChanged += CommentCollectionChanged;
            foreach (var item in addressCommentList)
            {
                item.ChildAddress.CollectionChanged += CommentCollectionChanged;
                item.PropertyChanged += AddressComment_PropertyChanged;
                foreach (var child in item.ChildAddress)
                {
                    child.PropertyChanged += AddressComment_PropertyChanged;
                }
            }

            AddressCommentGridViewModelList.First(x => x.AddressInfo.Location == AddressInfoLocation).RefreshLayout(addressCommentList);
        }

        /// <summary>
        /// Counterpart of SetupSingleAddressPage that detaches the same handlers, so a list being
        /// replaced stops moving the selection.
        /// </summary>
        public void UnSetupSingleAddressPage(string AddressInfoLocation, ObservableCollection<AddressComment> addressCommentList)
        {
            addressCommentList.CollectionChanged -= CommentCollectionChanged;
            foreach (var item in addressCommentList)
            {
                item.ChildAddress.CollectionChanged -= CommentCollectionChanged;
                item.PropertyChanged -= AddressComment_PropertyChanged;
                foreach (var child in item.ChildAddress)
                {
                    child.PropertyChanged -= AddressComment_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Forwards a grid's begin-update to this panel's own BeginUpdateEvent after setting
        /// IsIgnoreUpdate; the end handler forwards first and then clears the flag.
        /// </summary>
        private void TempGridViewModel_BeginUpdateEvent(object sender, EventArgs e)
        {
            IsIgnoreUpdate = true;
            BeginUpdateEvent?.Invoke(sender, null);
        }

        private void TempGridViewModel_EndUpdateEvent(object sender, EventArgs e)
        {
            EndUpdateEvent?.Invoke(sender, null);
            IsIgnoreUpdate = false;
        }

        public event EventHandler BeginUpdateEvent;
        public event EventHandler EndUpdateEvent;

        private bool IsIgnoreUpdate=false;
        private ObservableCollection<AddressComment> addressCommentPrintList;

        /// <summary>
        /// Only Add and Remove are handled; other collection actions such as Reset or Replace are
        /// ignored.
        /// </summary>
        private void CommentCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (AddressComment comment in e.NewItems)
                {
                    Addressing tempAddressing;
                    // The comment's name is parsed only to learn which location, and so which
                    // grid, it belongs to.
                    this.addressManager.ValidateAddressFormat(comment.AddressName, out tempAddressing);
                    // BeginInvoke queues the move after the current change notification, so the
                    // grid sees the finished collection.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => this.MoveCurrentItem(tempAddressing.Location, comment)), null);
                    // A new comment and its children are watched the same way as those present at
                    // setup, including its ChildAddress list, so child adds also come through
                    // here.
                    comment.PropertyChanged += AddressComment_PropertyChanged;
                    comment.ChildAddress.CollectionChanged += CommentCollectionChanged;
                    foreach (var item in comment.ChildAddress)
                    {
                        item.PropertyChanged += AddressComment_PropertyChanged;
                    }
                }
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // For a removed comment only the tab of its location is selected, again deferred
                // through the dispatcher.
                foreach (AddressComment comment in e.OldItems)
                {
                    Addressing tempAddressing;
                    this.addressManager.ValidateAddressFormat(comment.AddressName, out tempAddressing);
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        var tempGridViewModel = this.AddressCommentGridViewModelList.First(x => x.AddressInfo.Location == tempAddressing.Location);
                        this.SelectedIndex = this.AddressCommentGridViewModelList.IndexOf(tempGridViewModel);

                    }), null);
                }
            }
        }

        /// <summary>
        /// Reacts only to changes of the Comment property on comments that resolve through
        /// TryGetAddressInfoInTag and have CanEditComment set; it then selects the owning tab on
        /// the dispatcher.
        /// </summary>
        private void AddressComment_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            AddressInfo temp;
            AddressComment comment = sender as AddressComment;
            if (string.Compare(e.PropertyName, nameof(AddressComment.Comment)) == 0 && this.addressManager.TryGetAddressInfoInTag(comment.AddressName, out temp) && comment.CanEditComment)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var tempGridViewModel = this.AddressCommentGridViewModelList.First(x => x.AddressInfo.Location == temp.Location);
                    this.SelectedIndex = this.AddressCommentGridViewModelList.IndexOf(tempGridViewModel);

                }), null);
            }
        }

        /// <summary>
        /// True while any grid has a cell editor open; undo and redo are disabled in that state.
        /// </summary>
        private bool IsAnyGridEditing()
        {
            return AddressCommentGridViewModelList.Any(x => x.IsEditing);
        }

        public void ClearUndoRedo()
        {
            undoActionManager.Clear();
        }

        /// <summary>
        /// Null when nothing is selected, when the container is not a DXTabItem, or when its
        /// DataContext is not a grid view model.
        /// </summary>
        public AddressCommentGridViewModel GetCurrentSelectedViewModel()
        {
            return ((selectedContainter as DXTabItem)?.DataContext as AddressCommentGridViewModel);
        }

        /// <summary>
        /// Does nothing for a location with no grid; otherwise the grid moves to the item at once
        /// while the tab switch is queued on the dispatcher.
        /// </summary>
        public void MoveCurrentItem(string key, object currentItem)
        {
            var temp = this.AddressCommentGridViewModelList.FirstOrDefault(x => x.AddressInfo.Location == key);
            if (temp == null)
            {
                return;
            }
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.SelectedIndex = this.AddressCommentGridViewModelList.IndexOf(temp);
            }), null);
            temp.MoveCurrentItem(currentItem);
        }

        /// <summary>
        /// Parses the name, picks the grid for its location and checks that the top-level comment
        /// exists, or for a name with a decimal part such as D100.3 the child comment; only then it
        /// selects the tab and moves the grid there.
        /// </summary>
        public void GoToAddressByName(string addressName)
        {
            Addressing tempAddressing;
            this.addressManager.ValidateAddressFormat(addressName, out tempAddressing);

            var temp = this.AddressCommentGridViewModelList.FirstOrDefault(x => x.AddressInfo.Location == tempAddressing.Location);
            if (temp != null)
            {
                if (ContainsAddressComment(tempAddressing, temp) || (tempAddressing.DecimalPlaceValue != string.Empty && ContainsChildAddressComment(tempAddressing, temp)))
                {
                    this.SelectedIndex = this.AddressCommentGridViewModelList.IndexOf(temp);
                    temp.MoveToComment(tempAddressing);
                }
                else
                {
                    // The location has a grid but no matching comment, so the no-match message is
                    // shown instead.
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_AddressCommentNoMatchItem"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                }
            }
            else
            {
                // No grid exists for the parsed location, which shows the address-not-available
                // message.
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_AddressNotAvailable"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Raises ReloadSMSRCommentLocalization with the current UI culture.
        /// </summary>
        public void ReloadSMSRComment(bool isLangChanged=false)
        {
            ReloadSMSRCommentLocalization?.Invoke(UIFrameworkManager.LanguageManager.CurrentCulture,isLangChanged);
        }

        /// <summary>
        /// Undo and redo are served here for the shared stack; every other command falls through to
        /// the selected grid's own handler.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            var commHandler = (ICommandHandler)null;

            if (command is UndoCommand)
            {
                commHandler = new UndoCommandHandler(this);
            }
            else if (command is RedoCommand)
            {
                commHandler = new RedoCommandHandler(this);
            }

            return commHandler ?? (GetCurrentSelectedViewModel().GetCommandHandler(command));
        }

        #region Define Command Handler

        /// <summary>
        /// Adapts UndoCommand to the framework: Update sets IsEnabled from CanExecute and Run
        /// executes the command.
        /// </summary>
        public class UndoCommandHandler : ICommandHandler
        {
            private AddressCommentViewModel vm;

            public UndoCommandHandler(AddressCommentViewModel vm)
            {
                this.vm = vm;
            }

            public void Run(CommandViewModel command)
            {
                vm.UndoCommand.Execute(null);
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = vm.UndoCommand.CanExecute(null);
            }
        }

        /// <summary>
        /// Redo counterpart of UndoCommandHandler, built the same way on RedoCommand.
        /// </summary>
        public class RedoCommandHandler : ICommandHandler
        {
            private AddressCommentViewModel vm;

            public RedoCommandHandler(AddressCommentViewModel vm)
            {
                this.vm = vm;
            }

            public void Run(CommandViewModel command)
            {
                vm.RedoCommand.Execute(null);
            }

            public void Update(CommandViewModel command)
            {
                command.IsEnabled = vm.RedoCommand.CanExecute(null);
            }
        }

        #endregion
    }
}
