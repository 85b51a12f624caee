/*
 * Exposes an oscilloscope model to a WPF document panel. It holds plot interaction switches in the
 * base property store, forwards settings and channel-group data to the model, and runs commands
 * that open, save, export, start, stop and clear captures. Model PropertyChanged events are
 * relayed as change notifications for the Can... availability flags, which are worked out from the
 * model's capturing, data, online and test-mode state on every read. Switching or adding a channel
 * group follows a fixed order: the current group is written back with ModifyGroup, captured data
 * is cleared, and then the next group is loaded or added. The remaining classes are binding
 * converters that gate group buttons by group type, pick parameter lists out of a dictionary, hide
 * channel buttons by index, and format integers as hex text and sampling frequencies as kilohertz
 * text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.Modules;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Solradex.Function.Oscilloscope
{
    /// <summary>
    /// Document panel view model wrapping one SolradexOscilloscope. It keeps the model reference
    /// for its whole lifetime and detaches from both the model and the language manager in
    /// OnDispose.
    /// </summary>
    public class SolradexOscilloscopeViewModel : DeviceDocumentPanel, ICanvasControlViewModel, INotifyPropertyChanged
    {

        #region Binding Data

        /// <summary>
        /// Set once in the constructor and read by every forwarded property, availability flag and
        /// command, so the rest of the class assumes it is present.
        /// </summary>
        private SolradexOscilloscope solradexOscilloscope;

        //Properties
        public XyOscilloscope Oscilloscope { get => solradexOscilloscope.deviceDataXyOscilloscope; }

        /// <summary>
        /// This and the following IsEnable... switches live in the base class property store
        /// through GetProperty and SetProperty. Each setter compares first, so assigning the
        /// current value raises no change notification. The constructor turns all of them on except
        /// the point marker switch.
        /// </summary>
        public bool IsEnableWheelZoom
        {
            get
            {
                return GetProperty(() => IsEnableWheelZoom);
            }
            set
            {
                if (IsEnableWheelZoom != value)
                {
                    this.SetProperty(() => IsEnableWheelZoom, value);
                }
            }
        }

        public bool IsEnableZoomFit
        {
            get
            {
                return GetProperty(() => IsEnableZoomFit);
            }
            set
            {
                if (IsEnableZoomFit != value)
                {
                    this.SetProperty(() => IsEnableZoomFit, value);
                }
            }
        }

        public bool IsEnablePointMarker
        {
            get
            {
                return GetProperty(() => IsEnablePointMarker);
            }
            set
            {
                if (IsEnablePointMarker != value)
                {
                    // Pushes the marker setting to every channel slot from 0 to MaxChannelNumber -
                    // 1 before the stored flag changes, so the channels and the bound flag stay in
                    // step. For example, with a MaxChannelNumber of 4, channels 0 through 3 are
                    // updated.
                    for (int i = 0; i < Oscilloscope.MaxChannelNumber; i++)
                    {
                        Oscilloscope.GetChannel(i).IsPointMarker = value;
                    }
                    this.SetProperty(() => IsEnablePointMarker, value);
                }
            }
        }

        public bool IsEnablePan
        {
            get
            {
                return GetProperty(() => IsEnablePan);
            }
            set
            {
                if (IsEnablePan != value)
                {
                    this.SetProperty(() => IsEnablePan, value);
                }
            }
        }

        public bool IsEnableXDrag
        {
            get
            {
                return GetProperty(() => IsEnableXDrag);
            }
            set
            {
                if (IsEnableXDrag != value)
                {
                    this.SetProperty(() => IsEnableXDrag, value);
                }
            }
        }

        public bool IsEnableYDrag
        {
            get
            {
                return GetProperty(() => IsEnableYDrag);
            }
            set
            {
                if (IsEnableYDrag != value)
                {
                    this.SetProperty(() => IsEnableYDrag, value);
                }
            }
        }

        public bool IsEnableZoomBox
        {
            get
            {
                return GetProperty(() => IsEnableZoomBox);
            }
            set
            {
                if (IsEnableZoomBox != value)
                {
                    this.SetProperty(() => IsEnableZoomBox, value);
                }
            }
        }

        public bool IsEnableVerticalSlice
        {
            get
            {
                return GetProperty(() => IsEnableVerticalSlice);
            }
            set
            {
                if (IsEnableVerticalSlice != value)
                {
                    this.SetProperty(() => IsEnableVerticalSlice, value);
                }
            }
        }

        /// <summary>
        /// Typed as object so that any boxed position can be bound. OnStop writes the last captured
        /// time in seconds here.
        /// </summary>
        public object VerticalSlicePos
        {
            get
            {
                return GetProperty(() => VerticalSlicePos);
            }
            set
            {
                // With object operands, != compares references, so a newly boxed number passes
                // this check even when it is numerically equal to the stored one.
                if (VerticalSlicePos != value)
                {
                    this.SetProperty(() => VerticalSlicePos, value);
                }
            }
        }

        /// <summary>
        /// Unlike the switches above, this value is stored on the model rather than in the property
        /// store.
        /// </summary>
        public bool IsMultiYAxis
        {
            get
            {
                return solradexOscilloscope.IsMultiYAxis;
            }
            set
            {
                // Notifies on every assignment, including one that leaves the value unchanged.
                solradexOscilloscope.IsMultiYAxis = value;
                RaisePropertyChanged("IsMultiYAxis");
            }
        }

        //Actions
        private ICommand openCommand;
        /// <summary>
        /// Each command is created on its first read and cached in its backing field, so every
        /// later read returns the same instance.
        /// </summary>
        public ICommand OpenCommand
        {
            get
            {
                return openCommand ?? (openCommand = DelegateCommandFactory.Create(OnOpen, CanOpenCommandExecute));
            }
        }

        private ICommand saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                return saveCommand ?? (saveCommand = DelegateCommandFactory.Create(OnSave, CanSaveCommandExecute));
            }
        }

        private ICommand exportCSVCommand;
        public ICommand ExportCSVCommand
        {
            get
            {
                return exportCSVCommand ?? (exportCSVCommand = DelegateCommandFactory.Create(OnExportCSV, CanExportCSVCommandExecute));
            }
        }

        private ICommand xDiminishCommand;
        public ICommand XDiminishCommand
        {
            get
            {
                return xDiminishCommand ?? (xDiminishCommand = DelegateCommandFactory.Create(OnXDiminish, CanXDiminishCommandExecute));
            }
        }

        private ICommand yDiminishCommand;
        public ICommand YDiminishCommand
        {
            get
            {
                return yDiminishCommand ?? (yDiminishCommand = DelegateCommandFactory.Create(OnYDiminish, CanYDiminishCommandExecute));
            }
        }

        private ICommand startCommand;
        public ICommand StartCommand
        {
            get
            {
                return startCommand ?? (startCommand = DelegateCommandFactory.Create(OnStart, CanStartCommandExecute));
            }
        }

        private ICommand stopCommand;
        public ICommand StopCommand
        {
            get
            {
                return stopCommand ?? (stopCommand = DelegateCommandFactory.Create(OnStop, CanStopCommandExecute));
            }
        }

        private ICommand saveGroupCommand;
        public ICommand SaveGroupCommand
        {
            get
            {
                return saveGroupCommand ?? (saveGroupCommand = DelegateCommandFactory.Create(OnSaveGroup, CanSaveGroupCommandExecute));
            }
        }

        private ICommand deleteGroupCommand;
        public ICommand DeleteGroupCommand
        {
            get
            {
                return deleteGroupCommand ?? (deleteGroupCommand = DelegateCommandFactory.Create(OnDeleteGroup, CanDeleteGroupCommandExecute));
            }
        }

        private ICommand clearCommand;
        public ICommand ClearCommand
        {
            get
            {
                return clearCommand ?? (clearCommand = DelegateCommandFactory.Create(OnClear, CanClearCommandExecute));
            }
        }
        //Status
        public IEnumerable<int> CaptureLengthList
        {
            get
            {
                return solradexOscilloscope.OscilloscopeInformation.CaptureLengthList;
            }
        }

        public SolradexChannelGroup ChannelGroup
        {
            get
            {
                return solradexOscilloscope.ChannelGroup;
            }
        }

        /// <summary>
        /// Backed by the model's group list rather than the property store.
        /// </summary>
        public IEnumerable<string> ChannelGroupNames
        {
            get
            {
                // Builds a new list on each read, holding one name per group in the model's order,
                // so raising ChannelGroupNames gives bindings a fresh collection.
                var temp = new List<string>();
                foreach (var item in solradexOscilloscope.ChannelGroups)
                {
                    temp.Add(item.Name);
                }
                return temp;
            }
        }
        public string ChannelGroupName
        {
            get
            {
                return solradexOscilloscope.ChannelGroup.Name;
            }
            set
            {
                // ModifyChannelGroup takes no group argument, so it runs first, while the outgoing
                // group is still current. Captured data is then cleared before the group named by
                // value is loaded.
                ModifyGroup();
                solradexOscilloscope.Clear();
                //LoadNewGroup
                LoadGroup(value);
                RaisePropertyChanged("ChannelGroupName");
            }
        }

        public IEnumerable<SolradexDeviceChannel> DeviceChannels
        {
            get
            {
                return solradexOscilloscope.ChannelGroup.DeviceChannels;
            }
        }

        public IEnumerable<NormalItem> NormalItems
        {
            get
            {
                return solradexOscilloscope.OscilloscopeInformation.NormalItems;
            }
        }

        public IEnumerable<int> SamplingFrequencyList
        {
            get
            {
                return solradexOscilloscope.OscilloscopeInformation.SamplingFrequencyList;
            }
        }

        public int SamplingFrequency
        {
            get
            {
                return solradexOscilloscope.SamplingFrequency;
            }
            set
            {
                // Forwards to the model only on a real change, so notifications fire once per new
                // frequency.
                if (solradexOscilloscope.SamplingFrequency != value)
                {
                    solradexOscilloscope.SamplingFrequency = value;
                    RaisePropertyChanged("SamplingFrequency");
                }
            }
        }

        public IEnumerable<SolradexDeviceChannel.SolradexDeviceDataType> DeviceDataTypes
        {
            get
            {
                return solradexOscilloscope.OscilloscopeInformation.DeviceDataTypes;
            }
        }

        public Dictionary<int, IEnumerable<int>> ParameterItems
        {
            get
            {
                return solradexOscilloscope.OscilloscopeInformation.ParameterItems;
            }
        }

        public string MonitorRangeText
        {
            get
            {
                // Reads both bounds from the model on each access; for example, a minimum of 0 and
                // a maximum of 99 gives "(0 ~ 99)".
                return "(" + solradexOscilloscope.OscilloscopeInformation.MonitorMinIndex.ToString() + " ~ " + solradexOscilloscope.OscilloscopeInformation.MonitorMaxIndex.ToString() + ")";
            }
        }

        public string UserArrayRangeText
        {
            get
            {
                // Same format without the parentheses, for example "0 ~ 99".
                return solradexOscilloscope.OscilloscopeInformation.UseArrayMinIndex.ToString() + " ~ " + solradexOscilloscope.OscilloscopeInformation.UseArrayMaxIndex.ToString();
            }
        }

        public int MonitorSeconds
        {
            get
            {
                return solradexOscilloscope.MonitorSeconds;
            }
            set
            {
                // Same guard as SamplingFrequency: only a changed value reaches the model and
                // raises MonitorSeconds.
                if (solradexOscilloscope.MonitorSeconds != value)
                {
                    solradexOscilloscope.MonitorSeconds = value;
                    RaisePropertyChanged("MonitorSeconds");
                }
            }
        }

        public bool IsTestMode
        {
            get
            {
                return solradexOscilloscope.IsTestMode;
            }
            set
            {
                // The setter raises nothing itself. The model's own IsTestMode change reaches
                // bindings through OnModelPropertyChanged, which also refreshes CanStart and
                // CanStop.
                if (solradexOscilloscope.IsTestMode != value)
                {
                    solradexOscilloscope.IsTestMode = value;
                }
            }
        }


        public SolradexDeviceChannel SelectedDeviceChannel
        {
            get
            {
                return GetProperty(() => SelectedDeviceChannel);
            }
            set
            {
                // There is no equality guard here, so reselecting the same channel still asks the
                // model to show that channel's Y axis. The value is passed on as is, including
                // null.
                this.SetProperty(() => SelectedDeviceChannel, value);
                solradexOscilloscope.ShowYAxisOfChannel(value);
            }
        }
        //Lock Variable

        public bool CanXDiminish => (solradexOscilloscope.IsContainData && (!solradexOscilloscope.IsCapturing));

        /// <summary>
        /// The Can... flags are computed from the model on each read and cached nowhere, so
        /// bindings pick up new values only when OnModelPropertyChanged raises their names.
        /// </summary>
        public bool CanYDiminish => (solradexOscilloscope.IsContainData && (!solradexOscilloscope.IsCapturing));

        /// <summary>
        /// Zoom-fit is allowed during a capture even before any data exists, unlike the other data
        /// actions, which need both data and an idle capture.
        /// </summary>
        public bool CanZoomFit => (solradexOscilloscope.IsContainData || solradexOscilloscope.IsCapturing);

        /// <summary>
        /// Editing depends only on capture state; online and test mode play no part.
        /// </summary>
        public bool CanEdit => (!solradexOscilloscope.IsCapturing);

        public bool CanOpen => (!solradexOscilloscope.IsCapturing);

        /// <summary>
        /// In test mode only the capture state matters; otherwise the device must also be online.
        /// For example, test mode on, offline and idle gives true, while test mode off, offline and
        /// idle gives false.
        /// </summary>
        public bool CanStart => ((solradexOscilloscope.IsTestMode) ? (!solradexOscilloscope.IsCapturing) : (solradexOscilloscope.IsOnline && (!solradexOscilloscope.IsCapturing)));

        /// <summary>
        /// Mirror of CanStart: stopping needs a capture in progress, and also needs the device
        /// online when not in test mode.
        /// </summary>
        public bool CanStop => ((solradexOscilloscope.IsTestMode) ? solradexOscilloscope.IsCapturing : (solradexOscilloscope.IsOnline && solradexOscilloscope.IsCapturing));

        public bool CanSave => (!solradexOscilloscope.IsCapturing);

        public bool CanExportCSV => (solradexOscilloscope.IsContainData && (!solradexOscilloscope.IsCapturing));

        public bool CanClear => (solradexOscilloscope.IsContainData && (!solradexOscilloscope.IsCapturing));

        public bool CanAnalysis => (solradexOscilloscope.IsContainData && (!solradexOscilloscope.IsCapturing));

        public bool CanScreenshot => (solradexOscilloscope.IsContainData && (!solradexOscilloscope.IsCapturing));
        #endregion

        #region Constructors

        /// <summary>
        /// base(oscilloscope.Device) dereferences the argument, so a null model throws before any
        /// field is set. The interaction switches are stored before Init sets Key.
        /// IsEnablePointMarker is not assigned here, so no channel is touched during construction.
        /// </summary>
        public SolradexOscilloscopeViewModel(SolradexOscilloscope oscilloscope)
            : base(oscilloscope.Device)
        {
            this.solradexOscilloscope = oscilloscope;
            this.IsEnableWheelZoom = true;
            this.IsEnableZoomFit = true;
            this.IsEnablePan = true;
            this.IsEnableXDrag = true;
            this.IsEnableYDrag = true;
            this.IsEnableZoomBox = true;
            this.IsEnableVerticalSlice = true;

            // Assigned as a delegate so the path text can be recomputed later, while ToolTip is
            // computed once right here. Both rely on solradexOscilloscope already being set two
            // lines above.
            this.GetNodeFullPath = GetDocumentPanelToolTipDisplayName;
            this.ToolTip = GetDocumentPanelToolTipDisplayName();

            Init();

            // This handler and the language handler below are the two subscriptions that OnDispose
            // removes; any new subscription added here needs a matching removal there.
            oscilloscope.PropertyChanged += OnModelPropertyChanged;

            UIFrameworkManager.LanguageManager.LanguageChanged += OnLanguageChanged;
        }

        /// <summary>
        /// Called once from the constructor, after the interaction switches are set, to give the
        /// panel its Key.
        /// </summary>
        private void Init()
        {
            this.Key = "CMS_SolradexOscilloscope";
        }

        /// <summary>
        /// Runs on every language change through OnLanguageChanged, reloading the panel's display
        /// name.
        /// </summary>
        public void AdjustLang()
        {
            this.ReloadDisplayName();
        }

        private object GetDocumentPanelToolTipDisplayName()
        {
            // The null-conditional chain yields null when the model or its tree node is missing,
            // instead of throwing.
            return solradexOscilloscope?.TreeNodeItem?.GetTreeNodeLayerDisplayName();
        }
        #endregion

        #region Action Function

        public bool CheckChannelGroupNameRepeat(string name)
        {
            // Delegates to the model; this view model keeps no group names of its own.
            return solradexOscilloscope.CheckChannelGroupNameRepeat(name);
        }

        public string GetUnusedGroupName()
        {
            return solradexOscilloscope.GetUnusedGroupName();
        }

        public void LoadGroup(string name)
        {
            solradexOscilloscope.LoadChannelGroup(name);
        }

        /// <summary>
        /// Uses the same save-then-clear order as switching groups, then has the model create a
        /// group under name. Both notifications are raised so bindings re-read the group list and
        /// the current name.
        /// </summary>
        public void AddGroup(string name)
        {
            ModifyGroup();
            solradexOscilloscope.Clear();
            //AddNewGroup
            solradexOscilloscope.AddChannelGroup(name);
            RaisePropertyChanged("ChannelGroupNames");
            RaisePropertyChanged("ChannelGroupName");
        }

        public void ModifyGroup()
        {
            solradexOscilloscope.ModifyChannelGroup();
        }

        /// <summary>
        /// Unlike AddGroup and the ChannelGroupName setter, this does not call ModifyGroup before
        /// clearing.
        /// </summary>
        public void DeleteGroup()
        {
            solradexOscilloscope.Clear();
            //delete group
            solradexOscilloscope.DeleteChannelGroup();
            //reload
            LoadGroup(solradexOscilloscope.ChannelGroups.ElementAt(0).Name);
            RaisePropertyChanged("ChannelGroupName");
            RaisePropertyChanged("ChannelGroupNames");
        }
        #endregion

        #region Actions
        /// <summary>
        /// Every Can...CommandExecute in this class returns true, so the commands never disable
        /// themselves. Availability is published separately through the Can... properties.
        /// </summary>
        private bool CanOpenCommandExecute()
        {
            return true;
        }
        /// <summary>
        /// Shows a Windows Forms file dialog filtered to .asdscp files; cancelling does nothing.
        /// </summary>
        private void OnOpen()
        {
            OpenFileDialog openFile = new OpenFileDialog();
            openFile.Filter = "Asdscp File (*.asdscp) | *.asdscp";
            openFile.FilterIndex = 1;
            openFile.RestoreDirectory = true;
            if (openFile.ShowDialog() == DialogResult.OK)
            {
                solradexOscilloscope.LoadFromFile(openFile.FileName);
                // Loading replaces model state, so the group list, current group name, frequency
                // and monitor seconds are all raised for bindings to re-read.
                RaisePropertyChanged("ChannelGroupNames");
                RaisePropertyChanged("ChannelGroupName");
                RaisePropertyChanged("SamplingFrequency");
                RaisePropertyChanged("MonitorSeconds");
            }
        }
        private bool CanSaveCommandExecute()
        {
            return true;
        }
        private bool CanExportCSVCommandExecute()
        {
            return true;
        }

        /// <summary>
        /// Suggests a default file name, then lets the model write to whatever path the user
        /// confirms; cancelling writes nothing.
        /// </summary>
        private void OnSave()
        {
            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.Filter = "Asdscp File (*.asdscp) | *.asdscp";
            saveFile.FilterIndex = 1;
            // The suggested name comes from the current local time in a
            // year_month_day_hour_minute_second pattern, with the file extension appended.
            saveFile.FileName = DateTime.Now.ToString("yyyy_MM_dd_hh_mm_ss") + ".asdscp";
            saveFile.RestoreDirectory = true;
            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                string filename = saveFile.FileName.ToString();
                solradexOscilloscope.SaveToFile(filename);
            }
        }

        /// <summary>
        /// Same dialog flow as OnSave, but filtered to CSV and handing the chosen path to the
        /// model's ExportCSV.
        /// </summary>
        private void OnExportCSV()
        {
            SaveFileDialog saveFile = new SaveFileDialog();
            saveFile.Filter = "CSV File (*.csv) | *.csv";
            saveFile.FilterIndex = 1;
            saveFile.FileName = DateTime.Now.ToString("yyyy_MM_dd_hh_mm_ss") + ".csv";
            saveFile.RestoreDirectory = true;
            if (saveFile.ShowDialog() == DialogResult.OK)
            {
                string filename = saveFile.FileName.ToString();
                solradexOscilloscope.ExportCSV(filename);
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
            // Any IsCapturing change that the model raises reaches the Can... flags through
            // OnModelPropertyChanged.
            solradexOscilloscope.Start();
        }
        private bool CanStopCommandExecute()
        {
            return true;
        }

        private void OnStop()
        {
            solradexOscilloscope.Stop();
            // After stopping, moves the vertical slice to channel 0's last X value in seconds. The
            // count check keeps GetDeviceChannel(0) from being called on a group with no channels.
            if (solradexOscilloscope.ChannelGroup.DeviceChannels.Count() > 0)
                VerticalSlicePos = solradexOscilloscope.ChannelGroup.GetDeviceChannel(0).SourceSequence.GetLastX().TotalSeconds;
        }

        private bool CanDeleteGroupCommandExecute()
        {
            return true;
        }
        private void OnDeleteGroup()
        {
            DeleteGroup();
        }

        private bool CanSaveGroupCommandExecute()
        {
            return true;
        }
        private void OnSaveGroup()
        {
            // Writes the current group's settings to the model without clearing data or switching
            // groups.
            ModifyGroup();
        }

        private bool CanClearCommandExecute()
        {
            return true;
        }

        private void OnClear()
        {
            // Clears captured data without touching the group settings.
            solradexOscilloscope.Clear();
        }

        public void ShowFftAnalysisWindow()
        {
            solradexOscilloscope.ShowFftAnalysisWindow();
        }

        public void ShowLoadingDecorator()
        {
            // Begin and complete use the same key, so each ShowLoadingDecorator call is expected
            // to be paired with a HideLoadingDecorator call.
            SetLoadState(new LoadStateEventArgs(LoadState.LoadBegin, "BOP_Loading"));
        }

        public void HideLoadingDecorator()
        {
            SetLoadState(new LoadStateEventArgs(LoadState.LoadComplete, "BOP_Loading"));
        }


        public void OnLanguageChanged(object sender, EventArgs e)
        {
            AdjustLang();
        }

        /// <summary>
        /// Translates model property names into view model notifications. An IsTestMode change
        /// matches both the first and the last check, so it relays IsTestMode and then refreshes
        /// every availability flag.
        /// </summary>
        public void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("IsTestMode"))
            {
                RaisePropertyChanged("IsTestMode");
            }

            // Refreshes the data-dependent flags. CanEdit, CanOpen, CanStart and CanStop do not
            // read IsContainData and are not raised here.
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

            // A connection, online, capture or mode change can alter any state-based flag, so the
            // whole set is raised.
            if (e.PropertyName.Equals("IsConnected") ||
                e.PropertyName.Equals("IsOnline") ||
                e.PropertyName.Equals("IsCapturing") ||
                e.PropertyName.Equals("IsTestMode"))
            {
                RaisePropertyChanged("CanEdit");
                RaisePropertyChanged("CanOpen");
                RaisePropertyChanged("CanSave");
                RaisePropertyChanged("CanStart");
                RaisePropertyChanged("CanStop");
                RaisePropertyChanged("CanXDiminish");
                RaisePropertyChanged("CanYDiminish");
                RaisePropertyChanged("CanZoomFit");
                RaisePropertyChanged("CanExportCSV");
                RaisePropertyChanged("CanClear");
                RaisePropertyChanged("CanAnalysis");
                RaisePropertyChanged("CanScreenshot");
            }
        }

        #endregion

        /// <summary>
        /// 取消訂閱狀態改變事件
        /// </summary>
        protected override void OnDispose()
        {
            // Removes the constructor's two subscriptions. Without this, each event source would
            // keep a reference to this instance through its handler.
            UIFrameworkManager.LanguageManager.LanguageChanged -= OnLanguageChanged;

            if (solradexOscilloscope != null)
                solradexOscilloscope.PropertyChanged -= OnModelPropertyChanged;
            base.OnDispose();
        }
    }

    /// <summary>
    /// Enables a group button by group type. For the Default group only Add is enabled; for any
    /// other type all three actions are. The value must be a SolradexChannelGroupType and the
    /// parameter this class's own ActionType, or Convert throws.
    /// </summary>
    public class GroupTypeToButtonEnableBoolConverter : System.Windows.Data.IValueConverter
    {
        public enum ActionType { Add, Delete, Save }
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is SolradexChannelGroup.SolradexChannelGroupType && parameter is ActionType)
            {
                // Both inputs are re-parsed from their names to get the typed enum values compared
                // below.
                SolradexChannelGroup.SolradexChannelGroupType groupType = (SolradexChannelGroup.SolradexChannelGroupType)Enum.Parse(typeof(SolradexChannelGroup.SolradexChannelGroupType), value.ToString());
                ActionType action = (ActionType)Enum.Parse(typeof(ActionType), parameter.ToString());
                if (groupType == SolradexChannelGroup.SolradexChannelGroupType.Default)
                {
                    return action == ActionType.Delete || action == ActionType.Save ? false : true;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                throw new Exception("Error Type");
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class GetParamSubWithGroupConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // values[0] is the dictionary key and values[1] the dictionary; any other combination
            // throws.
            if (values[0] is int && values[1] is Dictionary<int, IEnumerable<int>>)
            {
                int groupType = (int)values[0];
                // A key absent from the dictionary throws KeyNotFoundException, for example a key
                // of 3 against a dictionary holding keys 1 and 2.
                return ((Dictionary<int, IEnumerable<int>>)values[1])[groupType];
            }
            else
            {
                throw new Exception("Error Type");
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// Multi-binding form of the group-type gate with two extra inputs. An optional third value
    /// forces false when it reads as false, and the second value decides Save for groups that are
    /// not Default. Unlike the single-value converter, mismatched types return false instead of
    /// throwing.
    /// </summary>
    public class GroupStatusToButtonEnableBoolConverter : IMultiValueConverter
    {
        public enum ActionType { Add, Delete, Save }
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool isEnabled;
            if (values != null && values.Count() > 2)
            {
                // values[2] is parsed from its text, so a bool or the text "True" or "False"
                // counts. Anything else is ignored, and the checks below decide.
                if (bool.TryParse(values[2].ToString(), out isEnabled))
                {
                    if (!isEnabled)
                    {
                        return false;
                    }
                }
            }
            // Worked case: a non-Default group with Save, values[1] true and values[2] true gives
            // true. The same inputs with values[2] false return false at the earlier check.
            if (values[0] is SolradexChannelGroup.SolradexChannelGroupType && parameter is ActionType)
            {
                SolradexChannelGroup.SolradexChannelGroupType groupType = (SolradexChannelGroup.SolradexChannelGroupType)Enum.Parse(typeof(SolradexChannelGroup.SolradexChannelGroupType), values[0].ToString());
                ActionType action = (ActionType)Enum.Parse(typeof(ActionType), parameter.ToString());
                if (groupType == SolradexChannelGroup.SolradexChannelGroupType.Default)
                {
                    return action == ActionType.Delete || action == ActionType.Save ? false : true;
                }
                else
                {
                    if (action == ActionType.Save)
                    {
                        // This is a cast, not a parse, so values[1] must be a boxed bool or an
                        // InvalidCastException is thrown.
                        return (bool)values[1];
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            else
            {
                return false;
            }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Despite the converter's name, Convert returns a Visibility, not a bool.
    /// </summary>
    public class ChannelIndexToButtonEnableBoolConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is int)
            {
                int index = (int)value;
                // In each run of four indexes only the middle two show: 0 is Hidden, 1 and 2 are
                // Visible, 3 and 4 are Hidden. A negative index such as -1 has remainder -1 in C#,
                // so it shows.
                return (index % 4 == 0) || (index % 4 == 3) ? Visibility.Hidden : Visibility.Visible;
            }
            else
            {
                throw new Exception("Error Type");
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Pads hex text to at least eight characters for display and reads it back as hex.
    /// </summary>
    public class Int32ToHexString8DigsConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string result;
            if (value is int)
            {
                // Upper-case hexadecimal digits, left-padded with zeros, e.g. 255 becomes
                // "000000FF", which ConvertBack reads back as 255.
                result = ((int)value).ToString("X");
                // Values already 8 characters long, such as negative ones (-1 gives "FFFFFFFF"),
                // are returned unchanged.
                while (result.Count() < 8)
                {
                    result = "0" + result;
                }
                return result;
            }
            else if (value is string)
            {
                // String input is only padded and not checked for hex digits; for example, "1G"
                // becomes "0000001G", which ConvertBack then turns into -1.
                result = value.ToString();
                while (result.Count() < 8)
                {
                    result = "0" + result;
                }
                return result;
            }
            else
            {
                throw new Exception("Error Type");
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string v = value.ToString();
            int result;
            // HexNumber accepts digits without a 0x prefix and allows surrounding whitespace. Text
            // that fails to parse, including more than eight digits such as "100000000", returns
            // -1, the same result as "FFFFFFFF".
            if (int.TryParse(v, System.Globalization.NumberStyles.HexNumber, null, out result))
            {
                return result;
            }
            return -1;
        }
    }

    /// <summary>
    /// Four-character version of the padded hex converter.
    /// </summary>
    public class Int32ToHexStringConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string result;
            if (value is int)
            {
                // Same hexadecimal padding as the 8-digit converter, but to 4 characters, e.g. 42
                // becomes "002A".
                result = ((int)value).ToString("X");
                // Values wider than four digits are left longer; for example, 70000 gives "11170".
                while (result.Count() < 4)
                {
                    result = "0" + result;
                }
                return result;
            }
            else if (value is string)
            {
                // As in the eight-digit converter, string input is padded without any digit check.
                result = value.ToString();
                while (result.Count() < 4)
                {
                    result = "0" + result;
                }
                return result;
            }
            else
            {
                throw new Exception("Error Type");
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string v = value.ToString();
            int result;
            // Same hex parsing as the eight-digit converter; a value above "FFFFFFFF" or any
            // non-hex text gives -1.
            if (int.TryParse(v, System.Globalization.NumberStyles.HexNumber, null, out result))
            {
                return result;
            }
            return -1;
        }
    }

    public class HexToDecimalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Lowercase hex with no padding, for example 255 gives "ff" and -1 gives "ffffffff".
            // The cast throws for any value that is not a boxed int.
            return System.Convert.ToString((int)value, 16);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string v = value.ToString();
            int result;
            // Reads the text back as hex, case-insensitively, returning -1 when it does not parse.
            if (int.TryParse(v, System.Globalization.NumberStyles.HexNumber, null, out result))
            {
                return result;
            }
            return -1;
        }
    }

    /// <summary>
    /// Turns a list of frequencies in hertz into kilohertz labels, one per item, in the same order.
    /// </summary>
    public class SampFreqListToStrListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value fails this type test and so reaches the throw.
            if (value is IEnumerable<int>)
            {
                IEnumerable<int> list = value as IEnumerable<int>;
                List<string> temp = new List<string>();
                if (list == null)
                {
                    return temp;
                }
                foreach (var item in list)
                {
                    // Values under 1000 keep their fraction, e.g. 500 gives "0.5K", formatted with
                    // the current culture's decimal separator.
                    if (item < 1000)
                    {
                        double result = item / 1000.0;
                        temp.Add(result.ToString() + "K");
                    }
                    else
                    {
                        // Integer division drops any remainder: 8000 gives "8K" and 1500 gives
                        // "1K".
                        int result = item / 1000;
                        temp.Add(result.ToString() + "K");
                    }
                }
                return temp;
            }
            else
            {
                throw new Exception("Error Type");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class SampFreqToStrConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is int)
            {
                int frequency = (int)value;
                string result = "";
                // Same split as the list converter: 250 gives "0.25K", while 16000 gives "16K" and
                // 1999 gives "1K".
                if (frequency < 1000)
                {
                    double temp = frequency / 1000.0;
                    result = temp.ToString() + "K";
                }
                else
                {
                    int temp = frequency / 1000;
                    result = temp.ToString() + "K";
                }
                return result;
            }
            else
            {
                throw new Exception("Error Type");
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string v = value.ToString();
            // Text such as "16" or "KK", whose first K is not its final character, returns 8000
            // without parsing.
            if (v.IndexOf("K") != (v.Length - 1))
            {
                return 8000;
            }
            v = v.Remove(v.Length - 1);
            double result = 8000;
            // The number before K is parsed with the current culture. A failed parse leaves result
            // at 0, but 8000 is still what gets returned.
            if (double.TryParse(v, out result))
            {
                // Scales back to hertz and rounds to the nearest whole value before the cast, so
                // "0.5K" gives 500 and "0.3334K" gives 333.
                return (int)Math.Round(result * 1000);
            }
            return 8000;
        }
    }
}
