using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Monitor.GUI;
using PelreLin.DranoVel.Programming.Monitor.Model;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.UI;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using PelreLin.DranoVel.SignalIO.Sequence;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.VariableTable;
using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using TracerState = PelreLin.DranoVel.Communication.ScopeProtocol.Tracer.ActionOrState;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    /// <summary>
    /// The PLC data tracer (tool node "PLC_DATA_TRACER"), the twin of PlcDataLogger on the
    /// controller's tracer: channel groups of variables, each with its tracer data (sampling and
    /// trigger), captured through the communication manager's tracer calls into one sequence per
    /// channel. Auto mode uploads the device values again and again until Stop; Trigger mode arms
    /// the trigger and uploads the recorded points once it has fired.
    /// </summary>
    public class PlcDataTracer : PlcOscilloscope, INotifyPropertyChanged, IDisposable
    {
        public const string FILE_EXTENSION = ".trascp";
        public const string NODE_NAME = "PLC_DATA_TRACER";

        private static readonly object lockObj = new object();
        private static int instanceCount = 0;

        private readonly IPlcResource deviceResource;
        private readonly PlcOscilloscopeInformation oscilloscopeInformation;
        private readonly AddressManager addressManager;
        private readonly MonitorViewManager moniViewManager;
        private readonly XySequence<TimeSpan, double>[] deviceSequences;
        private readonly List<DeviceBuffer> deviceBuffer = new List<DeviceBuffer>();
        private PlcChannelGroupsManager channelGroupManager;
        private PlcChannelGroup channelGroup;
        private PlcTracerData tracerData;
        private TracerCaptureSetting savingSetting;
        private PlcDataTracerView oscilloscopeView;
        private ITreeNodeItem treeNodeItem;
        private OscilloscopeDataInfo commInfo;
        private PlcDataTracerMode oscilloscopeMode;
        private DateTime beginDateTime;
        private bool isShowPointMarker;
        private bool isMultiYAxis = true;
        private bool isContainData;
        private bool isRunning;
        private bool isTestMode;
        private bool isInitialized;
        internal XyOscilloscope deviceDataXyOscilloscope;

        public Action<DeviceEventArgs> Event_DataChange;
        public event PropertyChangedEventHandler PropertyChanged;
        public event NotifyCollectionChangedEventHandler DeviceChannelCollectionChanged;

        public PlcDataTracer(IPlcResource deviceResource) : base(deviceResource)
        {
            this.deviceResource = deviceResource;
            this.Name = NODE_NAME;
            oscilloscopeInformation = new PlcOscilloscopeInformation(deviceResource);
            addressManager = deviceResource.AddressManager;
            moniViewManager = deviceResource.MoniViewManager;

            tracerData = new PlcTracerData(oscilloscopeInformation);
            channelGroupManager = new PlcChannelGroupsManager(oscilloscopeInformation, new PlcTracerData(oscilloscopeInformation), CheckDispAddress);
            channelGroup = channelGroupManager.GetChannelGroup(0);
            channelGroup.SetScopeInformation(oscilloscopeInformation);

            instanceCount++;
            int channelCount = oscilloscopeInformation.TracerMaxChannelNumber;
            deviceDataXyOscilloscope = new XyOscilloscope(instanceCount.ToString() + "_deviceDataXyOscilloscope_Tracer", channelCount, false);
            deviceSequences = new XySequence<TimeSpan, double>[channelCount];
            for (int index = 0; index < channelCount; index++)
            {
                deviceSequences[index] = new XySequence<TimeSpan, double>(index.ToString(), 0);
                deviceDataXyOscilloscope.GetChannel(index).Sequence = deviceSequences[index];
                deviceDataXyOscilloscope.GetChannel(index).IsShowYAxis = false;
            }
            isInitialized = true;
        }

        #region Properties

        public PlcDataTracerMode OscilloscopeMode
        {
            get { return oscilloscopeMode; }
            set { if (oscilloscopeMode != value) { oscilloscopeMode = value; OnPropertyChanged(nameof(OscilloscopeMode)); } }
        }

        public bool IsShowPointMarker
        {
            get { return isShowPointMarker; }
            set
            {
                isShowPointMarker = value;
                OnPropertyChanged(nameof(IsShowPointMarker));
                foreach (var channel in deviceDataXyOscilloscope.Channels)
                    channel.IsPointMarker = value;
            }
        }

        public bool IsMultiYAxis
        {
            get { return isMultiYAxis; }
            set { isMultiYAxis = value; OnPropertyChanged(nameof(IsMultiYAxis)); }
        }

        public string DeviceName => deviceResource?.DeviceName ?? string.Empty;

        public PlcChannelGroup ChannelGroup => channelGroup;

        public IEnumerable<PlcChannelGroup> ChannelGroups => channelGroupManager.ChannelGroups;

        public PlcTracerData TracerData
        {
            get { return tracerData; }
            set { if (tracerData != value) { tracerData = value; OnPropertyChanged(nameof(TracerData)); } }
        }

        public bool IsContainData
        {
            get { return isContainData; }
            set { if (isContainData != value) { isContainData = value; OnPropertyChanged(nameof(IsContainData)); } }
        }

        public bool IsCapturing
        {
            get { return isRunning; }
            set { if (isRunning != value) { isRunning = value; OnPropertyChanged(nameof(IsCapturing)); } }
        }

        public bool IsTestMode
        {
            get { return isTestMode; }
            set { if (isTestMode != value) { isTestMode = value; OnPropertyChanged(nameof(IsTestMode)); } }
        }

        public ITreeNodeItem TreeNodeItem => treeNodeItem;

        private CommProcessManager ProcessManager => deviceResource?.Communication?.ProcessManager;

        #endregion Properties

        #region Capture

        /// <summary>
        /// Starts a capture of the current group: every channel's address is resolved to its
        /// communication address first; an unresolved one stops the start with a message.
        /// </summary>
        public void Start()
        {
            if (IsCapturing || channelGroup.ChannelNumber == 0)
                return;
            var errors = new List<string>();
            foreach (PlcDeviceChannel device in channelGroup.DeviceChannels)
            {
                string addr = device.VariableItem.Address;
                if (ProcessManager == null || addressManager?.IsValidAddress(addr) != true)
                {
                    errors.Add(string.IsNullOrEmpty(device.VariableItem.TotalPath) ? addr : device.VariableItem.TotalPath);
                    continue;
                }
                if (addr.StartsWith("X") || addr.StartsWith("Y"))
                    addr = addressManager.ConvertRegisterOctToDecimalIfNeed(addr);
                device.VariableItem.CommAddress = ProcessManager.GetRegisterCommunicationAddress(addr);
            }
            if (errors.Count > 0)
            {
                MessageBoxService.Show(string.Join("\n", errors), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                return;
            }

            Clear();
            savingSetting = new TracerCaptureSetting { TracerMode = OscilloscopeMode, TracerData = TracerData, ChannelGroup = PlcChannelGroupsManager.CloneChannelGroup(channelGroup) };
            commInfo = new OscilloscopeDataInfo();
            deviceBuffer.Clear();
            foreach (PlcDeviceChannel device in channelGroup.DeviceChannels)
            {
                var reg = new RegisterData { Type = getRegDataType(device.VariableItem), Addr = device.VariableItem.CommAddress };
                commInfo.Devices.Add(reg);
                deviceBuffer.Add(new DeviceBuffer
                {
                    Type = reg.Type,
                    Addr = reg.Addr,
                    IsEnable = device.IsEnable,
                    MonSequence = deviceSequences.FirstOrDefault(s => s.Name == device.SourceSequence?.Name)
                });
            }
            commInfo.TracerSampConf.SamplingPeriod = (ushort)TracerData.SamplingPeriod;
            commInfo.TracerSampConf.TriggerPosition = (uint)TracerData.TriggerPosition;

            beginDateTime = DateTime.Now;
            IsCapturing = true;
            var manager = ProcessManager;
            if (OscilloscopeMode == PlcDataTracerMode.Auto)
            {
                commInfo.TracerState = TracerState.ActSt_AutoModeRun;
                manager.OnFinishTracerAutoModeSettingEvent += OnFinishAutoModeSetting;
                manager.OnFinishTracerAutoModeUploadEvent += OnFinishAutoModeUpload;
                manager.ExeTracerAutoModeSetting(commInfo);
            }
            else
            {
                manager.OnFinishTracerTriggerModeSettingEvent += OnFinishTriggerModeSetting;
                manager.OnTracerTriggeredUploadEvent += OnTriggeredUpload;
                manager.OnFinishTracerTriggeredUploadEvent += OnFinishTriggeredUpload;
                manager.ExeTracerTriggerModeSetting(commInfo);
            }
        }

        /// <summary>Stops the capture: the tracer is set to stop and the handlers are removed.</summary>
        public void Stop()
        {
            if (!IsCapturing)
                return;
            var manager = ProcessManager;
            if (manager != null)
            {
                manager.OnFinishTracerAutoModeSettingEvent -= OnFinishAutoModeSetting;
                manager.OnFinishTracerAutoModeUploadEvent -= OnFinishAutoModeUpload;
                manager.OnFinishTracerTriggerModeSettingEvent -= OnFinishTriggerModeSetting;
                manager.OnTracerTriggeredUploadEvent -= OnTriggeredUpload;
                manager.OnFinishTracerTriggeredUploadEvent -= OnFinishTriggeredUpload;
                manager.ExeTracerStateSetting(TracerState.ActSt_Stop);
            }
            lock (lockObj)
            {
                IsCapturing = false;
                IsContainData = deviceBuffer.Any(d => d.MonSequence != null && d.MonSequence.Count > 0);
            }
        }

        private void OnFinishAutoModeSetting(ResultStatus result)
        {
            if (result == ResultStatus.Success)
                ProcessManager?.ExeTracerUploadDeviceValue(true);
            else
                Fail("CMS_OSCILLOSCOPE_MSG_TracerAutoModeSettingFailed");
        }

        /// <summary>Appends one value per channel at the time since the start, then asks again.</summary>
        private void OnFinishAutoModeUpload(RegisterValue[] values, ResultStatus result)
        {
            if (result != ResultStatus.Success)
            {
                Fail("CMS_OSCILLOSCOPE_MSG_TracerAutoModeUploadFailed");
                return;
            }
            lock (lockObj)
            {
                TimeSpan time = DateTime.Now - beginDateTime;
                for (int index = 0; index < Math.Min(values.Length, deviceBuffer.Count); index++)
                {
                    if (deviceBuffer[index].IsEnable && deviceBuffer[index].MonSequence != null)
                        deviceBuffer[index].MonSequence.Append(time, ToDouble(deviceBuffer[index].Type, values[index].Value));
                }
                IsContainData = true;
            }
            if (IsCapturing)
                ProcessManager?.ExeTracerUploadDeviceValue(true);
        }

        private void OnFinishTriggerModeSetting(ResultStatus result)
        {
            if (result == ResultStatus.Success)
                ProcessManager?.ExeTracerUploadTriggeredDeviceValue();
            else
                Fail("CMS_OSCILLOSCOPE_MSG_TracerTriggerModeSettingFailed");
        }

        /// <summary>
        /// The recorded points of register regIndex, spaced by the sampling period (ms); the
        /// array of the register's type holds them.
        /// </summary>
        private void OnTriggeredUpload(bool[] bits, short[] words, int[] dwords, long[] lwords, float[] reals, double[] lreals, int regIndex)
        {
            if (regIndex < 0 || regIndex >= deviceBuffer.Count || deviceBuffer[regIndex].MonSequence == null)
                return;
            IEnumerable<double> points;
            switch (deviceBuffer[regIndex].Type)
            {
                case RegisterDataTypes.Type_Bit: points = bits?.Select(b => b ? 1.0 : 0.0); break;
                case RegisterDataTypes.Type_Word: points = words?.Select(w => (double)w); break;
                case RegisterDataTypes.Type_DWord: points = dwords?.Select(d => (double)d); break;
                case RegisterDataTypes.Type_LWord: points = lwords?.Select(l => (double)l); break;
                case RegisterDataTypes.Type_Real: points = reals?.Select(r => (double)r); break;
                default: points = lreals; break;
            }
            lock (lockObj)
            {
                int n = 0;
                foreach (double value in points ?? Enumerable.Empty<double>())
                    deviceBuffer[regIndex].MonSequence.Append(TimeSpan.FromMilliseconds(n++ * TracerData.SamplingPeriod), value);
                IsContainData = n > 0 || IsContainData;
            }
        }

        private void OnFinishTriggeredUpload(ResultStatus result)
        {
            if (result != ResultStatus.Success)
                Fail("CMS_OSCILLOSCOPE_MSG_TracerTriggeredUploadFailed");
            else
                Stop();
        }

        private void Fail(string messageKey)
        {
            Stop();
            UIFrameworkManager.ErrorListManager?.AddItem(ErrorListType.Build, ErrorListItemType.Error,
                UIFrameworkManager.LanguageManager.GetString(messageKey), treeNodeItem?.DisplayName, DeviceName, "");
        }

        private static double ToDouble(RegisterDataTypes type, long value)
        {
            switch (type)
            {
                case RegisterDataTypes.Type_Word: return BitConverter.ToInt16(BitConverter.GetBytes(value), 0);
                case RegisterDataTypes.Type_DWord: return BitConverter.ToInt32(BitConverter.GetBytes(value), 0);
                case RegisterDataTypes.Type_Real: return BitConverter.ToSingle(BitConverter.GetBytes(value), 0);
                case RegisterDataTypes.Type_LReal: return BitConverter.ToDouble(BitConverter.GetBytes(value), 0);
                default: return value;
            }
        }

        public void Clear()
        {
            deviceDataXyOscilloscope.ClearAllChannelsData();
            oscilloscopeView?.ShowMeasuringLine(false);
            IsContainData = false;
        }

        #endregion Capture

        #region Tree node and view

        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            treeNodeItem = sourceNode;
            sourceNode.DoubleClick = OnShowOscilloscopeView;
            sourceNode.Key = "CMS_OSCILLOSCOPE_PLC_DATA_TRACER";
        }

        protected void OnShowOscilloscopeView()
        {
            if (oscilloscopeView == null)
            {
                SetChannelsSequence();
                var viewModel = new PlcDataTracerViewModel(this);
                oscilloscopeView = new PlcDataTracerView(viewModel, oscilloscopeInformation.TracerMaxChannelNumber);
                oscilloscopeView.DataContext = viewModel;
                if (treeNodeItem != null)
                    viewModel.ContentId = treeNodeItem.ContentId;
                viewModel.AdjustLang();
                viewModel.Closed += (sender, e) =>
                {
                    Stop();
                    oscilloscopeView.Dispose();
                    oscilloscopeView = null;
                };
            }
            var panel = oscilloscopeView.DataContext as PlcDataTracerViewModel;
            if (!UIFrameworkManager.LayoutManager.Layouts.Contains(panel))
                UIFrameworkManager.LayoutManager.AddDocumentPanel(oscilloscopeView, true);
            else
                panel.IsActive = true;
        }

        /// <summary>Opens (or activates) the data tracer's document, as a double click on its node does (the shell, 182).</summary>
        public void ShowOscilloscopeView() => OnShowOscilloscopeView();

        public void OnAddVariableToDataTracer(List<VariableModel> selectedVars)
        {
            OnShowOscilloscopeView();
            AddVariableBySelectWindow(selectedVars);
        }

        public void ShowFftAnalysisWindow()
        {
            var view = new PelreLin.DranoVel.Product.Function.Oscilloscope.FftAnalysisView(oscilloscopeInformation.TracerMaxChannelNumber);
            view.DataContext = new PelreLin.DranoVel.Product.Function.Oscilloscope.FftAnalysisViewModel(new FftOscilloscope(deviceDataXyOscilloscope, 256));
            WindowService.CreateWindow("FFT Analysis", view).ShowDialog();
        }

        public void ShowYAxisOfChannel(PlcDeviceChannel channel)
        {
            if (!isMultiYAxis)
                return;
            if (channel?.SourceSequence == null)
            {
                deviceDataXyOscilloscope.ShowYAxis("");
                return;
            }
            deviceDataXyOscilloscope.ShowYAxis(channel.SourceSequence.Name);
            foreach (PlcDeviceChannel item in channelGroup.DeviceChannels)
                item.IsShowYAxis = item.Name == channel.Name;
        }

        #endregion Tree node and view

        #region Channel groups

        public bool CheckChannelGroupNameRepeat(string name) => channelGroupManager.ContainChannelGroup(name);

        public string GetUnusedGroupName() => channelGroupManager.GetUnusedGroupName();

        public void AddChannelGroup(string name)
        {
            if (channelGroupManager.ContainChannelGroup(name))
                throw new Exception("已存在的清單名稱");
            channelGroup.Name = name;
            channelGroup.NameChs = name;
            channelGroup.NameCht = name;
            channelGroup.ChannelGroupType = ChannelGroupType.Customize;
            channelGroupManager.Add(channelGroup, TracerData);
            DeviceChannelCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            channelGroup.IsModified = false;
        }

        public void ModifyChannelGroup()
        {
            channelGroupManager.Modify(channelGroup, TracerData);
            channelGroup.IsModified = false;
        }

        public void DeleteChannelGroup()
        {
            var stored = channelGroupManager.GetChannelGroup(channelGroup.Name);
            if (stored == null)
                throw new Exception("不存在的清單名稱");
            if (stored.ChannelGroupType == ChannelGroupType.Default)
                throw new Exception("預設清單無法移除");
            channelGroupManager.Remove(channelGroup.Name);
            DeviceChannelCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            if (isInitialized)
                Event_DataChange?.Invoke(new DeviceEventArgs { SourceId = SourceId.Oscilloscope });
        }

        public void LoadChannelGroup(string name)
        {
            PlcChannelGroup stored = channelGroupManager.GetChannelGroup(name, out PlcTracerData storedData);
            if (stored == null)
                throw new Exception("Unexist name");
            LoadChannelGroup(stored);
            if (storedData != null)
                TracerData = PlcChannelGroupsManager.CloneTracerData(storedData, CheckDispAddress);
        }

        private void LoadChannelGroup(PlcChannelGroup source)
        {
            channelGroup.Load(source);
            channelGroup.UpdateShowAddress(CheckDispAddress);
            DeviceChannelCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            SetChannelsSequence();
        }

        /// <summary>Gives each channel of the group the sequence of its position.</summary>
        private void SetChannelsSequence()
        {
            for (int index = 0; index < Math.Min(deviceSequences.Length, channelGroup.ChannelNumber); index++)
                channelGroup.GetDeviceChannel(index).SourceSequence = deviceSequences[index];
        }

        #endregion Channel groups

        #region Variables

        public bool CheckDispAddress(string address)
        {
            return !string.IsNullOrEmpty(address) && addressManager != null && addressManager.IsValidUserKeyinVarAddressInTag(address, false);
        }

        public bool CheckChannelNumber(int addChannelNumber)
        {
            int residual = channelGroup.ChannelNumber + addChannelNumber - oscilloscopeInformation.TracerMaxChannelNumber;
            if (residual <= 0)
                return true;
            string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_MoreThan") + " " + residual + " " + UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_Items") + ".";
            MessageBoxService.Show(msg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
            return false;
        }

        /// <summary>The monitor's variable selection, as channel items (at most the channel limit).</summary>
        public IEnumerable<VariableItem> ShowSelectVariableWindow(List<VariableModel> selectedVars = null)
        {
            var result = new List<VariableItem>();
            if (moniViewManager == null)
                return result;
            foreach (MonitorItem item in moniViewManager.GetSelectedMonitorItemsFromView(
                PelreLin.DranoVel.Programming.UI.Utility.Device.DeviceOption.QuickWatchSupportType.NotProgram, selectedVars, null))
            {
                if (result.Count >= oscilloscopeInformation.TracerMaxChannelNumber)
                    break;
                var variable = new VariableItem(item.Name, item.DataType, VarScope.Local, true, item.IsVariable == true ? MainWorkSheetType.Plc : MainWorkSheetType.Pou);
                variable.SourcePath = item.Source;
                variable.Address = item.Address;
                variable.SizeUnit = item.SizeUnit;
                variable.Comment = item.Comment;
                result.Add(variable);
            }
            return result;
        }

        public void AddVariableBySelectWindow(List<VariableModel> selectedVars = null)
        {
            var selected = ShowSelectVariableWindow(selectedVars).ToList();
            if (selected.Count == 0 || !CheckChannelNumber(selected.Count))
                return;
            foreach (VariableItem item in selected)
                AddVariable(item);
        }

        public void AddVariableWithCheck(VariableItem variableItem)
        {
            if (variableItem != null && CheckChannelNumber(1))
                AddVariable(variableItem);
        }

        /// <summary>Adds a channel for the variable on the first sequence no channel uses.</summary>
        public PlcDeviceChannel AddVariable(VariableItem variableItem)
        {
            variableItem.IsShowAddress = CheckDispAddress(variableItem.Address);
            var result = channelGroup.AddDeviceChannel(variableItem);
            if (result == null)
                return null;
            var inUse = channelGroup.DeviceChannels.Select(channel => channel.SourceSequence?.Name).ToList();
            result.SourceSequence = deviceSequences.FirstOrDefault(s => !inUse.Contains(s.Name));
            DeviceChannelCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, result));
            return result;
        }

        public void RemoveVariable(VariableItem variable)
        {
            string sequenceName = channelGroup.RemoveDeviceChannel(variable);
            if (sequenceName == null)
                return;
            DeviceChannelCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, variable));
            if (sequenceName != string.Empty)
                deviceDataXyOscilloscope.GetSequence(sequenceName).Clear();
        }

        #endregion Variables

        #region Files and project

        /// <summary>Saves the last capture: its group, tracer data and the recorded sequences.</summary>
        public void SaveToFile(string filePath)
        {
            if (savingSetting == null)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("PRG_AddressUsageIsntUsed"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
                return;
            }
            var groups = new XElement(CHANNELGROUPS_XML_NODE_NAME);
            savingSetting.AppendXml(groups);
            var scope = new XElement("Scope");
            deviceDataXyOscilloscope.AppendXml(scope);
            new XElement(NODE_NAME, groups, scope).Save(filePath);
        }

        public void LoadFromFile(string filePath)
        {
            Clear();
            XElement root = XElement.Load(filePath);
            savingSetting = TracerCaptureSetting.ParserXml(root.Element(CHANNELGROUPS_XML_NODE_NAME), TracerData, out _);
            OscilloscopeMode = savingSetting.TracerMode;
            if (savingSetting.TracerData != null)
                TracerData = savingSetting.TracerData;
            if (savingSetting.ChannelGroup != null)
                LoadChannelGroup(savingSetting.ChannelGroup);
            XyOscilloscope saved = XyOscilloscope.ParseXml(root.Element("Scope"));
            for (int index = 0; index < Math.Min(saved.MaxChannelNumber, channelGroup.ChannelNumber); index++)
            {
                deviceSequences[index] = saved.Channels.ElementAt(index).Sequence as XySequence<TimeSpan, double>;
                deviceDataXyOscilloscope.Channels.ElementAt(index).Sequence = deviceSequences[index];
                channelGroup.GetDeviceChannel(index).SourceSequence = deviceSequences[index];
            }
            IsContainData = true;
            oscilloscopeView?.ZoomFit();
        }

        /// <summary>
        /// Files of the older stand-alone tracer (".dtr"): their layout is not in this tree, so
        /// they are refused with the "cannot be imported" message.
        /// </summary>
        public bool Migrate(string filePath)
        {
            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("BOP_Err_Msg_File_Cant_Imported"), UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.OK);
            return false;
        }

        public void ExportCSV(string filePath)
        {
            bool done = savingSetting != null && deviceDataXyOscilloscope.ExportCSV(filePath);
            MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(done ? "CMS_PAR_EXPORT_SUCCESS" : "BOP_Err_Msg_File_Cant_Imported"),
                UIFrameworkManager.LanguageManager.GetString(done ? "EPT_DialogBoxInformation" : "EPT_DialogBoxWarning"), "", MessageBoxButton.OK,
                done ? MessageBoxImage.Asterisk : MessageBoxImage.Exclamation, ButtonType.OK);
        }

        public override void AppendXml(XElement source)
        {
            ModifyChannelGroup();
            source.Add(new XAttribute(nameof(OscilloscopeMode), oscilloscopeMode));
            source.Add(new XAttribute("ChannelGroupName", ChannelGroup.Name));
            channelGroupManager.AppendXmlCustomizeGroup(source);
        }

        public override void ParserXml(XElement source)
        {
            channelGroupManager.LoadXmlCustomizeGroup(source);
            if (source.Attribute(nameof(OscilloscopeMode)) is XAttribute mode)
                OscilloscopeMode = (PlcDataTracerMode)Enum.Parse(typeof(PlcDataTracerMode), mode.Value);
            string groupName = source.Attribute("ChannelGroupName")?.Value ?? "Default_1";
            if (channelGroupManager.ContainChannelGroup(groupName))
                LoadChannelGroup(groupName);
        }

        public override object GetLatestProjectStructure()
        {
            ModifyChannelGroup();
            var dataTracer = new Project_DataTracer
            {
                OscilloscopeMode = (PelreLin.DranoVel.ProjectFile.Latest.PlcDataTracerMode)(int)OscilloscopeMode,
                ChannelGroupName = ChannelGroup.Name
            };
            foreach (var group in ChannelGroups)
            {
                Project_ChannelGroup projectGroup = PlcChannelGroup.GetLatestProjectStructure(group);
                projectGroup.ProjectTracerData = channelGroupManager.GetLatestTracerDataProjectStructure(projectGroup);
                dataTracer.ProjectChannelGroupList.Add(projectGroup);
            }
            return dataTracer;
        }

        public override void LoadProjectStructure(Project_Device projectDevice)
        {
            var dataTracer = projectDevice.DataTracer;
            if (dataTracer == null || !dataTracer.ProjectChannelGroupList.Any())
                return;
            channelGroupManager.LoadProjectStructureCustomizeGroup(dataTracer.ProjectChannelGroupList, CheckDispAddress);
            OscilloscopeMode = (PlcDataTracerMode)(int)dataTracer.OscilloscopeMode;
            string groupName = string.IsNullOrEmpty(dataTracer.ChannelGroupName) ? "Default_1" : dataTracer.ChannelGroupName;
            if (channelGroupManager.ContainChannelGroup(groupName))
                LoadChannelGroup(groupName);
        }

        #endregion Files and project

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override void CleanBeforeRemoveToolNode()
        {
            Stop();
            base.CleanBeforeRemoveToolNode();
        }

        public void Dispose()
        {
            Stop();
            oscilloscopeView?.Dispose();
            oscilloscopeView = null;
        }
    }
}
