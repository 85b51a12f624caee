using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Commands;
using DelegateFunction = PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction;
using PelreLin.DranoVel.UIFramework.Mvvm;
using DevExpress.Xpf.Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Core;
using System.Windows.Controls;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DIAStudio.Programming.Address.Edit;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    /// <summary>
    /// Provides the ViewModel of the window for address usage.
    /// </summary>
    public class AddressUsageViewModel : DeviceDocumentPanelViewModel, ICommandRerouter
    {
        #region Private Variables

        /// <summary>
        /// Manages the main address usage features.
        /// </summary>
        private AddressUsageManager _manager;

        /// <summary>
        /// Command used for testing the addressUsageManager.
        /// </summary>
        private ICommand _testAddUsageCommand;
        /// <summary>
        /// Backs GoToCommentCommand and is created on its first read.
        /// </summary>
        private ICommand goToCommentCommand;

        /// <summary>
        /// The command used for double click on the usage row.
        /// </summary>
        private ICommand _rowDoubleClickCommand;

        /// <summary>
        /// Collection of all ContextMenu Commands for document
        /// </summary>
        private ObservableCollection<ICommandModel> _contextMenuCommands;

        /// <summary>
        /// Manages addresses.
        /// </summary>
        private AddressManager _addressManager;

        /// <summary>
        /// The selected container of usage tab view.
        /// </summary>
        private object _selectedContainter;

        /// <summary>
        /// The selected index of the tab.
        /// </summary>
        private int _selectedIndex;

        /// <summary>
        /// The search text.
        /// </summary>
        private string _searchText;

        /// <summary>
        /// The text for indicating that the usage information is being scanned.
        /// </summary>
        private string _waitIndicatorText;

        /// <summary>
        /// Backs IsWaitIndicatorVisible, which is raised around usage scans.
        /// </summary>
        private Boolean _isWaitIndicatorVisible;

        /// <summary>
        /// The selected usage information.
        /// </summary>
        private AddressUsingInfo _selectedInfo;

        #region PrintPreview

        /// <summary>
        /// Flat list of parent rows for print and preview. SetUpPrintAddressesUsage rebuilds it
        /// before every print or preview, and AddressUsageList exposes it.
        /// </summary>
        private ObservableCollection<AddressUsingInfo> addressUsagePrintList = new ObservableCollection<AddressUsingInfo>();

        /// <summary>
        /// Command used for displaying the print preview.
        /// </summary>
        private ICommand _printPreviewCommand = null;

        /// <summary>
        /// Occurs when [print preview event].
        /// </summary>
        public event DelegateFunction.PrintPreviewHandler PrintPreviewEvent;

        /// <summary>
        /// Command used for printing.
        /// </summary>
        private ICommand _printCommand = null;

        /// <summary>
        /// Occurs when [print event].
        /// </summary>
        public event DelegateFunction.PrintHandler PrintEvent;

        #endregion

        #endregion Private Variables

        #region Public Properties

        /// <summary>
        /// Created on first read, so a binding never receives null.
        /// </summary>
        public ObservableCollection<ICommandModel> ContextMenuCommands
        {
            get
            {
                if (_contextMenuCommands == null)
                {
                    _contextMenuCommands = new ObservableCollection<ICommandModel>();
                }
                return _contextMenuCommands;
            }
        }

        /// <summary>
        /// Created once on first read. It searches with warnings on, so a miss shows a message box.
        /// </summary>
        public ICommand GoToCommentCommand => goToCommentCommand ?? (goToCommentCommand = DelegateCommandFactory.Create(GoToExecute));

        private void GoToExecute()
        {
            // Passes needWarning as true so a failed user search is reported. OnActivate passes
            // false and stays silent.
            this.MoveToRegister(this._searchText,true);
        }

        #region MoveToRegister

        /// <summary>
        /// Gets the current selected view model.
        /// </summary>
        /// <returns></returns>
        public AddressUsageGridViewModel GetCurrentSelectedViewModel()
        {
            // Null when nothing is selected, when the container is not a DXTabItem, or when its
            // DataContext is of another type.
            return (_selectedContainter as DXTabItem)?.DataContext as AddressUsageGridViewModel;
        }

        /// <summary>
        /// Judges whether the addressUsageManager contains
        /// the input address usage or not.
        /// </summary>
        /// <param name="tempAddressing"></param>
        /// <param name="tempGridViewModel"></param>
        /// <returns></returns>
        private bool ContainsAddressUsage(Addressing tempAddressing, AddressUsageGridViewModel tempGridViewModel)
        {
            // Matches on the row name, which is Location followed by Length. For example, Location
            // "D" with Length 100 matches the row named "D100".
            return (tempGridViewModel.AddressUsageList.FirstOrDefault(x => x.AddressName == tempAddressing.Location + tempAddressing.Length) != null);
        }

        #endregion MoveToRegister

        #region RowDoubleClick

        /// <summary>
        /// Get or sets the command used for jumping UTY to the specfic place.
        /// </summary>
        public ICommand RowDoubleClickCommand
        {
            get
            {
                return _rowDoubleClickCommand ?? (_rowDoubleClickCommand = DelegateCommandFactory.Create(RowDoubleClickExecute));
            }
        }

        /// <summary>
        /// Handling the action when trigger the RowDoubleClick.
        /// </summary>
        private void RowDoubleClickExecute()
        {
            // Both checks are needed because the manager receives Location itself. Double-clicking
            // with no selected row, or a row without a location, does nothing.
            if (SelectedInfo != null && SelectedInfo.Location != null)
            {
                // The source is set before the jump so the manager receives the request already
                // tagged with where it came from.
                SelectedInfo.Location.ClickSource = HandlerSource.Devexpress;
                //ジャンプ機能を実行
                _manager.OnOpenAtLocation(SelectedInfo.Location);
            }
        }

        #endregion RowDoubleClick

        #region PrintPreview Print Command

        /// <summary>
        /// When button PrintPreview is clicked it executes
        /// the corresponding delegate.
        /// </summary>
        public ICommand PrintPreviewCommand
        {
            get
            {
                return _printPreviewCommand ?? (_printPreviewCommand = DelegateCommandFactory.Create(OnPrintPreview));
            }
        }

        /// <summary>
        /// Function called when button Print is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns></returns>
        public override bool PrintDocument(object sender)
        {
            // Printing from the panel always goes through the preview path. It reports true even
            // when no preview handler is attached.
            OnPrintPreview();

            return true;
        }

        /// <summary>
        /// Method used to call the print delegate implementation.
        /// </summary>
        public void OnPrintPreview()
        {
            // The print list is rebuilt only when there is a subscriber. With none, nothing
            // happens.
            if (PrintPreviewEvent != null)
            {
                // Rebuild first so the handler reads the current usage rows.
                SetUpPrintAddressesUsage();
                PrintPreviewEvent();
            }
        }

        /// <summary>
        /// Function called when the button Print is operated.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <returns></returns>
        public override bool CanPrintDocument(object sender)
        {
            return true;
        }


        /// <summary>
        /// When button Print is clicked in PrintPreview it executes
        /// the corresponding delegate.
        /// </summary>
        public ICommand PrintCommand
        {
            get
            {
                return _printCommand ?? (_printCommand = DelegateCommandFactory.Create(OnPrint));
            }
        }

        /// <summary>
        /// Method used to call the print delegate implementation.
        /// </summary>
        public void OnPrint()
        {
            // Same rule as preview: with no subscriber, nothing is rebuilt or printed.
            if (PrintEvent != null)
            {
                SetUpPrintAddressesUsage();
                PrintEvent();
            }
        }
        #endregion

        #endregion

        #region Private Methods

        #region Command Event Handling

        /// <summary>
        /// Tests the add usage.
        /// </summary>
        private void TestAddUsageExecute()
        {
            // ScanAllUsageInfo runs synchronously between the two indicator updates.
            this.IsWaitIndicatorVisible = true;

            _manager.ScanAllUsageInfo();

            this.IsWaitIndicatorVisible = false;

        }
        #endregion Command Event Handling

        #endregion Private Methods

        #region Protected Methods

        #endregion Protected Methods

        #region Public Methods

        /// <summary>
        /// The indices the of the tab.
        /// </summary>
        /// <value>
        /// The index of the selected.
        /// </value>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // SetProperty raises the change notification that the tab control binds to.
                this.SetProperty(ref _selectedIndex, value, () => this.SelectedIndex);
            }
        }

        public bool IsWaitIndicatorVisible
        {
            get { return _isWaitIndicatorVisible; }
            set { this.SetProperty(ref _isWaitIndicatorVisible, value, () => this.IsWaitIndicatorVisible); }
        }

        /// <summary>
        /// The text being shown when the usage information is being scanned.
        /// </summary>
        public string WaitIndicatorText
        {
            get { return _waitIndicatorText; }
            set
            {
                this.SetProperty(ref _waitIndicatorText, value, () => this.WaitIndicatorText);
            }
        }

        public ObservableCollection<AddressUsingInfo> CurrentCellUsingInfo
        {
            // Indexes the grid list directly, so SelectedIndex must be a valid position in
            // AddressUsageGridViewModelList when this is read.
            get { return this.AddressUsageGridViewModelList[_selectedIndex].ReturnCurrentCellUsingInfo(); }
        }

        /// <summary>
        /// Gets or sets the search text.
        /// </summary>
        /// <value>
        /// The text of search.
        /// </value>
        public string SearchText
        {
            get { return _searchText; }
            // Unlike the other properties, this setter raises no notification. GoToExecute reads
            // the field when the command runs.
            set { _searchText = value; }
        }

        /// <summary>
        /// Get or set the selected usage container.
        /// </summary>
        /// <value>The container.</value>
        public object SelectedContainer
        {
            get { return _selectedContainter; }
            set { this.SetProperty(ref _selectedContainter, value, () => this.SelectedContainer); }
        }

        /// <summary>
        /// Gets or sets the selected usage information.
        /// </summary>
        /// <value>The usage information.</value>
        public AddressUsingInfo SelectedInfo
        {
            get { return _selectedInfo; }
            set { this.SetProperty(ref _selectedInfo, value, () => this.SelectedInfo); }
        }

        /// <summary>
        /// Gets the address usage grid view model list.
        /// </summary>
        /// <value>
        /// The address usage grid view model list.
        /// </value>
        public ObservableCollection<AddressUsageGridViewModel> AddressUsageGridViewModelList { get; private set; }

        /// <summary>
        /// Get the lists of Address Usage
        /// </summary>
        public ObservableCollection<AddressUsingInfo> AddressUsageList
        {
            get
            {
                // The same object as addressUsagePrintList. SetUpPrintAddressesUsage clears and
                // refills it in place.
                return addressUsagePrintList;
            }
            // Replacing the list raises no notification here. Bindings see the new list on the
            // next rebuild's notification.
            set { addressUsagePrintList = value; }
        }
        #endregion Public Methods

        #region Public Properties

        /// <summary>
        /// If is valid (true) the current search text, initial it to false
        /// </summary>
        public bool IsSearchTextValid { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is need refresh.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is need refresh; otherwise, <c>false</c>.
        /// </value>
        public bool IsNeedRefresh { get; set; } = true;
        
        #endregion Public Properties

        #region Constructers and Destructers

        /// <summary>
        /// Initializes a new instance of the <see cref="AddressUsageViewModel"/> class.
        /// </summary>
        /// <param name="addressManager">The address manager.</param>
        /// <param name="addressUsageManager">The address usage manager.</param>
        public AddressUsageViewModel(AddressManager addressManager, AddressUsageManager addressUsageManager)
        {
            _manager = addressUsageManager;
            _addressManager = addressManager;
            // Both managers must be assigned first because SetUpTabItems reads both.
            SetUpTabItems();
            this.PropertyChanged += AddressUsageViewModel_PropertyChanged;
        }

        private void AddressUsageViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if(e.PropertyName=="IsActive")
            {
                if (this.IsActive)
                {

                }
            }
        }

        /// <summary>
        /// Scans only while IsNeedRefresh is true. The scan runs on the calling thread. The jump to
        /// the last selected usage is queued to the dispatcher, so it runs after this method has
        /// already hidden the indicator.
        /// </summary>
        protected override void OnActivate()
        {
            IsWaitIndicatorVisible = true;
            try
            {
                if (IsNeedRefresh)
                {
                    //PIS-1028 移到主線程中完成
                    _manager.ScanAllUsageInfo();
                    Application.Current.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        // The flag is cleared only when the queued work runs, so an activation
                        // before that would scan again.
                        IsNeedRefresh = false;
                        // Warnings are off so that a missing or empty last selection stays silent.
                        MoveToRegister(_manager.LastSelectedUsage, false);
                    }));
                }
            }
            catch (Exception )
            {
            }
            IsWaitIndicatorVisible = false;

        }

        #endregion Constructers and Destructers

        #region Private Method

        /// <summary>
        /// Initializes the tab items.
        /// </summary>
        private void SetUpTabItems()
        {
            // A new collection is built on every call rather than refilling the old one.
            AddressUsageGridViewModelList = new ObservableCollection<AddressUsageGridViewModel>();

            foreach (AddressUsageCollection collection in _manager.AddressUsageCollectionList)
            {
                AddressInfo tempAddressInfo;
                // A collection whose location the address manager does not know gets no tab. Tab
                // indices can therefore differ from positions in AddressUsageCollectionList.
                if (_addressManager.TryGetAddressInfo(collection.AddressInfo.Location, out tempAddressInfo))
                {
                    var tempGridViewModel = new AddressUsageGridViewModel(tempAddressInfo)
                    {
                        AddressUsageList = collection.AddressUsageList
                    };
                    AddressUsageGridViewModelList.Add(tempGridViewModel);
                }
            }
        }

        /// <summary>
        /// Sets the up print addresses usage.
        /// </summary>
        private void SetUpPrintAddressesUsage()
        {
            // Cleared first so repeated prints do not accumulate rows.
            AddressUsageList.Clear();

            foreach (AddressUsageCollection itemColl in _manager.AddressUsageCollectionList)
            {
                // Names are ordered by the number after this prefix, so with location "D", "D2"
                // sorts before "D10". int.Parse throws if the rest of a name is not an integer.
                string location = itemColl.AddressInfo.Location;
                //排序
                foreach (AddressUsage item in itemColl.AddressUsageList.OrderBy(x=> int.Parse(x.AddressName.Substring(location.Length))))
                {
                    foreach (CellUsingStatus cusingItem in item.CellUsingStatusList)
                    {
                        foreach (AddressUsingInfo addressItem in cusingItem.AddressUsingPositionList)
                        {
                            // Rows are grouped by this string. Each distinct value gets one parent
                            // row, in first-seen order, and every position with the same value
                            // becomes its child.
                            string rangeStr = addressItem.AllRangeString;

                            AddressUsingInfo targetAddressInfo = null;
                            if (IsRangeStringExisted(rangeStr, addressUsagePrintList, ref targetAddressInfo))
                            {
                                // Children are kept one level deep, so a grouped item carries no
                                // nested usage of its own.
                                addressItem.ChildUsage = null;
                                targetAddressInfo.ChildUsage.Add(addressItem);
                            }
                            else
                            {
                                AddressUsingInfo newParentInfo = new AddressUsingInfo();
                                addressItem.ChildUsage = null;
                                newParentInfo.ChildUsage.Add(addressItem);
                                // The parent takes the first child's RangeList. Later items are
                                // matched against the parent's AllRangeString.
                                newParentInfo.RangeList = addressItem.RangeList;
                                addressUsagePrintList.Add(newParentInfo);
                            }
                        }
                    }
                }
            }

            // Raised once after the whole rebuild so bindings re-read the finished list.
            RaisePropertyChanged("AddressUsageList");
        }

        /// <summary>
        /// Linear search for the first item whose AllRangeString equals rangeString. On an empty
        /// list or no match it returns false and leaves the target unchanged.
        /// </summary>
        private bool IsRangeStringExisted(string rangeString, ObservableCollection<AddressUsingInfo> addressUsageList, ref AddressUsingInfo targetAddressUsingInfo)
        {
            bool isExisted = false;

            if (addressUsageList.Count == 0)
            {
                return isExisted;
            }

            foreach (AddressUsingInfo item in addressUsageList)
            {
                if (rangeString == item.AllRangeString)
                {
                    isExisted = true;
                    targetAddressUsingInfo = item;

                    break;
                }
            }

            return isExisted;
        }

        #region Move To Specific Register

        /// <summary>
        /// Moves to specific register
        /// </summary>
        /// <param name="targetRegister">Name of the register.</param>
        public void MoveToRegister(string targetRegister, bool needWarning)
        {
            // Does nothing for a null or empty target, or while IsSearchTextValid is true.
            if ((!string.IsNullOrEmpty(targetRegister)) && (!IsSearchTextValid))
            {
                Addressing tempAddressing;

                //1024 modify
                string tempUpperStr = targetRegister.ToUpper();
                // Upper-cased first, so the modifier checks see "DX", "DY" and "ST" regardless of
                // input case.
                tempUpperStr = PreRemoveModifier(tempUpperStr);

                double tempValue;
                // A purely numeric entry is taken relative to the current tab. For example, "100"
                // on the tab with location "D" becomes "D100". With no tab selected the entry is
                // left as it is.
                if (double.TryParse(tempUpperStr, out tempValue))
                {
                    AddressUsageGridViewModel tempGridViewModel = GetCurrentSelectedViewModel();

                    if (tempGridViewModel != null)
                    {
                        AddressInfo tempAddressInfo = (tempGridViewModel.AddressInfo);
                        tempUpperStr = tempAddressInfo.Location + tempUpperStr;
                    }
                }
                //1024 modify
                if (AddressUsageGridViewModelList.SingleOrDefault(x => x.AddressInfo.Location == targetRegister) != null)
                {

                    this.SelectedIndex = AddressUsageGridViewModelList.IndexOf(this.AddressUsageGridViewModelList.SingleOrDefault(x => x.AddressInfo.Location == targetRegister));
                }

                //所有情况都先切换下拉菜单


                if (_addressManager.ValidateAddressFormat(tempUpperStr, out tempAddressing))
                {
                    // The parsed location chooses the tab, independent of the tab selected earlier
                    // in this method.
                    AddressUsageGridViewModel tempGridViewModel = AddressUsageGridViewModelList.FirstOrDefault(x => x.AddressInfo.Location == tempAddressing.Location);

                    if (tempGridViewModel != null)
                    {
                        // The tab switches only when the address has a usage row. The switch
                        // happens before MoveToUsage runs on that grid.
                        if (ContainsAddressUsage(tempAddressing, tempGridViewModel))
                        {
                            SelectedIndex = AddressUsageGridViewModelList.IndexOf(tempGridViewModel);

                            tempGridViewModel.MoveToUsage(tempAddressing);
                        }
                        else if (needWarning)
                        {
                            // The message names the address as Location plus Length, for example
                            // "D100".
                            MessageBoxService.Show(tempAddressing.Location + tempAddressing.Length + " " + UIFrameworkManager.LanguageManager.GetString("PRG_AddressUsageIsntUsed"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                        }
                    }
                    else if (needWarning)
                    {
                        // Reached when no tab exists for the parsed location.
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_AddressNotAvailable"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                    }
                }
            }
        }


        /// <summary>
        /// Pre-remove modifier
        /// 处理在DX,DY前插入ST变量后的情况.
        /// </summary>
        /// <param name="address">The Address String</param>
        /// <returns></returns>
        public string PreRemoveModifier(string address)
        {
            string str = address;
            // A match anywhere in the string drops its first character. For example, "ADX5"
            // becomes "DX5". A string without these markers, including an empty one, is returned
            // unchanged.
            if ((str.Contains("DX")) || (str.Contains("DY")) || (str.Contains("ST")))
            {
                str = str.Remove(0, 1);
            }
            return str;
        }

        #endregion Move To Specific Register

        /// <summary>
        /// Notifies the manager that AddressUsageView is about to be closed.
        /// </summary>
        public void NotifyManagerClosedEvent()
        {
            // Only raises the manager's stop flag. Reacting to it during a running scan is left to
            // the manager.
            _manager.IsStopScanAllUsageInfo = true;
        }

        #endregion Private Method

        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            // Returns no handler for any command.
            return null;
        }
    }
}
