using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Solradex.Function.Communication;
using PelreLin.DranoVel.Solradex.Function.Parameter.Utility.FileFormatManager;
using PelreLin.DranoVel.Solradex.Product;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Solradex.Function.Parameter
{
    /// <summary>
    /// The drive's parameters, in the groups the DDF (or the drive, after UploadConfigurations)
    /// describes. A parameter is found by group and item number: P groups are 0.., hidden groups
    /// -1.., so (2, 19) is P2-19 at address 0x0226 and (-3, 32) the hidden H3-32 at 0xFD40.
    /// Reads and writes go through the device's communication, one parameter at a time.
    /// </summary>
    public class SolradexParameterSetting : SolradexNodeBase, ISolradexParameterSetting, IParametersUnit
    {
        public const string NODE_NAME = "ParameterSetting";
        public const string SELECTEDLIST = "Selected List";
        public const string FILE_EXTENSION = "par";

        /// <summary>Groups built once per model, firmware and language, shared by devices of the same kind.</summary>
        private static readonly Dictionary<string, List<KeyValuePair<SolradexParameterGroup, List<SolradexConfiguration>>>> ConfigurationCache =
            new Dictionary<string, List<KeyValuePair<SolradexParameterGroup, List<SolradexConfiguration>>>>();

        private List<SolradexParameterGroup> groups = new List<SolradexParameterGroup>();
        private readonly Dictionary<string, IParameterItem[]> totalParameter = new Dictionary<string, IParameterItem[]>();
        private readonly Dictionary<string, ParameterCustomerGroup> customerParameterGroup = new Dictionary<string, ParameterCustomerGroup>();
        private ITreeNodeItem sourceNode;
        private FrameworkElement parameterSettingView;

        public SolradexParameterSetting(ISolradexResource resource) : base(resource)
        {
            this.ToolName = NODE_NAME;
            this.Enable = true;
            this.SelectedParameterGroup = new SelectedParameterGroup(this);
            this.customerParameterGroup.Add(SELECTEDLIST, this.SelectedParameterGroup);
            this.SelectedParameterGroup.CollectionChanged += this.SolradexParameterGroup_OnDataChanged;
            this.ParserDdfXml();
        }

        #region Properties

        public List<SolradexParameterGroup> Groups => this.groups;

        public Dictionary<string, IParameterItem[]> TotalParameter => this.totalParameter;

        public Dictionary<string, ParameterCustomerGroup> CustomerParameterGroup => this.customerParameterGroup;

        public SelectedParameterGroup SelectedParameterGroup { get; private set; }

        /// <summary>True when the groups came from the drive (UploadConfigurations), so a project file keeps them.</summary>
        public bool NeedUpdateConfigurationData { get; set; }

        public string DeviceName => this.deviceReource?.DeviceName;

        public bool AllowSettingCustomerGroup => true;
        public bool AllowUpdateContinuously => true;
        public bool AllowDownload => this.IsConnected;
        public bool AllowUpload => this.IsConnected;
        public bool AllowWrite => this.IsConnected;
        public bool AllowRead => this.IsConnected;
        public bool IsDeviceBeginMonitor => this.deviceReource != null && this.deviceReource.IsOnLine;
        public bool NeedUpdateAllParams => false;
        public bool IsMaxValueVisible => true;
        public bool IsMinValueVisible => true;
        public bool IsBufferValueEnable => true;

        public override event EventHandler OnDataChanged;
        public event NotifyCollectionChangedEventHandler CustomerGroupCollectionChanged;
        public event EventHandler GroupListChanged;
        public event EventHandler ParametersListChanged;
        public event EventHandler DeviceMonitorStatusChanged;
        public event EventHandler AssociationChanging;
        public event EventHandler AssociationChanged;

        #endregion

        #region Building the groups

        private string CacheKey => this.deviceReource.DeviceTypeCode + "|" + this.deviceReource.DeviceDescription?.CurrentVersion + "|" + UIFrameworkManager.LanguageManager.CurrentCulture;

        /// <summary>Builds the groups from the DDF's parameter data, or from the cache when a device of the same kind did so before.</summary>
        private void ParserDdfXml()
        {
            if (this.deviceReource == null)
            {
                return;
            }

            try
            {
                SolradexDeviceTypeCode typeCode = this.deviceReource.DeviceTypeCode;
                string firmware = this.deviceReource.DeviceDescription?.CurrentVersion;
                List<KeyValuePair<SolradexParameterGroup, List<SolradexConfiguration>>> cached;
                List<SolradexParameterGroup> newGroups = new List<SolradexParameterGroup>();
                if (ConfigurationCache.TryGetValue(this.CacheKey, out cached))
                {
                    newGroups.AddRange(cached.Select(pair => new SolradexParameterGroup(typeCode, firmware, pair)));
                }
                else
                {
                    XElement parameterData = this.deviceReource.ReadParameterData();
                    if (parameterData == null)
                    {
                        return;
                    }

                    foreach (XElement groupNode in parameterData.Elements().Where(e => e.Name == SolradexParameterGroup.NODE_NAME || e.Name == "OrphanParameterGroup"))
                    {
                        newGroups.Add(new SolradexParameterGroup(typeCode, firmware ?? string.Empty, groupNode));
                    }

                    ConfigurationCache[this.CacheKey] = newGroups
                        .Select(g => new KeyValuePair<SolradexParameterGroup, List<SolradexConfiguration>>(g, g.Parameters.OfType<SolradexParameter>().Select(p => p.Configure).ToList()))
                        .ToList();
                }

                this.ReplaceGroups(newGroups);
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        private void ReplaceGroups(List<SolradexParameterGroup> newGroups)
        {
            foreach (SolradexParameterGroup group in this.groups)
            {
                group.OnDataChanged -= this.SolradexParameterGroup_OnDataChanged;
            }

            this.groups = newGroups;
            this.totalParameter.Clear();
            foreach (SolradexParameterGroup group in this.groups)
            {
                group.OnDataChanged += this.SolradexParameterGroup_OnDataChanged;
                this.totalParameter[group.Name ?? group.Id ?? this.totalParameter.Count.ToString()] = group.Parameters;
            }

            this.GroupListChanged?.Invoke(this, EventArgs.Empty);
            this.InvokeParametersListChanged();
        }

        /// <summary>
        /// Reads the parameter layout from the drive itself: the group counts, each group's
        /// parameter count and each parameter's configuration (visible, hidden and semi-hidden
        /// groups), and rebuilds the groups from it.
        /// </summary>
        public void UploadConfigurations()
        {
            ISolradexCommunication communication = this.deviceReource?.Communication;
            if (communication == null || !communication.IsConnected)
            {
                return;
            }

            if (!communication.GetGroupLength(out int visableLength, out int hiddenLength, out int semiHiddenLength))
            {
                return;
            }

            XElement source = new XElement("Parameter");
            for (short group = 0; group < visableLength; group++)
            {
                if (communication.GetVisableParameterLengthByGroup(group, out short length))
                {
                    source.Add(this.UploadGroup(group.ToString(), 0, length, (byte)group, (s, n) => { communication.GetVisableConfiguration(s, n, out XElement c); return c; }));
                }
            }

            for (short group = 0; group < hiddenLength; group++)
            {
                if (communication.GetHiddenParameterLengthByGroup(group, out short length))
                {
                    source.Add(this.UploadGroup((-(group + 1)).ToString(), 0x0001, length, (byte)group, (s, n) => { communication.GetHiddenConfiguration(s, n, out XElement c); return c; }));
                }
            }

            for (short group = 0; group < semiHiddenLength; group++)
            {
                if (communication.GetSemiHiddenParameterLengthByGroup(hiddenLength, group, out short length))
                {
                    source.Add(this.UploadGroup("M", 0x0002, length, (byte)group, (s, n) => { communication.GetSemiHiddenConfiguration(hiddenLength, s, n, out XElement c); return c; }));
                }
            }

            SolradexDeviceTypeCode typeCode = this.deviceReource.DeviceTypeCode;
            string firmware = this.deviceReource.DeviceDescription?.CurrentVersion ?? string.Empty;
            List<SolradexParameterGroup> newGroups = source.Elements().Select(e => new SolradexParameterGroup(e, typeCode, firmware)).ToList();
            this.NeedUpdateConfigurationData = true;
            this.ReplaceGroups(newGroups);
            this.OnDataChanged?.Invoke(this, EventArgs.Empty);
        }

        private XElement UploadGroup(string id, int attribute, short length, byte section, Func<byte, byte, XElement> readConfiguration)
        {
            XElement groupNode = new XElement(SolradexParameterGroup.NODE_NAME, new XAttribute("Id", id), new XAttribute("Attribute", attribute.ToString("X4")));
            for (int number = 0; number < length; number++)
            {
                XElement configuration = readConfiguration(section, (byte)number);
                if (configuration != null)
                {
                    groupNode.Add(configuration);
                }
            }

            return groupNode;
        }

        #endregion

        #region Events raised for the views and the device

        internal void SolradexParameterGroup_OnDataChanged(object sender, EventArgs e)
        {
            this.OnDataChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void InvokeParametersListChanged()
        {
            this.ParametersListChanged?.Invoke(this, EventArgs.Empty);
        }

        internal void InvokeCustomerGroupCollectionChanged()
        {
            this.CustomerGroupCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        #endregion

        #region ISolradexParameterSetting

        public List<string> GetGroupIdList()
        {
            return this.groups.Where(g => !g.IsHiddenParameterGroup).Select(g => g.Id).ToList();
        }

        public List<string> GetParametersIdbyGroupId(string groupId)
        {
            SolradexParameterGroup group = this.groups.FirstOrDefault(g => g.Id == groupId);
            return group == null ? new List<string>() : group.Parameters.Select(p => p.Id).ToList();
        }

        /// <summary>The parameter at group and item, found by its address; null when the drive has none there.</summary>
        public IParameterItem GetParameter(int groupNum, int itemNum)
        {
            int address = groupNum >= 0 ? SolradexAddress.GetAddrP(groupNum, itemNum) : SolradexAddress.GetAddrH(-groupNum, itemNum);
            return this.GetParameterByAddress(address);
        }

        public bool GetValueText(int groupNum, int itemNum, out string parameterValueText)
        {
            parameterValueText = string.Empty;
            IParameterItem parameter = this.GetParameter(groupNum, itemNum);
            if (!this.GetValue(ref parameter, false))
            {
                return false;
            }

            parameterValueText = parameter.ValueText;
            return true;
        }

        public bool GetValue(int groupNum, int itemNum, out double parameterValue)
        {
            parameterValue = 0;
            IParameterItem parameter = this.GetParameter(groupNum, itemNum);
            if (!this.GetValue(ref parameter, false))
            {
                return false;
            }

            parameterValue = ((SolradexParameter)parameter).Value;
            return true;
        }

        public bool SetValue(int groupNum, int itemNum, string parameterValueText, bool isSelectedParameter = false, bool isShowResaultMessage = true)
        {
            IParameterItem parameter = this.GetParameter(groupNum, itemNum);
            SolradexParameter solradexParameter = parameter as SolradexParameter;
            solradexParameter?.BufferValueTextVerify(parameterValueText);
            if (solradexParameter == null || solradexParameter.IsBufferValueTextFormatErrorOrOutOfRange)
            {
                this.ShowResultMessage(isShowResaultMessage, "Parameter " + groupNum + "-" + itemNum + " cannot be set to " + parameterValueText + " " + solradexParameter?.BufferValueTextVerifyErrorMessage);
                return false;
            }

            solradexParameter.BufferValueText = parameterValueText;
            if (isSelectedParameter)
            {
                solradexParameter.IsSelectedParameter = true;
            }

            return this.SetValue(ref parameter, isShowResaultMessage);
        }

        /// <summary>Reads the parameter from the drive; the value read becomes both Value and BufferValue.</summary>
        public bool GetValue(ref IParameterItem parameter, bool isShowResultMessage = true)
        {
            SolradexParameter solradexParameter = parameter as SolradexParameter;
            ISolradexCommunication communication = this.deviceReource?.Communication;
            if (solradexParameter == null || solradexParameter.Configure == null || communication == null || !communication.IsConnected)
            {
                this.ShowResultMessage(isShowResultMessage, "Read failed: " + (solradexParameter?.Id ?? "no parameter") + " (not connected)");
                return false;
            }

            if (!communication.GetValue(solradexParameter.Address, out int raw, out SolradexCommunicationExceptionType exceptionType))
            {
                this.ShowResultMessage(isShowResultMessage, "Read failed: " + solradexParameter.Id + " " + exceptionType);
                return false;
            }

            int value = solradexParameter.Configure.Normalize(raw, solradexParameter.Configure.IsUnsigned);
            solradexParameter.Value = value;
            solradexParameter.BufferValue = value;
            solradexParameter.ResetPropertiesAfterLoadFile();
            return true;
        }

        /// <summary>Writes the parameter's BufferValue to the drive; on success it becomes the Value.</summary>
        public bool SetValue(ref IParameterItem parameter, bool isShowResultMessage = true)
        {
            SolradexParameter solradexParameter = parameter as SolradexParameter;
            ISolradexCommunication communication = this.deviceReource?.Communication;
            if (solradexParameter == null || solradexParameter.Configure == null || communication == null || !communication.IsConnected)
            {
                this.ShowResultMessage(isShowResultMessage, "Write failed: " + (solradexParameter?.Id ?? "no parameter") + " (not connected)");
                return false;
            }

            if (!communication.SetValue(solradexParameter.Address, (int)solradexParameter.BufferValue, out SolradexCommunicationExceptionType exceptionType))
            {
                this.ShowResultMessage(isShowResultMessage, "Write failed: " + solradexParameter.Id + " " + exceptionType);
                return false;
            }

            solradexParameter.Value = solradexParameter.BufferValue;
            solradexParameter.ResetPropertiesAfterLoadFile();
            return true;
        }

        public bool GetConfigurationData(out object value, int groupNum, int itemNum, SolradexConfigurationDataItem dataType, bool isShowResultMessage = true)
        {
            value = null;
            SolradexParameter parameter = this.GetParameter(groupNum, itemNum) as SolradexParameter;
            if (parameter == null || parameter.Configure == null)
            {
                this.ShowResultMessage(isShowResultMessage, "No parameter " + groupNum + "-" + itemNum);
                return false;
            }

            switch (dataType)
            {
                case SolradexConfigurationDataItem.Minimum_Value:
                    value = (long)parameter.Configure.Minimum;
                    break;
                case SolradexConfigurationDataItem.Maximum_Value:
                    value = (long)parameter.Configure.Maximum;
                    break;
                default:
                    value = (long)parameter.Configure.Default;
                    break;
            }

            return true;
        }

        private void ShowResultMessage(bool isShowResultMessage, string message)
        {
            if (isShowResultMessage)
            {
                LogService.Warn("[" + this.DeviceName + "] " + message);
            }
        }

        #endregion

        #region IParametersUnit

        public List<string> GetGroupNamePathList() => this.groups.Select(g => g.Name).ToList();

        public IParameterGroup GetGroupbyNamePath(string groupNamePath) => ParametersUnitLib.GetGroupbyName(groupNamePath, this.Groups.ToArray());

        public List<IParameterItem> GetParametersbyGroupNamePath(string groupNamePath) => ParametersUnitLib.GetParametersbyGroupName(groupNamePath, this.totalParameter);

        public IParameterItem GetParameterById(string parameterId, bool isDdfId = false) => ParametersUnitLib.GetParameterById(parameterId, this.totalParameter);

        public IParameterItem GetParameterByAddress(int address) => this.groups.SelectMany(g => g.Parameters).FirstOrDefault(p => p.Address == address);

        public List<string> GetCustomerGroupNameList() => ParametersUnitLib.GetCustomerGroupNameList(this.customerParameterGroup);

        public ParameterCustomerGroup GetCustomerGroupbyName(string groupName) => ParametersUnitLib.GetCustomerGroupbyName(groupName, this.customerParameterGroup);

        public List<IParameterItem> GetAllParameters(IParametersUnit parametersUnit) => this.groups.SelectMany(g => g.Parameters).ToList();

        public Dictionary<IParameterItem, bool> GetValue(IEnumerable<IParameterItem> item)
        {
            Dictionary<IParameterItem, bool> result = new Dictionary<IParameterItem, bool>();
            foreach (IParameterItem parameter in item)
            {
                IParameterItem current = parameter;
                result[parameter] = this.GetValue(ref current, false);
            }

            return result;
        }

        public Dictionary<IParameterItem, bool> SetValue(IEnumerable<IParameterItem> item)
        {
            Dictionary<IParameterItem, bool> result = new Dictionary<IParameterItem, bool>();
            foreach (IParameterItem parameter in item)
            {
                IParameterItem current = parameter;
                result[parameter] = this.SetValue(ref current, false);
            }

            return result;
        }

        public void ImportParameters()
        {
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Parameter files|*." + FILE_EXTENSION };
            if (dialog.ShowDialog() == true)
            {
                this.ParserXml(XElement.Load(dialog.FileName));
            }
        }

        public void ExportParameters()
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog { Filter = "Parameter files|*." + FILE_EXTENSION };
            if (dialog.ShowDialog() == true)
            {
                XElement element = new XElement(NODE_NAME);
                this.AppendXml(element);
                element.Save(dialog.FileName);
            }
        }

        public IParametersUnit ImportCompareParameters(out string compareFilePath)
        {
            compareFilePath = string.Empty;
            Microsoft.Win32.OpenFileDialog dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Parameter files|*." + FILE_EXTENSION };
            if (dialog.ShowDialog() != true)
            {
                return null;
            }

            compareFilePath = dialog.FileName;
            SolradexParameterSetting compare = new SolradexParameterSetting(this.deviceReource);
            compare.ParserXml(XElement.Load(compareFilePath));
            return compare;
        }

        /// <summary>Writes the groups and the customer groups in the current (V1.0.01) layout.</summary>
        public override void AppendXml(XElement source)
        {
            SolradexParamFormatManager.Save(this, source);
        }

        /// <summary>Reads values written by AppendXml (either layout, by the FormatVersion attribute).</summary>
        public override void ParserXml(XElement source)
        {
            SolradexParamFormatManager.Load(this, source);
        }

        public IParameterCustomerGroup CreateCustomerGroup(string groupName)
        {
            ParameterCustomerGroup group = ParametersUnitLib.CreateCustomerGroup(groupName, this.customerParameterGroup, this);
            if (group != null)
            {
                group.CollectionChanged += this.SolradexParameterGroup_OnDataChanged;
                this.InvokeCustomerGroupCollectionChanged();
            }

            return group;
        }

        public void RemoveCustomerGroup(string groupName)
        {
            ParameterCustomerGroup group = ParametersUnitLib.RemoveCustomerGroup(groupName, this.customerParameterGroup);
            if (group != null)
            {
                group.CollectionChanged -= this.SolradexParameterGroup_OnDataChanged;
                this.InvokeCustomerGroupCollectionChanged();
            }
        }

        public void ReplaceSelectedToDefault() => ParametersUnitLib.ReplaceSelectedToDefault(this);

        public void ReplaceAllToDefault() => ParametersUnitLib.ReplaceAllToDefault(this);

        public void ReplaceSelectedToActual() => ParametersUnitLib.ReplaceSelectedToActual(this);

        public void ReplaceAllToActual() => ParametersUnitLib.ReplaceAllToActual(this);

        public void ShowCompareItemSelectedView() => ParametersUnitLib.ShowCompareItemSelectedView(this.DeviceName);

        /// <summary>Loads a parameter file saved by the drive's own software (same XML layout) into the buffer values.</summary>
        public void ImportASDASoftFile()
        {
            this.ImportParameters();
        }

        public bool PreDownloadCheck(out string errorMessage, out string warningMessage)
        {
            warningMessage = string.Empty;
            errorMessage = this.IsConnected ? string.Empty : "Not connected";
            return this.IsConnected;
        }

        public bool PreUploadCheck(out string errorMessage, out string warningMessage)
        {
            return this.PreDownloadCheck(out errorMessage, out warningMessage);
        }

        #endregion

        #region Tree node and view

        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            this.sourceNode = sourceNode;
            this.sourceNode.DoubleClick = new Action(this.OnShowParameterSettingView);
        }

        private void OnShowParameterSettingView()
        {
            if (this.parameterSettingView == null)
            {
                SolradexParameterSettingView view = new SolradexParameterSettingView();
                view.DataContext = new SolradexParameterSettingViewModel(this, this.sourceNode);
                this.parameterSettingView = view;
            }

            UIFrameworkManager.LayoutManager.AddDocumentPanel(this.parameterSettingView);
        }

        public override FrameworkElement GetView()
        {
            return this.parameterSettingView;
        }

        public override void Dispose()
        {
            foreach (SolradexParameterGroup group in this.groups)
            {
                group.OnDataChanged -= this.SolradexParameterGroup_OnDataChanged;
            }

            this.OnDataChanged = null;
            base.Dispose();
        }

        #endregion
    }
}
