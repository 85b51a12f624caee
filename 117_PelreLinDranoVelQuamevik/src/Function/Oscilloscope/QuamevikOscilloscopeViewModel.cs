/*
 * Wraps a QuamevikOscilloscope model so a WPF view can bind to its capture settings, channel
 * group, device channels and capture state. UI commands become calls on the model: open and save
 * scope files, start and stop capture, export CSV, and add or remove channels. The constructor
 * subscribes to the model's PropertyChanged and scope start/stop events and relays them as change
 * notifications. Most of these recompute the Can* flags that depend on connection, capture and
 * data state. The converters below turn group types into button enable flags, integers into hex
 * text and sampling frequencies into kilohertz labels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Collections.Specialized;
using System.Windows.Data;
using System.Linq.Expressions;
using System.Collections.ObjectModel;
using System.Globalization;

using System.Windows.Forms;
using PelreLin.DranoVel.UIFramework.Mvvm;

using PelreLin.DranoVel.IntelliSense.Module;

using PelreLin.DranoVel.Quamevik.GUI;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Channel;
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using ICSharpCode.AvalonEdit.CodeCompletion;
using PelreLin.DranoVel.Tag.Type;

using PelreLin.DranoVel.SignalIO.Sequence;

namespace PelreLin.DranoVel.Quamevik.Function.Oscilloscope
{
    /// <summary>
    /// View model for one oscilloscope document panel. Every model-backed property reads through
    /// quamevikOscilloscope, so the model passed to the constructor must not be null.
    /// </summary>
    public class QuamevikOscilloscopeViewModel : QuamevikDocumentPanel, ICanvasControlViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Extension appended to the default file name that OnExportCSV offers in its save dialog.
        /// </summary>
        private const string FILE_CSV = ".csv";
        /// <summary>
        /// Assigned once in the constructor and never replaced. All settings, state checks and
        /// commands go through this model.
        /// </summary>
        private QuamevikOscilloscope quamevikOscilloscope;

        /// <summary>
        /// Exposes the same chart object whose channel slots IsEnablePointMarker and OnStop walk by
        /// index.
        /// </summary>
        public  XyOscilloscope Oscilloscope
        {
            get
            {
                return this.quamevikOscilloscope.deviceDataXyOscilloscope;
            }
        }

        #region 屬性

        /// <summary>
        /// View-only toggle stored through the base class's GetProperty/SetProperty. The equality
        /// guard means SetProperty runs only on a real change, and Init turns it on.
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
                    SetProperty(() => IsEnableWheelZoom, value);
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
                    SetProperty(() => IsEnableZoomFit, value);
            }
        }

        /// <summary>
        /// Before storing the flag, the setter copies it to every channel slot from 0 to
        /// MaxChannelNumber - 1. Each slot returned by GetChannel must be an XyChannel, or the cast
        /// throws InvalidCastException.
        /// </summary>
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
                    for (int i = 0; i < this.quamevikOscilloscope.deviceDataXyOscilloscope.MaxChannelNumber; i++)
                    {
                        ((XyChannel)this.quamevikOscilloscope.deviceDataXyOscilloscope.GetChannel(i)).IsPointMarker = value;
                    }

                    SetProperty(() => IsEnablePointMarker, value);
                }
            }
        }

        /// <summary>
        /// The flag lives on the model, not in this view model. When the model reports a change
        /// itself, OnModelPropertyChanged relays the same property name.
        /// </summary>
        public bool IsShowPointMarker
        {
            get
            {
                return this.quamevikOscilloscope.IsShowPointMarker;
            }
            set
            {
                if (this.quamevikOscilloscope.IsShowPointMarker != value)
                {
                    this.quamevikOscilloscope.IsShowPointMarker = value;
                    RaisePropertyChanged("IsShowPointMarker");
                }
            }
        }

        /// <summary>
        /// Unlike the other setters this one has no equality check, so every assignment writes the
        /// model and raises a notification.
        /// </summary>
        public bool IsMultiYAxis
        {
            get
            {
                return this.quamevikOscilloscope.IsMultiYAxis;
            }
            set
            {
                this.quamevikOscilloscope.IsMultiYAxis = value;
                RaisePropertyChanged("IsMultiYAxis");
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
                    SetProperty(() => IsEnablePan, value);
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
                    SetProperty(() => IsEnableXDrag, value);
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
                    SetProperty(() => IsEnableYDrag, value);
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
                    SetProperty(() => IsEnableZoomBox, value);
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
                    SetProperty(() => IsEnableVerticalSlice, value);
            }
        }

        /// <summary>
        /// Position of the vertical slice line, which OnStop moves to the last captured X. The type
        /// is object, so != compares references, and an equal value boxed again still counts as a
        /// change.
        /// </summary>
        public object VerticalSlicePos
        {
            get
            {
                return GetProperty(() => VerticalSlicePos);
            }
            set
            {

                if (VerticalSlicePos != value)
                    SetProperty(() => VerticalSlicePos, value);
            }
        }

        /// <summary>
        /// Bindings re-read this only when OnModelPropertyChanged raises "CanXDiminish". That
        /// happens after the model reports IsContainData, IsConnected, IsCapturing or IsTestMode.
        /// </summary>
        public bool CanXDiminish
        {
            get
            {
                /* Set XDiminish Function:
                 * Step.1. If sampling data -> return false.
                 * Seep.2. If has data -> return true. */
                return this.quamevikOscilloscope.IsContainData && !this.quamevikOscilloscope.IsCapturing;
            }
        }

        public bool CanYDiminish
        {
            get
            {
                /* Set YDiminish Function:
                 * Step.1. If sampling data -> return false.
                 * Seep.2. If has data -> return true. */
                return this.quamevikOscilloscope.IsContainData && !this.quamevikOscilloscope.IsCapturing;
            }
        }

        public bool CanOpen
        {
            get
            {
                /* Open Function:
                 * Step.1. If sampling data -> return false. */
                return !this.quamevikOscilloscope.IsCapturing;
            }
        }

        /// <summary>
        /// In test mode the connection is ignored and only capture state matters. Traced: test mode
        /// on, disconnected, not capturing gives true. Test mode off with the same state gives
        /// false, because IsConnected is required.
        /// </summary>
        public bool CanStart
        {
            get
            {
                /* Set Start Function:
                 * Step.1. If sampling data -> return false.
                 * Step.2. If test mode is on -> return true.
                 * Seep.3. If sending instrution is fail -> return false. */
                return this.quamevikOscilloscope.IsTestMode ? !this.quamevikOscilloscope.IsCapturing : this.quamevikOscilloscope.IsConnected && !this.quamevikOscilloscope.IsCapturing;
            }
        }

        /// <summary>
        /// Mirror of CanStart: it requires capture to be running, plus a connection unless test
        /// mode is on.
        /// </summary>
        public bool CanStop
        {
            get
            {
                /* Set Stop Function:
                 * Step.1. if not sampling data -> return false.
                 * Step.2. if test mode is on -> return true.
                 * Seep.3. if sending instruction is fail -> return false. */
                return this.quamevikOscilloscope.IsTestMode ? this.quamevikOscilloscope.IsCapturing : this.quamevikOscilloscope.IsConnected && this.quamevikOscilloscope.IsCapturing;
            }
        }

        public bool CanSave
        {
            get
            {
                /* Save Function:
                 * Step.1. If sampling data -> return false. */
                return !this.quamevikOscilloscope.IsCapturing;
            }
        }

        public bool CanZoomFit
        {
            get
            {
                /* Zoom Fit Function:
                 * Step.1. if sampling data -> return false.
                 * Seep.2. If has data -> return true. */
                return this.quamevikOscilloscope.IsContainData && !this.quamevikOscilloscope.IsCapturing;
            }
        }

        public bool CanZoomFitToY
        {
            get
            {
                /* Zoom Fit to Y Function:
                 * Step.1. if sampling data -> return false.
                 * Seep.2. If has data -> return true. */
                return this.quamevikOscilloscope.IsContainData && !this.quamevikOscilloscope.IsCapturing;
            }
        }

        /// <summary>
        /// Constant true, so it never needs a change notification.
        /// </summary>
        public bool CanCenterMeasureLine
        {
            get
            {
                return true;
            }
        }

        public bool CanExportCSV
        {
            get
            {
                /* Export CSV Function:
                 * Step.1. If sampling data -> return false.
                 * Seep.2. If has data -> return true. */
                return this.quamevikOscilloscope.IsContainData && !this.quamevikOscilloscope.IsCapturing;
            }
        }

        /// <summary>
        /// Search logic for variable completion, held for bindings. There is no equality guard, so
        /// every set reaches SetProperty.
        /// </summary>
        public ISearchLogic<ICompletionData> ProgrammingVariableSearchLogic
        {
            get
            {
                return GetProperty(() => ProgrammingVariableSearchLogic);
            }
            set
            {
                SetProperty(() => ProgrammingVariableSearchLogic, value);
            }
        }

        /// <summary>
        /// Base types used with the search logic above, stored the same way.
        /// </summary>
        public IEnumerable<BaseType> SearchBaseTypes
        {
            get
            {
                return GetProperty(() => SearchBaseTypes);
            }
            set
            {
                SetProperty(() => SearchBaseTypes, value);
            }
        }
            
        #endregion


        #region Command

        private ICommand openCommand;
        /// <summary>
        /// Built on first read and then cached, so every binding gets the same command instance.
        /// The can-execute delegate is CanOpenCommandExecute, a separate method from the CanOpen
        /// property.
        /// </summary>
        public ICommand OpenCommand
        {
            get
            {
                return this.openCommand ?? (this.openCommand = DelegateCommandFactory.Create(this.OnOpen, this.CanOpenCommandExecute));
            }
        }

        private ICommand saveCommand;
        /// <summary>
        /// Same lazy pattern: it pairs OnSave with CanSaveCommandExecute.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return this.saveCommand ?? (this.saveCommand = DelegateCommandFactory.Create(this.OnSave, this.CanSaveCommandExecute));
            }
        }

        private ICommand xDiminishCommand;
        public ICommand XDiminishCommand
        {
            get
            {
                // Lazily created and paired with OnXDiminish.
                return this.xDiminishCommand ?? (this.xDiminishCommand = DelegateCommandFactory.Create(this.OnXDiminish, this.CanXDiminishCommandExecute));
            }
        }

        private ICommand yDiminishCommand;
        public ICommand YDiminishCommand
        {
            get
            {
                // Lazily created and paired with OnYDiminish.
                return this.yDiminishCommand ?? (this.yDiminishCommand = DelegateCommandFactory.Create(this.OnYDiminish, this.CanYDiminishCommandExecute));
            }
        }

        private ICommand startCommand;
        public ICommand StartCommand
        {
            get
            {
                // Lazily created. Starting goes through the model, whose ScopeStarting and
                // ScopeStarted events update this view model.
                return this.startCommand ?? (this.startCommand = DelegateCommandFactory.Create(this.OnStart, this.CanStartCommandExecute));
            }
        }

        private ICommand stopCommand;
        public ICommand StopCommand
        {
            get
            {
                // Lazily created and paired with OnStop, which also moves the vertical slice after
                // stopping.
                return this.stopCommand ?? (this.stopCommand = DelegateCommandFactory.Create(this.OnStop, this.CanStopCommandExecute));
            }
        }

        private ICommand exportCSVCommand;
        public ICommand ExportCSVCommand
        {
            get
            {
                // Lazily created and paired with OnExportCSV.
                return this.exportCSVCommand ?? (this.exportCSVCommand = DelegateCommandFactory.Create(this.OnExportCSV, this.CanExportCSVCommandExecute));
            }
        }

        private ICommand addChannelCommand;
        public ICommand AddChannelCommand
        {
            get
            {
                // Lazily created. OnAddChannel itself refuses to act while capturing.
                return this.addChannelCommand ?? (this.addChannelCommand = DelegateCommandFactory.Create(this.OnAddChannel, this.CanAddChannelExecute));
            }
        }

        private ICommand removeChannelCommand;
        public ICommand RemoveChannelCommand
        {
            get
            {
                // Lazily created. It removes every channel in SelectedDeviceChannels, not only
                // SelectedDeviceChannel.
                return this.removeChannelCommand ?? (this.removeChannelCommand = DelegateCommandFactory.Create(this.OnRemoveChannel, this.CanRemoveChannelExecute));
            }
        }

        #endregion

        #region 通道組屬性

        /// <summary>
        /// 取捕捉長度清單
        /// </summary>
        public IEnumerable<int> CaptureLengthList
        {
            get
            {
                // Read straight from the model's oscilloscope information on each get.
                return this.quamevikOscilloscope.OscilloscopeInformation.CaptureLengthList;
            }
        }

        /// <summary>
        /// 取數值型態列表
        /// </summary>
        public IEnumerable<string> ValueTypeList
        {
            get
            {
                return this.quamevikOscilloscope.OscilloscopeInformation.ValueTypeList;
            }
        }

        /// <summary>
        /// 取目前通道群組
        /// </summary>
        public QuamevikChannelGroup ChannelGroup
        {
            get
            {
                // Returns the model's current group object itself, so edits through it change the
                // model.
                return this.quamevikOscilloscope.ChannelGroup;
            }
        }

        /// <summary>
        /// 取通道群組名稱列表
        /// </summary>
        public IEnumerable<string> ChannelGroupNames
        {
            get
            {
                // A new list is built on every read, so the binding sees a snapshot. OnOpen raises
                // "ChannelGroupNames" after loading so the snapshot is rebuilt.
                List<string> nameList = new System.Collections.Generic.List<string>();
                foreach (QuamevikChannelGroup group in this.quamevikOscilloscope.ChannelGroups)
                {
                    nameList.Add(group.Name);
                }
                return nameList;
            }
        }

        /// <summary>
        /// 取/寫 目前通道群組名稱
        /// </summary>
        public string ChannelGroupName
        {
            get
            {
                // Renames the current group in place on the model; the setter then raises
                // ChannelGroupName.
                return this.quamevikOscilloscope.ChannelGroup.Name;
            }
            set
            {
                this.quamevikOscilloscope.ChannelGroup.Name = value;
                RaisePropertyChanged("ChannelGroupName");
            }
        }
        #endregion

        #region 取協定安全項目
        public IEnumerable<NormalItem> NormalItems
        {
            get
            {
                // Passed through from the model's information object on each get.
                return this.quamevikOscilloscope.OscilloscopeInformation.NormalItems;
            }
        }
        #endregion

        #region 取取樣頻率列表
        /// <summary>
        /// 取取樣頻率列表
        /// </summary>
        public IEnumerable<int> SamplingFrequencyList
        {
            get
            {
                // Raw frequencies; SampFreqListToStrListConverter below turns them into "K" labels
                // for display.
                return this.quamevikOscilloscope.OscilloscopeInformation.SamplingFrequencyList;
            }
        }
        #endregion

        #region 取/寫 取樣頻率
        public int SamplingFrequency
        {
            get
            {
                return this.quamevikOscilloscope.SamplingFrequency;
            }
            set
            {
                // The model is written and the notification raised only when the value really
                // changes.
                if (this.quamevikOscilloscope.SamplingFrequency != value)
                {
                    this.quamevikOscilloscope.SamplingFrequency = value;
                    RaisePropertyChanged("SamplingFrequency");
                }
            }
        }
        #endregion

        #region 取通道表內所有設備通道成員
        public IEnumerable<QuamevikDeviceChannel> DeviceChannels
        {
            get
            {

                // Each read copies the group's channels into a new list, so every DeviceChannels
                // notification hands the binding a fresh collection.
                List<QuamevikDeviceChannel> deviceChannels = new List<QuamevikDeviceChannel>();
                foreach (QuamevikDeviceChannel deviceChannel in this.quamevikOscilloscope.ChannelGroup.DeviceChannels)
                {
                    deviceChannels.Add(deviceChannel);
                }

                return deviceChannels;
            }
        }
        #endregion

        #region 取/寫 設備通道成員是否全部啟用

        public bool? IsEnableAll
        {
            get
            {
                // Nullable pass-through to the model.
                return this.quamevikOscilloscope.IsEnableAll;
            }

            set
            {
                // The setter raises nothing itself. The view updates when the model reports
                // "IsEnableAll", which OnModelPropertyChanged relays.
                this.quamevikOscilloscope.IsEnableAll = value;
            }
        }

        #endregion

        #region 取/寫 選取多個設備通道成員
        /// <summary>
        /// Created empty in the constructor. There is no setter, so the collection object stays
        /// fixed, and its contents are what OnRemoveChannel removes.
        /// </summary>
        private IEnumerable<QuamevikDeviceChannel> selectedDeviceChannels;
        public IEnumerable<QuamevikDeviceChannel> SelectedDeviceChannels
        {
            get
            {
                return this.selectedDeviceChannels;
            }
        }
        #endregion

        #region 取/寫 通道設備成員刪除 及 顯示Y軸
        /// <summary>
        /// 當使用者選到通道設備成員
        /// 自動顯示該通道對應Y軸
        /// </summary>
        public QuamevikDeviceChannel SelectedDeviceChannel
        {
            get
            {
                return GetProperty(() => SelectedDeviceChannel);
            }
            set
            {
                // The value is stored first, then ShowYAxisOfChannel is called on every
                // assignment, including repeats of the same channel and null.
                SetProperty(() => SelectedDeviceChannel, value);
                this.quamevikOscilloscope.ShowYAxisOfChannel(value);
            }
        }
        #endregion

        #region 取資料型態列表
        /// <summary>
        /// 取資料型態列表
        /// </summary>
        public IEnumerable<QuamevikDeviceChannel.QuamevikDeviceDataType> DeviceDataTypes
        {
            get
            {
                return this.quamevikOscilloscope.OscilloscopeInformation.DeviceDataTypes;
            }
        }
        #endregion

        #region 取/寫 捕捉時間
        public int MonitorSeconds
        {
            get
            {
                // Capture time, stored on the model. OnOpen and OnModelPropertyChanged both raise
                // "MonitorSeconds" so the view follows file loads and model-side changes.
                return this.quamevikOscilloscope.MonitorSeconds;
            }
            set
            {
                if (this.quamevikOscilloscope.MonitorSeconds != value)
                {
                    this.quamevikOscilloscope.MonitorSeconds = value;
                    RaisePropertyChanged("MonitorSeconds");
                }
            }
        }
        #endregion

        #region 取測試模式狀態
        /// <summary>
        /// 取/寫 測試模式 是否開啟
        /// </summary>
        public bool IsTestMode
        {
            get
            {
                return this.quamevikOscilloscope.IsTestMode;
            }
            set
            {
                // Only the model is written here. The "IsTestMode" notification, and the Can*
                // updates that depend on it, come back through OnModelPropertyChanged.
                if (this.quamevikOscilloscope.IsTestMode != value)
                {
                    this.quamevikOscilloscope.IsTestMode = value;
                }

            }
        }
        #endregion

        #region 建構

        /// <summary>
        /// Order matters. The model field is set before Init, and Init's toggle settings go through
        /// GetProperty/SetProperty without touching the model. The model events are subscribed
        /// afterwards, so they cannot fire into a half-built instance.
        /// </summary>
        public QuamevikOscilloscopeViewModel(QuamevikOscilloscope oscilloscope)
        {
            this.quamevikOscilloscope = oscilloscope;

            this.Init();

            // From here on, every model property change passes through OnModelPropertyChanged.
            oscilloscope.PropertyChanged += OnModelPropertyChanged;
            oscilloscope.ScopeStarting += OnScopeStarting;
            oscilloscope.ScopeStarted += OnScopeStarted;
            oscilloscope.ScopeStoping += OnScopeStoping;
            oscilloscope.ScopeStoped += OnScopeStoped;

            // Channel collection changes are relayed as a "DeviceChannels" notification, which
            // makes the binding re-read the copied list.
            quamevikOscilloscope.DeviceChannelCollectionChanged += OnDeviceChannelCollectionChanged;
            this.selectedDeviceChannels = new ObservableCollection<QuamevikDeviceChannel>();
        }
        #endregion

        #region 公用函數
        /// <summary>
        /// 調整顯示語系
        /// </summary>
        public void AdjustLang()
        {
            // Called to refresh the panel's display name after a language change; it only
            // delegates to ReloadDisplayName.
            ReloadDisplayName();
        }

        /// <summary>
        /// 初始化資料
        /// </summary>
        private void Init()
        {
            // Sets the panel key and enables every chart interaction toggle. IsEnablePointMarker
            // is not set here, so its channel loop does not run at construction.
            Key = "CMS_OSCILLOSCOPE";
            IsEnableWheelZoom = true;
            IsEnableZoomFit = true;
            IsEnablePan = true;
            IsEnableXDrag = true;
            IsEnableYDrag = true;
            IsEnableZoomBox = true;
            IsEnableVerticalSlice = true;
        }

        private bool CanOpenCommandExecute()
        {
            // Always true, so the command is enabled whatever the capture state. The CanOpen
            // property carries the capture check.
            return true;
        }

        private void OnOpen()
        {
            // The dialog offers only *.msxscp files. If it is cancelled, nothing is loaded or
            // raised.
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "Msxscp File (*.msxscp) | *.msxscp";
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // After loading, the four properties whose values come from the file are raised.
                // Device channel updates arrive through the model's collection event.
                this.quamevikOscilloscope.LoadFromFile(openFileDialog.FileName);
                RaisePropertyChanged("ChannelGroupNames");
                RaisePropertyChanged("ChannelGroupName");
                RaisePropertyChanged("SamplingFrequency");
                RaisePropertyChanged("MonitorSeconds");
            }
        }

        private void OnSave()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "Msxscp File (*.msxscp) | *.msxscp";
            saveFileDialog.FilterIndex = 1;
            // The default name comes from local time. "hh" is the 12-hour hour, so 14:05:09 yields
            // "_02_05_09" at the end.
            saveFileDialog.FileName = DateTime.Now.ToString("yyyy_MM_dd_hh_mm_ss") + ".msxscp";
            saveFileDialog.RestoreDirectory = true;
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fullFileName = saveFileDialog.FileName.ToString();
                // The chosen path goes straight to the model; nothing is raised afterwards.
                this.quamevikOscilloscope.SaveToFile(fullFileName);
            }

        }

        private bool CanSaveCommandExecute()
        {
            return true;
        }

        private void OnStart()
        {
            // Only delegates. The UI state changes come from the ScopeStarting and ScopeStarted
            // handlers below.
            this.quamevikOscilloscope.Start();
        }

        private void OnStop()
        {
            // The model is stopped first, so the channel sequences read below hold the data just
            // captured.
            this.quamevikOscilloscope.Stop();

            // Channel slots are scanned in index order. The first slot whose sequence exists and
            // has positive capacity sets the slice to its last X, then the loop stops. Example:
            // slot 0 has no sequence and slot 1 has capacity 1000, so slot 1's last X is used. If
            // no slot matches, VerticalSlicePos keeps its previous value.
            for (int i = 0; i < this.quamevikOscilloscope.deviceDataXyOscilloscope.MaxChannelNumber; i++)
            {
                if (this.quamevikOscilloscope.deviceDataXyOscilloscope.GetChannel(i).Sequence != null && ((ISequence)this.quamevikOscilloscope.deviceDataXyOscilloscope.GetChannel(i).Sequence).Capacity > 0)
                {
                    this.VerticalSlicePos = this.quamevikOscilloscope.deviceDataXyOscilloscope.GetChannel(i).Sequence.GetLastX();
                    break;
                }

            }
        }

        private void OnExportCSV()
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = "CSV File (*.csv) | *.csv";
            saveFileDialog.FilterIndex = 1;
            // The default name uses the same time pattern as OnSave, with FILE_CSV appended.
            saveFileDialog.FileName = DateTime.Now.ToString("yyyy_MM_dd_hh_mm_ss") + FILE_CSV;
            saveFileDialog.RestoreDirectory = true;
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string fullFileName = saveFileDialog.FileName.ToString();
                this.quamevikOscilloscope.ExportCSV(fullFileName);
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

        private void OnAddChannel()
        {
            // The guard is needed because CanAddChannelExecute always returns true. While
            // capturing, the click is ignored silently.
            if (this.quamevikOscilloscope.IsCapturing)
                return;

            this.quamevikOscilloscope.AddChannel();
        }

        private void OnRemoveChannel()
        {
            if (this.quamevikOscilloscope.IsCapturing)
                return;

            // Names are copied with ToList before any removal, so changes to the selection during
            // RemoveChannel cannot break the enumeration. An empty selection removes nothing, and
            // a repeated name is passed to RemoveChannel once per occurrence.
            foreach (string name in this.selectedDeviceChannels.Select(s => s.Name).ToList())
            {
                this.quamevikOscilloscope.RemoveChannel(name);
            }
        }

        private bool CanAddChannelExecute()
        {
            return true;
        }

        private bool CanRemoveChannelExecute()
        {
            return true;
        }

        private bool CanStartCommandExecute()
        {
            return true;
        }

        private bool CanStopCommandExecute()
        {
            return true;
        }

        private bool CanExportCSVCommandExecute()
        {
            return true;
        }

        private void OnXDiminish()
        {

        }

        private void OnYDiminish()
        {

        }

        /// <summary>
        /// 觸發屬性更新至介面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Maps model property names to view model names. Several branches can match one name:
            // "IsTestMode" raises itself here and also refreshes the Can* flags in the last
            // branch.
            if (e.PropertyName.Equals("IsTestMode"))
            {
                RaisePropertyChanged("IsTestMode");
            }

            if (e.PropertyName.Equals("IsShowPointMarker"))
            {
                RaisePropertyChanged("IsShowPointMarker");
            }

            if (e.PropertyName.Equals("MonitorSeconds"))
            {
                RaisePropertyChanged("MonitorSeconds");
            }

            // Data presence drives every flag that needs captured data before it can act.
            if (e.PropertyName.Equals("IsContainData"))
            {
                RaisePropertyChanged("CanSave");
                RaisePropertyChanged("CanZoomFit");
                RaisePropertyChanged("CanZoomFitToY");
                RaisePropertyChanged("CanExportCSV");
                RaisePropertyChanged("CanXDiminish");
                RaisePropertyChanged("CanYDiminish");
            }

            if (e.PropertyName.Equals("IsEnableAll"))
            {
                RaisePropertyChanged("IsEnableAll");
            }

            // Connection, capture and test mode state feed every gated Can* property, so all of
            // them are raised together.
            if (e.PropertyName.Equals("IsConnected") || e.PropertyName.Equals("IsCapturing") || e.PropertyName.Equals("IsTestMode"))
            {
                RaisePropertyChanged("CanOpen");
                RaisePropertyChanged("CanSave");
                RaisePropertyChanged("CanStart");
                RaisePropertyChanged("CanStop");
                RaisePropertyChanged("CanXDiminish");
                RaisePropertyChanged("CanYDiminish");
                RaisePropertyChanged("CanZoomFit");
                RaisePropertyChanged("CanZoomFitToY");
                RaisePropertyChanged("CanExportCSV");
            }
        }

        /// <summary>
        /// Refreshes the start and stop flags, then shows the loading decorator. The decorator
        /// stays up until OnScopeStarted or OnScopeStoped hides it.
        /// </summary>
        private void OnScopeStarting(object sender, EventArgs e)
        {
            RaisePropertyChanged("CanStart");
            RaisePropertyChanged("CanStop");
            RaisePropertyChanged("CanExportCSV");

            StopFinished = false;
            ShowLoadingDecorator();
        }

        private void OnScopeStarted(object sender, EventArgs e)
        {
            // The scope is running, so the decorator shown in OnScopeStarting comes down.
            HideLoadingDecorator();
        }

        private void OnScopeStoping(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Reset to false in OnScopeStarting.
        /// </summary>
        private bool StopFinished = false;
        private bool StartFinished = false;
        /// <summary>
        /// Refreshes the same three flags as OnScopeStarting and hides the decorator.
        /// </summary>
        private void OnScopeStoped(object sender, EventArgs e)
        {
            RaisePropertyChanged("CanStart");
            RaisePropertyChanged("CanStop");
            RaisePropertyChanged("CanExportCSV");
            HideLoadingDecorator();
        }

        private void OnDeviceChannelCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Raises "DeviceChannels" for any kind of collection change, so the whole copied list
            // is rebuilt.
            RaisePropertyChanged("DeviceChannels");
        }
        #endregion

    }

    /// <summary>
    /// 通道群組類別轉換為按鈕是否可用 (增加 Add、刪除 Delete、儲存 Save)
    /// </summary>
    public class GroupTypeToButtonEnableBoolConverter : IValueConverter
    {
        /// <summary>
        /// The binding's ConverterParameter must be a boxed ActionType value, or Convert throws.
        /// </summary>
        public enum ActionType
        {
            Add,
            Delete,
            Save
        }

        /// <summary>
        /// For the Oscilloscope group type, Delete and Save are disabled and Add is enabled. Every
        /// other group type enables all three actions.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is QuamevikChannelGroup.QuamevikChannelGroupType && parameter is ActionType)
            {
                // The enum is parsed back from the value's name, which gives the same member the
                // type check already matched.
                QuamevikChannelGroup.QuamevikChannelGroupType deviceState = (QuamevikChannelGroup.QuamevikChannelGroupType)QuamevikChannelGroup.QuamevikChannelGroupType.Parse(typeof(QuamevikChannelGroup.QuamevikChannelGroupType), value.ToString());
                ActionType state = (ActionType)ActionType.Parse(typeof(ActionType), parameter.ToString());

                if (deviceState == QuamevikChannelGroup.QuamevikChannelGroupType.Oscilloscope)
                {
                    if (state == ActionType.Delete || state == ActionType.Save)
                        return false;
                    else
                        return true;
                }
                else
                    return true;
            }

            // Any other value type, including null or a parameter that is not an ActionType, ends
            // here with an exception.
            throw new Exception("Error Type");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// 依群組取對應的參數子項列表
    /// </summary>
    public class GetParamSubWithGroupConverter : IMultiValueConverter
    {
        /// <summary>
        /// values[0] is the group key and values[1] maps keys to sub-parameter lists. Example: 2
        /// with {2: [10, 20]} returns [10, 20]. A key missing from the dictionary makes the indexer
        /// throw KeyNotFoundException.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] is int && values[1] is Dictionary<int, IEnumerable<int>>)
            {
                int group = (int)values[0];
                // The cast to IEnumerable<int> changes nothing, since the dictionary already holds
                // that type.
                return (IEnumerable<int>)((Dictionary<int, IEnumerable<int>>)values[1])[group];
            }

            throw new Exception("Error Type");
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Multi-binding version of the group-type converter. It also lets a second bound value decide
    /// whether Save is enabled.
    /// </summary>
    public class GroupStatusToButtonEnableBoolConverter : IMultiValueConverter
    {
        public enum ActionType
        {
            Add,
            Delete,
            Save
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only values[0] and the parameter are type-checked here. values[1] is read only on
            // the Save branch below.
            if (values[0] is QuamevikChannelGroup.QuamevikChannelGroupType && parameter is ActionType)
            {
                QuamevikChannelGroup.QuamevikChannelGroupType deviceState = (QuamevikChannelGroup.QuamevikChannelGroupType)QuamevikChannelGroup.QuamevikChannelGroupType.Parse(typeof(QuamevikChannelGroup.QuamevikChannelGroupType), values[0].ToString());
                ActionType state = (ActionType)ActionType.Parse(typeof(ActionType), parameter.ToString());
                if (deviceState == QuamevikChannelGroup.QuamevikChannelGroupType.Oscilloscope)
                {
                    if (state == ActionType.Delete || state == ActionType.Save)
                        return false;
                    else
                        return true;
                }
                else
                {
                    // For groups other than Oscilloscope, Save follows values[1], which must be a
                    // boxed bool or the cast throws. Add and Delete stay enabled.
                    if (state == ActionType.Save)
                        return (bool)values[1];
                    else
                    {
                        return true;
                    }
                }
            }
            // Unlike the single-value converter, unmatched input disables the button instead of
            // throwing.
            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    public class ChannelIndexToButtonEnableBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {

            // Returns Visibility.Visible for any input; value and parameter are never read.
            return Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// 16進位趨勢段落的轉型
    /// </summary>
    public class Int32ToHexString8DigsConverter : IValueConverter
    {
        /// <summary>
        /// Negative numbers print as their 32-bit two's-complement hex, so -1 gives "FFFFFFFF" and
        /// needs no padding.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int)
            {
                string result = ((int)value).ToString("X");
                // This pads the upper-case hex text of the value with leading zeros up to 8
                // characters: 255 gives "000000FF". Text that is already 8 characters is returned
                // unchanged.
                while (result.Count() < 8)
                {
                    result = "0" + result;
                }
                return result;
            }
            else if (value is string)
            {
                // String input is padded the same way without checking that it is hex. Text longer
                // than eight characters is returned unchanged.
                string result = value.ToString();
                while (result.Count() < 8)
                {
                    result = "0" + result;
                }
                return result;
            }

            throw new Exception("Error Type");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string hex = value.ToString();
            int resultDez = 0;
            // HexNumber reads the text as base-16 digits, so "000000FF" gives 255. Text that does
            // not parse, such as an empty string, returns -1.
            if (Int32.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out resultDez))
            {
                return resultDez;
            }
            return -1;
        }
    }

    /// <summary>
    /// 16進位趨勢段落的轉型
    /// </summary>
    public class Int32ToHexStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int)
            {
                // Values above 0xFFFF keep their full length, for example 70000 gives "11170".
                string result = ((int)value).ToString("X");
                // Same padding as the 8-digit converter but to 4 characters: 42 gives "002A".
                while (result.Count() < 4)
                {
                    result = "0" + result;
                }
                return result;
            }
            else if (value is string)
            {
                // String input is padded to four characters without any hex check.
                string result = value.ToString();
                while (result.Count() < 4)
                {
                    result = "0" + result;
                }
                return result;
            }

            throw new Exception("Error Type");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string hex = value.ToString();
            int resultDez = 0;
            // This reads the text as hex, so "002A" gives 42, the value Convert was given.
            if (Int32.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out resultDez))
            {
                return resultDez;
            }
            return -1;
        }
    }

    /// <summary>
    /// 十六進位的轉型
    /// </summary>
    public class HexToDecimalConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Lower-case hex with no padding, so 255 gives "ff". The unboxing cast throws if the
            // value is not an int.
            return System.Convert.ToString((int)value, 16);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string hex = value.ToString();
            int resultDez = 0;
            // HexNumber accepts both upper- and lower-case digits, so "ff" and "FF" both give 255,
            // and unparsable text returns -1.
            if (Int32.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out resultDez))
            {
                return resultDez;
            }
            return -1;
        }
    }
    /// <summary>
    /// 取樣頻率列表的轉型
    /// </summary>
    public class SampFreqListToStrListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is IEnumerable<int>)
            {
                IEnumerable<int> freqList = value as IEnumerable<int>;

                List<string> temp = new List<string>();
                if (freqList == null)
                    return temp;

                foreach (int freq in freqList)
                {
                    // Frequencies below 1000 use floating division, so 500 gives "0.5K", printed
                    // with the current culture's decimal separator.
                    if (freq < 1000)
                    {
                        double freqK = (double)freq / 1000;
                        temp.Add(freqK.ToString() + "K");
                    }
                    else
                    {
                        // From 1000 up, integer division drops the remainder, so 1500 gives "1K"
                        // and 44100 gives "44K".
                        int freqK = freq / 1000;
                        temp.Add(freqK.ToString() + "K");
                    }
                }
                return temp;
            }

            // Input that is not a sequence of int, including null, throws here.
            throw new Exception("Error Type");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
