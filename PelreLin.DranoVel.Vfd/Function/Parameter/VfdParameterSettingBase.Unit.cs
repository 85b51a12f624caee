using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

namespace PelreLin.DranoVel.Vfd.Function.Parameter
{
    /// <summary>
    /// The parameter unit's lookups and switches that the setting's other parts call but no file
    /// held: groups by id or name, parameters by id, address or group and item number (address =
    /// group &lt;&lt; 8 | item), and the customer groups.
    /// </summary>
    public abstract partial class VfdParameterSettingBase
    {
        private bool isDeviceBeginMonitor;

        public event NotifyCollectionChangedEventHandler CustomerGroupCollectionChanged;
        public event EventHandler GroupListChanged;
        public event EventHandler ParametersListChanged;
        public event EventHandler DeviceMonitorStatusChanged;
        public event EventHandler AssociationChanging;
        public event EventHandler AssociationChanged;

        /// <summary>Where the setting's messages go.</summary>
        public IErrorListManager ErrorListManager { get; set; }

        /// <summary>Whether hidden parameters are listed, uploaded and downloaded.</summary>
        public bool EnableHiddenParameter { get; set; }

        public bool AllowSettingCustomerGroup => true;
        public bool AllowUpdateContinuously => true;
        public bool AllowDownload => true;
        public bool AllowUpload => true;
        public bool AllowWrite => true;
        public bool AllowRead => true;
        /// <summary>Whether the page rereads every parameter (set while a file is loaded).</summary>
        public bool NeedUpdateAllParams { get; set; } = true;
        public bool IsMaxValueVisible => true;
        public bool IsMinValueVisible => true;
        public bool IsBufferValueEnable => true;

        /// <summary>Whether the parameter page reads the drive continuously.</summary>
        public bool IsDeviceBeginMonitor
        {
            get { return isDeviceBeginMonitor; }
            set
            {
                if (isDeviceBeginMonitor == value)
                    return;
                isDeviceBeginMonitor = value;
                DeviceMonitorStatusChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>Whether parameters take the widest range of their width instead of the description's limits.</summary>
        public bool DoWidestRange { get; set; }

        private void ParameterViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The page's monitor switch drives the continuous reading.
            if (e.PropertyName == nameof(IsDeviceBeginMonitor) && sender != null)
            {
                var value = sender.GetType().GetProperty(e.PropertyName)?.GetValue(sender) as bool?;
                if (value.HasValue)
                    IsDeviceBeginMonitor = value.Value;
            }
        }

        /// <summary>A group (or a customer group's collection) changed: the setting's data changed.</summary>
        public void VfdParameterGroup_OnDataChanged(object sender, EventArgs e) => RaiseOnDataChanged(sender, e);

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            RefreshLanguageType();
            ReloadParserDdfXml();
        }

        private void VfdResource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Monitoring stops when the drive goes offline.
            if (e.PropertyName == nameof(IVfdResource.IsOnLine) && vfdResource != null && !vfdResource.IsOnLine)
                IsDeviceBeginMonitor = false;
        }

        private void OnCommunicationDisconnecting(object sender, EventArgs e) => IsDeviceBeginMonitor = false;

        private void OnCommunicationUnpredictedFailOccurred(IDeviceCommunication communication) => IsDeviceBeginMonitor = false;

        /// <summary>The text shown for a Modbus exception the drive answered.</summary>
        protected static string GetExceptionTypeString(TalmetorModbusExceptionType exceptionType) =>
            EnumHelper.GetLanguageDescription<Enum>(exceptionType);

        /// <summary>Gives every bit parameter of a bit-mapped parent the parent's value read from the drive.</summary>
        protected void SetBitParentParamToAllBitParamActualValue(VfdParameter parent)
        {
            if (parent == null)
                return;
            foreach (VfdParameter child in AllItems.OfType<VfdParameter>().Where(p => p.ParentParam == parent))
                child.Value = parent.Value;
        }

        /// <summary>Takes the drive's values into the project for the selected parameters.</summary>
        public void ReplaceSelectedToActual() => ReplaceToActual(AllItems.OfType<VfdParameter>().Where(p => p.IsSelectedParameter));

        /// <summary>Takes the drive's values into the project for every parameter.</summary>
        public void ReplaceAllToActual() => ReplaceToActual(AllItems.OfType<VfdParameter>());

        private void ReplaceToActual(IEnumerable<VfdParameter> parameters)
        {
            foreach (VfdParameter parameter in parameters.Where(p => !string.IsNullOrEmpty(p.ValueText)))
                parameter.BufferValue = parameter.Value;
        }

        /// <summary>Takes the UI language as the language the description file's texts are read in.</summary>
        public void RefreshLanguageType() => _languageType = PelreLin.DranoVel.Product.Function.SystemErrorInfo.CommonUtility.GetCurrentLanguage();

