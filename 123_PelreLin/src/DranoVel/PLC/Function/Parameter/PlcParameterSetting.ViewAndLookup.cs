/*
 * Part of the PLC parameter-setting node: it applies uploaded CPU parameter values, re-applies
 * association rules when a source parameter changes, opens and focuses the settings view, looks
 * parameters up by id or Modbus address, and gathers raw values for download and
 * hardware-configuration transfers. An upload finishes in OnFinishUploadEvent_DVP, which detaches
 * itself, writes each received value onto the matching parameter through the UI dispatcher,
 * updates the upload item statuses, raises OnFinishCPUParameterRecover and then releases
 * paraRecoverAutoResetEvent for whoever is waiting. The view is created lazily, kept in
 * parameterSettingView and cleared again when its view model closes. Association updates share the
 * _isSuspendAssociationChangeNotify flag so that changes made while applying them do not start
 * another pass.
 */
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using PelreLin.DranoVel.Plc.Function;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Plc.Function.Parameter;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    public partial class PlcParameterSetting :
      PlcNodeBase, ICredential, IDisposable, IPlcParameterSetting, IChangeProdType, IParametersUnit, INotifyPropertyChanged
    {
        /// <summary>
        /// Handles the end of a parameter upload: on success each received CPU parameter is matched
        /// to a PlcParameter by Modbus address and its value is converted according to its type; on
        /// failure every upload item not yet aborted is marked as aborted and failed.
        /// </summary>
        private void OnFinishUploadEvent_DVP(
          List<PelreLin.DranoVel.Communication.CommProcessMgr.ParameterDataInfo.CPUParameter> paramList,
          PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus result)
        {
            // Detaches first so that this handler runs once per upload request and does not fire
            // again for a later upload started elsewhere.
            PlcResource.Communication.ProcessManager.OnFinishParameterUploadEvent -= OnFinishUploadEvent_DVP;
            if (result == PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Success)
            {
                foreach (PelreLin.DranoVel.Communication.CommProcessMgr.ParameterDataInfo.CPUParameter cpuParameter in paramList)
                {
                    IParameterItem parameterByAddress = GetParameterByAddress(cpuParameter.ModbusAddress);
                    PlcParameter plcParameter = parameterByAddress == null ? null : parameterByAddress as PlcParameter;
                    object transData = cpuParameter.GetValue();
                    // Only parameters that have a read/write index of zero or more and belong to a
                    // real (non-orphan) group receive uploaded values; anything else is skipped
                    // silently.
                    if (plcParameter != null && plcParameter.ParamRW_Item >= 0 && !plcParameter.ParameterGroup.IsOrphanParameterGroup)
                    {
                        try
                        {
                            // String values are told apart by the runtime type name of the
                            // received value rather than by the parameter definition.
                            if (cpuParameter.ValueType.ToString() == "System.String")
                            {
                                if (plcParameter.FieldType == FieldType.PLCHiddenString)
                                {
                                    // Every write to ValueText or Value is marshalled through the
                                    // application dispatcher so the bound property changes on the
                                    // UI thread.
                                    System.Windows.Application.Current.Dispatcher.Invoke(() => plcParameter.ValueText = Convert.ToString(transData));
                                }
                                else
                                {
                                    byte[] rawData = cpuParameter.RawData;
                                    // The raw bytes are read as UTF-8 and all NUL padding is
                                    // removed, so a fixed-size buffer such as "ab\0\0" shows as
                                    // "ab".
                                    string str = System.Text.Encoding.UTF8.GetString(rawData).Replace("\0", string.Empty);
                                    System.Windows.Application.Current.Dispatcher.Invoke(() => plcParameter.ValueText = str);
                                    // For password fields the uploaded text is treated as Base64,
                                    // decoded as UTF-8, and only a row of asterisks with the same
                                    // character count is shown; the plain text set just above is
                                    // then replaced.
                                    if (plcParameter.Configure.IsFieldTypePassword)
                                    {
                                        byte[] bytes = Convert.FromBase64String(str);
                                        string str1 = string.Empty;
                                        // An empty decoded buffer leaves the text empty, so no
                                        // asterisks are shown.
                                        if (bytes.Length != 0)
                                            str1 = System.Text.Encoding.UTF8.GetString(bytes).Replace("\0", string.Empty);
                                        string hiddenPwd = string.Empty;
                                        foreach (char ch in str1)
                                            hiddenPwd += "*";
                                        System.Windows.Application.Current.Dispatcher.Invoke(() => plcParameter.ValueText = hiddenPwd);
                                    }
                                }
                            }
                            else if (plcParameter.Id.Contains('.'))
                            {
                                string[] strArray = plcParameter.Id.Split('.');
                                IParameterItem parameterById = GetParameterById(strArray[0]);
                                plcParameter = (parameterById == null ? null : parameterById as PlcParameter);
                                System.Windows.Application.Current.Dispatcher.Invoke(() => plcParameter.Value = Convert.ToDouble(transData));
                                GetAllUploadBitParamFromParentParamData(plcParameter);
                                int bit = 0;
                                string id = plcParameter.Id + "." + bit.ToString();
                                GetParameterById(id);
                            }
                            else if (plcParameter.ParameterType == ParameterType.UInt32 && !plcParameter.Configure.IsFieldTypeIPAddress && !plcParameter.Configure.IsFieldTypeRegisterComboBox && !plcParameter.Configure.IsFieldTypeRegisterStateComboBox || plcParameter.ParameterType == ParameterType.Int32)
                            {
                                // Each 16-bit half of the 32-bit value has its two bytes swapped
                                // in place before conversion; e.g. bytes 12 34 56 78 become 34 12
                                // 78 56, which a little-endian host reads as 0x56781234, so the
                                // low word comes first.
                                byte[] rawData = cpuParameter.RawData;
                                byte[] buffer1 = rawData.Skip(0).Take(2).ToArray();
                                byte[] buffer2 = rawData.Skip(2).Take(2).ToArray();
                                Array.Reverse(buffer1);
                                Array.Reverse(buffer2);
                                Array.Copy(buffer1, 0, rawData, 0, 2);
                                Array.Copy(buffer2, 0, rawData, 2, 2);
                                double transValue = 0.0;
                                switch (plcParameter.ParameterType)
                                {
                                    case ParameterType.UInt32:
                                        transValue = BitConverter.ToUInt32(rawData, 0);
                                        break;
                                    default:
                                        transValue = BitConverter.ToInt32(rawData, 0);
                                        break;
                                }
                                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                                {
                                    plcParameter.Value = transValue;
                                });
                            }
                            else
                                System.Windows.Application.Current.Dispatcher.Invoke(() => plcParameter.Value = Convert.ToDouble(transData));
                        }
                        catch (Exception ex)
                        {
                            ErrorListManager.AddItem(ErrorListType.MessageIndicator, ErrorListItemType.Message, ex.Message, UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), DeviceName, string.Empty);
                            // The second message gives the Modbus address that failed, which helps
                            // trace the data back to the description file.
                            ErrorListManager.AddItem(ErrorListType.MessageIndicator, ErrorListItemType.Message, "The RawData from ModbusAddress " + cpuParameter.ModbusAddress.ToString() + " caused converting error, please check the Parameter Type and Size of source DDF data.", UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), DeviceName, string.Empty);
                            UIFrameworkManager.ErrorListManager.ShowLayout();
                        }
                    }
                }
                // The last first-level group entry and the overall upload item are marked
                // successful only after every parameter has been processed.
                firstLevelGroupUploadParam.Last<KeyValuePair<UploadItem, List<IParameterItem>>>().Key.SetStatus(UploadStatus.Success);
                uploadItem.SetStatus(UploadStatus.Success);
                uploadItem.Description = string.Empty;
            }
            else if (result != PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Success)
            {
                // Items already aborted keep their state; the rest are switched to aborted, their
                // result is reset and they are shown as failed.
                foreach (UploadItem uploadItem in uploadItemList)
                {
                    if (uploadItem.ProgressStatus != ProgressStatus.Aborted)
                    {
                        uploadItem.ProgressStatus = ProgressStatus.Aborted;
                        uploadItem.ResultStatus = ResultStatus.None;
                        uploadItem.SetStatus(UploadStatus.Failure);
                    }
                }
                this.uploadItem.SetStatus(UploadStatus.Failure);
            }
            // Listeners hear the result on both paths, before the shared upload data is cleared
            // and the waiting thread is released.
            if (OnFinishCPUParameterRecover != null)
                OnFinishCPUParameterRecover(result);
            uploadParameterDataInfo = null;
            // The wait handle is set last so a thread blocked on it sees the finished state.
            paraRecoverAutoResetEvent.Set();
        }

        /// <summary>
        /// A language change reloads the description data so that display text follows the new
        /// language.
        /// </summary>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            ReloadParserDdfXml();
            // Upload and download items are rebuilt only if they had already been created;
            // clearing the cached communication groups forces them to be built again with the new
            // language.
            if (uploadItem != null)
            {
                uploadItem = null;
                GetUploadItem();
            }
            if (downloadItem == null)
                return;
            downloadItem = null;
            communicationSettingParamGroupList = null;
            GetDownloadItem();
        }

        /// <summary>
        /// Relays a value change of any parameter to OnParameterDataChanged, passing on the
        /// original sender and no event data.
        /// </summary>
        private void OnParameterValuesChanged(object sender, EventArgs e)
        {
            if (OnParameterDataChanged == null)
                return;
            OnParameterDataChanged(sender, null);
        }

        /// <summary>
        /// Reacts only when the changed parameter is the source of one of the current associations;
        /// a source id is SrcParamNo, or SrcParamNo.SrcBitNo when a bit number is set (e.g.
        /// "Param-3.2").
        /// </summary>
        private void OnAssociateParametersChanged(object sender, EventArgs e)
        {
            IParameterItem parameterItem = sender as IParameterItem;
            if (parameterItem == null || !_currentAssociationList.Select(x => string.IsNullOrEmpty(x.SrcBitNo) ? x.SrcParamNo : x.SrcParamNo + "." + x.SrcBitNo).Any(paramId => GetParameterById(paramId, true) == parameterItem))
                return;
            DoUpdateParameterSettingByAssociationItem();
        }

        /// <summary>
        /// Re-applies every current association from scratch, bracketed by AssociationChanging and
        /// AssociationChanged events.
        /// </summary>
        private void DoUpdateParameterSettingByAssociationItem()
        {
            // Returns early when there are no associations or when a pass is already running,
            // which stops the changes made below from re-entering this method.
            if (_currentAssociationList.Count <= 0 || _isSuspendAssociationChangeNotify)
                return;
            if (AssociationChanging != null)
                AssociationChanging(this, EventArgs.Empty);
            _isSuspendAssociationChangeNotify = true;
            // Read-only and hidden flags are first reset to their configured defaults so that
            // effects from an earlier state of a source parameter do not linger.
            foreach (PlcParameter allParameter in GetAllParameters(this).OfType<PlcParameter>())
            {
                allParameter.IsReadOnly = allParameter.Configure.IsReadOnly;
                allParameter.IsHiddenParameter = allParameter.Configure.IsHiddenParameter;
            }
            foreach (IAssociationGroup associationGroup in _currentAssociationList)
            {
                string id = string.IsNullOrEmpty(associationGroup.SrcBitNo) ? associationGroup.SrcParamNo : associationGroup.SrcParamNo + "." + associationGroup.SrcBitNo;
                IParameterItem sourceParameter = GetParameterById(id, true);
                ParametersUnitLib.UpdateParameterSettingByAssocitionItem(associationGroup, sourceParameter, this);
            }
            _isSuspendAssociationChangeNotify = false;
            if (AssociationChanged == null)
                return;
            AssociationChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Keeps the tree node and makes a double-click on it open the parameter-setting view.
        /// </summary>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            this.sourceNode = sourceNode;
            sourceNode.DoubleClick = OnShowParameterSettingView;
        }

        /// <summary>
        /// Reports an error instead of opening a view when the device defines no parameters.
        /// </summary>
        protected void OnShowParameterSettingView()
        {
            if (totalParameter.Count() == 0)
            {
                ErrorListManager.AddItem(ErrorListType.MessageIndicator, ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_PAR_NOPARDEVICE"), UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), DeviceName, string.Empty);
                UIFrameworkManager.ErrorListManager.ShowLayout();
            }
            else
            {
                // Builds the view and its view model once; the Closed handler disposes both and
                // clears the field so the next call builds a fresh view.
                if (parameterSettingView == null)
                {
                    PlcParameterSettingView view = new PlcParameterSettingView();
                    PlcParameterSettingViewModel viewModel = new PlcParameterSettingViewModel(this, sourceNode);
                    view.DataContext = viewModel;
                    parameterSettingView = view;
                    viewModel.Closed += (sender, e) =>
                    {
                        view.Dispose();
                        parameterSettingView = null;
                        viewModel.Dispose();
                    };
                }
                PlcParameterSettingViewModel dataContext = parameterSettingView.DataContext as PlcParameterSettingViewModel;
                // An already docked view is only brought to the front; otherwise it is added as a
                // new document panel.
                if (UIFrameworkManager.LayoutManager.Layouts.Contains(dataContext))
                    dataContext.IsActive = true;
                else
                    UIFrameworkManager.LayoutManager.AddDocumentPanel(parameterSettingView, true);
            }
        }

        /// <summary>
        /// Brings an open view to the front and selects the parameter with id "Param-5"; nothing
        /// happens when no view exists.
        /// </summary>
        private void OnClickJumpToParameter()
        {
            if (parameterSettingView == null)
                return;
            SetViewModelActive();
            SetFocusOnParameter("Param-5");
        }

        private void SetViewModelActive()
        {
            if (parameterSettingView.DataContext is PlcParameterSettingViewModel dataContext)
                dataContext.IsActive = true;
        }

        /// <summary>
        /// Selects the group that holds the target parameter and then the parameter itself; the
        /// work runs on a background task that waits about 50 ms and then returns to the UI thread.
        /// </summary>
        private void SetFocusOnParameter(string targetParamId)
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                System.Threading.SpinWait.SpinUntil(() => false, 50);
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    // Any missing piece (view model, parameter view model, the parameter or its
                    // group in the tree) ends the focus attempt quietly.
                    if (!(parameterSettingView.DataContext is PlcParameterSettingViewModel dataContext))
                        return;
                    ParameterViewModel parameterViewModel = dataContext.ParameterViewModel;
                    if (parameterViewModel == null)
                        return;
                    PlcParameter parameterById = GetParameterById(targetParamId) as PlcParameter;
                    if (parameterById == null)
                        return;
                    ParameterGroup parameterGroup1 = null;
                    foreach (ParameterGroup parameterGroup2 in parameterViewModel.ParameterGroups)
                    {
                        // Each top-level group is searched recursively by the parameter's group
                        // name, and the first match is used.
                        ParameterGroup childItemByRecursive = parameterGroup2.GetChildItemByRecursive(parameterById.ParameterGroup.Name);
                        if (childItemByRecursive != null)
                        {
                            parameterGroup1 = childItemByRecursive;
                            break;
                        }
                    }
                    if (parameterGroup1 == null)
                        return;
                    parameterViewModel.SetSelectedGroup(parameterGroup1);
                    parameterViewModel.SetSelectedParameterItem(parameterById, true);
                });
            });
        }

        /// <summary>
        /// Opens the view on first use; when the device has no parameters no view is created, so
        /// the result can be null.
        /// </summary>
        public override System.Windows.FrameworkElement GetView()
        {
            if (parameterSettingView == null)
                OnShowParameterSettingView();
            return parameterSettingView;
        }

        public void ClosePlcParameterSettingView()
        {
            // Closing goes through the view model, so its Closed handler disposes the view and
            // clears the cached reference.
            if (!(parameterSettingView?.DataContext is PlcParameterSettingViewModel dataContext))
                return;
            dataContext.Close();
        }

        /// <summary>
        /// Returns the ids of the groups that hold parameters, leaving out hidden groups unless
        /// EnableHiddenParameter is set.
        /// </summary>
        public List<string> GetGroupIdList()
        {
            List<string> groupIdList = new List<string>();
            if (TotalParameter != null)
            {
                foreach (KeyValuePair<string, IParameterItem[]> totalParameter in TotalParameter)
                {
                    IParameterGroup groupbyNamePath = GetGroupbyNamePath(totalParameter.Key);
                    if (!groupbyNamePath.IsHiddenParameterGroup || groupbyNamePath.IsHiddenParameterGroup && EnableHiddenParameter)
                        groupIdList.Add(groupbyNamePath.Id);
                }
            }
            return groupIdList;
        }

        public IParameterItem GetParameter(string parameterId)
        {
            return GetParameterById(parameterId);
        }

        /// <summary>
        /// Builds an id from the number, e.g. 12 gives "Param-12".
        /// </summary>
        public IParameterItem GetParameter(int parameterId)
        {
            return GetParameter("Param-" + parameterId.ToString());
        }

        /// <summary>
        /// Builds a bit parameter id, e.g. (12, 3) gives "Param-12.3".
        /// </summary>
        public IParameterItem GetParameter(int parameterId, int parameterBit)
        {
            return GetParameter("Param-" + parameterId.ToString() + "." + parameterBit.ToString());
        }

        public IParameterItem GetParameterByAddress(int address)
        {
            return ParametersUnitLib.GetParameterByAddress(address, totalParameter);
        }

        /// <summary>
        /// Collects the values to download as Modbus address and raw-byte pairs: on AS300-series
        /// devices the FFTP module parameters from the hardware configuration come first, then the
        /// PLC's own parameters.
        /// </summary>
        public List<PelreLin.DranoVel.Communication.CommProcessMgr.ParameterDataInfo.CPUParameter> GetAllPLCandFFTP01Parameters()
        {
            List<PelreLin.DranoVel.Communication.CommProcessMgr.ParameterDataInfo.CPUParameter> cpuParameterList = new List<PelreLin.DranoVel.Communication.CommProcessMgr.ParameterDataInfo.CPUParameter>();
            if (PelreLin.DranoVel.Product.Device.Options.DeviceOption.IsAs300Series(resource.Device?.DeviceDescription?.Product.ProdSeries))
            {
                HWModuleManager hardwareConfiguration = (PlcResource.Device as PelreLin.DranoVel.PLC.Devices.PLCDeviceBase)?.HardwareConfiguration.GetHWModuleManager();
                if (hardwareConfiguration != null)
                {
                    FftpParameterSetting fftpParameterSetting = hardwareConfiguration.GetFftpParameterSetting();
                    if (fftpParameterSetting != null)
                    {
                        foreach (IParameterItem allParameter in fftpParameterSetting.GetAllParameters(fftpParameterSetting))
                        {
                            if (allParameter is FftpParameter fftpParameter && !fftpParameter.ParameterGroup.IsOrphanParameterGroup)
                                cpuParameterList.Add(new PelreLin.DranoVel.Communication.CommProcessMgr.ParameterDataInfo.CPUParameter()
                                {
                                    ModbusAddress = allParameter.Address,
                                    RawData = fftpParameter.BufferValueByteArrayValue
                                });
                        }
                    }
                }
            }
            // PLC parameters are taken from non-hidden groups only, must have a read/write index
            // of zero or more, must not be orphans or bit parameters, and are sorted by that
            // index.
            foreach (PlcParameter param in totalParameter.Where(x => !(GetGroupbyNamePath(x.Key) as PlcParameterGroup).IsHiddenParameterGroup).SelectMany(x => x.Value).OfType<PlcParameter>().Where(x => x.ParamRW_Item >= 0 && !x.ParameterGroup.IsOrphanParameterGroup && !x.Id.Contains('.')).Select(x => x).OrderBy(x => x.ParamRW_Item).ToList())
            {
                byte[] data;
                if (param.FieldType == FieldType.PLCBindingString)
                {
                    // For binding-string fields the bit parameters are folded back into the parent
                    // buffer first; the buffer is then copied so that reversing the byte order on
                    // little-endian hosts leaves the parameter's own buffer untouched.
                    SetAllBitParamToParentParamData(param, this);
                    data = new byte[param.BufferValueByteArrayValue.Length];
                    Buffer.BlockCopy(param.BufferValueByteArrayValue, 0, data, 0, data.Length);
                    if (BitConverter.IsLittleEndian)
                        Array.Reverse(data);
                }
                else
                    data = param.BufferValueByteArrayValue;
                // An address already in the list keeps its first entry, so an FFTP value wins over
                // a PLC parameter with the same address.
                if (cpuParameterList.FirstOrDefault(x => x.ModbusAddress == param.Address) == null)
                    cpuParameterList.Add(new PelreLin.DranoVel.Communication.CommProcessMgr.ParameterDataInfo.CPUParameter()
                    {
                        ModbusAddress = (int)param.Address,
                        RawData = data
                    });
            }
            return cpuParameterList;
        }

        public bool IsOrphanParameter(IParameterItem parameter)
        {
            return (parameter as PlcParameter).ParameterGroup.IsOrphanParameterGroup;
        }

        /// <summary>
        /// Clears the module list and both data-info fields before starting the main upload so that
        /// no data from an earlier transfer is reused.
        /// </summary>
        public void DoHWConfigCommunicationUpload()
        {
            ModuleParameterList = null;
            IOModuleDataInfo = null;
            ModuleDataInfo = null;
            OnMainUpload();
        }

        /// <summary>
        /// Download for a given set of modules; IsFullIOModuleDataInfo is false because only the
        /// listed modules are involved.
        /// </summary>
        public void DoHWConfigCommunicationDownload(
          Dictionary<HWCommunicationManager.ModuleLocation, PlcParameterSetting> moduleParameterList,
          PelreLin.DranoVel.Communication.CommProcessMgr.IOModuleDataInfo inIOModuleDataInfo)
        {
            IsFullIOModuleDataInfo = false;
            ModuleParameterList = moduleParameterList;
            IOModuleDataInfo = inIOModuleDataInfo;
            OnMainDownload();
        }

        /// <summary>
        /// Download with only the I/O module data; IsFullIOModuleDataInfo is set to true.
        /// </summary>
        public void DoHWConfigCommunicationDownload(
          PelreLin.DranoVel.Communication.CommProcessMgr.IOModuleDataInfo inIOModuleDataInfo)
        {
            IsFullIOModuleDataInfo = true;
            IOModuleDataInfo = inIOModuleDataInfo;
            OnMainDownload();
        }

        public void RecoverDataInfoFromCommunicationUpload(
          PelreLin.DranoVel.Communication.CommProcessMgr.PhysicalModule moduleDataInfo)
        {
            // A remote unit on a network fieldbus ignores this recovery call; the overload with a
            // start index does not make this check.
            if (IsRTU && RemoteFieldbus == FieldbusType.Network)
                return;
            ModuleDataInfo = moduleDataInfo;
            GetModuleUploadParameterDataInfo();
        }

        public void RecoverDataInfoFromCommunicationUpload(
          PelreLin.DranoVel.Communication.CommProcessMgr.PhysicalModule moduleDataInfo,
          int startParamIdx)
        {
            // Same recovery, but parameter data is read starting at the given parameter index.
            ModuleDataInfo = moduleDataInfo;
            GetModuleUploadParameterDataInfo(startParamIdx);
        }
    }
}
