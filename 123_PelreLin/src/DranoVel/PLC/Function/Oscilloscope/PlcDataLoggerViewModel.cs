/*
 * Connects a PLC data-logger model to a document panel. It exposes the model's chart, channel
 * groups and device channels, passes button actions to the model, and works out which buttons are
 * enabled. The constructor subscribes to three events: the model's PropertyChanged, the language
 * manager's LanguageChanged and the model's DeviceChannelCollectionChanged. OnDispose removes all
 * three. Model changes reach OnModelPropertyChanged, which raises the dependent Can* names again
 * so their rules are read again. Commands are built on first use and their own can-execute checks
 * return true; the state rules live in the Can* properties instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.ProjectFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Sequence;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// Many members here pass straight through to the wrapped model, so reading them after
    /// OnDispose has nulled the field throws. The Can* properties are the exception: they check for
    /// null first and return false.
    /// </summary>
    public class PlcDataLoggerViewModel : DeviceDocumentPanel, ICanvasControlViewModel, INotifyPropertyChanged
    {
        #region Properties
        /// <summary>
        /// Set once in the constructor and cleared in OnDispose. Every pass-through property and
        /// every command handler reads or writes state through this field.
        /// </summary>
        PlcDataLogger plcOscilloscope;

        /// <summary>
        /// Hands out the model's chart object itself rather than a wrapper, so chart changes made
        /// through it act on the model's data directly.
        /// </summary>
        public PelreLin.DranoVel.SignalIO.Oscilloscope.XyOscilloscope Oscilloscope
        {
            get
            {
                return plcOscilloscope.deviceDataXyOscilloscope;
            }
        }



        // Enable/Disable Wheel Zoom function
        public bool IsEnableWheelZoom
        {
            get
            {
                // GetProperty and SetProperty come from the base class and take a lambda that
                // names the property. The value is stored in the base class, not in a field of
                // this class.
                return GetProperty(() => IsEnableWheelZoom);
            }
            set
            {
                // Compares with the current value first, so an unchanged value makes no
                // SetProperty call.
                if (IsEnableWheelZoom != value)
                {
                    SetProperty(() => IsEnableWheelZoom, value);
                }
            }
        }

        // Enable/Disable Zoom Fit function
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
                    SetProperty(() => IsEnableZoomFit, value);
                }
            }
        }

        // Enable/Disable Point Marker function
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
                    SetProperty(() => IsEnablePointMarker, value);
                }
            }
        }

        // Show/Hide graph marker information
        public bool IsShowPointMarker
        {
            get
            {
                // Unlike the toggles stored in the base class, this value lives on the model.
                // Changes made on the model side are therefore also forwarded by
                // OnModelPropertyChanged.
                return plcOscilloscope.IsShowPointMarker;
            }
            set
            {
                // Raises the notification only when the model's value really changes. A repeated
                // set with the same value raises nothing.
                if (plcOscilloscope.IsShowPointMarker != value)
                {
                    plcOscilloscope.IsShowPointMarker = value;
                    RaisePropertyChanged("IsShowPointMarker");
                }
            }
        }

        public bool IsMultiYAxis
        {
            get { return plcOscilloscope.IsMultiYAxis; }
            // There is no equality check here, so every set writes to the model and raises
            // IsMultiYAxis, even when the value is unchanged.
            set { plcOscilloscope.IsMultiYAxis = value; RaisePropertyChanged("IsMultiYAxis"); }
        }

        // Enable/Disable Pan function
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
                    SetProperty(() => IsEnablePan, value);
                }
            }
        }

        // Enable/Disable Horizontal Drag function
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
                    SetProperty(() => IsEnableXDrag, value);
                }
            }
        }

        // Enable/Disable Vertical Drag function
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
                    SetProperty(() => IsEnableYDrag, value);
                }
            }
        }

        // Enable/Disable Zoom Box function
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
                    SetProperty(() => IsEnableZoomBox, value);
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
                    SetProperty(() => IsEnableVerticalSlice, value);
                }
            }
        }

        /// <summary>
        /// Typed as object so that any axis value can be held. OnStop fills it with the last X of
        /// the first channel holding a sequence.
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
                {
                    SetProperty(() => VerticalSlicePos, value);
                }
            }
        }


        #endregion

        #region Commands

        private System.Windows.Input.ICommand openCommand;
        public System.Windows.Input.ICommand OpenCommand
        {
            get
            {
                // The ?? operator builds the command on the first read and returns the cached
                // instance after that. The same pattern repeats for every command below.
                return openCommand ?? (openCommand = DelegateCommandFactory.Create(OnOpen, CanOpenCommandExecute));
            }
        }

        private System.Windows.Input.ICommand saveCommand;
        public System.Windows.Input.ICommand SaveCommand
        {
            get
            {
                return saveCommand ?? (saveCommand = DelegateCommandFactory.Create(OnSave, CanSaveCommandExecute));
            }
        }

        private System.Windows.Input.ICommand exportCSVCommand;
        public System.Windows.Input.ICommand ExportCSVCommand
        {
            get
            {
                return exportCSVCommand ?? (exportCSVCommand = DelegateCommandFactory.Create(OnExportCSV, CanExportCSVCommandExecute));
            }
        }


        private System.Windows.Input.ICommand xDiminishCommand;
        public System.Windows.Input.ICommand XDiminishCommand
        {
            get
            {
                return xDiminishCommand ?? (xDiminishCommand = DelegateCommandFactory.Create(OnXDiminish, CanXDiminishCommandExecute));
            }
        }

        private System.Windows.Input.ICommand yDiminishCommand;
        public System.Windows.Input.ICommand YDiminishCommand
        {
            get
            {
                return yDiminishCommand ?? (yDiminishCommand = DelegateCommandFactory.Create(OnYDiminish, CanYDiminishCommandExecute));
            }
        }

        private System.Windows.Input.ICommand writeSDCardCommand;
        public System.Windows.Input.ICommand WriteSDCardCommand
        {
            get
            {
                return writeSDCardCommand ?? (writeSDCardCommand = DelegateCommandFactory.Create(OnWriteSDCard, CanWriteSDCardCommandExecute));
            }
        }

        private System.Windows.Input.ICommand startCommand;
        public System.Windows.Input.ICommand StartCommand
        {
            get
            {
                return startCommand ?? (startCommand = DelegateCommandFactory.Create(OnStart, CanStartCommandExecute));
            }
        }

        private System.Windows.Input.ICommand stopCommand;
        public System.Windows.Input.ICommand StopCommand
        {
            get
            {
                return stopCommand ?? (stopCommand = DelegateCommandFactory.Create(OnStop, CanStopCommandExecute));
            }
        }

        private System.Windows.Input.ICommand saveGroupCommand;
        public System.Windows.Input.ICommand SaveGroupCommand
        {
            get
            {
                return saveGroupCommand ?? (saveGroupCommand = DelegateCommandFactory.Create(OnSaveGroup, CanSaveGroupCommandExecute));
            }
        }

        private System.Windows.Input.ICommand deleteGroupCommand;
        public System.Windows.Input.ICommand DeleteGroupCommand
        {
            get
            {
                return deleteGroupCommand ?? (deleteGroupCommand = DelegateCommandFactory.Create(OnDeleteGroup, CanDeleteGroupCommandExecute));
            }
        }

        private System.Windows.Input.ICommand clearCommand;
        public System.Windows.Input.ICommand ClearCommand
        {
            get
            {
                return clearCommand ?? (clearCommand = DelegateCommandFactory.Create(OnClear, CanClearCommandExecute));
            }
        }

        private System.Windows.Input.ICommand addVariableItemsCommand;
        public System.Windows.Input.ICommand AddVariableItemsCommand
        {
            get
            {
                return addVariableItemsCommand ?? (addVariableItemsCommand = DelegateCommandFactory.Create(OnAddVariableItems, CanAddVariableItemsExecute));
            }
        }

        private System.Windows.Input.ICommand removeVariableItemsCommand;
        public System.Windows.Input.ICommand RemoveVariableItemsCommand
        {
            get
            {
                return removeVariableItemsCommand ?? (removeVariableItemsCommand = DelegateCommandFactory.Create(OnRemoveVariableItems, CanRemoveVariableItemsExecute));
            }
        }

        public PlcChannelGroup ChannelGroup
        {
            get
            {
                return plcOscilloscope.ChannelGroup;
            }
        }

        public ObservableCollection<string> ChannelGroupNames
        {
            get
            {
                // Builds a new collection from the model's groups on every read. Adding to the
                // result does not add a group, and callers see only a snapshot taken at read time.
                ObservableCollection<string> groupNames = new ObservableCollection<string>();
                foreach (var group in plcOscilloscope.ChannelGroups)
                {
                    groupNames.Add(group.Name);
                }
                return groupNames;
            }
        }

        public string ChannelGroupName
        {
            // Reads the model's current group directly, so the model must always have a current
            // group.
            get
            {
                return plcOscilloscope.ChannelGroup.Name;
            }
            set
            {
                // A null or empty value is ignored outright: no save, no clear and no
                // notification.
                if (!string.IsNullOrEmpty(value))
                {
                    // The order matters. The current group is first passed to ModifyGroup, the
                    // same call the save-group command runs. The chart data is cleared next, and
                    // only then is the new group loaded. Loading first would apply ModifyGroup to
                    // the wrong group.
                    ModifyGroup();
                    plcOscilloscope.Clear();
                    LoadGroup(value);
                    RaisePropertyChanged("ChannelGroupName");
                }
            }
        }

        public IEnumerable<PlcDeviceChannel> DeviceChannels
        {
            get
            {
                // Copies the current group's channels into a new list on every read.
                // OnDeviceChannelCollectionChanged raises DeviceChannels so that readers fetch a
                // fresh copy.
                List<PlcDeviceChannel> deviceChannels = new List<PlcDeviceChannel>();
                foreach (PlcDeviceChannel item in plcOscilloscope.ChannelGroup.DeviceChannels)
                {
                    deviceChannels.Add(item);
                }
                return deviceChannels;
            }
        }

        IEnumerable<PlcDeviceChannel> selectedDeviceChannels;
        /// <summary>
        /// Read-only. The backing collection is created at the end of the constructor and is the
        /// source that OnRemoveVariableItems removes from.
        /// </summary>
        public IEnumerable<PlcDeviceChannel> SelectedDeviceChannels
        {
            get
            {
                return selectedDeviceChannels;
            }

        }

        public PlcDeviceChannel SelectedDeviceChannel
        {
            get { return GetProperty(() => SelectedDeviceChannel); }
            set
            {
                // Stores the value first and then asks the model to show that channel's Y axis.
                // The model call happens even when the value is unchanged or null.
                SetProperty(() => SelectedDeviceChannel, value);
                plcOscilloscope.ShowYAxisOfChannel(value);
            }
        }

        public PlcLoggerData LoggerData
        {
            get
            {
                return plcOscilloscope.LoggerData;
            }

            set
            {
                // Raises LoggerData only on a real change. When a different object is assigned,
                // bindings re-read the whole logger data.
                if (plcOscilloscope.LoggerData != value)
                {
                    plcOscilloscope.LoggerData = value;
                    RaisePropertyChanged("LoggerData");
                }
            }
        }

        public PlcDataLoggerMode OscilloscopeMode
        {
            get
            {
                return plcOscilloscope.OscilloscopeMode;
            }

            set
            {
                if (plcOscilloscope.OscilloscopeMode != value)
                {
                    plcOscilloscope.OscilloscopeMode = value;
                    RaisePropertyChanged("OscilloscopeMode");
                }

            }
        }

        public bool IsTestMode
        {
            get
            {
                return plcOscilloscope.IsTestMode;
            }
            // The setter raises no notification itself. Listeners are updated only if the model
            // reports IsTestMode, which OnModelPropertyChanged passes on.
            set
            {
                if (plcOscilloscope.IsTestMode != value)
                {
                    plcOscilloscope.IsTestMode = value;
                }
            }
        }
        #endregion

        #region ButtonEnableCondition

        public bool CanXDiminish
        {
            get
            {
                // Every Can* property follows the same three steps. A missing model gives false.
                // An IsEnableUI value from the model decides the result outright. Otherwise a
                // state rule applies. Example: IsEnableUI false gives false even when data exists
                // and no capture runs.
                if (plcOscilloscope == null)
                    return false;

                if (plcOscilloscope.IsEnableUI.HasValue)
                    return plcOscilloscope.IsEnableUI.Value;

                // Enabled only when data exists and no capture is running. With data present but
                // capturing, the result is false.
                return plcOscilloscope.IsContainData && !plcOscilloscope.IsCapturing;
            }
        }

        public bool CanYDiminish
        {
            get
            {
                if (plcOscilloscope == null)
                    return false;

                if (plcOscilloscope.IsEnableUI.HasValue)
                    return plcOscilloscope.IsEnableUI.Value;
                return plcOscilloscope.IsContainData && !plcOscilloscope.IsCapturing;
            }
        }

        public bool CanWriteSDCard
        {
            get
            {
                if (plcOscilloscope == null)
                    return false;

                if (plcOscilloscope.IsEnableUI.HasValue)
                    return plcOscilloscope.IsEnableUI.Value;
                // All three conditions must hold: the device is online, auto mode is not running,
                // and the mode is not Manual. Example: online and idle but in Manual mode gives
                // false.
                return plcOscilloscope.IsOnline && !plcOscilloscope.IsAutoModeRunning && OscilloscopeMode != PlcDataLoggerMode.Manual;
            }
        }



        public bool CanZoomFit
        {
            get
            {
                if (plcOscilloscope == null)
                    return false;

                if (plcOscilloscope.IsEnableUI.HasValue)
                    return plcOscilloscope.IsEnableUI.Value;

                // In Manual mode, fitting is also allowed while a capture is running with no data
                // yet. In other modes, data must exist.
                if (OscilloscopeMode == PlcDataLoggerMode.Manual)
                    return plcOscilloscope.IsContainData || plcOscilloscope.IsCapturing;
                else
                    return plcOscilloscope.IsContainData;
            }
        }

        public bool CanOpen
        {
            get
            {
                if (plcOscilloscope == null)
                    return false;

                if (plcOscilloscope.IsEnableUI.HasValue)
                    return plcOscilloscope.IsEnableUI.Value;

                // Opening is blocked only while a capture runs, because loading a file replaces
                // the model's data.
                return !plcOscilloscope.IsCapturing;
            }
        }

        public bool CanStart
        {
            get
            {
                if (plcOscilloscope == null)
                    return false;

                if (plcOscilloscope.IsEnableUI.HasValue)
                    return plcOscilloscope.IsEnableUI.Value;
                // Outside test mode, starting needs an online device that is not already
                // capturing. In test mode, only "not capturing" is needed. Example: offline and
                // idle gives false normally but true in test mode.
                if (!plcOscilloscope.IsTestMode)
                {
                    return plcOscilloscope.IsOnline && (!plcOscilloscope.IsCapturing);
                }
                return !plcOscilloscope.IsCapturing;
            }
        }

        public bool CanEdit
        {
            get
            {
                if (plcOscilloscope == null)
                    return false;

                if (plcOscilloscope.IsEnableUI.HasValue)
                    return plcOscilloscope.IsEnableUI.Value;
                return !plcOscilloscope.IsCapturing;
            }
        }

        public bool CanStop
        {
            get
            {
                if (plcOscilloscope == null)
                    return false;

                if (plcOscilloscope.IsEnableUI.HasValue)
                    return plcOscilloscope.IsEnableUI.Value;

                // This mirrors CanStart. Stop needs a running capture, and outside test mode the
                // device must also be online. Example: capturing but offline gives false unless in
                // test mode.
                if (!plcOscilloscope.IsTestMode)
                {
                    return plcOscilloscope.IsOnline && (plcOscilloscope.IsCapturing);
                }
                return plcOscilloscope.IsCapturing;
            }
        }

        public bool CanSave
        {
            get
            {
                if (plcOscilloscope == null)
                    return false;

                if (plcOscilloscope.IsEnableUI.HasValue)
                    return plcOscilloscope.IsEnableUI.Value;
                // This rule depends only on capturing, not on IsContainData, so saving is allowed
                // with an empty chart when idle.
                return !plcOscilloscope.IsCapturing;
            }
        }

        public bool CanExportCSV
        {
            get
            {
                if (plcOscilloscope == null)
                    return false;

                if (plcOscilloscope.IsEnableUI.HasValue)
                    return plcOscilloscope.IsEnableUI.Value;
                // Export, Clear, Analysis and Screenshot share this rule: data must be present.
                // Capturing does not block them.
                return plcOscilloscope.IsContainData;
            }
        }

        public bool CanClear
        {
            get
            {
                if (plcOscilloscope == null)
                    return false;

                if (plcOscilloscope.IsEnableUI.HasValue)
                    return plcOscilloscope.IsEnableUI.Value;

                return plcOscilloscope.IsContainData;
            }
        }

        public bool CanAnalysis
        {
            get
            {
                if (plcOscilloscope == null)
                    return false;

                if (plcOscilloscope.IsEnableUI.HasValue)
                    return plcOscilloscope.IsEnableUI.Value;

                return plcOscilloscope.IsContainData;
            }
        }

        public bool CanScreenshot
        {
            get
            {
                if (plcOscilloscope == null)
                    return false;

                if (plcOscilloscope.IsEnableUI.HasValue)
                    return plcOscilloscope.IsEnableUI.Value;

                return plcOscilloscope.IsContainData;
            }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Dereferences oscilloscope before the field is set, so a null argument throws inside the
        /// base-constructor call.
        /// </summary>
        public PlcDataLoggerViewModel(PlcDataLogger oscilloscope)
            : base(oscilloscope.Device)
        {
            plcOscilloscope = oscilloscope;

            // These setters run before the model event is subscribed, so each raises its
            // notification only through the base class.
            IsEnableWheelZoom = true;
            IsEnableZoomFit = true;
            IsEnablePan = true;
            IsEnableXDrag = true;
            IsEnableYDrag = true;
            IsEnableZoomBox = true;
            IsEnableVerticalSlice = true;
            GetNodeFullPath = GetDocumentPanelToolTipDisplayName; // 結構樹的path,不是檔案存放路徑                         
            // The tooltip is computed once here. GetNodeFullPath keeps the delegate so the path
            // can be computed again later.
            ToolTip = GetDocumentPanelToolTipDisplayName();

            Init();

            // This handler, the language handler and the channel-collection handler below must
            // stay paired with the unsubscriptions in OnDispose. The static LanguageChanged event
            // would otherwise keep this view model reachable.
            oscilloscope.PropertyChanged += new PropertyChangedEventHandler(OnModelPropertyChanged);

            UIFrameworkManager.LanguageManager.LanguageChanged += new EventHandler(OnLanguageChanged);

            plcOscilloscope.DeviceChannelCollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(OnDeviceChannelCollectionChanged);

            // Created last, so SelectedDeviceChannels reads null until the constructor finishes.
            selectedDeviceChannels = new ObservableCollection<PlcDeviceChannel>();
        }

        private void Init()
        {
            // A fixed key string identifying this panel kind; AdjustLang's ReloadDisplayName runs
            // under this key.
            Key = "CMS_OSCILLOSCOPE_PLC_DATA_LOGGER";
        }
        #endregion

        #region LocalizeDictionary
        public void AdjustLang()
        {
            // Runs on every LanguageChanged event and recomputes the panel's displayed name for
            // the new language.
            ReloadDisplayName();
        }
        #endregion LocalizantDictionary

        #region ChannelGroup

        /// <summary>
        /// Delegates the duplicate check to the model, which owns the group list.
        /// </summary>
        public bool CheckChannelGroupNameRepeat(string name)
        {
            return plcOscilloscope.CheckChannelGroupNameRepeat(name);
        }

        public string GetUnusedGroupName()
        {
            return plcOscilloscope.GetUnusedGroupName();
        }

        public void LoadGroup(string name)
        {
            // Only switches the model's current group; it raises no notifications. Callers such as
            // DeleteGroup raise ChannelGroupName themselves afterwards.
            plcOscilloscope.LoadChannelGroup(name);
        }

        public void AddGroup(string name)
        {
            // Passes the current group to ModifyGroup and clears the chart before the new group is
            // added, the same order the ChannelGroupName setter uses.
            ModifyGroup();

            plcOscilloscope.Clear();
            plcOscilloscope.AddChannelGroup(name);
            // Both names are raised because the group list has grown and the current group is now
            // the new one.
            RaisePropertyChanged("ChannelGroupNames");
            RaisePropertyChanged("ChannelGroupName");
        }

        public void ModifyGroup()
        {
            plcOscilloscope.ModifyChannelGroup();
        }

        public void DeleteGroup()
        {
            // delete data-logger attribute
            plcOscilloscope.Clear();
            // After the delete, the first remaining group is loaded. ElementAt(0) throws if no
            // group remains, so the model must keep at least one.
            plcOscilloscope.DeleteChannelGroup();
            LoadGroup(plcOscilloscope.ChannelGroups.ElementAt(0).Name);

            RaisePropertyChanged("ChannelGroupName");
            RaisePropertyChanged("ChannelGroupNames");
        }

        public void AddDeviceChannel(VariableItem variableItem)
        {
            // Adds through the model's checked path, unlike OnAddVariableItems, which opens the
            // model's selection window.
            plcOscilloscope.AddVariableWithCheck(variableItem);
        }



        #endregion

        #region ButtonCommandExecute

        private bool CanOpenCommandExecute()
        {
            // Returns true, so the command never disables itself; the state-based rule sits in
            // CanOpen.
            return true;
        }

        private void OnOpen()
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "Plcscp File (*.logscp) | *.logscp|ISP Data Logger File (*.dlg)|*.dlg";
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;
            // A cancelled dialog loads nothing, but both group notifications below are still
            // raised.
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string extension = System.IO.Path.GetExtension(openFileDialog.FileName);
                // The extension is compared exactly and case-sensitively. Example: "run.logscp"
                // loads the file, "old.dlg" is migrated, and "run.LOGSCP" matches neither branch
                // and is ignored.
                if (extension == ".logscp")
                {
                    plcOscilloscope.LoadFromFile(openFileDialog.FileName);
                }
                else if (extension == ".dlg")
                {
                    plcOscilloscope.Migrate(openFileDialog.FileName);
                }
            }

            // A loaded or migrated file can replace the group set, so both the list and the
            // current name are raised.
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
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = "Plcscp File (*.logscp) | *.logscp";
            saveFileDialog.FilterIndex = 1;
            // The default name is the current time as year, month, day, 12-hour hour, minute and
            // second, joined by underscores, with the extension added.
            saveFileDialog.FileName = DateTime.Now.ToString("yyyy_MM_dd_hh_mm_ss") + ".logscp";
            saveFileDialog.RestoreDirectory = true;
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filename = saveFileDialog.FileName.ToString();
                // Writing happens only on OK. A cancel leaves no file and changes nothing.
                plcOscilloscope.SaveToFile(filename);
            }
        }

        private void OnExportCSV()
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = "CSV File (*.csv) | *.csv";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.FileName = DateTime.Now.ToString("yyyy_MM_dd_hh_mm_ss") + ".csv";
            saveFileDialog.RestoreDirectory = true;
            if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filename = saveFileDialog.FileName.ToString();
                // The model writes the CSV. This view model only supplies the path the user chose.
                plcOscilloscope.ExportCSV(filename);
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

        private bool CanWriteSDCardCommandExecute()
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

        private void OnWriteSDCard()
        {
            // action
            plcOscilloscope.WriteSDCard();
        }

        private void OnStart()
        {
            // action
            plcOscilloscope.Start();
        }

        private bool CanStopCommandExecute()
        {
            return true;
        }


        private void OnStop()
        {
            // action
            plcOscilloscope.Stop();
            // After stopping, the loop scans the channel slots in index order. It moves the
            // vertical slice to the last X of the first channel whose sequence exists with
            // Capacity above zero. Example: if slot 0 is empty and slot 1 holds data, the slice
            // goes to slot 1's last X. If no slot qualifies, the slice stays where it was.
            for (var i = 0; i < plcOscilloscope.deviceDataXyOscilloscope.MaxChannelNumber; ++i)
            {
                if (plcOscilloscope.deviceDataXyOscilloscope.GetChannel(i).Sequence != null && plcOscilloscope.deviceDataXyOscilloscope.GetChannel(i).Sequence.Capacity > 0)
                {
                    VerticalSlicePos = plcOscilloscope.deviceDataXyOscilloscope.GetChannel(i).Sequence.GetLastX();
                    // Returns at the first match, so later channels never move the slice.
                    return;
                }
            }
        }

        private bool CanDeleteGroupCommandExecute()
        {
            return true;
        }

        private void OnDeleteGroup()
        {
            // action
            DeleteGroup();
        }

        private bool CanSaveGroupCommandExecute()
        {
            return true;
        }

        private void OnSaveGroup()
        {
            // action
            ModifyGroup();
        }

        private bool CanClearCommandExecute()
        {
            return true;
        }

        private void OnClear()
        {
            // action
            plcOscilloscope.Clear();
        }

        // Decide whether the command that is bound to <AddVariableItemsCommand> can be executed or not.
        private bool CanAddVariableItemsExecute()
        {
            return true;
        }

        // Executes command that is bound to <AddVariableItemsCommand>.
        private void OnAddVariableItems()
        {
            // The channel list cannot change while a capture runs; the command then does nothing
            // at all.
            if (plcOscilloscope.IsCapturing)
            {
                return;
            }

            plcOscilloscope.AddVariableBySelectWindow();
        }

        // Decide whether the command that is bound to <RemoveVariableItemsCommand> can be executed or not.
        private bool CanRemoveVariableItemsExecute()
        {
            return true;
        }

        // Executes a command that is bound to <RemoveVariableItemsCommand>.
        private void OnRemoveVariableItems()
        {
            if (plcOscilloscope.IsCapturing)
            {
                return;
            }

            // ToList takes a snapshot of the selected variables before removing them, so
            // RemoveVariable can change the channel collections without breaking this loop.
            foreach (VariableItem variableItem in selectedDeviceChannels.Select(s => s.VariableItem).ToList())
            {
                plcOscilloscope.RemoveVariable(variableItem);
            }
        }
        #endregion

        public void ShowFftAnalysisWindow()
        {
            // The analysis window belongs to the model; CanAnalysis carries the rule that data
            // must exist.
            plcOscilloscope.ShowFftAnalysisWindow();
        }

        #region Event

        public void OnLanguageChanged(object sender, EventArgs e)
        {
            AdjustLang();
        }

        object GetDocumentPanelToolTipDisplayName()
        {
            // The ?. operators make this return null when the model or its tree node is missing,
            // for example after OnDispose.
            return this.plcOscilloscope?.TreeNodeItem?.GetTreeNodeLayerDisplayName();
        }
        #endregion

        #region PropertyChanged
        public void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Each model property name maps to the view-model names whose values depend on it. The
            // blocks are independent ifs, so one name can match several blocks; IsTestMode matches
            // two.
            if (e.PropertyName.Equals("OscilloscopeMode"))
            {
                RaisePropertyChanged("OscilloscopeMode");
                RaisePropertyChanged("CanWriteSDCard");
            }

            if (e.PropertyName.Equals("IsTestMode"))
            {
                RaisePropertyChanged("IsTestMode");
            }

            if (e.PropertyName.Equals("IsShowPointMarker"))
            {
                RaisePropertyChanged("IsShowPointMarker");
            }

            if (e.PropertyName.Equals("IsAutoModeRunning"))
            {
                RaisePropertyChanged("CanWriteSDCard");
            }

            // Data appearing or disappearing changes the rules that read IsContainData. Example:
            // after a Clear empties the chart, CanExportCSV and CanClear turn false.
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

            // Online, capturing and test mode feed the start/stop, open and edit rules. They also
            // feed the rules that combine data with capturing.
            if (e.PropertyName.Equals("IsOnline") || e.PropertyName.Equals("IsCapturing") || e.PropertyName.Equals("IsTestMode"))
            {
                RaisePropertyChanged("CanOpen");
                RaisePropertyChanged("CanSave");
                RaisePropertyChanged("CanStart");
                RaisePropertyChanged("CanStop");
                RaisePropertyChanged("CanEdit");


                RaisePropertyChanged("CanXDiminish");
                RaisePropertyChanged("CanYDiminish");
                RaisePropertyChanged("CanWriteSDCard");
                RaisePropertyChanged("CanZoomFit");
            }

            // IsEnableUI overrides every Can* rule, so every Can* property that
            // OnModelPropertyChanged raises is raised again here.
            if (e.PropertyName.Equals("IsEnableUI"))
            {
                RaisePropertyChanged("CanSave");
                RaisePropertyChanged("CanClear");
                RaisePropertyChanged("CanAnalysis");
                RaisePropertyChanged("CanScreenshot");

                RaisePropertyChanged("CanOpen");
                RaisePropertyChanged("CanSave");
                RaisePropertyChanged("CanStart");
                RaisePropertyChanged("CanStop");
                RaisePropertyChanged("CanEdit");


                RaisePropertyChanged("CanXDiminish");
                RaisePropertyChanged("CanYDiminish");
                RaisePropertyChanged("CanWriteSDCard");
                RaisePropertyChanged("CanZoomFit");
                RaisePropertyChanged("CanExportCSV");
            }
        }

        private void OnDeviceChannelCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only the name is raised; readers then receive a fresh copy from the DeviceChannels
            // getter.
            RaisePropertyChanged("DeviceChannels");
        }

        #endregion PropertyChanged

        protected override void OnDispose()
        {
            // The language event is static, so unsubscribing it is what lets this instance be
            // freed. It is removed before the model check because it never depended on the model.
            UIFrameworkManager.LanguageManager.LanguageChanged -= OnLanguageChanged;

            if (plcOscilloscope != null)
            {
                plcOscilloscope.PropertyChanged -= OnModelPropertyChanged;
                plcOscilloscope.DeviceChannelCollectionChanged -= OnDeviceChannelCollectionChanged;
                // Nulling the field makes every Can* property return false from here on.
                // Pass-through properties would throw if read.
                plcOscilloscope = null;
            }

            // Base cleanup runs last, after this class has released its own subscriptions.
            base.OnDispose();
        }
    }
}
