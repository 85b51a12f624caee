/*
 * Backs a parameter settings screen by mirroring an IParametersUnit's group paths and customer
 * groups into a tree of ParameterGroup objects, with the groups bound to the UI. It exposes the
 * selected group's visible items and column flags for binding, and routes toolbar and context-menu
 * commands (upload, download, import, export, print, reset to defaults) back to the unit. The
 * constructor builds the commands, stores the unit, subscribes to its events and then fills the
 * tree; later unit events rebuild the tree in place. A background thread can poll the selected
 * items' values until it is stopped. Per-item PropertyChanged and upload/download triggers drive
 * checkbox state and single-parameter transfers, and Dispose detaches all of this.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Printing;
using DevExpress.Xpf.Core.Native;
using DevExpress.XtraPrinting;

using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Product.Function.Parameter
{
    /// <summary>
    /// Property changes go through Set from the NotifyPropertyChanged base. Cleanup follows the
    /// IDisposable pattern, and the finalizer routes to Dispose(false).
    /// </summary>
    public class ParameterViewModel : NotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// The polling thread spins, raising UpdateCanMonitor, until something outside this class
        /// sets this to true. Only then does it read values for that pass.
        /// </summary>
        private bool _canMonitor;
        private IReadOnlyList<ICommandModel> _contextMenuCommands;
        private bool _isDisposed;
        private bool _isGroupSelected;
        /// <summary>
        /// True only while the IsGroupSelected setter runs. InitialGroupSelected and
        /// Item_PropertyChanged check it to tell a check-all toggle from a change to a single item,
        /// so the toggle's own item updates do not recompute the group checkbox in the middle of
        /// the toggle.
        /// </summary>
        private bool _isGroupSelectedChanged;
        /// <summary>
        /// True while Item_PropertyChanged handles an item being unchecked.
        /// OnIsGroupSelectedChanged then leaves the other items alone when the group checkbox drops
        /// to false as a result.
        /// </summary>
        private bool _isSelectedChanged;
        private bool _isShowOtherParameterTable;
        private bool _isSupportSelected;
        /// <summary>
        /// Set between the unit's AssociationChanging and AssociationChanged events. While it is
        /// true, Item_PropertyChanged ignores every item change.
        /// </summary>
        private bool _isSuspendAssociationChangeNotify;
        private bool _isUpdateContinuouslyCommandExecute;
        /// <summary>
        /// Set by every SelectedGroup assignment. The polling thread clears it and abandons its
        /// current pass so that the next pass walks the newly selected group. While it is true,
        /// FilterParameterItems and InitialGroupSelected skip their null-group log entries.
        /// </summary>
        private bool _isUpdateContinuouslyGroupChanged;
        private ObservableCollection<PrintParameterGroup> _parameterGroupList;
        private ObservableCollection<ParameterGroup> _parameterGroups;
        private IParametersUnit _parametersUnit;
        private IParameterView _parameterView;
        private ParameterGroup _selectedGroup;
        private IParameterItem _selectedParameterItem;
        /// <summary>
        /// The polling thread created by StartUpdateContinuously. StopUpdateContinuously only
        /// clears the loop flag and leaves this reference in place; Dispose nulls it.
        /// </summary>
        private Thread _updateContinuouslyThread;
        /// <summary>
        /// Starts true. While it is false, OnDownload, OnUpload and OnUpdateContinuously show an
        /// information message and return without communicating.
        /// </summary>
        private bool _canDoHeavyCommunication = true;

        public ParameterViewModel(IParametersUnit parametersUnit)
        {
            // Each command pairs its On... handler with its Can...Execute predicate. The commands
            // must exist before CreateAdvancedContextMenuCommands runs, because the menu entries
            // wrap UploadGroupCommand, DownloadGroupCommand and the customer-group commands.
            CreateCustomerGroupCommand = DelegateCommandFactory.Create(OnCreateCustomerGroup, CanCreateCustomerGroupCommadExecute);
            DownloadCommand = DelegateCommandFactory.Create(OnDownload, CanDownloadCommadExecute);
            DownloadGroupCommand = DelegateCommandFactory.Create(OnDownloadGroup, CanDownloadGroupCommadExecute);
            ExportCommand = DelegateCommandFactory.Create(OnExport, CanExportCommadExecute);
            ImportCommand = DelegateCommandFactory.Create(OnImport, CanImportCommadExecute);
            ParameterButtonEditCommand = DelegateCommandFactory.Create(OnParameterEdit, true);
            PrintCommand = DelegateCommandFactory.Create(OnPrint, CanPrintCommadExecute);
            RemoveCustomerGroupCommand = DelegateCommandFactory.Create(OnRemoveCustomerGroup, CanRemoveCustomerGroupCommadExecute);
            ReplaceAllToDefaultCommand = DelegateCommandFactory.Create(OnReplaceAllToDefault, CanReplaceAllToDefaultCommandExecute);
            ReplaceSelectedToDefaultCommand = DelegateCommandFactory.Create(OnReplaceSelectedToDefault, CanReplaceSelectedToDefaultCommandExecute);
            UploadCommand = DelegateCommandFactory.Create(OnUpload, CanUploadCommadExecute);
            UploadGroupCommand = DelegateCommandFactory.Create(OnUploadGroup, CanUploadGroupCommadExecute);
            UpdateContinuouslyCommand = DelegateCommandFactory.Create(OnUpdateContinuously, CanUpdateContinuouslyCommandExecute);
            WriteCommand = DelegateCommandFactory.Create(OnWrite, CanWriteCommadExecute);
            ReadCommand = DelegateCommandFactory.Create(OnRead, CanReadCommadExecute);
            // Must run before everything below, because RegisterEvents, the Reset methods and the
            // context menu all read _parametersUnit or ParameterGroups.
            InitialProperties(parametersUnit);
            RegisterEvents();
            CreateAdvancedContextMenuCommands();
            // Path groups are built first so that ResetCustomerGroup appends the customer groups
            // after them, and customer groups stay at the end of the list.
            ResetParameterGruops();
            ResetCustomerGroup();
            // ParameterView has not been assigned yet at this point, so this call only clears
            // ParameterGroupList. The print groups are filled later by PrintDocument.
            ResetPrintParameterGroups();
            // Hooks every parameter item so that checkbox, visibility and per-item upload/download
            // changes reach this view model.
            RegisterParameterItemsEvent();
        }

        ~ParameterViewModel()
        {
            // The disposing flag is not branched on, so finalization runs the same cleanup steps
            // as an explicit Dispose, unless Dispose already ran and suppressed finalization.
            Dispose(false);
        }

        /// <summary>
        /// Raised by the polling thread at the start of every pass; RemoveFromMonitorManagementList
        /// is raised at the end of the same pass.
        /// </summary>
        public event EventHandler AddToMonitorManagementList;

        public event EventHandler BeforeSelectedGroupChanged; // Use for external ViewModel to Preset Selection

        /// <summary>
        /// PrintDocument invokes this only when at least one handler is attached, and only after it
        /// has rebuilt ParameterGroupList for the handler to use.
        /// </summary>
        public event Action<object> PrintPreviewEvent;

        public event EventHandler RemoveFromMonitorManagementList;

        /// <summary>
        /// Raised repeatedly from the polling thread until CanMonitor becomes true, so a handler is
        /// expected to set CanMonitor eventually.
        /// </summary>
        public event EventHandler UpdateCanMonitor;

        /// <summary>
        /// Raised from the polling thread when the timeout limit stops polling, just before the
        /// timeout message box is queued on the UI thread.
        /// </summary>
        public event EventHandler UpdateContinuouslyCommunicationFailed;

        /// <summary>
        /// This and the other Allow flags below read false once the unit is null, for example after
        /// Dispose.
        /// </summary>
        public bool AllowUpdateContinuously => _parametersUnit != null && _parametersUnit.AllowUpdateContinuously;

        public bool AllowDownload => _parametersUnit != null && _parametersUnit.AllowDownload;

        public bool AllowUpload => _parametersUnit != null && _parametersUnit.AllowUpload;

        public bool AllowWrite => _parametersUnit != null && _parametersUnit.AllowWrite;

        public bool AllowRead => _parametersUnit != null && _parametersUnit.AllowRead;

        public bool IsBufferValueEnable => _parametersUnit != null && _parametersUnit.IsBufferValueEnable;

        /// <summary>
        /// Checked at the start of the heavy operations (full download, full upload and continuous
        /// update), not by the group variants.
        /// </summary>
        public bool CanDoHeavyCommunication {
            get => _canDoHeavyCommunication;
            set => Set(ref _canDoHeavyCommunication, value);
        }

        public bool CanMonitor {
            get => _canMonitor;
            set => Set(ref _canMonitor, value);
        }

        public IReadOnlyList<ICommandModel> ContextMenuCommands {
            get => _contextMenuCommands;
            private set => Set(ref _contextMenuCommands, value);
        }

        public ICommand CreateCustomerGroupCommand { get; }

        public ICommand DownloadCommand { get; }

        public ICommand DownloadGroupCommand { get; }

        public ICommand ExportCommand { get; }

        public ICommand ImportCommand { get; }

        public ICommand WriteCommand { get; }

        public ICommand ReadCommand { get; }

        /// <summary>
        /// The column and attribute flags for the table are all taken from the first item of the
        /// selected group, so the group is treated as uniform. Each flag reads false when no group
        /// is selected, when the group's item list is null, or when the list is empty. Count()
        /// enumerates the items on every read.
        /// </summary>
        public bool IsAddressTextVisible {
            get {
                return SelectedGroup != null && SelectedGroup.ParameterItems != null && SelectedGroup.ParameterItems.Count() > 0 && SelectedGroup.ParameterItems.First().IsAddressVisible;
            }
        }

        public bool IsDownloadVisible {
            get {
                return SelectedGroup != null && SelectedGroup.ParameterItems != null && SelectedGroup.ParameterItems.Count() > 0 && SelectedGroup.ParameterItems.First().IsSupportDownloadColumnVisible;
            }
        }

        /// <summary>
        /// True when the unit allows at least one of download, upload, continuous update, write or
        /// read; false when the unit is null.
        /// </summary>
        public bool IsEnableCommunicationToolBar {
            get {
                return _parametersUnit != null && (_parametersUnit.AllowDownload || _parametersUnit.AllowUpload || _parametersUnit.AllowUpdateContinuously || _parametersUnit.AllowWrite || _parametersUnit.AllowRead);
            }
        }

        /// <summary>
        /// The flag brackets the Set call, so OnIsGroupSelectedChanged and every item
        /// PropertyChanged it causes run while _isGroupSelectedChanged is true. The flag is reset
        /// afterward.
        /// </summary>
        public bool IsGroupSelected {
            get => _isGroupSelected;
            set {
                _isGroupSelectedChanged = true;
                Set(ref _isGroupSelected, value, OnIsGroupSelectedChanged);
                _isGroupSelectedChanged = false;
            }
        }

        /// <summary>
        /// Unlike the column flags above, min and max visibility come from the unit itself rather
        /// than from the selected group's first item.
        /// </summary>
        public bool IsMaxValueVisible {
            get {
                return _parametersUnit != null && _parametersUnit.IsMaxValueVisible;
            }
        }

        public bool IsMinValueVisible {
            get {
                return _parametersUnit != null && _parametersUnit.IsMinValueVisible;
            }
        }

        public bool IsNameVisible {
            get {
                return SelectedGroup != null && SelectedGroup.ParameterItems != null && SelectedGroup.ParameterItems.Count() > 0 && SelectedGroup.ParameterItems.First().IsNameVisible;
            }
        }

        public bool IsUploadVisible {
            get {
                return SelectedGroup != null && SelectedGroup.ParameterItems != null && SelectedGroup.ParameterItems.Count() > 0 && SelectedGroup.ParameterItems.First().IsSupportUploadColumnVisible;
            }
        }

        public bool IsShowOtherParameterTable {
            get => _isShowOtherParameterTable;
            set => Set(ref _isShowOtherParameterTable, value);
        }

        /// <summary>
        /// The IsSupport* flags follow the same first-item rule and are re-announced together by
        /// RaisingParameterAttributeSurportProperties whenever the selection changes.
        /// </summary>
        public bool IsSupportNeedReboot {
            get {
                return SelectedGroup != null && SelectedGroup.ParameterItems != null && SelectedGroup.ParameterItems.Count() > 0 && SelectedGroup.ParameterItems.First().IsSupportNeedReboot;
            }
        }

        public bool IsSupportNeedServoOff {
            get {
                return SelectedGroup != null && SelectedGroup.ParameterItems != null && SelectedGroup.ParameterItems.Count() > 0 && SelectedGroup.ParameterItems.First().IsSupportNeedServoOff;
            }
        }

        public bool IsSupportRam {
            get {
                return SelectedGroup != null && SelectedGroup.ParameterItems != null && SelectedGroup.ParameterItems.Count() > 0 && SelectedGroup.ParameterItems.First().IsSupportRam;
            }
        }

        public bool IsSupportReadOnly {
            get {
                return SelectedGroup != null && SelectedGroup.ParameterItems != null && SelectedGroup.ParameterItems.Count() > 0 && SelectedGroup.ParameterItems.First().IsSupportReadOnly;
            }
        }

        public bool IsSupportRunningSet {
            get {
                return SelectedGroup != null && SelectedGroup.ParameterItems != null && SelectedGroup.ParameterItems.Count() > 0 && SelectedGroup.ParameterItems.First().IsSupportRunningSet;
            }
        }

        public bool IsSupportSelected {
            get => _isSupportSelected;
            set => Set(ref _isSupportSelected, value);
        }

        public bool IsSupportShareType {
            get {
                return SelectedGroup != null && SelectedGroup.ParameterItems != null && SelectedGroup.ParameterItems.Count() > 0 && SelectedGroup.ParameterItems.First().IsSupportShareType;
            }
        }

        /// <summary>
        /// Every Can...Execute predicate except CanUpdateContinuouslyCommandExecute and
        /// CanCreateCustomerGroupCommadExecute reads this flag, so most commands are disabled while
        /// polling runs.
        /// </summary>
        public bool IsUpdateContinuouslyCommandExecute {
            get => _isUpdateContinuouslyCommandExecute;
            set => Set(ref _isUpdateContinuouslyCommandExecute, value);
        }

        /// <summary>
        /// Reads _parametersUnit without a null check, so it requires the unit to be set; Dispose
        /// sets the unit to null. ParametersUnit_PropertyChanged re-raises this name when the unit
        /// reports it.
        /// </summary>
        public bool NeedUpdateAllParams {
            get {
                return _parametersUnit.NeedUpdateAllParams;
            }
        }

        public ICommand ParameterButtonEditCommand { get; }

        public ObservableCollection<PrintParameterGroup> ParameterGroupList {
            get => _parameterGroupList;
            set => Set(ref _parameterGroupList, value);
        }

        public ObservableCollection<ParameterGroup> ParameterGroups {
            get => _parameterGroups;
            set => Set(ref _parameterGroups, value);
        }

        public ICommand PrintCommand { get; }

        public int PrintPreviewEventCount {
            get {
                // Counts the delegates attached to PrintPreviewEvent; for example, two subscribers
                // give 2, and none gives 0.
                return (PrintPreviewEvent != null) ? PrintPreviewEvent.GetInvocationList().Length : 0;
            }
        }

        public ICommand RemoveCustomerGroupCommand { get; }

        public ICommand ReplaceAllToDefaultCommand { get; }

        public ICommand ReplaceSelectedToDefaultCommand { get; }

        /// <summary>
        /// Builds a semicolon-separated list of binding paths for the grid search. For example,
        /// with names visible and addresses hidden, the result is the seven base paths followed by
        /// ";Id". It is re-raised along with the column flags when the selected group changes.
        /// </summary>
        public string SearchColumns {
            get {
                string searchColumns = "Description;Unit;ValueText;RowData.Row.BufferValueText;DefaultValueText;MinimumText;MaximumText";

                if (IsNameVisible) {
                    searchColumns += ";Id";
                }

                if (IsAddressTextVisible) {
                    searchColumns += ";AddressText";
                }

                return searchColumns;
            }
        }

        public ParameterGroup SelectedGroup {
            get => _selectedGroup;
            // The polling flag is set before Set so that the background thread, on its next item,
            // abandons the old group's pass even if the value turns out unchanged.
            set {
                _isUpdateContinuouslyGroupChanged = true;
                Set(ref _selectedGroup, value, OnSelectedGroupChanged);
                // IsShowOtherParameterTable does not depend on the group, but it is re-announced
                // on every group assignment so that bindings re-read it.
                RaisePropertyChanged("IsShowOtherParameterTable");
            }
        }

        public IParameterItem SelectedParameterItem {
            get => _selectedParameterItem;
            set => Set(ref _selectedParameterItem, value);
        }

        public IEnumerable<IParameterItem> SelectedParameterItems {
            get {
                // Builds a new filtered collection on every read. Two reads give separate
                // snapshots, which lets the "Selected List" loop in OnIsGroupSelectedChanged see
                // items disappear as they are unchecked.
                return FilterParameterItems(SelectedGroup);
            }
        }

        public ICommand UploadCommand { get; }

        public ICommand UpdateContinuouslyCommand { get; }

        public ICommand UploadGroupCommand { get; }

        /// <summary>
        /// Printing, focusing a row, SetSelectedGroup and SetOtherParameterTable all do nothing, or
        /// only log, until the view assigns this property.
        /// </summary>
        internal IParameterView ParameterView {
            get => _parameterView;
            set => Set(ref _parameterView, value);
        }

        public void Dispose()
        {
            // The finalizer is suppressed only after Dispose(true) has finished, so a failure
            // inside cleanup leaves finalization in place.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 將傳入的  ObservableCollection(ParameterGroup) 裡面的東西全部洗掉。
        /// </summary>
        /// <param name="groupsList">"有東西的" ObservableCollection(ParameterGroup)</param>
        public void DisposeParameterGroups(ObservableCollection<ParameterGroup> groupsList)
        {
            // Depth-first: each group's children are disposed before the group itself, and null
            // entries are skipped. The caller must clear its own reference to the list, as Dispose
            // does for both properties.
            if (null != groupsList) {
                foreach (var p in groupsList) {
                    if (null != p) {
                        if (null != p.Children && 0 < p.Children.Count) {
                            DisposeParameterGroups(p.Children);
                        }
                        p.Dispose();
                    }
                }
                groupsList = null;
            }
        }

        /// <summary>
        /// 將傳入的  (PrintParameterGroup) 裡面的東西全部洗掉。
        /// </summary>
        /// <param name="groupsList">"有東西的"  (PrintParameterGroup)</param>
        public void DisposeParameterGroups(ObservableCollection<PrintParameterGroup> groupsList)
        {
            // Same depth-first disposal as the ParameterGroup overload, applied to the print group
            // tree.
            if (null != groupsList) {
                foreach (var p in groupsList) {
                    if (null != p) {
                        if (null != p.Children && 0 < p.Children.Count) {
                            DisposeParameterGroups(p.Children);
                        }
                        p.Dispose();
                    }
                }
                groupsList = null;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls, including a finalizer run after an explicit Dispose, return here, so
            // cleanup happens once.
            if (_isDisposed) {
                return;
            }

            // Must run while _parametersUnit is still set, because it asks the unit for its
            // parameters to detach them; the unit is nulled further down.
            UnRegisterParameterItemsEvent();

            UnRegisterEvents();

            if (null != _updateContinuouslyThread) {
                // The loop flag is cleared before the thread is stopped, so the loop condition is
                // already false whichever way the thread ends.
                IsUpdateContinuouslyCommandExecute = false;
                _updateContinuouslyThread.Abort();
                _updateContinuouslyThread = null;
            }

            // Clearing the selection raises change notifications, so bound views release the old
            // objects before the groups are disposed. FilterParameterItems(null) then yields an
            // empty list for SelectedParameterItems.
            SelectedParameterItem = null;
            SelectedGroup = null;
            RaisePropertyChanged("SelectedParameterItems");

            DisposeParameterGroups(ParameterGroups);
            // DisposeParameterGroups cannot clear the caller's reference, so the property is set
            // to null here, which also notifies bindings.
            ParameterGroups = null;

            DisposeParameterGroups(ParameterGroupList);
            ParameterGroupList = null;

            ParameterView = null;

            _parametersUnit = null;

            // Dropping the subscribers releases the external objects that listened to monitoring
            // and selection events.
            AddToMonitorManagementList = null;
            RemoveFromMonitorManagementList = null;
            UpdateCanMonitor = null;
            BeforeSelectedGroupChanged = null;
            _isDisposed = true;
        }

        private void InitialProperties(IParametersUnit parametersUnit)
        {
            // The unit is stored before anything reads it. Both group collections are created
            // empty so that the Reset methods can fill them in place.
            _parametersUnit = parametersUnit;
            IsUpdateContinuouslyCommandExecute = false;
            _isUpdateContinuouslyGroupChanged = false;
            IsSupportSelected = true;
            CanMonitor = false;
            ParameterGroups = new ObservableCollection<ParameterGroup>();
            ParameterGroupList = new ObservableCollection<PrintParameterGroup>();
        }

        private void RegisterEvents()
        {
            // These four handlers are attached directly and are detached again in
            // UnRegisterEvents.
            if (null != _parametersUnit) {
                _parametersUnit.CustomerGroupCollectionChanged += ParametersUnit_CustomerGroupCollectionChanged;
                _parametersUnit.PropertyChanged += ParametersUnit_PropertyChanged;
                _parametersUnit.AssociationChanging += ParametersUnit_AssociationChanging;
                _parametersUnit.AssociationChanged += ParametersUnit_AssociationChanged;

                // GroupListChanged and ParametersListChanged are attached through
                // WeakEventHandler.Register instead. The callback receives the listener (this view
                // model) as a parameter rather than capturing it, and UnRegisterEvents does not
                // detach these two.
                WeakEventHandler.Register<IParametersUnit, ParameterViewModel>(
                    _parametersUnit,
                    (source, eventHandler) => source.GroupListChanged += eventHandler,
                    (source, eventHandler) => source.GroupListChanged -= eventHandler,
                    this,
                    (Listener, sender, eventArgs) => Listener.ParametersUnit_GroupIdListChanged(sender, eventArgs));
                WeakEventHandler.Register<IParametersUnit, ParameterViewModel>(
                    _parametersUnit,
                    (source, eventHandler) => source.ParametersListChanged += eventHandler,
                    (source, eventHandler) => source.ParametersListChanged -= eventHandler,
                    this,
                    (Listener, sender, eventArgs) => Listener.ParametersUnit_ParametersListChanged(sender, eventArgs));
            }
            else {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
            }
        }

        private void UnRegisterEvents()
        {
            if (null != _parametersUnit) {
                // Must mirror RegisterEvents exactly, because removing a handler that differs from
                // the one added leaves the original attached.
                _parametersUnit.CustomerGroupCollectionChanged -= ParametersUnit_CustomerGroupCollectionChanged;
                _parametersUnit.PropertyChanged -= ParametersUnit_PropertyChanged;
                _parametersUnit.AssociationChanging -= ParametersUnit_AssociationChanging;
                _parametersUnit.AssociationChanged -= ParametersUnit_AssociationChanged;
            }
            else {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
            }
        }

        //參數編輯
        public void OnParameterEdit()
        {
            // The selected item opens its own settings UI with itself as the argument. No
            // selection only logs, and any exception is logged rather than thrown to the command.
            try {
                var Param = SelectedParameterItem;
                if (null != Param) {
                    Param.ShowSetting(Param);
                }
                else {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameter is null");
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        private void CreateAdvancedContextMenuCommands()
        {
            // Built once, from the Allow flags at construction time; later changes to those flags
            // do not rebuild the menu. Example: upload allowed and download not gives four entries
            // (upload, separator, create, remove).
            var menuCommands = new List<ICommandModel>();

            if (AllowUpload) {
                menuCommands.Add(new CommandViewModel(
                    "Upload Parameters",
                    UploadGroupCommand)
                { Key = "CMS_PAR_UPLAOD_CUSTROMERGROUP" });
            }

            if (AllowDownload) {
                menuCommands.Add(new CommandViewModel(
                    "Download Parameters",
                    DownloadGroupCommand)
                { Key = "CMS_PAR_DOWNLOAD_CUSTROMERGROUP" });
            }

            // The separator appears only when at least one transfer entry sits above the
            // customer-group entries.
            if (AllowUpload || AllowDownload) {
                menuCommands.Add(new CommandViewModel() { IsSeparator = true });
            }

            menuCommands.Add(new CommandViewModel(
                    "Create Customer",
                    CreateCustomerGroupCommand)
            { Key = "CMS_PAR_CREAT_CUSTOMERGROUP" });
            menuCommands.Add(new CommandViewModel(
                "Remove Customer",
                RemoveCustomerGroupCommand)
            { Key = "CMS_PAR_REMOVE_CUSTOMERGROUP" });

            ContextMenuCommands = menuCommands.AsReadOnly();
        }

        [Obsolete]
        private void CreateBasicContextMenuCommands()
        {
            // Marked Obsolete; it builds a menu with only the two customer-group entries and no
            // transfer entries.
            ContextMenuCommands = new List<ICommandModel>() {
                new CommandViewModel(
                    "Create Customer",
                    CreateCustomerGroupCommand)
                { Key = "CMS_PAR_CREAT_CUSTOMERGROUP" },
                new CommandViewModel(
                    "Remove Customer",
                    RemoveCustomerGroupCommand)
                { Key = "CMS_PAR_REMOVE_CUSTOMERGROUP" }
            }.AsReadOnly();
        }

        private void ResetCustomerGroup()
        {
            // For each customer group name, SetCustomerGroupCollection either appends a new
            // UserCustomerGroup or refreshes the items of the existing one. Groups the unit no
            // longer lists are not removed here; removals arrive through
            // CustomerGroupCollectionChanged. An empty list does nothing, and a null list is only
            // logged.
            try {
                if (null != _parametersUnit) {
                    var groupNameList = _parametersUnit.GetCustomerGroupNameList();
                    if (null != groupNameList && 0 < groupNameList.Count) {
                        foreach (var groupName in groupNameList) {
                            SetCustomerGroupCollection(groupName, ParameterGroups);
                        }
                    }
                    else if (null == groupNameList) {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "groupNameList is null");
                    }
                }
                else {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        private void ResetParameterGruops()
        {
            // With a group selected, the existing list is updated in place, so the selected object
            // keeps its identity. With no selection, the list is cleared and rebuilt from scratch.
            try {
                if (null != _parametersUnit) {
                    ParameterGroup oldGroup = null;
                    if (null != SelectedGroup) {
                        oldGroup = SelectedGroup;
                    }
                    else {
                        ParameterGroups.Clear();
                    }
                    var groupNamePathList = _parametersUnit.GetGroupNamePathList();
                    if (null != groupNamePathList && 0 < groupNamePathList.Count) {
                        // index counts group paths, not top-level groups, and it tells
                        // SetGroupCollection which slot a newly created top-level group should
                        // take.
                        var index = 0;
                        foreach (var groupNamePath in groupNamePathList) {
                            SetGroupCollection(groupNamePath, ParameterGroups, index);
                            index++;
                        }
                        // Removes customer groups sitting at and after position index, and
                        // ResetCustomerGroup re-adds them later. Example: with 3 paths and a list
                        // of [P0, P1, P2, C1, C2], positions 3 and 4 are removed.
                        while (ParameterGroups.Count > index && ParameterGroups[index] is UserCustomerGroup) {
                            // The collection is bound to the UI, so the removal is marshalled to
                            // the UI thread. The loop condition is re-checked after each removal,
                            // and the next item shifts down into the same index.
                            Application.Current.Dispatcher.Invoke(() => ParameterGroups.RemoveAt(index));
                        }
                        // Keeps the previous selection when there was one. Otherwise it picks the
                        // first group reached through first children that actually has items.
                        SelectedGroup = oldGroup ?? GetFirstGroup(ParameterGroups);
                        if (null != SelectedGroup) {
                            SelectedGroup.IsExpanded = true;
                        }
                    }
                    else if (null == groupNamePathList) {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "groupNameList is null");
                    }
                }
                else {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        private ParameterGroup GetFirstGroup(IEnumerable<ParameterGroup> groups)
        {
            // Follows only the first entry at each level, returning it if it has items and
            // otherwise descending into its children. Example: [A (no items, children [B
            // (items)]), C (items)] returns B. If A's first-child chain has no items, the result
            // is null even though C has items.
            if (null == groups || !groups.Any()) return null;
            var group = groups.First();
            if (null != group.ParameterItems && group.ParameterItems.Any()) {
                return group;
            }
            if (null == group.Children) return null;
            return GetFirstGroup(group.Children);
        }

        [Obsolete]
        private void RemoveGroupCollection(string groupName, ObservableCollection<ParameterGroup> groups)
        {
            // Marked Obsolete. It walks the backslash-separated path one name at a time and
            // removes the last group from its parent collection, but only when every segment is
            // found. If any segment is missing, childGroup is null at the end and nothing is
            // removed.
            try {
                if (!string.IsNullOrEmpty(groupName) && null != groups) {
                    var ids = groupName.Split('\\');
                    ObservableCollection<ParameterGroup> childGroups = null;
                    ParameterGroup childGroup = null;
                    foreach (var id in ids) {
                        childGroups = groups;
                        if (null == (childGroup = groups.FirstOrDefault(s => s.Name == id))) break;
                        groups = childGroup.Children;
                    }
                    if (null != childGroups && null != childGroup) {
                        childGroups.Remove(childGroup);
                    }
                }
                else if (null == groups) {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "groups is null");
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        private void SetGroupCollection(string groupName, ObservableCollection<ParameterGroup> groups, int groupCount)
        {
            try {
                // Splits the path on backslashes and walks down one level per segment, creating
                // missing groups. Each level gets the items of its own prefix path. Example:
                // "Motor\Gain" gives "Motor" the items of "Motor" and gives its child "Gain" the
                // items of "Motor\Gain".
                if (!string.IsNullOrEmpty(groupName) && null != groups && null != _parametersUnit) {
                    ParameterGroup parentGroup = null;
                    var ids = groupName.Split('\\');
                    foreach (var pathElement in ids) {
                        var group = groups.FirstOrDefault(s => s.Name == pathElement);
                        // The prefix is taken from the start of the whole path up to the end of
                        // the segment located by IndexOf.
                        var index = groupName.IndexOf(pathElement) + pathElement.Length;
                        var groupPath = groupName.Substring(0, index);
                        var parameterList = _parametersUnit.GetParametersbyGroupNamePath(groupPath);
                        if (null == group) {
                            group = new ParameterGroup(pathElement, parameterList, groupPath);
                            // Placement runs synchronously on the UI thread because the collection
                            // is bound. The slot at groupCount is replaced unless it holds a
                            // customer group. Otherwise the group is inserted before the first
                            // customer group, or appended when there is none, which keeps customer
                            // groups last.
                            Application.Current.Dispatcher.Invoke(new Action(() => {
                                if (groups.Count > groupCount && !(groups[groupCount] is UserCustomerGroup)) {
                                    groups[groupCount] = group;
                                }
                                else {
                                    var customGroupStartingIndex = groups.ToList().FindIndex(s => (s is UserCustomerGroup));
                                    if (-1 < customGroupStartingIndex) {
                                        groups.Insert(customGroupStartingIndex, group);
                                    }
                                    else {
                                        groups.Add(group);
                                    }
                                }
                            }));
                        }
                        // Groups that already existed also get their items refreshed, so a rebuild
                        // picks up new parameter lists without replacing the group objects.
                        group.ParameterItems = parameterList;
                        groups = group.Children;
                        // Links each level to the one above it; top-level groups keep a null
                        // Parent.
                        group.Parent = parentGroup;
                        parentGroup = group;
                    }
                }
                else {
                    if (null == groups) {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "groups is null");
                    }
                    if (null == _parametersUnit) {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
                    }
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        public void AddCustomerGroupItem(ParameterGroup group, IParameterItem parameterItem)
        {
            try {
                // The tree group is matched to a unit customer group by name. If no customer group
                // has that name, nothing happens and nothing is logged.
                if (null != _parametersUnit && null != group && null != parameterItem) {
                    var customerGroup = _parametersUnit.GetCustomerGroupbyName(group.Name);
                    if (null != customerGroup) {
                        customerGroup.AddParameterItem(parameterItem);
                        // Re-syncs every customer entry from the unit so that the added item
                        // appears in the tree group's item list.
                        ResetCustomerGroup();
                    }
                }
                else {
                    if (null == _parametersUnit) {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
                    }
                    if (null == group) {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "group is null");
                    }
                    if (null == parameterItem) {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterItem is null");
                    }
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        public bool CanCreateCustomerGroupCommadExecute()
        {
            // False when the unit is null or does not allow customer group editing.
            return null != _parametersUnit && _parametersUnit.AllowSettingCustomerGroup;
        }

        public bool CanRemoveCustomerGroupCommadExecute()
        {
            // Only user customer groups can be removed, and the built-in "Selected List" group is
            // excluded by its name.
            return null != SelectedGroup && SelectedGroup is UserCustomerGroup && SelectedGroup.Name != "Selected List";
        }

        public void OnCreateCustomerGroup()
        {
            try {
                if (null != _parametersUnit) {
                    // Shows a modal, non-resizable window sized to its content. Confirm passes the
                    // entered name to the unit and closes; Cancel only closes. The tree is not
                    // touched here; new entries are added by
                    // ParametersUnit_CustomerGroupCollectionChanged when the unit reports an Add.
                    var view = new CustomerParameterCreatingView();
                    var windowTitle = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_CREAT_CUSTOMERGROUP");
                    var window = WindowService.CreateWindow(windowTitle, view);
                    window.SizeToContent = SizeToContent.WidthAndHeight;
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    window.ResizeMode = ResizeMode.NoResize;
                    view.Confirm += (s, e) => {
                        var groupName = (s as CustomerParameterCreatingView).GroupName;
                        _parametersUnit.CreateCustomerGroup(groupName);
                        window.Close();
                    };
                    view.Cancel += (s, e) => {
                        window.Close();
                    };
                    window.ShowDialog();
                }
                else {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        public void OnRemoveCustomerGroup()
        {
            // The group is removed from the unit by name, then the customer entries are re-synced
            // from the unit.
            if (null != _parametersUnit && null != SelectedGroup) {
                _parametersUnit.RemoveCustomerGroup(SelectedGroup.Name);
                ResetCustomerGroup();
            }
            else {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
            }
        }

        private void SetCustomerGroupCollection(string groupName, ObservableCollection<ParameterGroup> groups)
        {
            try {
                if (!string.IsNullOrEmpty(groupName) && null != groups && null != _parametersUnit) {
                    // The name lookup runs over every top-level entry, not only customer groups,
                    // and a new UserCustomerGroup is appended at the end. A null customer group
                    // from the unit makes the Parameters access throw, which is caught and logged.
                    var group = groups.FirstOrDefault(s => s.Name == groupName);
                    var customerGroup = _parametersUnit.GetCustomerGroupbyName(groupName);
                    if (null == group) {
                        group = new UserCustomerGroup(customerGroup);
                        groups.Add(group);
                    }
                    group.ParameterItems = customerGroup.Parameters;
                }
                else {
                    if (null == groups) {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "groups is null");
                    }
                    if (null == _parametersUnit) {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
                    }
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        private void ParametersUnit_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only these four unit properties are forwarded under the same names, so bindings on
            // the matching passthrough properties refresh. The other passthrough flags, such as
            // AllowUpload, are not re-raised.
            if (e.PropertyName == "NeedUpdateAllParams") {
                RaisePropertyChanged("NeedUpdateAllParams");
            }
            if (e.PropertyName == "AllowRead") {
                RaisePropertyChanged("AllowRead");
            }
            if (e.PropertyName == "AllowWrite") {
                RaisePropertyChanged("AllowWrite");
            }
            if (e.PropertyName == "IsBufferValueEnable") {
                RaisePropertyChanged("IsBufferValueEnable");
            }
        }

        private void RaisingParameterAttributeSurportProperties()
        {
            // Every name here is computed from the selected group's first item, so all of them
            // must be re-read after a group change.
            RaisePropertyChanged("IsSupportReadOnly");
            RaisePropertyChanged("IsSupportRam");
            RaisePropertyChanged("IsSupportNeedReboot");
            RaisePropertyChanged("IsSupportNeedServoOff");
            RaisePropertyChanged("IsSupportShareType");
            RaisePropertyChanged("IsSupportRunningSet");
            RaisePropertyChanged("IsNameVisible");
            RaisePropertyChanged("IsAddressTextVisible");
            RaisePropertyChanged("IsUploadVisible");
            RaisePropertyChanged("IsDownloadVisible");
            RaisePropertyChanged("SearchColumns");
        }

        private void OnSelectedGroupChanged()
        {
            try {
                // Order: column flags first, then the item list, then the group checkbox
                // recomputed from the new group's items.
                RaisingParameterAttributeSurportProperties();
                RaisePropertyChanged("SelectedParameterItems");
                InitialGroupSelected();
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        public void PreSettingBeforeSelectedGroupChanged()
        {
            // Lets an outside view model adjust its own selection before this one assigns a new
            // group.
            BeforeSelectedGroupChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SetSelectedGroup(ParameterGroup group)
        {
            // Runs synchronously on the UI thread. It does nothing unless the group, the view and
            // its tree all exist, and it expands the chosen group.
            Application.Current.Dispatcher.Invoke(new Action(() => {
                try {
                    if (null != group && null != ParameterView && null != ParameterView.ParameterTree) {
                        SelectedGroup = group;
                        SelectedGroup.IsExpanded = true;
                    }
                }
                catch (Exception ex) {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
                }
            }));
        }

        private void InitialGroupSelected()
        {
            try {
                // The group checkbox becomes true only when every non-hidden item is checked; a
                // group with no visible items reads false. Example: 3 visible items with 2 checked
                // gives false. This is skipped while the checkbox itself is being set.
                if (!_isGroupSelectedChanged && null != SelectedGroup && null != SelectedGroup.ParameterItems) {
                    var selectableParameterItems = SelectedGroup.ParameterItems.Where(item => !item.IsHiddenParameter);
                    if (!selectableParameterItems.Any()) {
                        IsGroupSelected = false;
                        return;
                    }
                    IsGroupSelected = selectableParameterItems.All(item => item.IsSelectedParameter);
                }
                else if (!_isUpdateContinuouslyGroupChanged) {
                    if (null == SelectedGroup) {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "SelectedGroup is null");
                    }
                    else if (null == SelectedGroup.ParameterItems) {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "SelectedGroup.ParameterItems is null");
                    }
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        private void OnIsGroupSelectedChanged()
        {
            try {
                // Skipped while an unchecked item is being handled, so the box dropping to false
                // in that case does not clear the remaining items.
                if (null != SelectedParameterItems && null != SelectedGroup && !_isSelectedChanged)
                {
                    // Lazy: this query is re-evaluated on each Count() over a freshly filtered
                    // item list.
                    var selectedCountByCompare = SelectedParameterItems.Where(item => item.IsSelectedParameter);
                    // Checking the box checks every visible item. Unchecking clears all items only
                    // if all were checked, so a partly checked group keeps its items.
                    if (IsGroupSelected && 0 < SelectedParameterItems.Count()) {
                        foreach (var item in SelectedParameterItems) {
                            item.IsSelectedParameter = true;
                        }
                    }
                    else if (!IsGroupSelected &&
                        selectedCountByCompare.Count() == SelectedParameterItems.Count()) {
                        if (SelectedGroup.Name == "Selected List") {
                            while (0 < SelectedParameterItems.Count()) {  // SelectedParameterItems 是一個dynamic的參數，因為只有已經selected 過的參數會進來，所以unselected 後這個陣列也會改變，所以是while不是foreach
                                SelectedParameterItems.First().IsSelectedParameter = false;
                            }
                        }
                        else if (0 < SelectedParameterItems.Count()) {
                            foreach (var item in SelectedParameterItems) {
                                item.IsSelectedParameter = false;
                            }
                        }
                    }
                }
                else {
                    if (null == SelectedParameterItems) {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "SelectedParameterItems is null");
                    }
                    if (null == SelectedGroup) {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "SelectedGroup is null");
                    }
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        /// <summary> filter parameter item by IsHiddenParameter property </summary>
        private ObservableCollection<IParameterItem> FilterParameterItems(ParameterGroup group)
        {
            // Hidden items are always left out. In the "Selected List" group, unchecked items are
            // left out as well. Example: a (visible, checked), b (hidden), c (visible, unchecked)
            // gives [a, c] for a normal group and [a] for "Selected List". The name test reads
            // SelectedGroup, which is the same group for the SelectedParameterItems caller.
            var parameterItems = new ObservableCollection<IParameterItem>();
            try {
                if (null != group && null != group.ParameterItems && 0 < group.ParameterItems.Count()) {
                    foreach (var parameter in group.ParameterItems) {
                        if (SelectedGroup.Name == "Selected List") {
                            if (!parameter.IsHiddenParameter && parameter.IsSelectedParameter) {
                                parameterItems.Add(parameter);
                            }
                        }
                        else {
                            if (!parameter.IsHiddenParameter) {
                                parameterItems.Add(parameter);
                            }
                        }
                    }
                }
                else {
                    // Null or empty input returns the empty collection; only null cases are
                    // logged, and only when no polling group change is pending.
                    if (!_isUpdateContinuouslyGroupChanged) {
                        if (null == group) {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "group is null");
                        }
                        else if (null == group.ParameterItems) {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "group.ParameterItems is null");
                        }
                    }
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
            return parameterItems;
        }

        public void SetSelectedParameterItem(IParameterItem par, bool focusedRow)
        {
            // Runs synchronously on the UI thread; when already on the UI thread, as with the
            // polling thread's own Invoke, the call runs inline. With focusedRow, the tree and
            // then the grid get focus before the grid's current item is set. Without it, only
            // SelectedParameterItem changes.
            Application.Current.Dispatcher.Invoke(new Action(() => {
                try {
                    if (null != par && null != ParameterView && null != ParameterView.ParameterTable && null != ParameterView.ParameterTable.gridView) {
                        if (focusedRow) {
                            if (!ParameterView.ParameterTree.IsFocused) {
                                ParameterView.ParameterTree.Focus();
                            }
                            if (!ParameterView.ParameterTable.gridView.IsFocused) {
                                ParameterView.ParameterTable.gridView.Focus();
                            }
                            ParameterView.ParameterTable.gridView.DataControl.CurrentItem = par;
                        }
                        SelectedParameterItem = par;
                    }
                }
                catch (Exception ex) {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
                }
            }));
        }

        public bool CanExportCommadExecute()
        {
            // Export and import are blocked while polling so that file transfer does not overlap
            // background reads.
            return !IsUpdateContinuouslyCommandExecute;
        }

        public bool CanImportCommadExecute()
        {
            return !IsUpdateContinuouslyCommandExecute;
        }

        public void OnExport()
        {
            // The unit handles the whole export, including any file dialog; this only guards
            // against a null unit.
            if (null != _parametersUnit) {
                _parametersUnit.ExportParameters();
            }
            else {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
            }
        }

        public void OnImport()
        {
            if (null != _parametersUnit) {
                _parametersUnit.ImportParameters();
            }
            else {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
            }
        }

        public bool CanDownloadCommadExecute()
        {
            // A full download needs a connected IToolNode that is not online, and no polling
            // running. The group variant below drops the not-online condition.
            return (_parametersUnit as IToolNode) != null
                && (_parametersUnit as IToolNode).IsConnected
                && !(_parametersUnit as IToolNode).IsOnline
                && !IsUpdateContinuouslyCommandExecute;
        }

        public bool CanDownloadGroupCommadExecute()
        {
            return (_parametersUnit as IToolNode) != null
                && (_parametersUnit as IToolNode).IsConnected
                && !IsUpdateContinuouslyCommandExecute;
        }

        public virtual void OnDownload()
        {
            // Rejected with an information message while heavy communication is disallowed; none
            // of the checks below run in that case.
            if (!CanDoHeavyCommunication) {
                var msgCaption = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_MSG_PARAMETERSETTING_SCOPECAPTURING"), msgCaption, MessageBoxImage.Information);
                return;
            }

            if (null != _parametersUnit) {
                string errorMessage;
                string confirmMessage;
                // The unit's pre-check either fails with an error message or passes with an
                // optional confirmation text. Only an explicit No cancels; any other dialog result
                // continues to the download dialog.
                if (_parametersUnit.PreDownloadCheck(out errorMessage, out confirmMessage)) {
                    if (!string.IsNullOrEmpty(confirmMessage)) {
                        var result = MessageBoxService.Show(confirmMessage, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxQuestion"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.Yes);
                        if (MessageBoxResult.No == result) return;
                    }
                    ParametersUnitLib.ShowDownload(_parametersUnit, false);
                }
                else {
                    MessageBoxService.Show(errorMessage, UIFrameworkManager.LanguageManager.GetString("BOP_Error"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, ButtonType.OK);
                }
            }
            else {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
            }
        }

        public void OnDownloadGroup()
        {
            // Unlike OnDownload, this does not check CanDoHeavyCommunication, and it limits the
            // download to the selected group's items.
            if (null != _parametersUnit) {
                string errorMessage;
                string confirmMessage;
                if (_parametersUnit.PreDownloadCheck(out errorMessage, out confirmMessage)) {
                    if (!string.IsNullOrEmpty(confirmMessage)) {
                        var result = MessageBoxService.Show(confirmMessage, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxQuestion"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.Yes);
                        if (MessageBoxResult.No == result) return;
                    }
                    // The cast relies on CanDownloadGroupCommadExecute, which enables the command
                    // only when the unit is an IToolNode.
                    var downloadItem = (_parametersUnit as IToolNode).DownloadItem;
                    // The whole download tree is deselected first, so only the items matched below
                    // are sent.
                    ParametersUnitLib.ResetAllDownloadItemIsSelected(downloadItem, false);
                    if (SelectedGroup is UserCustomerGroup) {
                        foreach (var item in SelectedParameterItems) {
                            // Customer group items are matched by the text "Id Description"; for
                            // example, Id "P1" with Description "Speed" gives "P1 Speed".
                            SetDownloadItemIsSelectedByName(downloadItem, item.Id + " " + item.Description);
                        }
                    }
                    else {
                        // Path groups are matched by their own leaf name against the download
                        // tree.
                        SetDownloadItemIsSelectedByName(downloadItem, SelectedGroup.Name);
                    }
                    ParametersUnitLib.ShowDownloadParameterItems(_parametersUnit, ParametersUnitLib.GetSelectedDownloadItems(new List<DownloadItem> { downloadItem }));
                }
                else {
                    MessageBoxService.Show(errorMessage, UIFrameworkManager.LanguageManager.GetString("BOP_Error"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, ButtonType.OK);
                }
            }
            else {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
            }
        }

        private DownloadItem SetDownloadItemIsSelectedByName(DownloadItem item, string name)
        {
            // Depth-first search for the first item whose Name equals name. The matched item
            // itself is flagged and returned unchanged up the recursion, so ancestors are not
            // flagged and later siblings are not searched. The result is null when nothing
            // matches.
            DownloadItem isSelectedItem = null;
            try {
                if (null != item) {
                    if (item.Name != name) {
                        for (int i = 0; i < item.ChildItemCount; i++) {
                            var childItem = item.GetChildItem(i);
                            isSelectedItem = SetDownloadItemIsSelectedByName(childItem, name);
                            if (null != isSelectedItem) {
                                isSelectedItem.IsSelected = true;
                                break;
                            }
                        }
                    }
                    else {
                        isSelectedItem = item;
                        isSelectedItem.IsSelected = true;
                    }
                }
                else {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "item is null");
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
            return isSelectedItem;
        }

        public bool CanUploadCommadExecute()
        {
            // Same conditions as CanDownloadCommadExecute: connected, not online, and not polling.
            return (_parametersUnit as IToolNode) != null
                && (_parametersUnit as IToolNode).IsConnected
                && !(_parametersUnit as IToolNode).IsOnline
                && !IsUpdateContinuouslyCommandExecute;
        }

        public bool CanUploadGroupCommadExecute()
        {
            return (_parametersUnit as IToolNode) != null
                && (_parametersUnit as IToolNode).IsConnected
                && !IsUpdateContinuouslyCommandExecute;
        }

        /// <summary>
        /// Virtual, and mirrors OnDownload with the unit's upload pre-check and upload dialog.
        /// </summary>
        public virtual void OnUpload()
        {
            if (!CanDoHeavyCommunication) {
                var msgCaption = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_MSG_PARAMETERSETTING_SCOPECAPTURING"), msgCaption, MessageBoxImage.Information);
                return;
            }

            if (null != _parametersUnit) {
                string errorMessage;
                string confirmMessage;
                if (_parametersUnit.PreUploadCheck(out errorMessage, out confirmMessage)) {
                    if (!string.IsNullOrEmpty(confirmMessage)) {
                        var result = MessageBoxService.Show(confirmMessage, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxQuestion"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.Yes);
                        if (MessageBoxResult.No == result) return;
                    }
                    ParametersUnitLib.ShowUpload(_parametersUnit, false);
                }
                else {
                    MessageBoxService.Show(errorMessage, UIFrameworkManager.LanguageManager.GetString("BOP_Error"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, ButtonType.OK);
                }
            }
            else {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
            }
        }

        /// <summary>
        /// Mirrors OnDownloadGroup over the upload tree: the tree is cleared, items are matched by
        /// "Id Description" or by the group name, and the selection is shown.
        /// </summary>
        public void OnUploadGroup()
        {
            if (null != _parametersUnit) {
                string errorMessage;
                string confirmMessage;
                if (_parametersUnit.PreUploadCheck(out errorMessage, out confirmMessage)) {
                    if (!string.IsNullOrEmpty(confirmMessage)) {
                        var result = MessageBoxService.Show(confirmMessage, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxQuestion"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.Yes);
                        if (MessageBoxResult.No == result) return;
                    }
                    var uploadItem = (_parametersUnit as IToolNode).UploadItem;
                    ParametersUnitLib.ResetAllUploadItemIsSelected(uploadItem, false);
                    if (SelectedGroup is UserCustomerGroup) {
                        foreach (var item in SelectedParameterItems) {
                            SetUploadItemIsSelectedByName(uploadItem, item.Id + " " + item.Description);
                        }
                    }
                    else {
                        SetUploadItemIsSelectedByName(uploadItem, SelectedGroup.Name);
                    }
                    ParametersUnitLib.ShowUploadParameterItems(_parametersUnit, ParametersUnitLib.GetSelectedUploadItems(new List<UploadItem> { uploadItem }));
                }
                else {
                    MessageBoxService.Show(errorMessage, UIFrameworkManager.LanguageManager.GetString("BOP_Error"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, ButtonType.OK);
                }
            }
            else {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
            }
        }

        private UploadItem SetUploadItemIsSelectedByName(UploadItem item, string name)
        {
            // Same first-match, depth-first search as SetDownloadItemIsSelectedByName, over
            // UploadItem nodes.
            UploadItem isSelectedItem = null;
            try {
                if (null != item) {
                    if (item.Name != name) {
                        for (int i = 0; i < item.ChildItemCount; i++) {
                            var childItem = item.GetChildItem(i);
                            isSelectedItem = SetUploadItemIsSelectedByName(childItem, name);
                            if (null != isSelectedItem) {
                                isSelectedItem.IsSelected = true;
                                break;
                            }
                        }
                    }
                    else {
                        isSelectedItem = item;
                        isSelectedItem.IsSelected = true;
                    }
                }
                else {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "item is null");
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
            return isSelectedItem;
        }

        public bool CanWriteCommadExecute()
        {
            // Same conditions as CanDownloadCommadExecute: connected, not online, and not polling.
            return (_parametersUnit as IToolNode) != null
                && (_parametersUnit as IToolNode).IsConnected
                && !(_parametersUnit as IToolNode).IsOnline
                && !IsUpdateContinuouslyCommandExecute;
        }

        /// <summary>
        /// Empty body, so the write command does nothing unless a derived class overrides it.
        /// </summary>
        public virtual void OnWrite()
        {
        }

        public bool CanReadCommadExecute()
        {
            // Read, like the group transfers, is allowed while the node is online.
            return (_parametersUnit as IToolNode) != null
                && (_parametersUnit as IToolNode).IsConnected
                && !IsUpdateContinuouslyCommandExecute;
        }

        /// <summary>
        /// Empty body, so the read command does nothing unless a derived class overrides it.
        /// </summary>
        public virtual void OnRead()
        {
        }

        public bool CanPrintCommadExecute()
        {
            // Printing needs the view's resources (header template and dialog style), so it stays
            // disabled until ParameterView is set.
            return !IsUpdateContinuouslyCommandExecute && ParameterView != null;
        }

        public void OnPrint()
        {
            try {
                // Builds one hidden table per group, path groups first and then customer groups.
                // Each table is rendered into a PrintableControlLink, all pages are merged into
                // the first link's document, and the print options dialog opens for that document.
                if (null != ParameterView && null != ParameterView.ParameterTable) {
                    Application.Current.Dispatcher.Invoke(() => {
                        //做loading panel沒有出現過的工夫
                        ParameterView.SetLoadingPanel(true);
                        ParameterView.SetLoadingPanel(false);
                        ParameterView.SetLoadingPanel(true);
                    });

                    // loopIndex tells path groups from customer groups by position. Example: 3
                    // path groups and 2 customer groups, where indices 0 to 2 resolve through
                    // GetGroupbyNamePath and indices 3 and 4 through GetCustomerGroupbyName.
                    List<PrintableControlLink> links = new List<PrintableControlLink>();
                    int loopIndex = 0;

                    if (null != _parametersUnit) {
                        var parameterGroups = _parametersUnit.GetGroupNamePathList();
                        var customerGroups = _parametersUnit.GetCustomerGroupNameList();
                        // If either lookup returns null, Concat throws ArgumentNullException,
                        // which is caught and logged at the end of the method.
                        List<string> parameterAllGroups = parameterGroups.Concat(customerGroups).ToList();
                        if (null != parameterAllGroups && 0 < parameterAllGroups.Count) {
                            foreach (var group in parameterAllGroups) {
                                var parameterList = new List<IParameterItem>();
                                var isNameColumnVisible = false;
                                var isAddressColumnVisible = false;

                                //檢查是found in 哪一群
                                if (loopIndex + 1 <= parameterGroups.Count && null != _parametersUnit.GetGroupbyNamePath(group)) {
                                    // Path groups take their name and address column visibility
                                    // from their first item; customer groups keep both columns
                                    // hidden.
                                    parameterList = _parametersUnit.GetGroupbyNamePath(group).Parameters.ToList();
                                    isNameColumnVisible = parameterList.FirstOrDefault()?.IsNameVisible ?? false;
                                    isAddressColumnVisible = parameterList.FirstOrDefault()?.IsAddressVisible ?? false;
                                }
                                else if (null != _parametersUnit.GetCustomerGroupbyName(group)) {
                                    parameterList = _parametersUnit.GetCustomerGroupbyName(group).Parameters.ToList();
                                }

                                //建立print專用的parametertable
                                ParameterTable printParameterTable = new ParameterTable();
                                printParameterTable.Parameters = parameterList;
                                printParameterTable.IsUploadVisible = false;

                                //調整columns visiblity
                                PrintAttributeVisibility(printParameterTable, isNameColumnVisible, isAddressColumnVisible);

                                //重新調整view中的width爾後重新給columns重價，以重新整理畫面。
                                PrintViewColumnAdjust(printParameterTable);

                                //create一個window把printParameterTable層起來
                                Window tempWindow = WindowService.CreateWindow("Test", printParameterTable);
                                // Zero size, collapsed and manually placed, so the window is never
                                // visibly shown; it is closed right after the show.
                                tempWindow.Visibility = Visibility.Collapsed;
                                tempWindow.MaxHeight = 0;
                                tempWindow.MaxWidth = 0;
                                tempWindow.Width = 0;
                                tempWindow.Height = 0;
                                tempWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                                tempWindow.Show(); //必須呼叫window的show來確保 data template的生成
                                tempWindow.Hide();
                                tempWindow.Close();

                                //建立print link
                                PrintableControlLink link = new PrintableControlLink(printParameterTable.gridView);
                                // Every link shares the header template from the view's resources,
                                // and the header data is the group's Name.
                                link.ReportHeaderTemplate = (DataTemplate)ParameterView.ParameterTable.Resources["printHeaderTemplate"];
                                if (loopIndex + 1 <= parameterGroups.Count) {
                                    link.ReportHeaderData = _parametersUnit.GetGroupbyNamePath(group).Name;
                                }
                                else {
                                    link.ReportHeaderData = _parametersUnit.GetCustomerGroupbyName(group).Name;
                                }
                                links.Add(link);

                                loopIndex++;
                            }
                        }
                        else {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterAllGroups is null");
                        }

                        // After this, loopIndex equals the number of links. Example: with 3 links,
                        // link 0 builds its document, then links 1 and 2 each build theirs and
                        // append their pages to link 0's document.
                        links.FirstOrDefault()?.CreateDocument(false);

                        for (int i = 1; i < loopIndex; i++) {
                            // Each later link must create its own document before its pages can be
                            // appended to the first one.
                            int tempIndex = i;
                            links[tempIndex].CreateDocument(false); //2nd doc
                            links[0].PrintingSystem.Document.Pages.AddRange(links[tempIndex].PrintingSystem.Document.Pages); //link各個document with 的pages 合為一體
                        }
                        // This static flag on ParameterTable is reset once all documents are
                        // built.
                        ParameterTable.isPrintClick = false;

                        Application.Current.Dispatcher.Invoke(() => {
                            //結束loading panel
                            ParameterView.SetLoadingPanel(false);
                        });

                        //print frame
                        Print(links.FirstOrDefault(), LayoutHelper.GetRoot(ParameterView.ParameterTable) as Window);
                    }
                    else {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
                    }
                }
                else {
                    if (null == ParameterView) {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "ParameterView is null");
                    }
                    else if (null == ParameterView.ParameterTable) {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "ParameterView.ParameterTable is null");
                    }
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        /// <summary>
        /// Rebuilds ParameterGroupList in place, since the ref argument is never reassigned, and
        /// re-announces it before the preview handlers run.
        /// </summary>
        public void PrintDocument(object sender)
        {
            if (PrintPreviewEvent != null) {
                var printParameterGroups = ParameterGroupList;
                SetUpPrintParameterSetting(ref printParameterGroups); // DO NOT TOUCH THE RUNNING THREAD IN BACKGROUND
                RaisePropertyChanged("ParameterGroupList");
                PrintPreviewEvent?.Invoke(sender);
            }
        }

        private IEnumerable<UICommand> GetDialogCommands(ICommand okCommand)
        {
            // OK runs the supplied command and is the default button; Close is the cancel button
            // and carries no command.
            UICommand okCommand2 = new UICommand() {
                Id = MessageBoxResult.OK,
                Caption = PrintingLocalizer.GetString(PrintingStringId.Ok),
                IsCancel = false,
                IsDefault = true,
                Command = okCommand,
            };
            UICommand closeCommand = new UICommand() {
                Id = MessageBoxResult.Cancel,
                Caption = PrintingLocalizer.GetString(PrintingStringId.Close),
                IsCancel = true,
                IsDefault = false,
            };
            return new UICommand[] { okCommand2, closeCommand };
        }

        private void Print(ILink link, Window owner)
        {
            try {
                if (null != link) {
                    var printingSystem = link.PrintingSystem as PrintingSystemBase;
                    if (null != printingSystem) {
                        // An empty document is generated first so that the options dialog has
                        // pages to work with.
                        if (printingSystem.Document.IsEmpty) {
                            link.CreateDocument(false);
                        }
                        var printOptions = PrintOptionsViewModel.Create(printingSystem);
                        if (null != printOptions) {
                            // OK saves the chosen printer settings and then prints through
                            // DocumentPublishEngine. OK is enabled only while the options report
                            // IsValid.
                            var okCommand = DelegateCommandFactory.Create(() => {
                                printOptions.SavePrinterSettings();
                                var publishEngine = new DocumentPublishEngine(printingSystem);
                                publishEngine.Print(printOptions);
                            },
                                () => {
                                    return printOptions.IsValid;
                                }
                            );
                            // The dialog style comes from the table's resources and the panel
                            // template from the theme of the owner window. A null owner makes
                            // TryFindResource throw, which is caught and logged.
                            DXDialogWindow window = new DXDialogWindow(PrintingLocalizer.GetString(PrintingStringId.ExportOptionsWindowTitle), GetDialogCommands(okCommand)) {
                                Owner = owner,
                                Style = (Style)ParameterView.ParameterTable.Resources["ExportOptionsDialogStyle"],
                                ContentTemplate = owner.TryFindResource(new NewDocumentViewerThemeKeyExtension() { ResourceKey = NewDocumentViewerThemeKeys.PrintOptionsPanelTemplate }) as DataTemplate,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                                Content = printOptions,
                            };
                            window.ShowDialogWindow();
                        }
                        else {
                            ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "printOptions is null");
                        }
                    }
                    else {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "printingSystem is null");
                    }
                }
                else {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "link is null");
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        private void PrintAttributeVisibility(ParameterTable printParameterTable, bool isNameColumnVisible, bool isAddressColumnVisible)
        {
            // The printed table shows only the value columns, plus name and address when the
            // caller passes true. Every selection, attribute, upload and download column is forced
            // off.
            printParameterTable.IsSupportSelected = false;
            printParameterTable.IsSupportReadOnly = false;
            printParameterTable.IsSupportRam = false;
            printParameterTable.IsSupportNeedReboot = false;
            printParameterTable.IsSupportNeedServoOff = false;
            printParameterTable.IsSupportShareType = false;
            printParameterTable.IsSupportRunningSet = false;
            printParameterTable.IsNameVisible = isNameColumnVisible;
            printParameterTable.IsAddressTextVisible = isAddressColumnVisible;
            printParameterTable.IsUploadVisible = false;
            printParameterTable.IsDownloadVisible = false;
        }

        private void PrintViewColumnAdjust(ParameterTable printParameterTable)
        {
            try {
                // Every part of the table's grid and its description column must exist. Then
                // columns are best-fitted across all areas before the description width is set to
                // 0.
                if (null != printParameterTable && null != printParameterTable.parameterTableGrid && null != (TableView)printParameterTable.parameterTableGrid.View && null != printParameterTable.parameterTable && null != printParameterTable.parameterTable.description) {
                    ((TableView)printParameterTable.parameterTableGrid.View).BestFitArea = BestFitArea.All;
                    ((TableView)printParameterTable.parameterTableGrid.View).BestFitColumns();
                    printParameterTable.parameterTable.description.Width = 0;
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        private void ResetPrintParameterGroups()
        {
            // Fills the bound print list in place; nothing is reassigned.
            var printParameterGroups = ParameterGroupList;
            SetUpPrintParameterSetting(ref printParameterGroups);
        }

        private void SetUpPrintParameterSetting(ref ObservableCollection<PrintParameterGroup> parameterGroupList)
        {
            // The list is cleared first, so a missing view, table or unit leaves it empty rather
            // than stale.
            parameterGroupList.Clear();
            if (null != ParameterView && null != ParameterView.ParameterTable) {
                var loopIndex = 0;
                if (null != _parametersUnit) {
                    var parameterGroups = _parametersUnit.GetGroupNamePathList();
                    var customerGroups = _parametersUnit.GetCustomerGroupNameList();
                    List<string> parameterAllGroups = parameterGroups.Concat(customerGroups).ToList();
                    if (null != parameterAllGroups && 0 < parameterAllGroups.Count) {
                        foreach (var group in parameterAllGroups) {
                            var printParameterGroup = new PrintParameterGroup();
                            var parameterGroup = _parametersUnit.GetGroupbyNamePath(group);
                            // Path groups get their Name and one child per parameter, holding that
                            // parameter's texts. Customer groups, and paths that do not resolve,
                            // are added as an empty PrintParameterGroup with no name or children.
                            // Example: 2 paths and 1 customer group give 3 entries, where only the
                            // first two have children.
                            if (loopIndex + 1 <= parameterGroups.Count && null != parameterGroup) {
                                printParameterGroup.UniqueName = parameterGroup.Name;
                                printParameterGroup.Children = new ObservableCollection<PrintParameterGroup>();

                                foreach (var parameter in _parametersUnit.GetGroupbyNamePath(group).Parameters.ToList()) {
                                    var printParameterChildrenGroup = new PrintParameterGroup();
                                    printParameterChildrenGroup.UniqueName = parameter.Id;
                                    printParameterChildrenGroup.Address = parameter.Address.ToString();
                                    printParameterChildrenGroup.Description = parameter.Description;
                                    printParameterChildrenGroup.Unit = parameter.Unit;
                                    printParameterChildrenGroup.ValueText = parameter.ValueText;
                                    printParameterChildrenGroup.BufferValueText = parameter.BufferValueText;
                                    printParameterChildrenGroup.DefaultValueText = parameter.DefaultValueText;
                                    printParameterChildrenGroup.MinimumText = parameter.MinimumText;
                                    printParameterChildrenGroup.MaximumText = parameter.MaximumText;
                                    printParameterGroup.Children.Add(printParameterChildrenGroup);
                                }
                            }
                            parameterGroupList.Add(printParameterGroup);
                        }
                    }
                }
            }
        }

        public bool CanReplaceAllToDefaultCommandExecute()
        {
            // Resetting to defaults is blocked while polling reads values in the background.
            return !IsUpdateContinuouslyCommandExecute;
        }

        public bool CanReplaceSelectedToDefaultCommandExecute()
        {
            return !IsUpdateContinuouslyCommandExecute;
        }

        public void OnReplaceAllToDefault()
        {
            if (null != _parametersUnit) {
                // The unit does the reset; no confirmation is shown at this level.
                _parametersUnit.ReplaceAllToDefault();
            }
            else {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
            }
        }

        public void OnReplaceSelectedToDefault()
        {
            if (null != _parametersUnit) {
                _parametersUnit.ReplaceSelectedToDefault();
            }
            else {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
            }
        }

        public bool CanUpdateContinuouslyCommandExecute()
        {
            // Requires only a connected IToolNode, not the absence of polling, because the same
            // command both starts and stops polling.
            return (_parametersUnit as IToolNode) != null
                        && (_parametersUnit as IToolNode).IsConnected;
        }

        public void OnUpdateContinuously()
        {
            if (!CanDoHeavyCommunication) {
                var msgCaption = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_MSG_PARAMETERSETTING_SCOPECAPTURING"), msgCaption, MessageBoxImage.Information);
                return;
            }

            // Toggles: a running poll is stopped, otherwise a new poll starts on the current unit.
            if (IsUpdateContinuouslyCommandExecute) { StopUpdateContinuously(); }
            else { StartUpdateContinuously(_parametersUnit); }
        }

        private void StartUpdateContinuously(IParametersUnit parametersUnit)
        {
            try {
                // Starts only when the selected group has at least one visible item. An empty
                // selection does nothing, and only a null unit is logged.
                if (null != parametersUnit && 0 < SelectedParameterItems.Count()) {
                    IsUpdateContinuouslyCommandExecute = true;
                    // Each timeout increments errorCount, any other failure resets it to 0, and a
                    // success leaves it unchanged. Polling stops on the third timeout since the
                    // last non-timeout failure; for example, timeout, success, timeout, timeout
                    // stops on the fourth read.
                    var errorCount = 0;
                    var isTimeOutBreak = false;
                    _updateContinuouslyThread = new Thread(() => {
                        var parameters = new List<IParameterItem>();
                        // Each loop is one pass over the selected items, bracketed by the add and
                        // remove monitor events.
                        while (IsUpdateContinuouslyCommandExecute) {
                            AddToMonitorManagementList?.Invoke(this/*sender*/, null/*event args*/);
                            while (!CanMonitor /*use for verify can monitor*/) {
                                UpdateCanMonitor?.Invoke(this, null);
                            }

                            // The item list is taken once per pass, so a group change is detected
                            // through _isUpdateContinuouslyGroupChanged rather than through the
                            // collection.
                            foreach (var para in SelectedParameterItems) {
                                if (!IsUpdateContinuouslyCommandExecute) {
                                    break;
                                }
                                // A group change ends the pass early; the next pass reads the
                                // newly selected group's items.
                                if (_isUpdateContinuouslyGroupChanged) {
                                    _isUpdateContinuouslyGroupChanged = false;
                                    break;
                                }
                                parameters.Add(para);
                                // Highlights the item on the UI thread, without moving focus,
                                // while its value is read.
                                Application.Current.Dispatcher.Invoke(new Action(() => SetSelectedParameterItem(para, false)));
                                // GetValue returns success per item. An item missing from the
                                // result gives the default pair, whose Value is false, so it
                                // counts as a failure.
                                if (!parametersUnit.GetValue(parameters).FirstOrDefault(s => s.Key == para).Value) {
                                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, $"{para.Id} - {para.CommunicationExceptionMessage}", String.Empty));
                                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.System);
                                    // Timeouts are recognized by comparing the item's message with
                                    // the localized "COM_TIMEOUT" string.
                                    if (para.CommunicationExceptionMessage.Equals(UIFrameworkManager.LanguageManager.GetString("COM_TIMEOUT"))) {
                                        if (3 <= ++errorCount) {
                                            IsUpdateContinuouslyCommandExecute = false;
                                            isTimeOutBreak = true;
                                        }
                                    }
                                    else {
                                        errorCount = 0;
                                    }
                                }
                                parameters.Clear();
                                // A 100 ms pause follows each item, so a pass over 20 items takes
                                // at least 2 seconds.
                                Thread.Sleep(100);
                            }
                            RemoveFromMonitorManagementList?.Invoke(this, null);
                        }

                        if (isTimeOutBreak) {
                            UpdateContinuouslyCommunicationFailed?.Invoke(this, null);
                            // BeginInvoke queues the message box without making the polling thread
                            // wait for the UI thread.
                            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_PARAMETER_MONITOR_TIMEOUT_STOP_MESSAGE")
                                    , UIFrameworkManager.LanguageManager.GetString("BOP_Error")
                                    , string.Empty
                                    , MessageBoxButton.OK
                                    , MessageBoxImage.Error
                                    , ButtonType.OK);
                            }));
                        }
                    });
                    // A background thread does not keep the process alive on exit.
                    _updateContinuouslyThread.IsBackground = true;
                    _updateContinuouslyThread.Start();
                }
                else {
                    if (null == parametersUnit) {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parametersUnit is null");
                    }
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        private void StopUpdateContinuously()
        {
            // Only clears the loop flag; the thread exits at its next check, after the current
            // read finishes.
            if (null != _updateContinuouslyThread) {
                IsUpdateContinuouslyCommandExecute = false;
            }
        }

        public void SetOtherParameterTable(FrameworkElement otherParameterTableView)
        {
            // Content is cleared before the new element is assigned, so the previous element is
            // detached even when the same element is passed again.
            if (null != ParameterView && null != ParameterView.OtherParameterTable) {
                ParameterView.OtherParameterTable.Content = null;
                ParameterView.OtherParameterTable.Content = otherParameterTableView;
            }
        }

        private void DownloadParam(IParameterItem parameter)
        {
            //如果這個是children的item，要把它的uniqueId（父參數的Id）撈出來
            IParameterItem parameterTemp = parameter;
            // A child item is downloaded through its ParentParam, so the whole parent parameter is
            // written.
            if (parameterTemp.ParentParam != null) parameterTemp = parameterTemp.ParentParam;
            var parameters = new IParameterItem[] { parameterTemp };
            var downloadResult = false;
            // A buffer value with a format or range error is never sent; it counts as a failure
            // and reports the verification message instead of a communication message.
            var isValueError = parameterTemp.IsBufferValueTextFormatErrorOrOutOfRange;
            if (!isValueError) downloadResult = _parametersUnit.SetValue(parameters).First().Value;
            if (isValueError) downloadResult = false;
            // The result is posted to the error list asynchronously on the UI thread. Success and
            // failure both use the Information type, and the entry names the Id when names are
            // visible or the quoted Description otherwise.
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                if (downloadResult) {
                    if (parameterTemp.IsNameVisible) {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("BOP_Download") + " " + parameterTemp.Id + " " + UIFrameworkManager.LanguageManager.GetString("BOP_SUCCESSFUL"), string.Empty));
                    }
                    else {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("BOP_Download") + " " + UIFrameworkManager.LanguageManager.GetString("CMS_DEBUG_PARAMETER") + "\"" + parameterTemp.Description + "\" " + UIFrameworkManager.LanguageManager.GetString("BOP_SUCCESSFUL"), string.Empty));
                    }
                }
                else {
                    var message = isValueError ? parameterTemp.BufferValueTextVerifyErrorMessage : parameterTemp.CommunicationExceptionMessage;
                    if (parameterTemp.IsNameVisible) {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("BOP_Download") + " " + parameterTemp.Id + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED") + " - " + message, string.Empty));
                    }
                    else {
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("BOP_Download") + " " + UIFrameworkManager.LanguageManager.GetString("CMS_DEBUG_PARAMETER") + "\"" + parameterTemp.Description + "\" " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED") + " - " + message, string.Empty));
                    }
                }
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.System);
            }));
        }

        private void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Item changes are ignored entirely while the unit is changing associations.
            if (_isSuspendAssociationChangeNotify) {
                return;
            }
            try {
                if (null != e && null != SelectedGroup) {
                    if (e.PropertyName == "IsSelectedParameter") {
                        // An item being unchecked sets _isSelectedChanged, so the checkbox
                        // recalculation does not clear the other items.
                        if (sender is IParameterItem && !(sender as IParameterItem).IsSelectedParameter) {
                            _isSelectedChanged = true;
                            InitialGroupSelected();
                            if (SelectedGroup.Name == "Selected List") {
                                // For "Selected List", a single-item uncheck re-assigns the group
                                // (null, then back) to rebuild the list without the unchecked
                                // item. That re-assignment also restarts the polling pass. During
                                // a check-all toggle, only the item list is re-announced.
                                if (!_isGroupSelectedChanged) {
                                    RaisePropertyChanged("SelectedGroup");
                                    var oldSelectedGroup = SelectedGroup;
                                    SelectedGroup = null;
                                    SelectedGroup = oldSelectedGroup;
                                }
                                else {
                                    RaisePropertyChanged("SelectedParameterItems");
                                }
                            }
                            _isSelectedChanged = false;
                        }
                    }
                    if (e.PropertyName == "IsSelectedParameter") {
                        // Any check change re-syncs the customer groups from the unit and
                        // recomputes the group checkbox for the current group.
                        ResetCustomerGroup();
                        InitialGroupSelected();
                    }
                    // Hidden and read-only changes alter what the filtered item list shows, so the
                    // list is re-announced.
                    if (e.PropertyName == "IsHiddenParameter" || e.PropertyName == "IsReadOnly") {
                        RaisePropertyChanged("SelectedParameterItems");
                    }
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        private void ParameterDownload(IParameterItem parameter)
        {
            if (null == parameter) {
                return;
            }

            // The download runs on a task but is waited on, so the caller blocks until the write
            // finishes. DownloadParam posts its messages with BeginInvoke, so the wait does not
            // need the UI thread.
            Task downloadTask = new Task(() => {
                DownloadParam(parameter);
            });
            downloadTask.Start();
            downloadTask.Wait();

            // Communication parameters get their completion callback only after the download has
            // finished.
            if (parameter.IsCommunicationParameter) {
                parameter.DownloadCommunicationParameterCompleted?.Invoke(parameter);
            }
        }

        private void ParametersUnit_AssociationChanging(object sender, EventArgs e)
        {
            _isSuspendAssociationChangeNotify = true;
        }

        private void ParametersUnit_AssociationChanged(object sender, EventArgs e)
        {
            // Item handling resumes, and the selection and its items are re-announced, because
            // changes during the suspension were ignored.
            _isSuspendAssociationChangeNotify = false;
            RaisePropertyChanged("SelectedGroup");
            RaisePropertyChanged("SelectedParameterItems");
        }

        private void ParametersUnit_CustomerGroupCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try {
                if (null != e) {
                    // Add appends a UserCustomerGroup for each new item, and Remove deletes groups
                    // by matching Name. Reset rebuilds both group kinds and re-announces the tree
                    // and selection; other actions are ignored. An item of another type throws on
                    // the cast, which is caught and logged.
                    if (e.Action == NotifyCollectionChangedAction.Add) {
                        foreach (ParameterCustomerGroup item in e.NewItems) {
                            var newGroup = new UserCustomerGroup(item);
                            ParameterGroups.Add(newGroup);
                        }
                    }
                    else if (e.Action == NotifyCollectionChangedAction.Remove) {
                        foreach (var item in e.OldItems) {
                            var deleteItem = item as ParameterCustomerGroup;
                            var deleteGroup = ParameterGroups.FirstOrDefault(s => s.Name == deleteItem.Name);
                            if (null != deleteGroup) ParameterGroups.Remove(deleteGroup);
                        }
                    }
                    else if (e.Action == NotifyCollectionChangedAction.Reset) {
                        ResetParameterGruops();
                        ResetCustomerGroup();
                        RaisePropertyChanged("ParameterGroups");
                        RaisePropertyChanged("SelectedGroup");
                        RaisePropertyChanged("SelectedParameterItems");
                    }
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        [Obsolete]
        private void ParametersUnit_DeviceMonitorStatusChanged(object sender, EventArgs e)
        {
            // Marked Obsolete. When the unit allows continuous update, it starts or stops polling
            // from the unit's IsDeviceBeginMonitor state.
            try {
                if (null != _parametersUnit && _parametersUnit.AllowUpdateContinuously) {
                    if (_parametersUnit.IsDeviceBeginMonitor) {
                        StartUpdateContinuously(_parametersUnit);
                    }
                    else {
                        StopUpdateContinuously();
                    }
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        private void ParametersUnit_GroupIdListChanged(object sender, EventArgs e)
        {
            // Path groups are rebuilt before customer groups, as in the constructor, so customer
            // groups stay at the end.
            ResetParameterGruops();
            ResetCustomerGroup();
        }

        private void ParametersUnit_ParametersListChanged(object sender, EventArgs e)
        {
            ResetParameterGruops();
            ResetCustomerGroup();
            // The parameter set may be new, so the item handlers are attached again;
            // detach-before-attach keeps one handler per item.
            RegisterParameterItemsEvent();
            // Overrides the selection that ResetParameterGruops kept with the first group that has
            // items.
            SelectedGroup = GetFirstGroup(ParameterGroups);
        }

        private void ParameterItem_UploadDownloadTrigger(bool isUpload, IParameterItem parameter)
        {
            try {
                // true uploads (reads) the single parameter, and false downloads (writes) it; a
                // null parameter is ignored.
                if (null != parameter) {
                    if (isUpload) {
                        ParameterUpload(parameter);
                    }
                    else {
                        ParameterDownload(parameter);
                    }
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        private void ParameterUpload(IParameterItem parameter)
        {
            if (null == parameter) {
                return;
            }
            // Fire-and-forget: the task is not awaited, unlike ParameterDownload, so the caller
            // returns at once and the result reaches the error list later on the UI thread.
            Task task = Task.Factory.StartNew(new Action<object>((obj) => {
                IParameterItem parameterTemp = obj as IParameterItem;
                var parameters = new IParameterItem[] { parameterTemp };
                var uploadResult = _parametersUnit.GetValue(parameters).First();
                //停下來向UI要render
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    if (uploadResult.Value) {
                        if (parameterTemp.IsNameVisible) {
                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("BOP_Upload") + " " + parameterTemp.Id + " " + UIFrameworkManager.LanguageManager.GetString("BOP_SUCCESSFUL"), string.Empty));
                        }
                        else {
                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("BOP_Upload") + " " + UIFrameworkManager.LanguageManager.GetString("CMS_DEBUG_PARAMETER") + "\"" + parameterTemp.Description + "\" " + UIFrameworkManager.LanguageManager.GetString("BOP_SUCCESSFUL"), string.Empty));
                        }
                    }
                    else {
                        if (parameterTemp.IsNameVisible) {
                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("BOP_Upload") + " " + parameterTemp.Id + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED") + " - " + parameterTemp.CommunicationExceptionMessage, string.Empty));
                        }
                        else {
                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("BOP_Upload") + " " + UIFrameworkManager.LanguageManager.GetString("CMS_DEBUG_PARAMETER") + "\"" + parameterTemp.Description + "\" " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED") + " - " + parameterTemp.CommunicationExceptionMessage, string.Empty));
                        }
                    }
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.System);
                }));
            }), parameter);
        }

        #region Event Registration Behaviors

        /// <summary>
        /// PropertyChanged and UploadDownloadTriggered are detached before they are attached, so
        /// repeated calls leave one handler of each per item. Items with a null entry are skipped.
        /// </summary>
        private void RegisterParameterItemsEvent()
        {
            // The unit is passed to its own GetAllParameters; an empty result skips registration.
            try {
                if (null != _parametersUnit && 0 < _parametersUnit.GetAllParameters(_parametersUnit).Count) {
                    foreach (var item in _parametersUnit.GetAllParameters(_parametersUnit)) {
                        if (null != item) {
                            item.PropertyChanged -= Item_PropertyChanged;
                            item.PropertyChanged += Item_PropertyChanged;
                            item.UploadDownloadTriggered -= ParameterItem_UploadDownloadTrigger;
                            item.UploadDownloadTriggered += ParameterItem_UploadDownloadTrigger;
                        }
                    }
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        private void UnRegisterParameterItemsEvent()
        {
            try {
                // Dispose calls this before it nulls _parametersUnit, since the parameters are
                // fetched from the unit.
                if (null != _parametersUnit && 0 < _parametersUnit.GetAllParameters(_parametersUnit).Count) {
                    foreach (var item in _parametersUnit.GetAllParameters(_parametersUnit)) {
                        if (null != item) {
                            item.PropertyChanged -= Item_PropertyChanged;
                            item.UploadDownloadTriggered -= ParameterItem_UploadDownloadTrigger;
                        }
                    }
                }
            }
            catch (Exception ex) {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        #endregion Event Registration Behaviors
    }
}
