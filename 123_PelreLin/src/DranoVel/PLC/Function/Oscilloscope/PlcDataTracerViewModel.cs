/*
 * Wraps a PlcDataTracer for a WPF view. Most data properties and Can* flags read straight through
 * to the tracer, while the view-only toggles for zoom, pan, drag and slice sit in the base class
 * property store via GetProperty/SetProperty. Commands are built on first access and pass file
 * dialogs, start/stop, group edits and variable edits on to the tracer. The tracer's
 * PropertyChanged and DeviceChannelCollectionChanged events are relayed as change notifications
 * for the flags that depend on them, so bindings refresh when capture, online or data state
 * changes. The tracer must be non-null at construction, and OnDispose unsubscribes and clears it.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    public class PlcDataTracerViewModel : DeviceDocumentPanel, ICanvasControlViewModel
    {
        /// <summary>
        /// Backing fields for the commands; each stays null until its property getter is first
        /// read, then holds that one instance for the rest of this object's life.
        /// </summary>
        ICommand openCommand;
        ICommand saveCommand;
        ICommand exportCSVCommand;
        ICommand xDiminishCommand;
        ICommand yDiminishCommand;
        ICommand startCommand;
        ICommand stopCommand;
        ICommand saveGroupCommand;
        ICommand deleteGroupCommand;
        ICommand clearCommand;
        ICommand addVariableItemsCommand;
        ICommand removeVariableItemsCommand;

        /// <summary>
        /// Set in the constructor and set to null only by OnDispose; the Can* getters check it for
        /// null, but most other members dereference it directly.
        /// </summary>
        private PlcDataTracer plcOscilloscope;
        /// <summary>
        /// Starts as an empty ObservableCollection and is never reassigned, so
        /// SelectedDeviceChannels hands out this same instance every time; OnRemoveVariableItems
        /// acts on whatever channels it holds when invoked.
        /// </summary>
        private IEnumerable<PlcDeviceChannel> selectedDeviceChannels;

        public XyOscilloscope Oscilloscope
        {
            // Returns the tracer's chart object itself, the same one OnStop reads when placing the
            // vertical slice after a capture.
            get { return plcOscilloscope.deviceDataXyOscilloscope; }
        }

        public bool IsEnableWheelZoom
        {
            get
            {
                return GetProperty<bool>(() => IsEnableWheelZoom);
            }
            set
            {
                // The equality check skips SetProperty when the value is unchanged, so assigning
                // the same flag again raises no notification; the other local toggles follow the
                // same pattern.
                if (IsEnableWheelZoom != value)
                {
                    SetProperty(() => IsEnableWheelZoom, value);
                }
            }
        }

        public bool IsEnableZoomFit
        {
            get
            {
                return GetProperty<bool>(() => IsEnableZoomFit);
            }
            set
            {
                if (IsEnableZoomFit != value)
                {
                    SetProperty(() => IsEnableZoomFit, value);
                }
            }
        }

        public bool IsEnablePointMarker
        {
            get
            {
                return GetProperty<bool>(() => IsEnablePointMarker);
            }
            set
            {
                if (IsEnablePointMarker != value)
                {
                    SetProperty(() => IsEnablePointMarker, value);
                }
            }
        }

        public bool IsShowPointMarker
        {
            get
            {
                // Unlike the toggles above, this state is stored on the tracer, and a change made
                // there comes back through OnModelPropertyChanged.
                return plcOscilloscope.IsShowPointMarker;
            }
            set
            {
                if (plcOscilloscope.IsShowPointMarker != value)
                {
                    plcOscilloscope.IsShowPointMarker = value;

                    RaisePropertyChanged("IsShowPointMarker");
                }
            }
        }


        public bool IsMultiYAxis
        {
            get
            {
                return plcOscilloscope.IsMultiYAxis;
            }
            set
            {
                // No equality check here: every assignment, even of the current value, is written
                // to the tracer and raises IsMultiYAxis.
                plcOscilloscope.IsMultiYAxis = value;
                RaisePropertyChanged("IsMultiYAxis");
            }
        }

        public bool IsEnablePan
        {
            get
            {
                return GetProperty<bool>(() => IsEnablePan);
            }
            set
            {
                if (IsEnablePan != value)
                {
                    SetProperty(() => IsEnablePan, value);
                }
            }
        }

        public bool IsEnableXDrag
        {
            get
            {
                return GetProperty<bool>(() => IsEnableXDrag);
            }
            set
            {
                if (IsEnableXDrag != value)
                {
                    SetProperty(() => IsEnableXDrag, value);
                }
            }
        }

        public bool IsEnableYDrag
        {
            get
            {
                return GetProperty<bool>(() => IsEnableYDrag);
            }
            set
            {
                if (IsEnableYDrag != value)
                {
                    SetProperty(() => IsEnableYDrag, value);
                }
            }
        }

        public bool IsEnableZoomBox
        {
            get
            {
                return GetProperty<bool>(() => IsEnableZoomBox);
            }
            set
            {
                if (IsEnableZoomBox != value)
                {
                    SetProperty(() => IsEnableZoomBox, value);
                }
            }
        }

        public bool IsEnableVerticalSlice
        {
            get
            {
                return GetProperty<bool>(() => IsEnableVerticalSlice);
            }
            set
            {
                if (IsEnableVerticalSlice != value)
                {
                    SetProperty(() => IsEnableVerticalSlice, value);
                }
            }
        }

        public object VerticalSlicePos
        {
            get
            {
                return GetProperty<object>(() => VerticalSlicePos);
            }
            set
            {
                // The property is typed as object, so != compares references; a newly boxed number
                // equal in value to the current one still counts as a change and raises a
                // notification.
                if (VerticalSlicePos != value)
                {
                    SetProperty(() => VerticalSlicePos, value);
                }
            }
        }

        #region Command
        /// <summary>
        /// Every Can*CommandExecute predicate passed to the factory returns true, so command
        /// enablement carries no state; the capture, online and data conditions are exposed through
        /// the Can* properties further down.
        /// </summary>
        public ICommand OpenCommand
        {
            get
            {
                return openCommand ??
                    (openCommand = DelegateCommandFactory.Create(OnOpen, CanOpenCommandExecute));
            }
        }

        public ICommand SaveCommand
        {
            get
            {
                return saveCommand ??
                    (saveCommand = DelegateCommandFactory.Create(OnSave, CanSaveCommandExecute));
            }
        }

        public ICommand ExportCSVCommand
        {
            get
            {
                return exportCSVCommand ??
                    (exportCSVCommand = DelegateCommandFactory.Create(OnExportCSV, CanExportCSVCommandExecute));
            }
        }

        public ICommand XDiminishCommand
        {
            get
            {
                return xDiminishCommand ??
                    (xDiminishCommand = DelegateCommandFactory.Create(OnXDiminish, CanXDiminishCommandExecute));
            }
        }

        public ICommand YDiminishCommand
        {
            get
            {
                return yDiminishCommand ??
                    (yDiminishCommand = DelegateCommandFactory.Create(OnYDiminish, CanYDiminishCommandExecute));
            }
        }

        public ICommand StartCommand
        {
            get
            {
                return startCommand ??
                    (startCommand = DelegateCommandFactory.Create(OnStart, CanStartCommandExecute));
            }
        }

        public ICommand StopCommand
        {
            get
            {
                return stopCommand ??
                    (stopCommand = DelegateCommandFactory.Create(OnStop, CanStopCommandExecute));
            }
        }

        public ICommand SaveGroupCommand
        {
            get
            {
                return saveGroupCommand ??
                    (saveGroupCommand = DelegateCommandFactory.Create(OnSaveGroup, CanSaveGroupCommandExecute));
            }
        }

        public ICommand DeleteGroupCommand
        {
            get
            {
                return deleteGroupCommand ??
                    (deleteGroupCommand = DelegateCommandFactory.Create(OnDeleteGroup, CanDeleteGroupCommandExecute));
            }
        }

        public ICommand ClearCommand
        {
            get
            {
                return clearCommand ??
                    (clearCommand = DelegateCommandFactory.Create(OnClear, CanClearCommandExecute));
            }
        }

        public ICommand AddVariableItemsCommand
        {
            get
            {
                return addVariableItemsCommand ??
                    (addVariableItemsCommand = DelegateCommandFactory.Create(OnAddVariableItems, CanAddVariableItemsExecute));
            }
        }

        public ICommand RemoveVariableItemsCommand
        {
            get
            {
                return removeVariableItemsCommand ??
                    (removeVariableItemsCommand = DelegateCommandFactory.Create(OnRemoveVariableItems, CanRemoveVariableItemsExecute));
            }
        }

        #endregion

        public PlcChannelGroup ChannelGroup
        {
            get
            {
                return this.plcOscilloscope.ChannelGroup;
            }
        }

        public ObservableCollection<string> ChannelGroupNames
        {
            get
            {
                // Builds a new collection on every read, so the view only sees added or removed
                // groups after ChannelGroupNames is raised, as AddGroup, DeleteGroup and OnOpen
                // do.
                var vals = new ObservableCollection<string>();
                foreach (var group in this.plcOscilloscope.ChannelGroups)
                {
                    vals.Add(group.Name);
                }

                return vals;
            }
        }

        public string ChannelGroupName
        {
            get
            {
                return this.plcOscilloscope.ChannelGroup.Name;
            }
            set
            {
                // Null or empty names are ignored outright, with no save and no clear. Otherwise
                // the outgoing group's edits are written back first, then captured data is
                // cleared, then the named group is loaded; loading before ModifyGroup would write
                // the new group's state over itself instead of saving the old one.
                if (!string.IsNullOrEmpty(value))
                {
                    this.ModifyGroup();
                    this.plcOscilloscope.Clear();
                    this.LoadGroup(value);
                    RaisePropertyChanged("ChannelGroupName");
                }
            }
        }

        public int ChannelGroupIndex
        {
            get
            {
                // Held only in the local property store; nothing shown here ties it to the
                // tracer's current group.
                return GetProperty<int>(() => ChannelGroupIndex);
            }
            set
            {
                SetProperty(() => ChannelGroupIndex, value);
            }
        }

        public IEnumerable<PlcDeviceChannel> DeviceChannels
        {
            get
            {
                // Copies the current group's channels into a new list on every read, so the
                // binding gets a snapshot; OnDeviceChannelCollectionChanged raises DeviceChannels
                // so the view takes a fresh one.
                List<PlcDeviceChannel> deviceChannels = new List<PlcDeviceChannel>();
                foreach (var item in this.plcOscilloscope.ChannelGroup.DeviceChannels)
                {
                    deviceChannels.Add(item);
                }
                return deviceChannels;
            }
        }

        public IEnumerable<PlcDeviceChannel> SelectedDeviceChannels
        {
            get
            {
                return selectedDeviceChannels;
            }
        }

        public PlcDeviceChannel SelectedDeviceChannel
        {
            get
            {
                return GetProperty<PlcDeviceChannel>(() => SelectedDeviceChannel);
            }
            set
            {
                // Stores the value and then calls ShowYAxisOfChannel on every assignment,
                // including null and a repeat of the same channel.
                SetProperty(() => SelectedDeviceChannel, value);
                this.plcOscilloscope.ShowYAxisOfChannel(value);
            }
        }

        public PlcTracerData TracerData
        {
            get
            {
                return this.plcOscilloscope.TracerData;
            }
            set
            {
                if (this.plcOscilloscope.TracerData != value)
                {
                    this.plcOscilloscope.TracerData = value;
                    RaisePropertyChanged("TracerData");
                }
            }
        }

        public PlcDataTracerMode OscilloscopeMode
        {
            get
            {
                return this.plcOscilloscope.OscilloscopeMode;
            }
            set
            {
                if (this.plcOscilloscope.OscilloscopeMode != value)
                {
                    this.plcOscilloscope.OscilloscopeMode = value;
                    RaisePropertyChanged("OscilloscopeMode");
                }
            }
        }

        public bool IsTestMode
        {
            get
            {
                return this.plcOscilloscope.IsTestMode;
            }
            set
            {
                // No notification is raised here; the view learns of the change only if the tracer
                // raises IsTestMode, which OnModelPropertyChanged relays along with the dependent
                // Can* flags.
                if (this.plcOscilloscope.IsTestMode != value)
                {
                    this.plcOscilloscope.IsTestMode = value;
                }
            }
        }

        public bool CanXDiminish
        {
            get
            {
                if (this.plcOscilloscope == null)
                {
                    return false;
                }

                // Needs data and an idle tracer: IsContainData true with IsCapturing true gives
                // false, and both false also gives false.
                return this.plcOscilloscope.IsContainData && !this.plcOscilloscope.IsCapturing;
            }
        }

        public bool CanYDiminish
        {
            get
            {
                if (this.plcOscilloscope == null)
                {
                    return false;
                }

                return this.plcOscilloscope.IsContainData && !this.plcOscilloscope.IsCapturing;
            }
        }

        public bool CanZoomFit
        {
            get
            {
                if (this.plcOscilloscope == null)
                {
                    return false;
                }

                // In Auto mode, zoom-fit is also allowed while capturing with no data yet. In
                // other modes, it requires captured data.
                if (this.OscilloscopeMode == PlcDataTracerMode.Auto)
                {
                    return (this.plcOscilloscope.IsContainData || this.plcOscilloscope.IsCapturing);
                }
                else
                {
                    return this.plcOscilloscope.IsContainData;
                }
            }
        }

        public bool CanOpen
        {
            get
            {
                if (this.plcOscilloscope == null)
                {
                    return false;
                }

                return !this.plcOscilloscope.IsCapturing;
            }
        }

        public bool CanStart
        {
            get
            {
                if (this.plcOscilloscope == null)
                {
                    return false;
                }

                // Outside test mode the device must be online and idle. In test mode the online
                // check is dropped, so offline, not capturing and test mode on gives true.
                if (!this.plcOscilloscope.IsTestMode)
                {
                    return (this.plcOscilloscope.IsOnline && !this.plcOscilloscope.IsCapturing);
                }
                else
                {
                    return !this.plcOscilloscope.IsCapturing;
                }
            }
        }

        public bool CanEdit
        {
            get
            {
                if (this.plcOscilloscope == null)
                {
                    return false;
                }

                return !this.plcOscilloscope.IsCapturing;
            }
        }

        public bool CanStop
        {
            get
            {
                if (this.plcOscilloscope == null)
                {
                    return false;
                }

                // Mirror of CanStart: outside test mode an offline device can never stop a
                // capture, while in test mode IsCapturing alone decides.
                if (!this.plcOscilloscope.IsTestMode)
                {
                    return this.plcOscilloscope.IsOnline && this.plcOscilloscope.IsCapturing;
                }
                else
                {
                    return this.plcOscilloscope.IsCapturing;
                }
            }
        }

        public bool CanSave
        {
            get
            {
                if (this.plcOscilloscope == null)
                {
                    return false;
                }

                return !this.plcOscilloscope.IsCapturing;
            }
        }

        public bool CanExportCSV
        {
            get
            {
                if (this.plcOscilloscope == null)
                {
                    return false;
                }

                // CanClear, CanAnalysis and CanScreenshot below use the same single condition, so
                // all four change together when IsContainData is raised.
                return this.plcOscilloscope.IsContainData;
            }
        }

        public bool CanClear
        {
            get
            {
                if (this.plcOscilloscope == null)
                {
                    return false;
                }

                return this.plcOscilloscope.IsContainData;
            }
        }

        public bool CanAnalysis
        {
            get
            {
                if (this.plcOscilloscope == null)
                {
                    return false;
                }

                return this.plcOscilloscope.IsContainData;
            }
        }

        public bool CanScreenshot
        {
            get
            {
                if (this.plcOscilloscope == null)
                {
                    return false;
                }

                return this.plcOscilloscope.IsContainData;
            }
        }

        /// <summary>
        /// A null oscilloscope throws in the base call before anything else runs. Toggles are set
        /// before the subscriptions, so those initial assignments run before any tracer event can
        /// reach this object; OnDispose removes the same three handlers attached here.
        /// </summary>
        public PlcDataTracerViewModel(PlcDataTracer oscilloscope) : base(oscilloscope.Device)
        {
            this.plcOscilloscope = oscilloscope;

            this.IsEnableWheelZoom = true;
            this.IsEnableZoomFit = true;
            this.IsEnablePan = true;
            this.IsEnableXDrag = true;
            this.IsEnableYDrag = true;
            this.IsEnableZoomBox = true;
            this.IsEnableVerticalSlice = true;

            // GetNodeFullPath receives the method itself so the name is worked out on demand,
            // while ToolTip keeps the value computed at this moment.
            this.GetNodeFullPath = this.GetDocumentPanelToolTipDisplayName;
            this.ToolTip = GetDocumentPanelToolTipDisplayName();
            Init();

            oscilloscope.PropertyChanged += OnModelPropertyChanged;
            UIFrameworkManager.LanguageManager.LanguageChanged += OnLanguageChanged;

            this.plcOscilloscope.DeviceChannelCollectionChanged += OnDeviceChannelCollectionChanged;

            this.selectedDeviceChannels = new ObservableCollection<PlcDeviceChannel>();
        }

        private void Init()
        {
            this.Key = "CMS_OSCILLOSCOPE_PLC_DATA_TRACER";
        }

        public void AdjustLang()
        {
            // Runs on every LanguageChanged event so the panel's display name follows the current
            // language.
            this.ReloadDisplayName();
        }

        public bool CheckChannelGroupNameRepeat(string name)
        {
            // Passes through to the tracer, which decides whether the name is already taken.
            return this.plcOscilloscope.CheckChannelGroupNameRepeat(name);
        }

        public string GetUnusedGroupName()
        {
            return this.plcOscilloscope.GetUnusedGroupName();
        }

        public void LoadGroup(string name)
        {
            this.plcOscilloscope.LoadChannelGroup(name);
        }

        public void AddGroup(string name)
        {
            // Same save-then-clear order as the ChannelGroupName setter; both names are raised
            // afterward so the list is rebuilt with the new group and ChannelGroupName is read
            // again from the tracer.
            this.ModifyGroup();
            this.plcOscilloscope.Clear();
            this.plcOscilloscope.AddChannelGroup(name);
            RaisePropertyChanged("ChannelGroupNames");
            RaisePropertyChanged("ChannelGroupName");
        }

        public void ModifyGroup()
        {
            this.plcOscilloscope.ModifyChannelGroup();
        }

        public void DeleteGroup()
        {
            // No ModifyGroup runs first, so unsaved edits to the group being deleted are not
            // written back. After deletion the group at index 0 is loaded; ElementAt(0) throws if
            // no group is left.
            this.plcOscilloscope.Clear();
            this.plcOscilloscope.DeleteChannelGroup();
            this.LoadGroup(this.plcOscilloscope.ChannelGroups.ElementAt(0).Name);
            RaisePropertyChanged("ChannelGroupName");
            RaisePropertyChanged("ChannelGroupNames");
        }

        public void AddDeviceChannel(VariableItem variableItem)
        {
            // Goes through the tracer's checked add path rather than adding the channel directly.
            this.plcOscilloscope.AddVariableWithCheck(variableItem);
        }

        private bool CanOpenCommandExecute()
        {
            return true;
        }

        /// <summary>
        /// Picks the loader by extension: .trascp loads directly and .dtr goes through Migrate. The
        /// comparison is exact and case-sensitive, so FILE.TRASCP matches neither branch and
        /// nothing is loaded. The two group names are raised even when the dialog is cancelled.
        /// </summary>
        private void OnOpen()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Plcscp File (*.trascp) | *.trascp|ISP Data Tracer File (*.dtr)|*.dtr";
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                string ext = Path.GetExtension(openFileDialog.FileName);
                if (ext == ".trascp")
                {
                    this.plcOscilloscope.LoadFromFile(openFileDialog.FileName);
                }
                else if (ext == ".dtr")
                {
                    this.plcOscilloscope.Migrate(openFileDialog.FileName);
                }

            }

            RaisePropertyChanged("ChannelGroupName");
            RaisePropertyChanged("ChannelGroupNames");
        }

        private bool CanSaveCommandExecute()
        {
            return true;
        }

        private bool CanExportCSVCommandExecute()
        {
            return true;
        }

        private void OnSave()
        {
            // Proposes a default file name built from the current time and saves only on OK;
            // cancelling leaves the tracer untouched.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Plcscp File (*.trascp) | *.trascp";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.FileName = DateTime.Now.ToString("yyyy_MM_dd_hh_mm_ss") + ".trascp";
            saveFileDialog.RestoreDirectory = true;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                string saveFilePath = saveFileDialog.FileName.ToString();
                this.plcOscilloscope.SaveToFile(saveFilePath);
            }
        }

        private void OnExportCSV()
        {
            // Same dialog flow as OnSave, but the chosen path goes to the tracer's CSV export.
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "CSV File (*.csv) | *.csv";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.FileName = DateTime.Now.ToString("yyyy_MM_dd_hh_mm_ss") + ".csv";
            saveFileDialog.RestoreDirectory = true;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                string saveFilePath = saveFileDialog.FileName.ToString();
                this.plcOscilloscope.ExportCSV(saveFilePath);
            }
        }

        private bool CanXDiminishCommandExecute()
        {
            return true;
        }

        private bool CanYDiminishCommandExecute()
        {
            return true;
        }

        private bool CanStartCommandExecute()
        {
            return true;
        }

        private void OnXDiminish()
        {
        }

        private void OnYDiminish()
        {
        }

        private void OnStart()
        {
            // Starts through the tracer; the resulting IsCapturing change comes back through
            // OnModelPropertyChanged and refreshes the Can* flags.
            this.plcOscilloscope.Start();
        }

        private bool CanStopCommandExecute()
        {
            return true;
        }

        private void OnStop()
        {
            // Channels are scanned from index 0 up to MaxChannelNumber. The slice moves to the
            // last X of the first channel with a sequence of positive Capacity, and the loop stops
            // there. If no channel qualifies, VerticalSlicePos keeps its old value.
            this.plcOscilloscope.Stop();
            for (int i = 0; i < plcOscilloscope.deviceDataXyOscilloscope.MaxChannelNumber; i++)  //自動調整游標位置
            {
                if (plcOscilloscope.deviceDataXyOscilloscope.GetChannel(i).Sequence != null)  //曲線截圖有數據時,自動調整到最後一個點
                {
                    if (plcOscilloscope.deviceDataXyOscilloscope.GetChannel(i).Sequence.Capacity > 0)
                    {
                        VerticalSlicePos = plcOscilloscope.deviceDataXyOscilloscope.GetChannel(i).Sequence.GetLastX();
                        break;
                    }
                }
            }
        }

        private bool CanDeleteGroupCommandExecute()
        {
            return true;
        }

        private void OnDeleteGroup()
        {
            this.DeleteGroup();
        }

        private bool CanSaveGroupCommandExecute()
        {
            return true;
        }

        private void OnSaveGroup()
        {
            // The same write-back that runs automatically before switching or adding groups.
            this.ModifyGroup();
        }

        private bool CanClearCommandExecute()
        {
            return true;
        }

        private void OnClear()
        {
            this.plcOscilloscope.Clear();
        }

        private bool CanAddVariableItemsExecute()
        {
            return true;
        }

        private void OnAddVariableItems()
        {
            // Does nothing while a capture runs, so channels cannot be added through this command
            // mid-capture; otherwise the selection window opens with null as its argument.
            if (plcOscilloscope.IsCapturing)
                return;

            this.plcOscilloscope.AddVariableBySelectWindow(null);
        }

        private bool CanRemoveVariableItemsExecute()
        {
            return true;
        }

        private void OnRemoveVariableItems()
        {
            if (plcOscilloscope.IsCapturing)
                return;

            // ToList takes a snapshot of the selected variable items before any removal, so
            // enumeration is not tied to collections RemoveVariable may change. For example, two
            // selected channels lead to two RemoveVariable calls.
            foreach (var item in selectedDeviceChannels.Select(s => s.VariableItem).ToList())
            {
                plcOscilloscope.RemoveVariable(item);
            }
        }

        public void ShowFftAnalysisWindow()
        {
            this.plcOscilloscope.ShowFftAnalysisWindow();
        }

        #region EventHandler
        public void OnLanguageChanged(object sender, EventArgs e)
        {
            AdjustLang();
        }

        private object GetDocumentPanelToolTipDisplayName()
        {
            // The null-conditional chain yields null instead of throwing when the tracer has been
            // cleared by OnDispose or has no tree node.
            return this.plcOscilloscope?.TreeNodeItem?.GetTreeNodeLayerDisplayName();
        }

        public void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Maps tracer property names to the view model properties that read them; for example,
            // an IsCapturing change re-raises CanOpen, CanSave, CanStart, CanStop, CanEdit and the
            // zoom flags, because each of those getters reads IsCapturing.
            if (e.PropertyName.Equals("OscilloscopeMode"))
            {
                RaisePropertyChanged("OscilloscopeMode");
            }

            if (e.PropertyName.Equals("IsTestMode"))
            {
                RaisePropertyChanged("IsTestMode");
            }

            if (e.PropertyName.Equals("IsShowPointMarker"))
            {
                RaisePropertyChanged("IsShowPointMarker");
            }

            if (e.PropertyName.Equals("IsContainData"))
            {
                RaisePropertyChanged("CanSave");
                RaisePropertyChanged("CanClear");
                RaisePropertyChanged("CanAnalysis");
                RaisePropertyChanged("CanScreenshot");

                RaisePropertyChanged("CanZoomFit");
                RaisePropertyChanged("CanExportCSV");
                RaisePropertyChanged("CanXDiminish");
                RaisePropertyChanged("CanYDiminish");
            }

            // IsTestMode matches both this branch and the earlier one, so a single IsTestMode
            // change raises IsTestMode and all of these flags.
            if (e.PropertyName.Equals("IsOnline") || e.PropertyName.Equals("IsCapturing") ||
                e.PropertyName.Equals("IsTestMode"))
            {
                RaisePropertyChanged("CanOpen");
                RaisePropertyChanged("CanSave");
                RaisePropertyChanged("CanStart");
                RaisePropertyChanged("CanStop");
                RaisePropertyChanged("CanEdit");

                RaisePropertyChanged("CanXDiminish");
                RaisePropertyChanged("CanYDiminish");
                RaisePropertyChanged("CanZoomFit");
            }
        }

        private void OnDeviceChannelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Makes the view read DeviceChannels again, which builds a fresh list from the current
            // group.
            RaisePropertyChanged("DeviceChannels");

            //為了觸發Y軸UI刷新
            this.TracerData.TriggerVariableItem = this.TracerData.TriggerVariableItem;
        }

        #endregion

        protected override void OnDispose()
        {
            // Unhooks the three handlers the constructor attached and clears the tracer reference;
            // afterwards the Can* getters return false, while members without a null check would
            // throw.
            UIFrameworkManager.LanguageManager.LanguageChanged -= OnLanguageChanged;
            if (this.plcOscilloscope != null)
            {
                this.plcOscilloscope.PropertyChanged -= OnModelPropertyChanged;
                this.plcOscilloscope.DeviceChannelCollectionChanged -= OnDeviceChannelCollectionChanged;
                this.plcOscilloscope = null;
            }

            base.OnDispose();
        }

    }

}