        /// <summary>Raised when a download to (or upload from) the drive ends, with whether it succeeded.</summary>
        public event Action<IToolNode, bool> OnDownloadToDeviceFinished;
        public event Action<IToolNode, bool> OnUploadFromDeviceFinished;

        /// <summary>Marks the download item finished (good or failed) and says so.</summary>
        protected void InvokeDownloadFinish(bool success)
        {
            OnDownloadToDeviceFinished?.Invoke(this, success);
            if (downloadItem != null)
            {
                downloadItem.SetStatus(success ? DownloadStatus.Success : DownloadStatus.Failure);
                downloadItem.ResultStatus = success ? ResultStatus.Success : ResultStatus.Failure;
                downloadItem.ProgressStatus = ProgressStatus.Completed;
            }
        }

        protected void InvokeDownloadStop()
        {
            if (downloadItem != null)
                downloadItem.ProgressStatus = ProgressStatus.Aborted;
        }

        protected void InvokeUploadFinish(bool success)
        {
            OnUploadFromDeviceFinished?.Invoke(this, success);
            if (uploadItem != null)
            {
                uploadItem.SetStatus(success ? UploadStatus.Success : UploadStatus.Failure);
                uploadItem.ResultStatus = success ? ResultStatus.Success : ResultStatus.Failure;
                uploadItem.ProgressStatus = ProgressStatus.Completed;
            }
        }

        protected void InvokeUploadStop()
        {
            if (uploadItem != null)
                uploadItem.ProgressStatus = ProgressStatus.Aborted;
        }

        public void RaiseDownloadCompleted(object sender, EventArgs e) => DownloadCompleted?.Invoke(sender, e);

        protected void RaiseGroupListChanged() => GroupListChanged?.Invoke(this, EventArgs.Empty);
        protected void RaiseCustomerGroupCollectionChanged() =>
            CustomerGroupCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        protected void RaiseAssociationChanging() => AssociationChanging?.Invoke(this, EventArgs.Empty);
        protected void RaiseAssociationChanged() => AssociationChanged?.Invoke(this, EventArgs.Empty);

        private IEnumerable<IParameterItem> AllItems => (_groups ?? new List<VfdParameterGroup>()).SelectMany(g => g.Parameters);

        public List<string> GetGroupIdList() => (_groups ?? new List<VfdParameterGroup>()).Select(g => g.Id).ToList();

        public List<string> GetParametersIdbyGroupId(string groupId) =>
            (_groups ?? new List<VfdParameterGroup>()).Where(g => g.Id == groupId).SelectMany(g => g.Parameters).Select(p => p.Id).ToList();

        public IParameterItem GetParameter(int groupNum, int itemNum) => GetParameterByAddress((groupNum << 8) | itemNum);

        public bool GetValueText(int groupNum, int itemNum, out string parameterValueText, bool outputErrorMsg = true) =>
            GetValueText((groupNum << 8) | itemNum, out parameterValueText, outputErrorMsg);

        public bool GetValue(int groupNum, int itemNum, out short parameterValue)
        {
            bool ok = GetValue(groupNum, itemNum, out int value);
            parameterValue = unchecked((short)value);
            return ok;
        }

        /// <summary>Reads the parameter from the drive and gives its value.</summary>
        public bool GetValue(int groupNum, int itemNum, out int parameterValue)
        {
            parameterValue = 0;
            IParameterItem item = GetParameter(groupNum, itemNum);
            if (item == null || !GetValue(new[] { item }).TryGetValue(item, out bool ok) || !ok)
                return false;
            parameterValue = (int)((item as VfdParameter)?.Value ?? 0);
            return true;
        }

        public List<string> GetGroupNamePathList() => (_groups ?? new List<VfdParameterGroup>()).Select(g => g.Name).ToList();

        public IParameterGroup GetGroupbyNamePath(string groupNamePath) => ParametersUnitLib.GetGroupbyName(groupNamePath, Groups);

        public List<IParameterItem> GetParametersbyGroupNamePath(string groupNamePath) =>
            (_groups ?? new List<VfdParameterGroup>()).Where(g => g.Name == groupNamePath).SelectMany(g => g.Parameters).ToList();

        public IParameterItem GetParameterById(string parameterId, bool isDdfId = false) => AllItems.FirstOrDefault(p => p.Id == parameterId);

        public IParameterItem GetParameterByAddress(int address) => AllItems.FirstOrDefault(p => p.Address == address);

        public List<string> GetCustomerGroupNameList() => ParametersUnitLib.GetCustomerGroupNameList(CustomerParameterGroup);

        public ParameterCustomerGroup GetCustomerGroupbyName(string groupName) => ParametersUnitLib.GetCustomerGroupbyName(groupName, CustomerParameterGroup);

        public List<IParameterItem> GetAllParameters(IParametersUnit parametersUnit) => AllItems.ToList();
    }
}
