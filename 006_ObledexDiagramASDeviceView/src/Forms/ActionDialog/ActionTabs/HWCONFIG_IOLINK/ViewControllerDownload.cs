/*
 * Builds the IO-Link download task for one node in the action dialog. The constructor collects
 * every module whose hardware configuration reports IO-Link support, across all racks, and turns
 * each one into a task sub-item that is shown as a bound view-model row. When a sub-item runs, it
 * checks the connector setting and fetches the business logic object. It then assembles a master
 * download description (a device setting per port, input and output process data, and an
 * online-check checksum) and sends it with IOLinkDownload. All sub-items share the Information
 * text, the _businessLogic field and a captured step counter, so their messages and progress
 * assume they run in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Obledex.Diagram.Shared.Forms.ActionDialog;
using Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs;
using Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel;
using SolsaVel.Common.Communication.Protocol.IO_Link;
using ProcessData = SolsaVel.Common.Communication.Protocol.IO_Link.ProcessData;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.ProjectFile.V0008;

using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.AS.DeviceView.Forms.ActionDialog.ActionTabs.HWCONFIG_IOLINK
{
    /// <summary>
    /// Task view controller for the IO-Link download group. Rows are selectable, and the group and
    /// action labels are fixed in the constructor.
    /// </summary>
    internal class ViewControllerDownload : ViewControllerBase
    {
        #region 字段

        /// <summary>
        /// Filled once in the constructor, in rack order and then module order. InitDownload uses
        /// this order for task names, progress steps and the first-module check that clears
        /// Information.
        /// </summary>
        private readonly List<ModuleBase> _ioLinkMasterModuleBaseList = null;

        /// <summary>
        /// Reassigned by each sub-item before it talks to the device, so it is shared by all tasks
        /// rather than captured per task.
        /// </summary>
        private AsSeriesBusinessLogic _businessLogic = null;

        #endregion

        #region 构造函数

        public ViewControllerDownload(
            Guid? nodeId,
            TaskItem taskItem,
            ActionDialogDelegates actionDialogDelegates)
            : base(nodeId, taskItem, actionDialogDelegates)
        {
            AllowSelect = true;
            GroupText = "IO-Link";
            ActionText = UserInterface.Download;
            _ioLinkMasterModuleBaseList = new List<ModuleBase>();
            NodeOperator nodeOperator = ActionDelegates.GetNodeOperator(_nodeId);
            foreach (var rackId in nodeOperator.GetAllRackId())
            {
                var rackInfo = nodeOperator.GetRackInfo(rackId);
                foreach (var moduleBase in rackInfo.GetModuleBaseList())
                {
                    // 判斷是否為IO-Link主站
                    if (moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportIOLink)
                    {
                        _ioLinkMasterModuleBaseList.Add(moduleBase);
                    }
                }
            }

            // Runs only after the master list is filled, because InitDownload iterates that list.
            // A node without IO-Link masters yields an empty row list.
            VM_ModelList = GetViewModelList();
        }

        #endregion

        #region 属性

        public static string Caption => "IO-Link";

        #endregion
        #region 方法

        /// <summary>
        /// Calls InitDownload first, so each call throws away the earlier sub-items. It then wraps
        /// each fresh sub-item in one VM_Model, in the same order.
        /// </summary>
        public override object GetViewModelList()
        {
            InitDownload();
            var VM_ModelListValue = new SolsaVel.Common.Utility.BindingListEx<VM_Model>();
            foreach (TaskSubItem item in TaskItem.TaskSubItemList)
            {
                var vm = new VM_Model(item);
                VM_ModelListValue.Add(vm);
            }

            return VM_ModelListValue;
        }

        /// <summary>
        /// Clears TaskSubItemList and adds one closure per IO-Link master. Nothing talks to the
        /// device here; the work happens when a sub-item's delegate is invoked with a progress
        /// callback and a cancel flag.
        /// </summary>
        public void InitDownload()
        {
            NodeOperatorAS nodeOperator = ActionDelegates.GetNodeOperatorAS(_nodeId);
            // The slave ID is read once, when the tasks are built, and captured by every closure.
            short slaveId = (short)nodeOperator.ConnectorSetting.SlaveID;
            TaskItem.TaskSubItemList.Clear();
            // Integer share of the bar per module: with 3 modules each step adds 33, so the last
            // report is 99, not 100. When the project holds no IO-Link master, no task is made.
            var progressBarValue = _ioLinkMasterModuleBaseList.Count() == 0 ? 0 : 100 / _ioLinkMasterModuleBaseList.Count();
            // Shared by all closures, so it counts finished modules across the whole run. It
            // starts at 1, so the first success reports one share of the bar.
            int times = 1;
            foreach (var moduleBase in _ioLinkMasterModuleBaseList)
            {
                // Find Location
                nodeOperator.GetModuleLocation(moduleBase, out var bid, out var sid);
                var rackId = nodeOperator.GetRackIdByBid(bid);
                var rackIndex = nodeOperator.GetRackIndexByRackId(rackId);
                var strModuleLocation = string.Empty;
                // Bid 1 is the main group and is formatted with a one-based slot only. Other bids
                // also show the rack index. For example, sid 2 on bid 1 shows slot 3.
                if (bid == 1)
                {
                    strModuleLocation = string.Format(UserInterface.MainGroupModuleIndex, sid + 1);
                }
                else
                {
                    strModuleLocation = string.Format(UserInterface.RemoteGroupModuleIndex, rackIndex, sid + 1);
                }

                // A non-breaking space joins the product name to the parenthesised location. The
                // same name prefixes this module's success or failure text.
                var taskName = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name + "\u00A0(" + strModuleLocation + ")";
                var taskSubItem = new TaskSubItem(taskName,
                    (progressNotify, isTaskCanceled) =>
                    {
                        // Information is cleared only when the first master runs, so the messages
                        // from later modules accumulate in a single run.
                        if (_ioLinkMasterModuleBaseList.First() == moduleBase)
                        {
                            Information = string.Empty;
                        }

                        // 通訊
                        _businessLogic = nodeOperator.GetAsSeriesBusinessLogic();
                        // If the check fails, the task returns false before any device access;
                        // CommunicationProcess has already set Information.
                        if (CommunicationProcess(isTaskCanceled) == false)
                        {
                            return false;
                        }

                        // Re-checks the support flag read during construction, in case the
                        // hardware configuration changed since then.
                        if (moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportIOLink == false)
                        {
                            throw new InvalidOperationException();
                        }

                        // The device data always comes from the node's main module, not from this
                        // master.
                        var asDatabaseGetSet = nodeOperator.GetAsStructureDeviceDataAndCheck(nodeOperator.GetMainModuleBase());
                        var ioLinkMaster = (moduleBase.FieldBus.HardwareConfiguration as IIoLinkInfo).IoLinkMaster;
                        var downloadInfo = GetDownloadInfo(bid, sid, slaveId, ioLinkMaster);
                        var result = _businessLogic.IOLinkDownload(
                            asDatabaseGetSet, 
                            downloadInfo, 
                            null, 
                            isTaskCanceled);
                        // On failure, the error is appended without a trailing newline, and the
                        // step counter is not advanced.
                        if (result.Result == false)
                        {
                            Information += taskName + ", " + result.ErrorMessage;
                            return false;
                        }

                        Information += string.Format(Common.TaskFinished_Format, taskName) + Environment.NewLine;
                        // The counter still advances without a callback, so later modules report
                        // the right share. For example, with 4 masters the reports are 25, 50, 75
                        // and 100.
                        if (progressNotify != null)
                        {
                            progressNotify.Invoke(progressBarValue * times++);
                        }
                        else
                        {
                            times++;
                        }

                        return true;
                    }
                    );
                TaskItem.TaskSubItemList.Add(taskSubItem);
            }
        }

        /// <summary>
        /// Checks only the node's connector setting. If it is invalid, it shows a modal warning and
        /// replaces Information with the generic error text.
        /// </summary>
        private bool CommunicationProcess(ReferenceBool isTaskCanceled)
        {
            var settingResult = ActionDelegates.GetNodeOperator(_nodeId).ConnectorSetting.IsSettingValid();
            if (settingResult.Item1 == false)
            {

                MyRestrictMessageBox.ShowDialog(Message.InvalidCommunicationSetting,
                    Common.Warning,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning,
                    MessageBoxDefaultButton.Button1);
                Information = UserInterface.ErrorMessage;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills one DownloadPortInfo per port, for indexes 0 to PortCount-1. DeviceList must
        /// therefore hold at least PortCount entries.
        /// </summary>
        private DownloadMasterInfo GetDownloadInfo(
            int bid,
            int sid,
            int slaveId,
            IOLinkMaster iOLinkMaster)
        {
            var downloadInfo = new DownloadMasterInfo(bid, sid, slaveId, (int)iOLinkMaster.PortCount);
            for (int portIndex = 0; portIndex < iOLinkMaster.PortCount; portIndex++)
            {
                var downloadPortInfo = new DownloadPortInfo((byte)portIndex);
                // The port slot is chosen by the device's position in DeviceList, while the
                // settings and process data use the device's own PortIndex.
                var iOLinkDeviceBase = iOLinkMaster.DeviceList.ToList()[portIndex];
                downloadPortInfo.DeviceSetting = GetDeviceSetting(iOLinkDeviceBase);
                // Devices without process data leave both directions unset. An empty list in one
                // direction leaves only that side unset.
                if (iOLinkDeviceBase is IIOLinkDeviceProcessData iio)
                {
                    if (iio.Input.ProcessDataList.Any())
                    {
                        downloadPortInfo.ProcessDataInput = GetProcessData(
                            iOLinkDeviceBase.PortIndex, 
                            iio.Input.ProcessDataList, 
                            DeviceRangeInOut.Input);
                    }

                    if (iio.Output.ProcessDataList.Any())
                    {
                        downloadPortInfo.ProcessDataOutput = GetProcessData(
                            iOLinkDeviceBase.PortIndex, 
                            iio.Output.ProcessDataList, 
                            DeviceRangeInOut.Output);
                    }
                }

                downloadPortInfo.CheckOnlineCondition = GetCheckOnlineCondition(iOLinkDeviceBase);
                downloadInfo.DownloadPortInfoList[portIndex] = downloadPortInfo;
            }

            return downloadInfo;
        }

        /// <summary>
        /// Maps a configured device to the protocol DeviceSetting, narrowing enums and addresses to
        /// bytes. Reserve ports get all data-storage flags at zero. IO-Link A and B ports map their
        /// storage mode and copy the device identity. Any other port type, storage mode or device
        /// kind throws InvalidOperationException.
        /// </summary>
        private DeviceSetting GetDeviceSetting(IOLinkDeviceBase iOLinkDeviceBase)
        {
            var deviceSetting = new DeviceSetting(iOLinkDeviceBase.PortIndex)
            {
                PortIndex = iOLinkDeviceBase.PortIndex,
                OperatingMode = (byte)iOLinkDeviceBase.OperatingMode,
                PortCycle = (byte)iOLinkDeviceBase.PortCycle,
                CycleTime = iOLinkDeviceBase.CycleTimeUs,
                ProductId = string.Empty,
            };
            if (iOLinkDeviceBase is IIOLinkDeviceProcessData ioProcessData)
            {
                // The length and start byte come from the device's initial address range. Devices
                // without process data get zero for both directions.
                deviceSetting.PDConfigInput.Length = (uint)ioProcessData.Input.AddressByteFromInitial.Length;
                deviceSetting.PDConfigInput.Position = (byte)ioProcessData.Input.AddressByteFromInitial.StartValue;
                deviceSetting.PDConfigOutput.Length = (uint)ioProcessData.Output.AddressByteFromInitial.Length;
                deviceSetting.PDConfigOutput.Position = (byte)ioProcessData.Output.AddressByteFromInitial.StartValue;
            }
            else
            {
                deviceSetting.PDConfigInput.Length = 0;
                deviceSetting.PDConfigInput.Position = 0;
                deviceSetting.PDConfigOutput.Length = 0;
                deviceSetting.PDConfigOutput.Position = 0;
            }

            deviceSetting.InspectionLevel = (byte)iOLinkDeviceBase.InspectionLevel;
            deviceSetting.DiDoType = (byte)iOLinkDeviceBase.DIDOType;

            switch (iOLinkDeviceBase.PortType)
            {
                case IoLinkPortType.Reserve:
                    deviceSetting.DataStorageActiveState = (byte)0;
                    deviceSetting.DataStorageDownloadEnable = (byte)0;
                    deviceSetting.DataStorageUploadEnable = (byte)0;
                    break;
                case IoLinkPortType.IoLinkA:
                case IoLinkPortType.IoLinkB:
                    switch (iOLinkDeviceBase.DataStorage)
                    {
                        // The storage modes map to active, download and upload bytes. Disable
                        // gives 2, 0, 0; Enable gives 1, 1, 1; and Enable without upload gives 1,
                        // 1, 0.
                        case DataStorage.Disable_DSC:
                            deviceSetting.DataStorageActiveState = 0x2;
                            deviceSetting.DataStorageDownloadEnable = 0x0;
                            deviceSetting.DataStorageUploadEnable = 0x0;
                            break;
                        case DataStorage.Enable_DSC:
                            deviceSetting.DataStorageActiveState = 0x1;
                            deviceSetting.DataStorageDownloadEnable = 0x1;
                            deviceSetting.DataStorageUploadEnable = 0x1;
                            break;
                        case DataStorage.Enable_DSC_Without_Upload:
                            deviceSetting.DataStorageActiveState = 0x1;
                            deviceSetting.DataStorageDownloadEnable = 0x1;
                            deviceSetting.DataStorageUploadEnable = 0x0;
                            break;
                        default:
                            throw new InvalidOperationException();
                    }

                    if (iOLinkDeviceBase is IOLinkDeviceIsKnown iknown)
                    {
                        deviceSetting.RevisionId = (byte)iknown.Version;
                        deviceSetting.VendorId = (ushort)iknown.VendorId;
                        deviceSetting.DeviceId = iknown.DeviceId;
                        deviceSetting.ProductId = iknown.ProductId;
                        // Only the first parameter flagged as the process-data condition is used.
                        // Its index and subindex are always copied. The value is copied only if it
                        // parses as a byte: "7" gives "7", while "300" or null leaves
                        // ConditionValue unchanged.
                        var conditionParameter = iknown.AllParameterList.FirstOrDefault(x => x.IsProcessDataConditionParameter);
                        if (conditionParameter != null)
                        {
                            deviceSetting.PD_Index = conditionParameter.Index;
                            deviceSetting.PD_SubIndex = (byte)conditionParameter.Subindex;
                            if (byte.TryParse(conditionParameter.Value?.ToString(), out byte result))
                            {
                                deviceSetting.ConditionValue = result.ToString();
                            }
                        }
                    }
                    else if (iOLinkDeviceBase is IOLinkDeviceIsUnknown iOLinkDeviceIsUnknown)
                    {
                        deviceSetting.RevisionId = (byte)iOLinkDeviceIsUnknown.Version;
                        deviceSetting.VendorId = (ushort)iOLinkDeviceIsUnknown.VendorId;
                        deviceSetting.DeviceId = iOLinkDeviceIsUnknown.DeviceId;
                        deviceSetting.ProductId = iOLinkDeviceIsUnknown.ProductId;
                    }
                    else
                    {
                        throw new InvalidOperationException();
                    }

                    break;
                default:
                    throw new InvalidOperationException();
            }

            return deviceSetting;
        }

        /// <summary>
        /// Converts each configured item, in order, into a protocol item. The IODD address comes
        /// from InitialAddress and the PLC address from SortAddress, and all values are narrowed to
        /// ushort.
        /// </summary>
        private ProcessData GetProcessData(
            byte portIndex, 
            List<SolsaVel.Network.DeviceBase.ProcessDataItem> processDataList,
            DeviceRangeInOut deviceRangeInOut)
        {
            var processData = new ProcessData(deviceRangeInOut)
            {
                PortIndex = portIndex,
            };
            foreach (var item in processDataList)
            {
                var processDataItem = new SolsaVel.Common.Communication.Protocol.IO_Link.ProcessDataItem();
                processDataItem.IoddAddress.StartPosition = (ushort)item.InitialAddress.StartValue;
                processDataItem.IoddAddress.BitOffset = (ushort)item.InitialAddress.BitOffset;
                processDataItem.PlcAddress.StartPosition = (ushort)item.SortAddress.StartValue;
                processDataItem.PlcAddress.BitOffset = (ushort)item.SortAddress.BitOffset;
                processDataItem.BitLength = (ushort)item.BitLength;
                processData.ProcessDataItemList.Add(processDataItem);
            }

            return processData;
        }

        /// <summary>
        /// The checksum comes from the device itself. Known devices also get Subindex 0; every
        /// other kind keeps the constructor's default.
        /// </summary>
        private CheckOnlineConditionInfo GetCheckOnlineCondition(IOLinkDeviceBase iOLinkDeviceBase)
        {
            var checkOnlineConditionInfo = new CheckOnlineConditionInfo(iOLinkDeviceBase.PortIndex)
            {
                Checksum = (uint)iOLinkDeviceBase.GetChecksum(),
            };
            if (iOLinkDeviceBase is IOLinkDeviceIsKnown deviceIsKnown)
            {
                checkOnlineConditionInfo.Subindex = 0;
            }

            return checkOnlineConditionInfo;
        }
        #endregion
    }
}
