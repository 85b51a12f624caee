/*
 * Backs a document panel that edits address values page by page. The constructor asks the edit
 * manager to build its edit collections and wraps each one in a grid page. It gives every page its
 * editable ranges and subscribes to every address edit so that an ActualValue change brings the
 * owning page to the front. One undo manager is shared with the edit manager and passed to
 * transfer subscribers, so edits on every page share one history. Page actions (clear, import,
 * export, go-to, transfer) act either on SelectedPageIndex or on the selected tab's data context.
 * Shell undo and redo requests are answered here, and every other shell command is passed on to
 * the current page.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using DevExpress.Xpf.Core;
using PelreLin.DranoVel.Programming.Address.Edit;
using PelreLin.DIAStudio.Programming.Address.Edit;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Undo;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    public class AddressEditViewModel : DeviceDocumentPanelViewModel, ICommandRerouter
    {
        #region UndoCommandHandler, && RedoCommandHandler
        /// <summary>
        /// Adapts the panel's UndoCommand to the shell's handler interface: Run executes it, and
        /// Update copies its CanExecute into the shell command's IsEnabled, so the shell button
        /// follows the shared undo manager.
        /// </summary>
        public class UndoCommandHandler : ICommandHandler
        {
            private AddressEditViewModel vm;
            public UndoCommandHandler(AddressEditViewModel vm)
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
        /// Redo counterpart of UndoCommandHandler, reading the panel's RedoCommand in the same way.
        /// </summary>
        public class RedoCommandHandler : ICommandHandler
        {
            private AddressEditViewModel vm;
            public RedoCommandHandler(AddressEditViewModel vm)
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

        #region public member
        /// <summary>
        /// Undo and Redo shell commands get a new handler bound to this panel. Any other command is
        /// delegated to the page in the selected tab, so a page tab must be selected when such a
        /// command is routed here, because the fallback dereferences that page's view model.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler handler = null;
            if (command is PelreLin.DranoVel.UIFramework.Commands.UndoCommand)
            {
                handler = new UndoCommandHandler(this);
            }
            else if (command is PelreLin.DranoVel.UIFramework.Commands.RedoCommand)
            {
                handler = new RedoCommandHandler(this);
            }
            if (handler == null)
            {
                AddressEditGridViewModel addressEditGridView = GetCurrentSelectedViewModel();
                handler = addressEditGridView.GetCommandHandler(command);
            }
            return handler;
        }
        #endregion

        #region Field
        private AddressManager addressManager;
        private AddressEditManager addressEditManager;

        private ICommand clearPageCommand;
        private ICommand importPageCommand;
        private ICommand exportPageCommand;
        private ICommand transferCommand;
        private ICommand goToCommentCommand;
        private ICommand undoCommand;
        private ICommand redoCommand;
        /// <summary>
        /// Single undo history for the whole panel. The constructor hands it to the edit manager,
        /// ClearPageExecute records into it, and TransferExecute passes it to subscribers.
        /// </summary>
        private UndoableActionManager undoActionManager = new UndoableActionManager();
        
       

        /// <summary>
        /// Holds the selected tab container. GetCurrentSelectedViewModel reads the current page
        /// from its DataContext when it is a DXTabItem.
        /// </summary>
        private object selectedContainter;
        /// <summary>
        /// Index into AddressEditGridViewModelList. ClearPageExecute and SetFloatingVisibility
        /// index the list with it, so it has to stay within the list's bounds.
        /// </summary>
        private int selectedPageIndex;
        private int selectedFormatIndex;
        private int selectedBitIndex;
        private EditDisplayFormat selectedFormat;
        private EditDisplayBit selectedBit;
        private string formatText;
        private string searchText;
        private bool isFormatVisible;
        #endregion

        #region Event
        /// <summary>
        /// Raised by TransferExecute with the current page and the shared undo manager; the
        /// subscribers carry out the transfer itself.
        /// </summary>
        public event Action<AddressEditGridViewModel, UndoableActionManager> AddressEditUpDownload;

        #region Command
        public ICommand ClearPageCommand
        {
            // Created on first read and reused afterwards.
            get { return clearPageCommand ?? (clearPageCommand = DelegateCommandFactory.Create(ClearPageExecute)); }
        }
        private void ClearPageExecute()
        {
            // The page is cleared only when the user answers OK; Cancel leaves it untouched and
            // shows no completion message.
            if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_AddressEditAskClear"), UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), "", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                // Brackets the page reset in a transaction on the shared undo manager, so the
                // changes it records are committed together.
                undoActionManager.CreateTransaction(true);
                AddressEditGridViewModelList[SelectedPageIndex].ResetEditValue();
                undoActionManager.CommitTransaction();
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_AddressEditClearCompleted"), UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION"), MessageBoxImage.Information);
            }
        }
        public ICommand ImportPageCommand
        {
            get { return importPageCommand ?? (importPageCommand = DelegateCommandFactory.Create(ImportPageExecute)); }
        }
        private void ImportPageExecute()
        {
            // Import shows no range dialog: a range view model is built with this panel as context
            // and ImportCsv is called on it directly.
            AddressEditSetRangeViewModel addressRangeViewModel = new AddressEditSetRangeViewModel(this);
            addressRangeViewModel.ImportCsv();
        }

        public ICommand ExportPageCommand
        {
            get { return exportPageCommand ?? (exportPageCommand = DelegateCommandFactory.Create(ExportPageExecute)); }
        }
        private void ExportPageExecute()
        {
            // Export opens a modal, fixed-size popup that hosts the range view and is centred on
            // screen and owned by the main window.
            AddressEditSetRangeView addressRangeView = new AddressEditSetRangeView();
            PopupWindowView popWindow = new PopupWindowView();
            popWindow.Title = UIFrameworkManager.LanguageManager.GetString("PRG_AddressEditSettingRange");
            popWindow.CustomContent = addressRangeView;
            popWindow.ResizeMode = ResizeMode.NoResize;
            popWindow.SizeToContent = SizeToContent.WidthAndHeight;
            popWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            popWindow.Owner = Window.GetWindow(Application.Current.MainWindow);

            AddressEditSetRangeViewModel addressEditSetRangeViewModel = new AddressEditSetRangeViewModel(this);

            addressRangeView.DataContext = addressEditSetRangeViewModel;
            addressRangeView.SetSpinEditBound();
            // Both cancel and export completion close the popup, which ends the ShowDialog call
            // below.
            addressEditSetRangeViewModel.Cancel += () => popWindow.Close();
            addressEditSetRangeViewModel.ExportCompleted += () => popWindow.Close();
            popWindow.ShowIcon = false;
            popWindow.ShowDialog();
        }
        
        public ICommand TransferCommand
        {
            // Unlike the other command properties, this getter builds a new command on every read
            // and stores it in transferCommand; its can-execute check returns true.
            get { return transferCommand = DelegateCommandFactory.Create(this.TransferExecute, CanTranferExecute); }
        }
        private void TransferExecute()
        {
            // A device info object flagged CanNotEdit blocks the transfer with a warning. A null
            // device info object lets it proceed, because the null-conditional falls back to
            // false.
            if (this.DeviceInfoObject?.CanNotEdit ?? false)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_RegisterEditOnlineCantTransfer"),
                    UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), MessageBoxImage.Warning);
                return;
            }
            // With no subscriber, nothing happens.
            AddressEditUpDownload?.Invoke(GetCurrentSelectedViewModel(), undoActionManager);
        }
        private bool CanTranferExecute()
        {
            return true;
        }
        public ICommand GoToCommentCommand
        {
            get { return goToCommentCommand ?? (goToCommentCommand = DelegateCommandFactory.Create(GoToExecute)); }
        }
        private void GoToExecute()
        {
            //GoTo Address
            if (SearchText != String.Empty && SearchText is String && IsSearchTextValid == false)
            {
                // The search runs only for non-null, non-empty text while IsSearchTextValid is
                // false. Upper-casing writes to the backing field, so SearchText itself now
                // returns the upper-cased form, and the lookups below compare against it.
                searchText = SearchText.ToUpper();
                long num;
                // A bare number is taken as an offset on the current page and checked only against
                // the first range in RangeCollection. For example, with a first range of 0..999,
                // "25" moves to the page's Location followed by "25", while "1200" shows the
                // no-match error.
                if (long.TryParse(searchText, out num))
                {
                    var rangeCol = GetCurrentSelectedViewModel().AddressInfo.RangeCollection;
                    if (num >= rangeCol[0].LowerBound && num <= rangeCol[0].UpperBound)
                    {
                        GetCurrentSelectedViewModel().MoveToEdit(GetCurrentSelectedViewModel().AddressInfo.Location + searchText);
                    }
                    else
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_AddressCommentNoMatchItem"),
                 UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                    }
                    // Numeric input never reaches the address-format lookup below.
                    return;
                }
                
                Addressing tempAddressing;
                // Non-numeric text must parse as a full address; text that fails to parse ends the
                // search without any message.
                if (this.addressManager.ValidateAddressFormat(searchText, out tempAddressing))
                {
                    // The parsed Location selects the first page with the same Location.
                    AddressEditGridViewModel tempGridViewModel = AddressEditGridViewModelList.FirstOrDefault(x => x.AddressInfo.Location == tempAddressing.Location);
                    if (tempGridViewModel != null)
                    {
                        // The page must also hold an edit whose AddressName equals the upper-cased
                        // text exactly. Only then is the tab switched before moving to the cell.
                        if (ContainsAddressEdit(tempAddressing, tempGridViewModel))
                        {
                            SelectedPageIndex = AddressEditGridViewModelList.IndexOf(tempGridViewModel);
                            tempGridViewModel.MoveToEdit(searchText);
                        }
                        else
                        {
                            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_AddressCommentNoMatchItem"),
                UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                        }
                    }
                    else
                    {
                        // No page has the parsed Location, so the address is reported as not
                        // available rather than as unmatched.
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_AddressNotAvailable"),
                UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                    }
                }
            }
        }
        public ICommand UndoCommand
        {
            get
            {
                // Created once; CanUndoExecute queries the shared undo manager each time the
                // command's availability is checked.
                return undoCommand ?? (undoCommand = DelegateCommandFactory.Create(this.UndoExecute, this.CanUndoExecute));
            }
        }
        private void UndoExecute()
        {
            this.undoActionManager.Undo();
        }

        /// <summary>
        /// Returns the undo manager's CanUndo.
        /// </summary>
        private bool CanUndoExecute()
        {
            if (!this.undoActionManager.CanUndo)
            {
                return false;
            }
            return true;
        }
        public ICommand RedoCommand
        {
            get { return redoCommand ?? (redoCommand = DelegateCommandFactory.Create(this.RedoExecute, this.CanRedoExecute)); }
        }
        private void RedoExecute()
        {
            undoActionManager.Redo();
        }

        /// <summary>
        /// Returns the undo manager's CanRedo.
        /// </summary>
        private bool CanRedoExecute()
        {
            if (!undoActionManager.CanRedo)
            {
                return false;
            }
            return true;
        }
        #endregion

        public event Action OnClosing;
        #endregion

        #region Property
        public AddressManager AddressManager
        {
            get
            {
                return this.addressManager;
            }
        }
        public AddressEditManager AddressEditManager
        {
            get
            {
                return this.addressEditManager;
            }
        }
        public int SelectedPageIndex
        {
            get { return this.selectedPageIndex; }
            set { SetProperty(ref selectedPageIndex, value, () => SelectedPageIndex); }
        }
        /// <summary>
        /// After storing the new tab, the setter recomputes IsFormatVisible from the page at
        /// SelectedPageIndex, so that index must already point at the page being shown when the
        /// container changes.
        /// </summary>
        public Object SelectedContainer
        {
            get
            {
                return this.selectedContainter;
            }
            set
            {
                SetProperty(ref selectedContainter, value, () => SelectedContainer);
                SetFloatingVisibility();
            }
        }
        public ObservableCollection<AddressEditGridViewModel> AddressEditGridViewModelList
        {
            get;
            private set;
        }

        /// <summary>
        /// The index is cast straight to EditDisplayFormat, so position n maps to the enum member
        /// whose value is n.
        /// </summary>
        public int SelectedFormatIndex
        {
            get { return selectedFormatIndex; }
            set
            {
                SetProperty(ref selectedFormatIndex, value, () => SelectedFormatIndex);
                SelectedFormat = (EditDisplayFormat)selectedFormatIndex;
            }
        }

        public EditDisplayFormat SelectedFormat
        {
            get { return selectedFormat; }
            set { SetProperty(ref selectedFormat, value, () => SelectedFormat); }
        }

        /// <summary>
        /// Only 0 and 1 are accepted; any other value is ignored and the property keeps its old
        /// value. Switching to 0 converts every page's rows before the property changes, while
        /// switching to 1 updates the property first and converts afterwards.
        /// </summary>
        public int SelectedBitIndex
        {
            get { return selectedBitIndex; }
            set
            {
                if (value == 0)
                {
                    SwitchModelBit((EditDisplayBit)value);
                    SetProperty(ref selectedBitIndex, value, () => SelectedBitIndex);
                    SelectedBit = (EditDisplayBit)SelectedBitIndex;
                }
                else if (value == 1)
                {
                    SetProperty(ref selectedBitIndex, value, () => SelectedBitIndex);
                    SelectedBit = (EditDisplayBit)SelectedBitIndex;
                    SwitchModelBit((EditDisplayBit)value);
                }
            }
        }

        public EditDisplayBit SelectedBit
        {
            get { return selectedBit; }
            set { SetProperty(ref selectedBit, value, () => SelectedBit); }
        }

        public string FormatText
        {
            get { return formatText; }
            set { SetProperty(ref formatText, value, () => FormatText); }
        }
        public bool IsFormatVisible
        {
            get { return isFormatVisible; }
            set { SetProperty(ref isFormatVisible, value, () => IsFormatVisible); }
        }
        /// <summary>
        /// The setter raises no change notification, so bindings are not told when GoToExecute
        /// upper-cases the text.
        /// </summary>
        public string SearchText
        {
            get { return this.searchText; }
            set { this.searchText = value; }
        }
        /// <summary>
        /// Plain flag set from outside; GoToExecute searches only while it is false.
        /// </summary>
        public bool IsSearchTextValid
        {
            get;
            set;
        }
        #endregion

        #region Constructor
        public AddressEditViewModel(AddressManager addressManager, AddressEditManager addressEditManager)
        {
            this.addressManager = addressManager;
            this.addressEditManager = addressEditManager;
            // Order matters here: the edit manager builds its collections before SetUpTabItems
            // wraps them in pages, SetUpRangeList needs those pages, and RegisterChangedEvent
            // subscribes to the edits the collections now hold. Setting SelectedFormatIndex to 0
            // also sets SelectedFormat through its setter.
            addressEditManager.SetUpAddressEditInCollectionList();
            this.SelectedFormatIndex = 0;
            SetUpTabItems();
            SetUpRangeList();
            addressEditManager.SetUndoActionManager(this.undoActionManager);
            RegisterChangedEvent();
        }
        #endregion
        #region Method
        /// <summary>
        /// Returns null when no tab is selected, or when the selection is not a DXTabItem whose
        /// DataContext is a page view model.
        /// </summary>
        public AddressEditGridViewModel GetCurrentSelectedViewModel()
        {
            var tabItemSelected = this.selectedContainter as DXTabItem;
            return tabItemSelected?.DataContext as AddressEditGridViewModel;
        }
        /// <summary>
        /// Converts the page-level collection and every row on every page, so all pages show the
        /// same bit width.
        /// </summary>
        private void SwitchModelBit(EditDisplayBit bitSize)
        {
            foreach (var addressEditGridViewModel in AddressEditGridViewModelList)
            {
                addressEditGridViewModel.AddressEditCollection.SwitchEditBit(bitSize);
                foreach (var addressEditRow in addressEditGridViewModel.AddressEditRowList)
                {
                    addressEditRow.SwitchEditBit(bitSize);
                }
            }
        }
        /// <summary>
        /// Matches by exact AddressName against the stored, upper-cased search text.
        /// </summary>
        private bool ContainsAddressEdit(Addressing tempAddressing, AddressEditGridViewModel tempGridViewModel)
        {
            return tempGridViewModel.AddressEditCollection.AddressEditList.FirstOrDefault(x => x.AddressName == this.searchText) is AddressEdit;
        }
        /// <summary>
        /// Creates one page per edit collection, in the manager's order, so a page's index equals
        /// its collection's index.
        /// </summary>
        private void SetUpTabItems()
        {
            this.AddressEditGridViewModelList = new ObservableCollection<AddressEditGridViewModel>();
            foreach (var addressEditCollection in addressEditManager.AddressEditCollectionList)
            {
                var addressEditGridViewModel = new AddressEditGridViewModel(addressEditCollection);
                AddressEditGridViewModelList.Add(addressEditGridViewModel);
            }
        }
        /// <summary>
        /// Subscribes every edit in every collection. UnregisterChangedEvent walks the same lists
        /// to remove the handler, so both expect the collections to be unchanged in between.
        /// </summary>
        private void RegisterChangedEvent()
        {
            foreach (var addressEditCollection in addressEditManager.AddressEditCollectionList)
            {
                foreach (var addressEdit in addressEditCollection.AddressEditList)
                {
                    addressEdit.PropertyChanged += AddressEdit_PropertyChanged;
                }
            }
        }
        private void UnregisterChangedEvent()
        {
            foreach (var addressEditCollection in addressEditManager.AddressEditCollectionList)
            {
                foreach (var addressEdit in addressEditCollection.AddressEditList)
                {
                    addressEdit.PropertyChanged -= AddressEdit_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Handlers are detached before the pages are disposed, so edits that outlive the panel
        /// stop calling back into it.
        /// </summary>
        protected override void OnDispose()
        {
            UnregisterChangedEvent();

            foreach (var addressEditGridViewModel in this.AddressEditGridViewModelList)
            {
                addressEditGridViewModel.Dispose();
            }
        }

        /// <summary>
        /// When an edit's ActualValue changes, the page that shows it becomes the selected page.
        /// </summary>
        private void AddressEdit_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            AddressEdit tempEdit = sender as AddressEdit;
            if (string.Compare(e.PropertyName, "ActualValue") == 0)
            {
                Addressing info;
                addressManager.ValidateAddressFormat(tempEdit.AddressName, out info);

                // The page switch is queued on the UI dispatcher rather than run inside the change
                // notification. First throws if no page shares the edit's AddressInfo.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var editModel = AddressEditGridViewModelList.First(x => x.AddressInfo == tempEdit.AddressInfo);
                    SelectedPageIndex = AddressEditGridViewModelList.IndexOf(editModel);
                }));
            }
        }

        /// <summary>
        /// Each range from GetRegEditRanges(true) becomes an enabled EditRange tied to the page's
        /// AddressInfo. The resulting list replaces the page's RangeList.
        /// </summary>
        private void SetUpRangeList()
        {
            foreach (var addressEditGridViewModel in AddressEditGridViewModelList)
            {
                var rangeList = new ObservableCollection<EditRange>();
                foreach (var rg in addressEditGridViewModel.AddressInfo.GetRegEditRanges(true))
                {
                    rangeList.Add(new EditRange()
                    {
                        AddressInfo = addressEditGridViewModel.AddressInfo,
                        IsEnabled = true,
                        UpperBound = rg.UpperBound,
                        LowerBound = rg.LowerBound
                    });
                }

                addressEditGridViewModel.RangeList = rangeList;
            }
        }

        /// <summary>
        /// With no selected container, the visibility is left as it is. Pages whose Location is
        /// exactly C, HC or T hide the format control; every other page shows it, including one
        /// with a null AddressInfo.
        /// </summary>
        private void SetFloatingVisibility()
        {
            if (selectedContainter != null)
            {
                string location = AddressEditGridViewModelList[this.selectedPageIndex].AddressInfo?.Location;
                if (location == "C" || location == "HC" || location == "T")
                {
                    IsFormatVisible = false;
                    return;
                }
                IsFormatVisible = true;
            }
        }

        /// <summary>
        /// Maps each display format to its short label; a value not listed leaves FormatText
        /// unchanged.
        /// </summary>
        private void SetFormatText(EditDisplayFormat format)
        {
            switch (format)
            {
                case (EditDisplayFormat.Binary):
                    FormatText = "BIN";
                    break;
                case (EditDisplayFormat.SignedDecimal):
                    FormatText = "S";
                    break;
                case (EditDisplayFormat.UnsignedDecimal):
                    FormatText = "UNS";
                    break;
                case (EditDisplayFormat.Hexadecimal):
                    FormatText = "HEX";
                    break;
                case (EditDisplayFormat.Floating):
                    FormatText = "FLO";
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
