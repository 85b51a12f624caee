using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Tunnel.Corner;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    // The dispatchers of the parameter, module setting and hardware online jobs, stepped as the
    // sibling AS manager (065) steps them over the same controller functions: 0x4222 writes the
    // parameter area, 0x4252 reads the I/O table of the installed modules (with their status),
    // 0x4258 the I/O table written to the controller, 0x4257 writes it. Requests open with their
    // area code, fields high byte first.
    public partial class CornerCommProcessMgr
    {
        private const ushort FN_PARAMETER_WRITE = 0x4222;
        private const ushort FN_INSTALLED_IO_TABLE = 0x4252;
        private const ushort FN_WRITE_IO_TABLE = 0x4257;
        private const ushort FN_WRITTEN_IO_TABLE = 0x4258;

        #region CPU parameters
        private void dispatch_ControllerDownloadCPUParameterProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = CheckDeviceAndLabel(UserAction.Overwrite) ? SubAction.WriteParameter : SubAction.Failure;
                    RunSubAction();
                    break;
                case SubAction.WriteParameter:
                    CurrentSubAct = RunWriteParameter(parameterDataInfo, (ok, address, count) => OnParameterDownloadEvent?.Invoke(ok, address, count), out _) ? SubAction.Success : SubAction.Failure;
                    RunSubAction();
                    break;
                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(ResultStatus.Success, FailureType.None);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(ResultStatus.Failure, FailureType.None);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// The parameter download of an EIP RTU: as its upload, no serial or label check.
        /// </summary>
        private void dispatch_EIP_RTU_DownloadParameterProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CommunicationMsg = string.Empty;
                    CurrentSubAct = SubAction.WriteParameter;
                    RunSubAction();
                    break;
                case SubAction.WriteParameter:
                    var info = eipRtuParaDataInfo;
                    CurrentSubAct = RunWriteParameter(info, (ok, address, count) => OnEipRtuParameterDownloadEvent?.Invoke(info.DeviceID, ok, address, count), out CommunicationMsg) ? SubAction.Success : SubAction.Failure;
                    RunSubAction();
                    break;
                case SubAction.Success:
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishEipRtuParameterDownloadEvent, eipRtuParaDataInfo.DeviceID, CommunicationMsg,
                        CurrentSubAct == SubAction.Success ? ResultStatus.Success : ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Takes an access code (0x4228), writes the CPU parameters to the area 0xFFFF (0x4222),
        /// neighbouring parameters merged into one block as the upload reads them, and closes with
        /// the finish request (area 0x0003). Every block is tried; the finish goes out only when
        /// all went through. False with "0200.0007" otherwise.
        /// </summary>
        private bool RunWriteParameter(ParameterDataInfo info, Action<bool, int, int> progress, out string message)
        {
            message = "0200.0007";
            byte[] recv;
            if (!asCommunication.Send4228Func(SlaveID, new GetPLCAccessCodeRequest { actType = 0 }.ToByteArray(BitConverter.IsLittleEndian), out recv) || recv == null)
            {
                return false;
            }
            byte[] accessCode = recv.ToStructure<GetPLCAccessCodeResponse>(BitConverter.IsLittleEndian).accessCode;
            int errors = 0;
            var list = info.CPUParameterList;
            for (int first = 0; first < list.Count; first++)
            {
                int address = list[first].ModbusAddress;
                var data = new List<byte>(list[first].RawData);
                int last = first;
                while (last + 1 < list.Count && list[last].ModbusAddress + list[last].RawData.Length / 2 == list[last + 1].ModbusAddress
                    && data.Count + list[last + 1].RawData.Length <= CornerDataExTableInfo.FRAGMENT_DATA_LENGTH)
                {
                    data.AddRange(list[++last].RawData);
                }
                var request = accessCode.Concat(Area(0xFFFF)).Concat(BigEndian((uint)address)).Concat(BigEndian((ushort)(data.Count / 2))).Concat(data).ToArray();
                bool ok = Send42(FN_PARAMETER_WRITE, request, out recv);
                errors += ok ? 0 : 1;
                progress?.Invoke(ok, address, last - first + 1);
                first = last;
            }
            if (errors > 0 || !Send42(FN_PARAMETER_WRITE, accessCode.Concat(Area(0x0003)).ToArray(), out recv))
            {
                return false;
            }
            message = string.Empty;
            return true;
        }
        #endregion

        #region Module setting
        private void dispatch_ControllerDownloadModuleSettingProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = CheckDeviceAndLabel(UserAction.Retry) ? SubAction.WriteIOTableCode : SubAction.Failure;
                    RunSubAction();
                    break;
                case SubAction.WriteIOTableCode:
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEvent, ProgressStatus.Running, Progress.Increment(), Progress.MaxValue);
                    CurrentSubAct = WriteIOTable(asIOModuleDataInfo) ? SubAction.QueryDownloadingStatus : SubAction.Failure;
                    RunSubAction();
                    break;
                case SubAction.QueryDownloadingStatus:
                    bool? done = QueryDownloadingStatus(Area(0x0100));
                    CurrentSubAct = done == null ? SubAction.Failure : done == true ? SubAction.Success : SubAction.QueryDownloadingStatus;
                    RunSubAction();
                    break;
                case SubAction.Success:
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEvent, ProgressStatus.Completed, Progress.MaxValue, Progress.MaxValue);
                    InvokeAsyncOnFinishEvent(OnFinishModuleSettingDownloadEvent, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEvent, ProgressStatus.Aborted, Progress.Value, Progress.MaxValue);
                    InvokeAsyncOnFinishEvent(OnFinishModuleSettingDownloadEvent, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        private void dispatch_ControllerUploadModuleSettingProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = CheckDeviceAndLabel(UserAction.Cancel) ? SubAction.ReadLocalIOTableHeader : SubAction.Failure;
                    RunSubAction();
                    break;
                case SubAction.ReadLocalIOTableHeader:
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEvent, ProgressStatus.Begin, Progress.Value, Progress.MaxValue);
                    CurrentSubAct = ReadIOTable(FN_WRITTEN_IO_TABLE, asIOModuleDataInfo, true) ? SubAction.Success : SubAction.Failure;
                    RunSubAction();
                    break;
                case SubAction.Success:
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEvent, ProgressStatus.Completed, Progress.MaxValue, Progress.MaxValue);
                    InvokeAsyncOnFinishEvent<IOModuleDataInfo>(OnFinishModuleSettingUploadEvent, asIOModuleDataInfo, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEvent, ProgressStatus.Aborted, Progress.Value, Progress.MaxValue);
                    InvokeAsyncOnFinishEvent<IOModuleDataInfo>(OnFinishModuleSettingUploadEvent, null, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// The EIP form writes the I/O table of each RTU group on its own (BID 2 for the first
        /// group), with the V2 area codes, and waits for the controller to take each.
        /// </summary>
        private void dispatch_ControllerDownloadModuleSettingEIPProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    asIOModuleDataInfo.CurRTUIndex = 0;
                    CurrentSubAct = CheckDeviceAndLabel(UserAction.Cancel) ? SubAction.WriteIOTableCodeV2 : SubAction.Failure;
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEIPEvent, ProgressStatus.Begin, Progress.Value, Progress.MaxValue);
                    RunSubAction();
                    break;
                case SubAction.WriteIOTableCodeV2:
                    if (asIOModuleDataInfo.CurRTUIndex >= asIOModuleDataInfo.RTUAmount)
                    {
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    else
                    {
                        InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEIPEvent, ProgressStatus.Running, Progress.Increment(), Progress.MaxValue);
                        CurrentSubAct = WriteRTUIOTable(asIOModuleDataInfo, asIOModuleDataInfo.CurRTUIndex) ? SubAction.QueryDownloadingStatusV2 : SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                case SubAction.QueryDownloadingStatusV2:
                    bool? done = QueryDownloadingStatus(Area(0x0200, (byte)(2 + asIOModuleDataInfo.CurRTUIndex)));
                    if (done == true)
                    {
                        asIOModuleDataInfo.CurRTUIndex++;
                        CurrentSubAct = asIOModuleDataInfo.CurRTUIndex < asIOModuleDataInfo.RTUAmount ? SubAction.WriteIOTableCodeV2 : SubAction.Success;
                    }
                    else
                    {
                        CurrentSubAct = done == null ? SubAction.Failure : SubAction.QueryDownloadingStatusV2;
                    }
                    RunSubAction();
                    break;
                case SubAction.Success:
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEIPEvent, ProgressStatus.Completed, Progress.MaxValue, Progress.MaxValue);
                    InvokeAsyncOnFinishEvent(OnFinishModuleSettingDownloadEIPEvent, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEIPEvent, ProgressStatus.Aborted, Progress.Value, Progress.MaxValue);
                    InvokeAsyncOnFinishEvent(OnFinishModuleSettingDownloadEIPEvent, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case SubAction.Sub_NoAction:
                    InvokeAsyncOnFinishEvent(OnFinishModuleSettingDownloadEIPEvent, ResultStatus.Unknown);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// The EIP upload reads what was written (0x4258) without the serial and label check.
        /// </summary>
        private void dispatch_ControllerUploadModuleSettingEIPProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEIPEvent, ProgressStatus.Begin, Progress.Value, Progress.MaxValue);
                    CurrentSubAct = ReadIOTable(FN_WRITTEN_IO_TABLE, asIOModuleDataInfo, true) ? SubAction.Success : SubAction.Failure;
                    RunSubAction();
                    break;
                case SubAction.Success:
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEIPEvent, ProgressStatus.Completed, Progress.MaxValue, Progress.MaxValue);
                    InvokeAsyncOnFinishEvent<IOModuleDataInfo>(OnFinishModuleSettingUploadEIPEvent, asIOModuleDataInfo, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEIPEvent, ProgressStatus.Aborted, Progress.Value, Progress.MaxValue);
                    InvokeAsyncOnFinishEvent<IOModuleDataInfo>(OnFinishModuleSettingUploadEIPEvent, null, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Scans the I/O modules behind an EIP RTU (BID 1 of the V2 header, whose module count
        /// holds one entry more than the modules), their configuration too when asked.
        /// </summary>
        private void dispatch_EIP_RTU_IOModuleScanProcess()
        {
            object guid = asIOModuleDataInfo?.Guid;
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.Failure;
                    if (TryParseSystemInformation(out asSystemInformation))
                    {
                        asIOModuleDataInfo.SetSystemInformation(asSystemInformation);
                        CurrentSubAct = SubAction.ReadLocalIOTableHeaderV2;
                    }
                    RunSubAction();
                    break;
                case SubAction.ReadLocalIOTableHeaderV2:
                    InvokeSyncOnProgressEvent(OnProgressEIP_RTU_IOModuleScanEvent, guid, ProgressStatus.Begin, Progress.Value, Progress.MaxValue);
                    byte[] recv;
                    CurrentSubAct = SubAction.Failure;
                    if (Send42(FN_INSTALLED_IO_TABLE, Area(0x0010, 0x01), out recv) && recv.Length > 8)
                    {
                        asIOModuleDataInfo.MPUModuleAmount = recv[8] - 1;
                        CurrentSubAct = !ReadCPUSections(FN_INSTALLED_IO_TABLE, asIOModuleDataInfo) ? SubAction.Failure
                            : asIOModuleDataInfo.ScanParameter ? SubAction.ReadLocalIOConfiguration : SubAction.Success;
                    }
                    RunSubAction();
                    break;
                case SubAction.ReadLocalIOConfiguration:
                    InvokeSyncOnProgressEvent(OnProgressEIP_RTU_IOModuleScanEvent, guid, ProgressStatus.Running, Progress.Increment(), Progress.MaxValue);
                    CurrentSubAct = ReadConfigurations(FN_INSTALLED_IO_TABLE, asIOModuleDataInfo) && Send42(FN_INSTALLED_IO_TABLE, Area(0x0012, 0x01), out _) ? SubAction.Success : SubAction.Failure;
                    RunSubAction();
                    break;
                case SubAction.Success:
                    InvokeSyncOnProgressEvent(OnProgressEIP_RTU_IOModuleScanEvent, guid, ProgressStatus.Completed, Progress.MaxValue, Progress.MaxValue);
                    InvokeAsyncOnFinishEvent<IOModuleDataInfo, object>(OnFinishEIP_RTU_IOModuleScanEvent, asIOModuleDataInfo, guid, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeSyncOnProgressEvent(OnProgressEIP_RTU_IOModuleScanEvent, guid, ProgressStatus.Aborted, Progress.Value, Progress.MaxValue);
                    InvokeAsyncOnFinishEvent<IOModuleDataInfo, object>(OnFinishEIP_RTU_IOModuleScanEvent, null, guid, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }
        #endregion

        #region Hardware online
        /// <summary>
        /// Compares the modules installed (0x4252) with those of the project, in order and by
        /// module ID, on the main rack and on each RTU group.
        /// </summary>
        private void dispatch_ControllerHwOnlineCheckProcess()
        {
            var installed = new CornerIOModuleDataInfo(false);
            if (TryParseSystemInformation(out asSystemInformation) && ReadIOTable(FN_INSTALLED_IO_TABLE, installed, false))
            {
                asHwOnlineDataInfo.ASSystemInformation = asSystemInformation;
                asHwOnlineDataInfo.IsHwConfigConsistent = SameModules(asHwOnlineDataInfo.ASIOModuleDataInfo, installed);
                InvokeAsyncOnFinishEvent(OnFinishHwOnlineCheckEvent, asHwOnlineDataInfo.IsHwConfigConsistent, ResultStatus.Success);
            }
            else
            {
                InvokeAsyncOnFinishEvent(OnFinishHwOnlineCheckEvent, false, ResultStatus.Failure);
            }
            CheckMainAction();
        }

        /// <summary>
        /// One pass of the hardware online mode. The first pass checks the device and label and
        /// compares the I/O table code written to the controller with the project's; on a
        /// difference the user may have the project's table written (PollingMode). Then every
        /// ScanFrequency + 1 passes the installed modules and their status are read (0x4252) and
        /// reported. While the mode stays on, CheckNextMainAction schedules the next pass.
        /// </summary>
        private void dispatch_ControllerHwOnlineModeProcess()
        {
            var online = asHwOnlineDataInfo;
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    if (online.IsOnlineFirst)
                    {
                        CurrentSubAct = CheckDeviceAndLabel(UserAction.Cancel) ? SubAction.ReadIOTableCode : SubAction.Failure;
                    }
                    else if (online.curCounter >= online.ScanFrequency)
                    {
                        online.curCounter = 0;
                        CurrentSubAct = SubAction.ReadLocalIOTableHeader;
                    }
                    else
                    {
                        online.curCounter++;
                        CurrentSubAct = SubAction.PollingAction;
                    }
                    RunSubAction();
                    break;
                case SubAction.ReadIOTableCode:
                    byte[] recv;
                    CurrentSubAct = SubAction.Failure;
                    if (Send42(FN_WRITTEN_IO_TABLE, Area(0x0006), out recv) && recv.Length >= 11)
                    {
                        uint code = (uint)(recv[7] << 24 | recv[8] << 16 | recv[9] << 8 | recv[10]);
                        if (code == online.ASIOModuleDataInfo.CalculateIOTableCode())
                        {
                            online.IsOnlineFirst = false;
                            CurrentSubAct = SubAction.ReadLocalIOTableHeader;
                        }
                        else if (OnDiffModuleSettingEvent?.Invoke(UserAction.None) == UserAction.PollingMode)
                        {
                            CurrentSubAct = SubAction.WriteIOTableCode;
                        }
                    }
                    RunSubAction();
                    break;
                case SubAction.WriteIOTableCode:
                    CurrentSubAct = WriteIOTable(online.ASIOModuleDataInfo) ? SubAction.QueryDownloadingStatus : SubAction.Failure;
                    RunSubAction();
                    break;
                case SubAction.QueryDownloadingStatus:
                    bool? done = QueryDownloadingStatus(Area(0x0100));
                    CurrentSubAct = done == null ? SubAction.Failure : done == true ? SubAction.ReadIOTableCode : SubAction.QueryDownloadingStatus;
                    RunSubAction();
                    break;
                case SubAction.ReadLocalIOTableHeader:
                    online.ResetASIOModuleDataInfo();
                    CurrentSubAct = SubAction.Failure;
                    if (TryParseSystemInformation(out asSystemInformation) && ReadIOTable(FN_INSTALLED_IO_TABLE, online.ASIOModuleDataInfo, false))
                    {
                        online.ASIOModuleDataInfo.SetSystemInformation(asSystemInformation);
                        online.ASSystemInformation = asSystemInformation;
                        CurrentSubAct = SubAction.PollingAction;
                    }
                    RunSubAction();
                    break;
                case SubAction.PollingAction:
                    if (online.curCounter == 0)
                    {
                        InvokeAsyncOnFinishEvent<SystemInformation, IOModuleDataInfo>(OnFinishHwOnlineModeEvent, online.ASSystemInformation, online.ASIOModuleDataInfo, ResultStatus.Success);
                    }
                    if (!online.IsAutoScheduleNext)
                    {
                        online.isStartHwOnlineMode = false;
                    }
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    asHwOnlineDataInfo = null;
                    InvokeAsyncOnFinishEvent<SystemInformation, IOModuleDataInfo>(OnFinishHwOnlineModeEvent, null, null, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// One read of the modules behind an EIP RTU and their status; consistent when they are
        /// the modules given with the request (none given: always).
        /// </summary>
        private void dispatch_EIP_RTU_HwOnlineModeProcess()
        {
            var online = asHwOnlineDataInfo;
            var configured = online?.ASIOModuleDataInfo;
            var installed = new CornerIOModuleDataInfo(false);
            byte[] recv;
            if (online != null && TryParseSystemInformation(out asSystemInformation)
                && Send42(FN_INSTALLED_IO_TABLE, Area(0x0010, 0x01), out recv) && recv.Length > 8)
            {
                installed.MPUModuleAmount = recv[8] - 1;
                if (ReadCPUSections(FN_INSTALLED_IO_TABLE, installed))
                {
                    installed.SetSystemInformation(asSystemInformation);
                    online.IsHwConfigConsistent = configured.CPUModuleList.Count == 0 || SameModules(configured, installed);
                    online.ASSystemInformation = asSystemInformation;
                    online.ASIOModuleDataInfo = installed;
                    InvokeAsyncOnFinishEvent<SystemInformation, IOModuleDataInfo, object>(OnFinishEIP_RTU_HwOnlineModeEvent, asSystemInformation, installed, online.DeviceID, ResultStatus.Success);
                    CheckMainAction();
                    return;
                }
            }
            InvokeAsyncOnFinishEvent<SystemInformation, IOModuleDataInfo, object>(OnFinishEIP_RTU_HwOnlineModeEvent, null, null, online?.DeviceID, ResultStatus.Failure);
            CheckMainAction();
        }
        #endregion

        /// <summary>
        /// The outcome of the last parameter backup download: the three words after the status
        /// word of the device status (0x47 01 14, low byte first as its status word).
        /// </summary>
        private void dispatch_GetResultDownloadParamBackupFile()
        {
            byte[] status;
            if (ModbusComm != null && ModbusComm.TryReadDeviceStatus(0, 12, out status, out _) && status?.Length >= 8)
            {
                InvokeAsyncOnFinishEvent(OnFinishGetResultDownloadParamBackupFile, BitConverter.ToInt16(status, 2), BitConverter.ToInt16(status, 4), BitConverter.ToInt16(status, 6), "", ResultStatus.Success);
            }
            else
            {
                InvokeAsyncOnFinishEvent(OnFinishGetResultDownloadParamBackupFile, (short)0, (short)0, (short)0, "0200.0007", ResultStatus.Failure);
            }
            CheckMainAction();
        }

        #region Helpers
        /// <summary>
        /// The serial number read (0x4229) must be the configured one and the PLC label the
        /// current device's; a different label goes on when the user confirms (or nobody asks).
        /// </summary>
        private bool CheckDeviceAndLabel(UserAction asked)
        {
            string label;
            if (!TryParseSystemInformation(out asSystemInformation) || asSystemInformation.CPUModuleSerialNo != IProcessManagerConfiguration.SerialNumber
                || !TryParsePlcLabelName(out label))
            {
                return false;
            }
            if (label.Equals(GetCurrentDeviceLabelNameEvent?.Invoke()))
            {
                return true;
            }
            UserAction? answer = OnDiffLabelNameEvent?.Invoke(asked);
            return answer == null || answer == UserAction.Confirm;
        }

        /// <summary>
        /// Sends through AH_N; the reply is kept to its head and the data its byte count gives
        /// (AH_N counts two more bytes after the data), as the reply classes read it.
        /// </summary>
        private bool Send42(ushort fnCode, byte[] data, out byte[] recv)
        {
            string exception = string.Empty;
            if (AH_N(fnCode, data, data.Length, out recv, ref exception) != ResultStatus.Success || recv == null)
            {
                return false;
            }
            Array.Resize(ref recv, Math.Min(recv.Length, 5 + (recv[3] << 8 | recv[4])));
            return true;
        }

        private static byte[] Area(ushort areaCode, params byte[] fields)
        {
            return BigEndian(areaCode).Concat(fields).ToArray();
        }

        private static byte[] BigEndian(ushort value) => new[] { (byte)(value >> 8), (byte)value };

        private static byte[] BigEndian(uint value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        /// <summary>
        /// Reads an I/O table (0x4252 installed, 0x4258 written): the header with the module
        /// count of the main rack and of each remote rack, the modules of each, and their
        /// configuration when asked.
        /// </summary>
        private bool ReadIOTable(ushort fn, CornerIOModuleDataInfo info, bool withConfiguration)
        {
            byte[] recv;
            if (!Send42(fn, Area(0x0000), out recv))
            {
                return false;
            }
            var header = recv.ToStructure<ReadLocalIOTableHeaderResponse0x4258>(BitConverter.IsLittleEndian);
            info.MPUModuleAmount = header.mpuModuleAmount;
            info.RemoteModuleAmountList = new ObservableCollection<byte>(header.remoteModuleAmount);
            if (!ReadCPUSections(fn, info))
            {
                return false;
            }
            int cpuNo = 2;
            foreach (byte amount in info.RemoteModuleAmountList.TakeWhile(amount => amount > 0))
            {
                if (!Send42(fn, Area(0x0001, (byte)cpuNo, 0, amount), out recv))
                {
                    return false;
                }
                RTUGroup group = fn == FN_INSTALLED_IO_TABLE
                    ? info.SetRTUConfigData(0, new ReadLocalIOTableDataResponse0x4252().UnpackData(recv, amount).Item2)
                    : info.SetRTUConfigData(0, new ReadLocalIOTableDataResponse0x4258().UnpackData(recv, amount).Item2);
                info.SetRTUAddressMapping(ref group, cpuNo, 0);
                info.RTUGroupList.Add(group);
                cpuNo++;
            }
            return !withConfiguration || ReadConfigurations(fn, info);
        }

        /// <summary>
        /// The modules of the main rack, read in sections of at most nine, numbered from 1.
        /// </summary>
        private bool ReadCPUSections(ushort fn, CornerIOModuleDataInfo info)
        {
            int moduleNo = 1;
            foreach (int amount in info.MPUSectionAmount)
            {
                byte[] recv;
                if (!Send42(fn, Area(0x0001, 1, (byte)moduleNo, (byte)amount), out recv))
                {
                    return false;
                }
                if (fn == FN_INSTALLED_IO_TABLE)
                {
                    var table = new ReadLocalIOTableDataResponse0x4252().UnpackData(recv, amount);
                    info.SetCPUConfigData(table.Item1, table.Item2);
                }
                else
                {
                    var table = new ReadLocalIOTableDataResponse0x4258().UnpackData(recv, amount);
                    info.SetCPUConfigData(table.Item1, table.Item2);
                }
                moduleNo += amount;
            }
            info.SetCPUAddressMapping(1, 1);
            return true;
        }

        /// <summary>
        /// The configuration (area 0x0003) of each main-rack module (numbered from 1) and of each
        /// module of the remote racks (rack 2 on, modules numbered from 0).
        /// </summary>
        private bool ReadConfigurations(ushort fn, CornerIOModuleDataInfo info)
        {
            byte[] recv;
            for (int moduleNo = 1; moduleNo <= info.MPUModuleAmount; moduleNo++)
            {
                if (!Send42(fn, Area(0x0003, 1, (byte)moduleNo), out recv))
                {
                    return false;
                }
                info.SetCPUParaData(moduleNo, new ReadLocalIOConfigurationResponse0x4252().UnpackData(recv));
            }
            for (int rack = 0; rack < info.RTUGroupList.Count; rack++)
            {
                for (int moduleNo = 0; moduleNo < info.RTUGroupList[rack].RTUModuleList.Count; moduleNo++)
                {
                    if (!Send42(fn, Area(0x0003, (byte)(rack + 2), (byte)moduleNo), out recv))
                    {
                        return false;
                    }
                    info.SetRTUParaData(rack + 2, moduleNo, new ReadLocalIOConfigurationResponse0x4252().UnpackData(recv));
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the I/O table of the project (0x4257): its code, the header with the module
        /// counts, the modules of the main rack (sections of nine) and of each remote rack, the
        /// configuration of each module and the configuration header (the count and a CRC of
        /// the CRCs of the configurations).
        /// </summary>
        private bool WriteIOTable(CornerIOModuleDataInfo info)
        {
            byte[] recv;
            var cpuModules = info.CPUModuleList ?? new ObservableCollection<PhysicalModule>();
            var groups = info.RTUGroupList ?? new ObservableCollection<RTUGroup>();
            info.MPUModuleAmount = cpuModules.Count;
            info.RemoteModuleAmountList = new ObservableCollection<byte>(new byte[15]);
            for (int i = 0; i < groups.Count; i++)
            {
                info.RemoteModuleAmountList[i] = (byte)groups[i].RTUModuleList.Count;
            }
            if (!Send42(FN_WRITE_IO_TABLE, Area(0x0006, BigEndian(info.CalculateIOTableCode())), out recv)
                || !Send42(FN_WRITE_IO_TABLE, Area(0x0000, new[] { (byte)info.MPUModuleAmount }.Concat(info.RemoteModuleAmountList).ToArray()), out recv))
            {
                return false;
            }
            int moduleNo = 1;
            foreach (int amount in info.MPUSectionAmount)
            {
                if (!WriteTableData(1, moduleNo, cpuModules.Skip(moduleNo - 1).Take(amount)))
                {
                    return false;
                }
                moduleNo += amount;
            }
            for (int i = 0; i < groups.Count; i++)
            {
                if (!WriteTableData(i + 2, 0, groups[i].RTUModuleList))
                {
                    return false;
                }
            }
            for (int i = 0; i < cpuModules.Count; i++)
            {
                if (!WriteConfiguration(1, i + 1, cpuModules[i]))
                {
                    return false;
                }
            }
            for (int i = 0; i < groups.Count; i++)
            {
                for (int j = 0; j < groups[i].RTUModuleList.Count; j++)
                {
                    if (!WriteConfiguration(i + 2, j, groups[i].RTUModuleList[j]))
                    {
                        return false;
                    }
                }
            }
            var all = cpuModules.Concat(groups.SelectMany(group => group.RTUModuleList)).ToList();
            return all.Count == 0 || Send42(FN_WRITE_IO_TABLE, Area(0x0002, ConfigurationChecksum(all).Concat(BigEndian((ushort)all.Count)).ToArray()), out recv);
        }

        /// <summary>
        /// The V2 form for one RTU group (BID 2 + index): code, header, modules, configurations
        /// and configuration header of that group.
        /// </summary>
        private bool WriteRTUIOTable(CornerIOModuleDataInfo info, int index)
        {
            byte[] recv;
            byte bid = (byte)(2 + index);
            var modules = info.RTUGroupList[index].RTUModuleList;
            if (!Send42(FN_WRITE_IO_TABLE, Area(0x0016, new[] { bid }.Concat(BigEndian(info.CalculateIOTableCodeV2(index))).ToArray()), out recv)
                || !Send42(FN_WRITE_IO_TABLE, Area(0x0010, bid, (byte)modules.Count), out recv)
                || !WriteTableData(bid, 0, modules))
            {
                return false;
            }
            for (int j = 0; j < modules.Count; j++)
            {
                if (!WriteConfiguration(bid, j, modules[j]))
                {
                    return false;
                }
            }
            return Send42(FN_WRITE_IO_TABLE, Area(0x0012, new[] { bid }.Concat(ConfigurationChecksum(modules)).Concat(BigEndian((ushort)modules.Count)).ToArray()), out recv);
        }

        private bool WriteTableData(int cpuNo, int moduleNo, IEnumerable<PhysicalModule> modules)
        {
            var request = new WriteLocalIOTableDataRequest();
            request.Header.cpuNo = (byte)cpuNo;
            request.Header.moduleNo = (byte)moduleNo;
            foreach (var module in modules)
            {
                object slot = new WriteLocalIOTableDataRequest.SlotConfigData();
                CommProcessUtilies.ShallowCopy(ref slot, module.ConfigData);
                request.SlotConfigDataList.Add((WriteLocalIOTableDataRequest.SlotConfigData)slot);
            }
            request.Header.moduleAmount = (byte)request.SlotConfigDataList.Count;
            return Send42(FN_WRITE_IO_TABLE, request.PackData(), out _);
        }

        private bool WriteConfiguration(int cpuNo, int moduleNo, PhysicalModule module)
        {
            var request = new WriteLocalIOConfigurationRequest { ConfigData = module.ParameterData?.PackUserData() };
            request.Header.cpuNo = (byte)cpuNo;
            request.Header.moduleNo = (byte)moduleNo;
            return Send42(FN_WRITE_IO_TABLE, request.PackData(), out _);
        }

        private static byte[] ConfigurationChecksum(IEnumerable<PhysicalModule> modules)
        {
            var crcs = modules.SelectMany(module =>
            {
                byte[] data = module.ParameterData?.PackUserData() ?? new byte[0];
                return BitConverter.GetBytes(Convert.ToUInt16(CommProcessUtilies.CalculateCRC(data, data.Length, 0)));
            }).ToArray();
            return BitConverter.GetBytes(Convert.ToUInt16(CommProcessUtilies.CalculateCRC(crcs, crcs.Length, 0)));
        }

        /// <summary>
        /// Asks whether the controller has taken the table written: true when its checking status
        /// is 1, false while it is still checking, null without an answer.
        /// </summary>
        private bool? QueryDownloadingStatus(byte[] request)
        {
            byte[] recv;
            if (!Send42(FN_WRITE_IO_TABLE, request, out recv) || recv.Length < 9)
            {
                return null;
            }
            return (recv[recv.Length - 2] << 8 | recv[recv.Length - 1]) == 1;
        }

        /// <summary>
        /// The same modules in the same order (module IDs), on the main rack and on each RTU group.
        /// </summary>
        private static bool SameModules(IOModuleDataInfo expected, IOModuleDataInfo actual)
        {
            Func<IEnumerable<PhysicalModule>, IEnumerable<ushort>> ids = modules => (modules ?? Enumerable.Empty<PhysicalModule>()).Select(module => module.ConfigData?.moduleID ?? 0);
            var expectedGroups = expected.RTUGroupList ?? new ObservableCollection<RTUGroup>();
            var actualGroups = actual.RTUGroupList ?? new ObservableCollection<RTUGroup>();
            return ids(expected.CPUModuleList).SequenceEqual(ids(actual.CPUModuleList))
                && expectedGroups.Count == actualGroups.Count
                && expectedGroups.Zip(actualGroups, (a, b) => ids(a.RTUModuleList).SequenceEqual(ids(b.RTUModuleList))).All(same => same);
        }
        #endregion
    }
}
