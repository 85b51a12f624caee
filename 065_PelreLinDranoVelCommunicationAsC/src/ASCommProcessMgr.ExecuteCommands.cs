/*
 * The Exe methods stage each request in shared fields of the manager and then raise a matching
 * boolean request property, such as ControllerDownloadModuleSettingEIP or ControllerSetValue. In
 * most of them the staged data is written before the flag is raised. A few also create a new
 * Progress whose maximum comes from the size of the request. The data exchange table download
 * merges four built-in AS fieldbus entries with the caller's other entries and fills in missing
 * connection counts through GetCurrentMaxIOConnectionsEvent. The register methods upper-case the
 * caller's names, copy each entry into a cleared staging list and look up communication addresses
 * for writes, while the EIP RTU online, data exchange online and breakpoint methods call helpers
 * directly instead of raising a flag.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor;
using PelreLin.DranoVel.Communication.ScopeProtocol.Logger;
using PelreLin.DranoVel.Communication.ScopeProtocol.Tracer;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.IO;

#endregion

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {
        /// <summary>
        /// Replacing asIOModuleDataInfo drops module data left from an earlier transfer before the
        /// new RTU groups are attached. Progress is sized at seven steps per RTU group, so three
        /// groups give a maximum of 21.
        /// </summary>
        public override void ExeControllerDownloadModuleSettingEIP(IOModuleDataInfo ioModuleDataInfo)
        {
            var maxProgressValue = 0;
            asIOModuleDataInfo = new ASIOModuleDataInfo(false); // 清掉舊資料
            asIOModuleDataInfo.RTUGroupList = ioModuleDataInfo.RTUGroupList;
            // temp is never null right after the assignment above, so the test only depends on
            // RTUGroupList. A null or empty list leaves maxProgressValue at 0.
            var temp = asIOModuleDataInfo;
            if (temp != null && (temp.RTUGroupList?.Count ?? 0) > 0)
                maxProgressValue = 7 * asIOModuleDataInfo.RTUGroupList.Count;

            // The new Progress replaces any earlier one before the request flag is raised.
            progress = new Progress(maxProgressValue);
            ControllerDownloadModuleSettingEIP = true;
        }

        /// <summary>
        /// Upload starts from empty module data with a fixed progress maximum of five steps.
        /// </summary>
        public override void ExeControllerUploadModuleSettingEIP()
        {
            asIOModuleDataInfo = new ASIOModuleDataInfo(false);
            progress = new Progress(5);
            ControllerUploadModuleSettingEIP = true;
        }

        /// <summary>
        /// The debug-message setting is applied on both paths, including when online mode is being
        /// stopped.
        /// </summary>
        public override void ExeControllerHwOnlineMode(bool isStartHwOnlineMode, IOModuleDataInfo ioModuleDataInfo,
            bool isEnableDebugMsg, int scanFrequency = 0, bool isOnlineFirst = true, bool isAutoScheduleNext = true)
        {
            if (asCommunication != null) asCommunication.IsEnableDebugMsg = isEnableDebugMsg;
            if (isStartHwOnlineMode)
            {
                // Starting builds a fresh online record from the caller's CPU and RTU lists, so
                // state from an earlier session is not reused. The progress maximum is fixed at
                // seven.
                asHwOnlineDataInfo = new ASHwOnlineDataInfo();
                asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList = ioModuleDataInfo.CPUModuleList;
                asHwOnlineDataInfo.ASIOModuleDataInfo.RTUGroupList = ioModuleDataInfo.RTUGroupList;
                asHwOnlineDataInfo.isStartHwOnlineMode = true;
                asHwOnlineDataInfo.ScanFrequency = scanFrequency;
                asHwOnlineDataInfo.isOnlineFirst = isOnlineFirst;
                progress = new Progress(7);
                ControllerHwOnlineMode = true;
                ErrorProcessor.Record(MethodInfo.GetCurrentMethod().Name + ", Online");
            }
            else
            {
                // A stop request is applied only when an online record exists. If none exists,
                // ControllerHwOnlineMode keeps its current value and nothing is logged.
                if (asHwOnlineDataInfo != null)
                {
                    asHwOnlineDataInfo.isStartHwOnlineMode = false;
                    ControllerHwOnlineMode = false;
                    ErrorProcessor.Record(MethodInfo.GetCurrentMethod().Name + ", Offline");
                }
            }
        }

        /// <summary>
        /// Unlike ExeControllerHwOnlineMode, this method fills a local variable that hides the
        /// field of the same name. Each call appends one new record to asHwOnlineDataInfoList and
        /// then calls EIP_RTU_HwOnlineMode directly.
        /// </summary>
        public override void ExeEIP_RTU_HwOnlineMode(IOModuleDataInfo ioModuleDataInfo, object deviceID,
            bool isOnlineFirst,
            bool isEnableDebugMsg)
        {
            if (asCommunication != null) asCommunication.IsEnableDebugMsg = isEnableDebugMsg;
            var asHwOnlineDataInfo = new ASHwOnlineDataInfo();
            // When ioModuleDataInfo is null, the record carries only the DeviceID, and
            // isOnlineFirst is not copied into it.
            if (ioModuleDataInfo != null)
            {
                asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList = ioModuleDataInfo.CPUModuleList;
                asHwOnlineDataInfo.isOnlineFirst = isOnlineFirst;
            }

            asHwOnlineDataInfo.DeviceID = deviceID;
            asHwOnlineDataInfoList.Add(asHwOnlineDataInfo);
            EIP_RTU_HwOnlineMode();
        }


        /// <summary>
        /// This request and the program clear below carry no data and only raise their flags.
        /// </summary>
        public override void ExeControllerResetModule()
        {
            ControllerResetMode = true;
        }

        public override void ExeControllerProgramClear()
        {
            ControllerProgramCleanMode = true;
        }


        /// <summary>
        /// Both password-setting overloads write into the shared passwordInformation, which must
        /// already exist. This overload raises ControllerPasswordSetting, while the five-argument
        /// overload raises ControllerPasswordChange.
        /// </summary>
        public override void ExeControllerPasswordSetting(PasswordRetry passwordRetry, int retryTime,
            PasswordLockStatus passwordLockStatus, string password)
        {
            passwordInformation.RetryStatus = passwordRetry;
            passwordInformation.RetryTimes = retryTime;
            passwordInformation.LockStatus = passwordLockStatus;
            passwordInformation.Password = password;
            ControllerPasswordSetting = true;
        }

        /// <summary>
        /// The current password goes into Password and the replacement into newPassword.
        /// RetryStatus, RetryTimes and LockStatus are overwritten in the same way as in the other
        /// overload.
        /// </summary>
        public override void ExeControllerPasswordSetting(PasswordRetry passwordRetry, int retryTime,
            PasswordLockStatus passwordLockStatus, string originPassword, string newPassword)
        {
            passwordInformation.RetryStatus = passwordRetry;
            passwordInformation.RetryTimes = retryTime;
            passwordInformation.LockStatus = passwordLockStatus;
            passwordInformation.Password = originPassword;
            passwordInformation.newPassword = newPassword;
            ControllerPasswordChange = true;
        }

        /// <summary>
        /// Cancel and comparison overwrite only Password, so the retry, lock and newPassword fields
        /// keep whatever an earlier call left in passwordInformation.
        /// </summary>
        public override void ExeControllerPasswordCancel(string password)
        {
            passwordInformation.Password = password;
            ControllerPasswordCancel = true;
        }

        public override void ExeControllerPasswordComparison(string password, string pLCId = null)
        {
            passwordInformation.Password = password;
            ControllerPasswordComparison = true;
        }

        public override void ExeControllerAskPositionPassword()
        {
            ControllerAskPositionPassword = true;
        }

        /// <summary>
        /// The ID set, cancel and comparison methods share passwordInformation.PLCID, and each
        /// raises only its own flag. A second call made before the first request is handled
        /// overwrites the stored ID.
        /// </summary>
        public override void ExeControllerIDSet(string PLCID)
        {
            passwordInformation.PLCID = PLCID;
            ControllerPLCIDSet = true;
        }

        public override void ExeControllerIDCancel(string PLCID)
        {
            passwordInformation.PLCID = PLCID;
            ControllerPLCIDCancel = true;
        }

        public override void ExeControllerIDComparison(string PLCID)
        {
            passwordInformation.PLCID = PLCID;
            ControllerPLCIDComparison = true;
        }

        public override void ExeControllerReadSystemTime()
        {
            ControllerReadSystemTime = true;
        }

        /// <summary>
        /// The caller's SystemTimeInfo object is stored as given rather than copied field by field.
        /// </summary>
        public override void ExeControllerSetSystemTime(SystemTimeInfo systemTimeInfo)
        {
            systemTimeInformation = systemTimeInfo;
            ControllerSetSystemTime = true;
        }


        /// <summary>
        /// The download sends a merged table: four fixed AS entries plus every caller entry whose
        /// FunCard is not AS. Progress is measured in bytes, and each entry counted adds
        /// FRAGMENT_DATA_LENGTH divided by its MaxIOConnections using integer division. With four
        /// connections, for example, an entry adds a quarter of the fragment length, truncated.
        /// </summary>
        public override void ExeControllerDownloadDataExchangeTable(string deviceID,
            List<DataExTableInfo> curDataExTableInfoList)
        {
            // The two Modbus entries get ports 1 and 2. The Modbus TCP and EtherNet/IP entries
            // share port 3.
            var allFieldbus = new List<DataExTableInfo>
            {
                new DataExTableInfo(DataExTableInfo.FieldbusType.Modbus, true, DataExTableInfo.FunCardType.AS),
                new DataExTableInfo(DataExTableInfo.FieldbusType.Modbus, true, DataExTableInfo.FunCardType.AS),
                new DataExTableInfo(DataExTableInfo.FieldbusType.ModbusTcp, true, DataExTableInfo.FunCardType.AS),
                new DataExTableInfo(DataExTableInfo.FieldbusType.EtherNetIP, true, DataExTableInfo.FunCardType.AS)
            };
            allFieldbus[0].DataExInfo.SetPortNumber(1);
            allFieldbus[1].DataExInfo.SetPortNumber(2);
            allFieldbus[2].DataExInfo.SetPortNumber(3);
            allFieldbus[3].DataExInfo.SetPortNumber(3);

            // Caller entries whose FunCard is AS are left out of this list, so the AS slots are
            // represented only by the built-in entries above.
            var noMacroRegFieldbus = curDataExTableInfoList
                .Where(item => item.FunCard != DataExTableInfo.FunCardType.AS).ToList();
            // allFieldbus always holds the four entries built above at this point, so this block
            // always runs.
            if (allFieldbus?.Count > 0)
            {
                int totalDataBytes = 0;

                if (noMacroRegFieldbus?.Count > 0)
                {
                    foreach (var item in noMacroRegFieldbus)
                    {
                        allFieldbus.Add(item);
                        // Bytes for appended caller entries are added here using the connection
                        // count they arrive with. That count must be nonzero, because the division
                        // happens before any fill-in from the event.
                        totalDataBytes += ASDataExTableInfo.FRAGMENT_DATA_LENGTH / item.DataExInfo.MaxIOConnections;
                    }
                }

                // Each entry is matched against the caller's list using the == operator on the
                // cast info type. On a match, the entry takes over the caller's settings. Fieldbus
                // types other than the three cases add no bytes and are not filled in.
                foreach (var item in allFieldbus)
                    switch (item.Fieldbus)
                    {
                        case DataExTableInfo.FieldbusType.Modbus:
                            var curModbusInfo = item.DataExInfo as DataExTableInfo.ModbusInfo;
                            var foundMatch =
                                curDataExTableInfoList.Find(t => t.DataExInfo as DataExTableInfo.ModbusInfo ==
                                                                 curModbusInfo);
                            // The byte count for a matched entry is added before the zero check
                            // below, so the matched info needs a nonzero MaxIOConnections.
                            if (foundMatch != null)
                            {
                                item.DataExInfo = foundMatch.DataExInfo; // 使用Activity上資料交換表的內容
                                totalDataBytes += ASDataExTableInfo.FRAGMENT_DATA_LENGTH /
                                                  item.DataExInfo.MaxIOConnections;
                            }

                            //爲了下載RTU_MSmod Card的連線數設定
                            if (item.DataExInfo.MaxIOConnections == 0)
                                item.DataExInfo.MaxIOConnections =
                                    GetCurrentMaxIOConnectionsEvent?.Invoke(deviceID, item) ??
                                    0;
                            break;
                        case DataExTableInfo.FieldbusType.ModbusTcp:
                            var curModbusTCPInfo = item.DataExInfo as DataExTableInfo.ModbusTCPInfo;
                            var foundTCPMatch =
                                curDataExTableInfoList.Find(t => t.DataExInfo as DataExTableInfo.ModbusTCPInfo ==
                                                                 curModbusTCPInfo);
                            if (foundTCPMatch != null)
                            {
                                item.DataExInfo = foundTCPMatch.DataExInfo; // 使用Activity上資料交換表的內容
                                totalDataBytes += ASDataExTableInfo.FRAGMENT_DATA_LENGTH /
                                                  item.DataExInfo.MaxIOConnections;
                            }


                            if (item.DataExInfo.MaxIOConnections == 0)
                                item.DataExInfo.MaxIOConnections =
                                    GetCurrentMaxIOConnectionsEvent?.Invoke(deviceID, item) ?? 0;
                            break;
                        case DataExTableInfo.FieldbusType.EtherNetIP:
                            var curEIPInfo = item.DataExInfo as DataExTableInfo.EIPInfo;
                            var foundEIPMatch =
                                curDataExTableInfoList.Find(
                                    t => t.DataExInfo as DataExTableInfo.EIPInfo == curEIPInfo);
                            if (foundEIPMatch != null)
                            {
                                item.DataExInfo = foundEIPMatch.DataExInfo; // 使用Activity上資料交換表的內容
                                totalDataBytes += ASDataExTableInfo.FRAGMENT_DATA_LENGTH /
                                                  item.DataExInfo.MaxIOConnections;
                            }

                            if (item.DataExInfo.MaxIOConnections == 0)
                                item.DataExInfo.MaxIOConnections =
                                    GetCurrentMaxIOConnectionsEvent?.Invoke(deviceID, item) ?? 0;
                            break;
                    }

                // The merged list and device are packed together, and the table is fully built
                // before the request flag is raised.
                asDataExTableInfo = new ASDataExTableInfo(allFieldbus);
                asDataExTableInfo.DeviceID = deviceID;

                // The progress maximum is the byte total gathered above, so a merged list that
                // adds no bytes gives a maximum of 0.
                progress = new Progress(totalDataBytes);
                ControllerDownloadDataExchangeTable = true;
                ErrorProcessor.Record(MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// For the upload, the caller's entries are used directly and changed in place. A zero
        /// connection count is filled from the event before the division, so an entry whose count
        /// is still 0 after the event reaches the division with a zero divisor.
        /// </summary>
        public override void ExeControllerUploadDataExchangeTable(string deviceID,
            List<DataExTableInfo> dataExTableInfoList)
        {
            var totalDataBytes = 0;
            // Only Modbus, Modbus TCP and EtherNet/IP entries add bytes. Any other fieldbus type
            // is passed through to the table without being counted.
            foreach (var item in dataExTableInfoList)
                switch (item.Fieldbus)
                {
                    case DataExTableInfo.FieldbusType.Modbus:
                        if (item.DataExInfo.MaxIOConnections == 0)
                            item.DataExInfo.MaxIOConnections =
                                GetCurrentMaxIOConnectionsEvent?.Invoke(deviceID, item) ?? 0;
                        totalDataBytes += ASDataExTableInfo.FRAGMENT_DATA_LENGTH /
                                          item.DataExInfo.MaxIOConnections;
                        break;
                    case DataExTableInfo.FieldbusType.ModbusTcp:
                        if (item.DataExInfo.MaxIOConnections == 0)
                            item.DataExInfo.MaxIOConnections =
                                GetCurrentMaxIOConnectionsEvent?.Invoke(deviceID, item) ?? 0;
                        totalDataBytes += ASDataExTableInfo.FRAGMENT_DATA_LENGTH /
                                          item.DataExInfo.MaxIOConnections;
                        break;
                    case DataExTableInfo.FieldbusType.EtherNetIP:
                        if (item.DataExInfo.MaxIOConnections == 0)
                            item.DataExInfo.MaxIOConnections =
                                GetCurrentMaxIOConnectionsEvent?.Invoke(deviceID, item) ??
                                0;
                        totalDataBytes += ASDataExTableInfo.FRAGMENT_DATA_LENGTH /
                                          item.DataExInfo.MaxIOConnections;
                        break;
                }

            asDataExTableInfo = new ASDataExTableInfo(dataExTableInfoList);
            asDataExTableInfo.DeviceID = deviceID;

            progress = new Progress(totalDataBytes);
            ControllerUploadDataExchangeTable = true;
            ErrorProcessor.Record(MethodInfo.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Each call appends one more table to asDataExTableInfoList and calls
        /// Controller_DataExchangeTableOnlineMode at once, without raising a request flag.
        /// </summary>
        public override void ExeControllerDataExchangeTableOnlineMode(List<DataExTableInfo> dataExTableInfoList)
        {
            asDataExTableInfoList.Add(new ASDataExTableInfo(dataExTableInfoList));
            Controller_DataExchangeTableOnlineMode();
            ErrorProcessor.Record(MethodInfo.GetCurrentMethod().Name);
        }

        /// <summary>
        /// The program, position plan table and EIP tag transfers each store their option object in
        /// a dedicated property before raising their own flag.
        /// </summary>
        public override void ExeDownloadProgramAndSourceCode(DownloadProgOption DLProgOption)
        {
            ProjectDownloadOption = DLProgOption;
            ControllerDownloadProgramAndSourceCode = true;
        }

        public override void ExeUploadProgramAndSourceCode(UploadProgOption ULProgOption)
        {
            ProjectUploadOption = ULProgOption;
            ControllerUploadProgramAndSourceCode = true;
        }

        public override void ExeDownloadPositionPlanTable(DownloadProgOption DLPPTOption)
        {
            PPTDownloadOption = DLPPTOption;
            ControllerDownloadPositionPlanTable = true;
        }

        public override void ExeUploadPositionPlanTable(UploadProgOption ULPPTOption)
        {
            PPTUploadOption = ULPPTOption;
            ControllerUploadPositionPlanTable = true;
        }

        public override void ExeDownloadEIPTagData(DownloadProgOption DLProgOption)
        {
            ProjectEIPDownloadOption = DLProgOption;
            ControllerDownloadEIPTagData = true;
        }

        public override void ExeControllerEnterOnlineMode()
        {
            ControllerEnterOnlineMode = true;
        }


        /// <summary>
        /// Stopping also clears the three finish markers for word, bit and force-table monitoring,
        /// so a later start does not see results left from the earlier run.
        /// </summary>
        public override void ExeControllerStartMonit(bool isMonitringState)
        {
            if (isMonitringState)
            {
                ControllerStartMonitor = true;
            }
            else
            {
                ControllerStartMonitor = false;
                FinishMonitoringWordRegister = false;
                FinishMonitoringBitRegister = false;
                FinishMonitoringForceTable = false;
            }
        }

        /// <summary>
        /// Each caller entry has its RegisterName upper-cased in place, so the caller's list is
        /// changed too. A null name throws at ToUpper. The staged copy gets its communication
        /// address from the upper-cased name.
        /// </summary>
        public override void ExeSetWordValue(List<RegisterDataInfo> RegisterList)
        {
            PrepareToSetValueData.Clear();
            foreach (var item in RegisterList)
            {
                item.RegisterName = item.RegisterName.ToUpper();
                var copyItem = new RegisterDataInfo();
                copyItem.copyRegisterValue(item);
                copyItem.RegisterAddress = GetRegisterCommunicationAddress(item.RegisterName);
                PrepareToSetValueData.Add(copyItem);
            }

            // An empty list clears ControllerSetValue instead of raising it, which can cancel a
            // write request still pending from an earlier call.
            if (PrepareToSetValueData.Count > 0)
            {
                ControllerSetValue = true;
            }
            else
            {
                ControllerSetValue = false;
            }
        }

        /// <summary>
        /// This variant fills its own staging list and raises ControllerSetValueMethod1 even when
        /// the list is empty.
        /// </summary>
        public override void ExeSetWordValueMethod1(List<RegisterDataInfo> RegisterList)
        {
            PrepareToSetValueDataMethod1.Clear();
            foreach (var item in RegisterList)
            {
                item.RegisterName = item.RegisterName.ToUpper();
                var copyItem = new RegisterDataInfo();
                copyItem.copyRegisterValue(item);
                copyItem.RegisterAddress = GetRegisterCommunicationAddress(item.RegisterName);
                PrepareToSetValueDataMethod1.Add(copyItem);
            }

            ControllerSetValueMethod1 = true;
        }


        /// <summary>
        /// Reads stage copies without resolving communication addresses.
        /// </summary>
        public override void ExeReadWordValue(List<RegisterDataInfo> RegisterList)
        {
            PrepareToReadValueData.Clear();
            foreach (var item in RegisterList)
            {
                item.RegisterName = item.RegisterName.ToUpper();
                var copyItem = new RegisterDataInfo();
                copyItem.copyRegisterValue(item);
                PrepareToReadValueData.Add(copyItem);
            }

            // An empty list marks word monitoring as already finished and clears the request. A
            // non-empty list resets the finish marker so it can be set again when the new read
            // completes.
            if (PrepareToReadValueData.Count > 0)
            {
                FinishMonitoringWordRegister = false;
                ControllerGetValue = true;
            }
            else
            {
                FinishMonitoringWordRegister = true;
                ControllerGetValue = false;
            }
        }

        /// <summary>
        /// This variant stages copies in its own list and raises its flag even when the list is
        /// empty. FinishMonitoringWordRegister is not touched.
        /// </summary>
        public override void ExeReadWordValueMethod1(List<RegisterDataInfo> RegisterList)
        {
            PrepareToReadValueDataMethod1.Clear();
            foreach (var item in RegisterList)
            {
                item.RegisterName = item.RegisterName.ToUpper();
                var copyItem = new RegisterDataInfo();
                copyItem.copyRegisterValue(item);
                PrepareToReadValueDataMethod1.Add(copyItem);
            }

            ControllerGetValueMethod1 = true;
        }


        /// <summary>
        /// Bit writes follow the same steps as word writes, using a separate staging list and flag.
        /// Names are upper-cased in the caller's entries and addresses are resolved for the copies.
        /// </summary>
        public override void ExeSetBitValue(List<RegisterDataInfo> SetBitValueDataList)
        {
            PrepareToSetBitValueData.Clear();
            foreach (var item in SetBitValueDataList)
            {
                item.RegisterName = item.RegisterName.ToUpper();
                var copyItem = new RegisterDataInfo();
                copyItem.copyRegisterValue(item);
                copyItem.RegisterAddress = GetRegisterCommunicationAddress(item.RegisterName);
                PrepareToSetBitValueData.Add(copyItem);
            }

            // An empty list clears ControllerSetBitValue rather than leaving an earlier request
            // raised.
            if (PrepareToSetBitValueData.Count > 0)
            {
                ControllerSetBitValue = true;
            }
            else
            {
                ControllerSetBitValue = false;
            }
        }

        /// <summary>
        /// This variant raises ControllerSetBitValueMethod1 even when no entries were staged.
        /// </summary>
        public override void ExeSetBitValueMethod1(List<RegisterDataInfo> SetBitValueDataList)
        {
            PrepareToSetBitValueDataMethod1.Clear();
            foreach (var item in SetBitValueDataList)
            {
                item.RegisterName = item.RegisterName.ToUpper();
                var copyItem = new RegisterDataInfo();
                copyItem.copyRegisterValue(item);
                copyItem.RegisterAddress = GetRegisterCommunicationAddress(item.RegisterName);
                PrepareToSetBitValueDataMethod1.Add(copyItem);
            }

            ControllerSetBitValueMethod1 = true;
        }


        /// <summary>
        /// Bit reads mirror word reads. An empty list sets FinishMonitoringBitRegister to true so
        /// bit monitoring counts as done without a request.
        /// </summary>
        public override void ExeReadBitValue(List<RegisterDataInfo> BitRegisterList)
        {
            PrepareToReadBitValueData.Clear();
            foreach (var item in BitRegisterList)
            {
                item.RegisterName = item.RegisterName.ToUpper();
                var copyItem = new RegisterDataInfo();
                copyItem.copyRegisterValue(item);
                PrepareToReadBitValueData.Add(copyItem);
            }

            if (PrepareToReadBitValueData.Count > 0)
            {
                FinishMonitoringBitRegister = false;
                ControllerGetBitValue = true;
            }
            else
            {
                FinishMonitoringBitRegister = true;
                ControllerGetBitValue = false;
            }
        }

        /// <summary>
        /// This variant stages copies for its own list and always raises its flag. The bit finish
        /// marker is left unchanged.
        /// </summary>
        public override void ExeReadBitValueMethod1(List<RegisterDataInfo> BitRegisterList)
        {
            PrepareToReadBitValueDataMethod1.Clear();
            foreach (var item in BitRegisterList)
            {
                item.RegisterName = item.RegisterName.ToUpper();
                var copyItem = new RegisterDataInfo();
                copyItem.copyRegisterValue(item);
                PrepareToReadBitValueDataMethod1.Add(copyItem);
            }

            ControllerGetBitValueMethod1 = true;
        }


        /// <summary>
        /// Force set and reset entries get addresses resolved like writes. RegisterCommand is
        /// assigned after copyRegisterValue, so the command from the caller's entry is what the
        /// copy ends up with.
        /// </summary>
        public override void ExeForceSetResetBit(List<RegisterDataInfo> ForceSetResetDataList)
        {
            PrepareToForceSetResetBitData.Clear();
            foreach (var item in ForceSetResetDataList)
            {
                item.RegisterName = item.RegisterName.ToUpper();
                var copyItem = new RegisterDataInfo();
                copyItem.copyRegisterValue(item);
                copyItem.RegisterAddress = GetRegisterCommunicationAddress(item.RegisterName);
                copyItem.RegisterCommand = item.RegisterCommand;
                PrepareToForceSetResetBitData.Add(copyItem);
            }

            if (PrepareToForceSetResetBitData.Count > 0)
            {
                ControllerForceSetResetBit = true;
            }
            else
            {
                ControllerForceSetResetBit = false;
            }
        }

        public override void ExeReleaseAllForceBitValue()
        {
            ControllerForceAllBit = true;
        }

        /// <summary>
        /// The force-table finish marker is cleared before the request is raised, so it reflects
        /// the new read rather than an earlier one.
        /// </summary>
        public override void ExeReadForceCoilTable()
        {
            FinishMonitoringForceTable = false;
            ControllerReadForceCoilTable = true;
        }

        public override void ExeControllerCompareCheckSum(uint checksum)
        {
            CompareChecksum = checksum;
            ControllerCompareChecksum = true;
        }

        /// <summary>
        /// The values are copied into the existing WriteFileRegisterValue object, which must not be
        /// null.
        /// </summary>
        public override void ExeControllerWriteFileRegister(FileRegisterDataInfo FileRegisterValue)
        {
            WriteFileRegisterValue.copyFileRegisterValue(FileRegisterValue);
            ControllerWriteFileRegister = true;
        }

        /// <summary>
        /// The start and end positions are stored as given, with no ordering or range check here.
        /// </summary>
        public override void ExeControllerReadFileRegister(int ReadStartPos, int ReadEndPos)
        {
            ReadFileReg_SendPt_Original = ReadStartPos;
            ReadFileReg_EndPost_Original = ReadEndPos;
            ControllerReadFileRegister = true;
        }


        /// <summary>
        /// Trigger register names are upper-cased before storing, and a null name throws. The
        /// rising and falling requests keep separate name fields.
        /// </summary>
        public override void ExeControllerRegisterRisingTrigger(string RegisterName)
        {
            RisingTriggerRegisterName = RegisterName.ToUpper();
            ControllerRegisterRisingTrigger = true;
        }

        public override void ExeControllerRegisterFallingTrigger(string RegisterName)
        {
            FallingTriggerRegisterName = RegisterName.ToUpper();
            ControllerRegisterFallingTrigger = true;
        }

        public override void ExeStartDebug()
        {
            StartDebug = true;
        }

        /// <summary>
        /// Adding and deleting a breakpoint both go through SetRstBreakpoint, with true for add and
        /// false for delete.
        /// </summary>
        public override void ExeAddBreakpoint(uint step)
        {
            SetRstBreakpoint(true, step);
        }

        public override void ExeDeleteBreakpoint(uint step)
        {
            SetRstBreakpoint(false, step);
        }

        public override void ExeClearBreakpoints()
        {
            // Clearing all breakpoints uses the delete path with uint.MaxValue as the step, rather
            // than a real step number.
            uint number = uint.MaxValue;
            SetRstBreakpoint(false, number);
        }

        public override void ExeNextBreakpoint()
        {
            DebugNextBreakPoint = true;
        }

        public override void ExeStepOver(uint step)
        {
            // Here the flag is raised before StepNumber is written, which reverses the order used
            // by the other methods.
            DebugToStepOver = true;
            debugInfo.StepNumber = step;
        }

        public override void ExeStepInto()
        {
            DebugToStepInto = true;
        }

        /// <summary>
        /// Once ExeStopContinueRun has set HasTriggeredStopContinueRun, every later start returns
        /// here without setting StartContinueRun. None of these methods sets the latch back to
        /// false.
        /// </summary>
        public override void ExeStartContinueRun()
        {
            LogService.Debug("ExeStartContinueRun, HasTriggeredStopContinueRun: " +
                             HasTriggeredStopContinueRun.ToString());
            if (HasTriggeredStopContinueRun)
            {
                return;
            }

            // The scan time is re-initialised before the run flag is raised, replacing the stop
            // value written by ExeStopContinueRun.
            debugInfo.InitScanTime();
            StartContinueRun = true;
        }

        public override void ExeStopContinueRun()
        {
            // A stop does not clear StartContinueRun. It writes the stop scan time into debugInfo
            // and sets the latch that blocks further starts.
            debugInfo.ScanTime = SCAN_TIME_STOP_CONTI_RUN;
            HasTriggeredStopContinueRun = true;
            LogService.Debug("ExeStopContinueRun, HasTriggeredStopContinueRun: " +
                             HasTriggeredStopContinueRun.ToString());
        }

        public override void ExeStopDebug()
        {
            StopDebug = true;
        }

        /// <summary>
        /// The tracer, extended monitor and logger setting methods all store their info in the same
        /// oscilloscopeDataInfo field, so each call replaces what an earlier one staged.
        /// </summary>
        public override void ExeTracerAutoModeSetting(OscilloscopeDataInfo info)
        {
            oscilloscopeDataInfo = info;
            ControllerDownloadTracerAutoModeSetting = true;
        }

        public void ExeExtMonSetting(OscilloscopeDataInfo info)
        {
            oscilloscopeDataInfo = info;
            ControllerDownloadExtMonSetting = true;
        }

        public override void ExeLoggerAutoModeSetting(OscilloscopeDataInfo info)
        {
            oscilloscopeDataInfo = info;
            ControllerDownloadLoggerAutoModeSetting = true;
        }

        public override void ExeTracerTriggerModeSetting(OscilloscopeDataInfo info)
        {
            oscilloscopeDataInfo = info;
            ControllerDownloadTracerTriggerModeSetting = true;
        }

        public override void ExeLoggerRecordModeSetting(OscilloscopeDataInfo info)
        {
            oscilloscopeDataInfo = info;
            ControllerDownloadLoggerRecordModeSetting = true;
        }

        public override void ExeTracerUploadDeviceValue(bool oscilloscopeMonitorON)
        {
            ControllerUploadTracerDeviceValue = true;
        }

        public void ExeExtMonUploadDeviceValue(bool oscilloscopeMonitorON)
        {
            // Each call resets exceptionCode and replaces the value queue with a new empty one,
            // dropping any values still buffered. The flag is raised only when monitoring is
            // switched on.
            exceptionCode = "";
            extMonDeviceValuesQueueBuffer =
                new ConcurrentQueue<List<ExtMonRegValue[]>>();
            this.oscilloscopeMonitorON = oscilloscopeMonitorON;
            // When monitoring is switched off, ControllerUploadExtMonDeviceValue keeps its current
            // value, and only the stored switch and the emptied buffer change.
            if (oscilloscopeMonitorON)
            {
                ControllerUploadExtMonDeviceValue = true;
            }
        }

        public override void ExeLoggerUploadDeviceValue(bool oscilloscopeMonitorON)
        {
            ControllerUploadLoggerDeviceValue = true;
        }

        public override void ExeTracerUploadTriggeredDeviceValue()
        {
            ControllerUploadTracerTriggeredDeviceValue = true;
        }

        public override void ExeLoggerUploadTriggeredDeviceValue()
        {
            ControllerUploadLoggerTriggeredDeviceValue = true;
        }

        /// <summary>
        /// The tracer and logger state setters change the oscilloscopeDataInfo already stored by a
        /// setting call, so one of those calls must have run first or this throws on null.
        /// </summary>
        public override void ExeTracerStateSetting(ScopeProtocol.Tracer.ActionOrState tracerState)
        {
            oscilloscopeDataInfo.TracerState = tracerState;
            ControllerTracerStateSetting = true;
        }

        public override void ExeLoggerStateSetting(ScopeProtocol.Logger.ActionOrState LoggerState)
        {
            oscilloscopeDataInfo.LoggerState = LoggerState;
            ControllerLoggerStateSetting = true;
        }

        /// <summary>
        /// The online-edit option is stored before its flag is raised, the same way as the download
        /// options above.
        /// </summary>
        public override void ExeOnlineEditSendChange(DownloadProgOption DLProgOption)
        {
            OnlineEditSendChangeOption = DLProgOption;
            ControllerOnlineEditSendChange = true;
        }
    }
}
