using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.Communication;
using System;
using Logger = PelreLin.DranoVel.Communication.ScopeProtocol.Logger;
using Tracer = PelreLin.DranoVel.Communication.ScopeProtocol.Tracer;
using System.Collections.Generic;
using System.Reflection;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    /// <summary>
    /// CornerCommProcessMgr Definitions
    /// </summary>
    public partial class CornerCommProcessMgr : AHProtocol_ProcessMgr
    {
        protected bool ThreadFlag_DebugModeFg
        {
            // Slot 4 of the shared thread flag list backs the debug-mode flag, so the index must
            // not be reused for another flag.
            get => ListThread_Flag[4];
            set => ListThread_Flag[4] = value;
        }

        /// <summary>
        /// Controller get EIP Signal Trigger.
        /// </summary>
        public override void ExeControllerGetEIPSignal()
        {
            ControllerEIPSignal = true;
        }

        /// <summary>
        /// Controller read device status trigger.
        /// </summary>
        public override void ExeControllerReadDeviceStatus()
        {
            ControllerReadDeviceStatus = true;
        }

        /// <summary>
        /// Controller initial value take effect
        /// </summary>
        /// <param name="tableInitialStatus">TableInitialStatus</param>
        /// <param name="initialTable">Initial Table</param>
        /// <param name="isIgroneChecksum">is ignore Checksum Error</param>
        public override void ExeControllerInitialValueTakeEffect(TableInitialStatus tableInitialStatus, byte[] initialTable, bool isIgroneChecksum = false)
        {
            // The data is stored in fields that the worker reads once the trigger flag is set. A
            // later call before the worker runs overwrites it.
            this.tableInitialStatus = tableInitialStatus;
            this.initialTable = initialTable;
            ControllerTableInitialStatus = true;
            this.isIgroneChecksum = isIgroneChecksum;
        }

        /// <summary>
        /// Controller get controller information trigger.
        /// </summary>
        public override void ExeControllerInformation()
        {
            ControllerInformation = true;
        }

        /// <summary>
        /// Controller check label name trigger.
        /// </summary>
        public override void ExeControllerLabelNameCheck()
        {
            ControllerLabelNameCheck = true;
        }

        /// <summary>
        /// Controller read log trigger.
        /// </summary>
        /// <param name="logType">Log Type</param>
        public override void ExeControllerReadLog(LogType logType)
        {
            // The log type is shared by read and clear. A clear queued right after a read replaces
            // the type the read will use.
            this.logType = logType;
            ControllerReadLog = true;
        }

        /// <summary>
        /// Controller clear log trigger.
        /// </summary>
        /// <param name="logType">Log Type</param>
        public override void ExeControllerClearLog(LogType logType)
        {
            this.logType = logType;
            ControllerClearLog = true;
        }

        /// <summary>
        /// Controller scan I/O module.
        /// </summary>
        /// <param name="scanParameter">Scan Parameter</param>
        public override void ExeControllerIOModuleScan(bool scanParameter)
        {
            // A new info object is made for each scan, so results from a previous scan or module
            // transfer are dropped.
            asIOModuleDataInfo = new CornerIOModuleDataInfo(scanParameter);
            /// 對應Action, controller, RTU create固定值10, Distribute和統計crc counter耗7
            Progress = new Progress(10);
            ControllerIOModuleScan = true;
            // Record Action
            string strAction = MethodBase.GetCurrentMethod().Name;
            base.Record(strAction);
        }

        /// <summary>
        /// EIP RTU IO module scan module.
        /// </summary>
        /// <param name="scanParameter">Scan Parameter</param>
        /// <param name="guid">GUID of EIP RTU Master</param>
        public override void ExeEIP_RTU_IOModuleScan(bool scanParameter, object guid)
        {
            CornerIOModuleDataInfo _ioModuleDataInfo = new CornerIOModuleDataInfo(scanParameter);
            _ioModuleDataInfo.Guid = guid;
            // RTU scans are kept in a list and started directly, so several RTU masters can be
            // queued at once. Each one is told apart by its Guid.
            asIOModuleDataInfoList.Add(_ioModuleDataInfo);
            RTU_IOModuleScan();
            // Progress is replaced after the scan call. Any progress reported during
            // RTU_IOModuleScan itself belongs to the previous Progress object.
            Progress = new Progress(4);
            // Record Action
            string strAction = MethodBase.GetCurrentMethod().Name;
            base.Record(strAction);
        }

        /// <summary>
        /// EIP RTU upload parameter.
        /// </summary>
        /// <param name="parameterDataInfo">Parameter Data Information</param>
        [Obsolete("Dangerous, action parameter would override exist event and keep it until the next calling.")]
        public override void ExeEIP_RTU_UploadParameter(ParameterDataInfo parameterDataInfo,
            Action<object, bool, int, int> onEipRtuParameterUploadEvent,
            Action<List<ParameterDataInfo.CPUParameter>, object, string, ResultStatus> onFinishEipRtuParameterUploadEvent)
        {
            // Setting the info and callbacks replaces any from a previous call. They remain in
            // force until the next call.
            this.eipRtuParaDataInfo = parameterDataInfo;
            this.OnEipRtuParameterUploadEvent = onEipRtuParameterUploadEvent;
            this.OnFinishEipRtuParameterUploadEvent = onFinishEipRtuParameterUploadEvent;
            RtuUploadParameter = true;
            // Record Action
            string strAction = MethodBase.GetCurrentMethod().Name;
            base.Record(strAction);
        }

        /// <summary>
        /// EIP RTU download parameter.
        /// </summary>
        /// <param name="parameterDataInfo">Parameter Data Information</param>
        [Obsolete("Dangerous, action parameter would override exist event and keep it until the next calling.")]
        public override void ExeEIP_RTU_DownloadParameter(ParameterDataInfo parameterDataInfo,
            Action<object, bool, int, int> onEipRtuParameterDownloadEvent,
            Action<object, string, ResultStatus> onFinishEipRtuParameterDownloadEvent)
        {
            // As with upload, these callbacks replace earlier ones and outlive this request.
            this.eipRtuParaDataInfo = parameterDataInfo;
            this.OnEipRtuParameterDownloadEvent = onEipRtuParameterDownloadEvent;
            this.OnFinishEipRtuParameterDownloadEvent = onFinishEipRtuParameterDownloadEvent;
            RtuDownloadParameter = true;
            // Record Action
            string strAction = MethodBase.GetCurrentMethod().Name;
            base.Record(strAction);
        }

        /// <summary>
        /// Controller download CPU parameter.
        /// </summary>
        /// <param name="parameterDataInfo">Parameter Data Information</param>
        public override void ExeControllerDownloadCPUParameter(ParameterDataInfo parameterDataInfo)
        {
            this.parameterDataInfo = parameterDataInfo;
            ControllerDownloadCPUParameter = true;
            // Record Action
            string strAction = MethodBase.GetCurrentMethod().Name;
            base.Record(strAction);
        }

        /// <summary>
        /// Controller upload PLC parameter.
        /// </summary>
        /// <param name="parameterDataInfo">Parameter Data Information</param>
        public override void ExeControllerUploadPLCParameter(ParameterDataInfo parameterDataInfo)
        {
            this.parameterDataInfo = parameterDataInfo;
            ControllerUploadPLCParameter = true;
            // Record Action
            string strAction = MethodBase.GetCurrentMethod().Name;
            base.Record(strAction);
        }

        /// <summary>
        /// Controller download module setting.
        /// </summary>
        /// <param name="ioModuleDataInfo">I/O Module Data Information</param>
        public override void ExeControllerDownloadModuleSetting(IOModuleDataInfo ioModuleDataInfo)
        {
            // Only the module lists are taken over, as a fresh info object with scanning turned
            // off.
            asIOModuleDataInfo = new CornerIOModuleDataInfo(scanParameter: false);
            asIOModuleDataInfo.CPUModuleList = ioModuleDataInfo.CPUModuleList;
            asIOModuleDataInfo.RTUGroupList = ioModuleDataInfo.RTUGroupList;
            /// 對應Action, controller, RTU create固定值 7
            Progress = new Progress(7);
            ControllerDownloadModuleSetting = true;
            // Record Action
            string strAction = MethodBase.GetCurrentMethod().Name;
            base.Record(strAction);
        }

        /// <summary>
        /// Controller upload module setting.
        /// </summary>
        public override void ExeControllerUploadModuleSetting()
        {
            asIOModuleDataInfo = new CornerIOModuleDataInfo(scanParameter: false);
            /// 對應Action, controller, RTU create固定值 5
            Progress = new Progress(5);
            ControllerUploadModuleSetting = true;
            // Record Action
            string strAction = MethodBase.GetCurrentMethod().Name;
            base.Record(strAction);
        }

        /// <summary>
        /// Controller download module setting EIP.
        /// </summary>
        /// <param name="ioModuleDataInfo">I/O Module Data Information</param>
        public override void ExeControllerDownloadModuleSettingEIP(IOModuleDataInfo ioModuleDataInfo)
        {
            int _progressValue = 0;
            // Only the RTU group list is taken. The CPU module list is not sent in the EIP
            // variant.
            asIOModuleDataInfo = new CornerIOModuleDataInfo(scanParameter: false);
            asIOModuleDataInfo.RTUGroupList = ioModuleDataInfo.RTUGroupList;
            // Progress grows with the number of RTU groups, 7 steps each. For example, 3 groups
            // give 21. No groups, or a null list, give 0.
            if (asIOModuleDataInfo?.RTUGroupList?.Count > 0)
            {
                _progressValue = 7 * asIOModuleDataInfo.RTUGroupList.Count;
            }
            Progress = new Progress(_progressValue);
            ControllerDownloadModuleSettingEIP = true;
        }

        /// <summary>
        /// Controller upload module setting EIP.
        /// </summary>
        public override void ExeControllerUploadModuleSettingEIP()
        {
            asIOModuleDataInfo = new CornerIOModuleDataInfo(scanParameter: false);
            /// 對應Action, controller, RTU create固定值 5
            Progress = new Progress(5);
            ControllerUploadModuleSettingEIP = true;
        }

        /// <summary>
        /// Controller hardware online check for I/O module.
        /// </summary>
        /// <param name="ioModuleDataInfo">I/O Module Data Information</param>
        public override void ExeControllerHwOnlineCheck(IOModuleDataInfo ioModuleDataInfo)
        {
            //if not controller can't upload error code
            if (asCommunication != null)
            {
                // Debug messages are forced on for the online check, whatever was set before.
                asCommunication.IsEnableDebugMsg = true;
            }

            asHwOnlineDataInfo = new CornerHwOnlineDataInfo();
            asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList = ioModuleDataInfo.CPUModuleList;
            asHwOnlineDataInfo.ASIOModuleDataInfo.RTUGroupList = ioModuleDataInfo.RTUGroupList;
            ControllerHwOnlineCheck = true;
            // Record Action
            string strAction = MethodBase.GetCurrentMethod().Name;
            base.Record(strAction);
        }

        /// <summary>
        /// Controller hardware online mode check for I/O module
        /// </summary>
        /// <param name="isStartHwOnlineMode">Online Mode Flag</param>
        /// <param name="ioModuleDataInfo">Data for I/O Module Online Mode</param>
        /// <param name="isEnableDebugMsg">Disable/Enable Debug Message</param>
        /// <param name="scanFrequency"> Scan Frequency for I/O Scan </param>
        public override void ExeControllerHwOnlineMode(bool isStartHwOnlineMode, IOModuleDataInfo ioModuleDataInfo, bool isEnableDebugMsg, int scanFrequency = 0, bool isOnlineFirst = true, bool isAutoScheduleNext = true)
        {
            if (asCommunication != null)
            {
                asCommunication.IsEnableDebugMsg = isEnableDebugMsg;
            }

            if (isStartHwOnlineMode)
            {
                // Start mode always builds a fresh info object, so settings from an earlier online
                // session are never carried over.
                asHwOnlineDataInfo = new CornerHwOnlineDataInfo(isOnlineFirst,new CornerIOModuleDataInfo(scanParameter: false)
                {
                    CPUModuleList = ioModuleDataInfo.CPUModuleList,
                    RTUGroupList = ioModuleDataInfo.RTUGroupList
                })
                {
                    IsAutoScheduleNext = isAutoScheduleNext,
                    isStartHwOnlineMode = true,
                    ScanFrequency = scanFrequency
                };
                /// 對應Action, controller, RTU create固定值 7
                Progress = new Progress(7);
                ControllerHwOnlineMode = true;
                string strAction = MethodBase.GetCurrentMethod().Name + ", Online";
                base.Record(strAction);
            }
            else
            {
                // A stop request with no earlier start does nothing and records nothing.
                if (asHwOnlineDataInfo != null)
                {
                    // Clearing isStartHwOnlineMode on the existing info object comes before the
                    // flag is dropped, so the running cycle can see the stop.
                    asHwOnlineDataInfo.isStartHwOnlineMode = false;
                    ControllerHwOnlineMode = false;
                    // Record Action
                    string strAction = MethodBase.GetCurrentMethod().Name + ", Offline";
                    base.Record(strAction);
                }
            }
        }

        /// <summary>
        /// EIP RTU hardware online mode for I/O module
        /// </summary>
        /// <param name="ioModuleDataInfo">the Data for EIP IO Online</param>
        /// <param name="deviceID">the RTU GUID</param>
        /// <param name="isEnableDebugMsg">Disable/Enable Debug Message</param>
        public override void ExeEIP_RTU_HwOnlineMode(IOModuleDataInfo ioModuleDataInfo, object deviceID, bool isOnlineFirst, bool isEnableDebugMsg)
        {
            if (asCommunication != null)
            {
                asCommunication.IsEnableDebugMsg = isEnableDebugMsg;
            }
            CornerHwOnlineDataInfo _hwOnlineDataInfo = new CornerHwOnlineDataInfo();
            // With no module info, only DeviceID is filled, and IsOnlineFirst keeps its default.
            if (ioModuleDataInfo != null)
            {
                _hwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList = ioModuleDataInfo.CPUModuleList;
                _hwOnlineDataInfo.IsOnlineFirst = isOnlineFirst;
            }
            _hwOnlineDataInfo.DeviceID = deviceID;
            // Entries build up in the list, and the online routine is started directly rather than
            // through a flag.
            asHwOnlineDataInfoList.Add(_hwOnlineDataInfo);
            EIP_RTU_HwOnlineMode();
        }

        /// <summary>
        /// Controller reset module trigger.
        /// </summary>
        public override void ExeControllerResetModule()
        {
            ControllerResetMode = true;
        }

        /// <summary>
        /// Controller program clear trigger.
        /// </summary>
        public override void ExeControllerProgramClear()
        {
            ControllerProgramCleanMode = true;
        }

        /// <summary>
        /// Controller password setting trigger.
        /// </summary>
        /// <param name="passwordRetry">Retry Password Switch Flag</param>
        /// <param name="retryTime">Retry Password Time</param>
        /// <param name="passwordLockStatus">Password Lock Status</param>
        /// <param name="password">Password</param>
        public override void ExeControllerPasswordSetting(PasswordRetry passwordRetry, int retryTime, PasswordLockStatus passwordLockStatus, string password)
        {
            // The password fields are shared by all password and ID requests. Queuing two of them
            // before the worker runs leaves only the latest values.
            passwordInformation.RetryStatus = passwordRetry;
            passwordInformation.RetryTimes = retryTime;
            passwordInformation.LockStatus = passwordLockStatus;
            passwordInformation.Password = password;

            ControllerPasswordSetting = true;
        }

        /// <summary>
        /// Controller password setting trigger.
        /// </summary>
        /// <param name="passwordRetry">Retry Password Switch Flag</param>
        /// <param name="retryTime">Retry Password Time</param>
        /// <param name="passwordLockStatus">Password Lock Status</param>
        /// <param name="originPassword">Origin Password</param>
        /// <param name="newPassword">New Password</param>
        public override void ExeControllerPasswordSetting(PasswordRetry passwordRetry, int retryTime, PasswordLockStatus passwordLockStatus, string originPassword, string newPassword)
        {
            passwordInformation.RetryStatus = passwordRetry;
            passwordInformation.RetryTimes = retryTime;
            passwordInformation.LockStatus = passwordLockStatus;
            passwordInformation.Password = originPassword;
            // Only the change request fills newPassword. Other requests leave the last value in
            // place.
            passwordInformation.newPassword = newPassword;
            ControllerPasswordChange = true;
        }

        /// <summary>
        /// Controller password cancel trigger.
        /// </summary>
        /// <param name="password">Password</param>
        public override void ExeControllerPasswordCancel(string password)
        {
            passwordInformation.Password = password;

            ControllerPasswordCancel = true;
        }

        /// <summary>
        /// Controller password comparison trigger.
        /// </summary>
        /// <param name="password">Password</param>
        /// <param name="pLCId">Project PLC ID (Not used)</param>
        public override void ExeControllerPasswordComparison(string password, string pLCId = null)
        {
            // pLCId is not used. Only the password is queued.
            passwordInformation.Password = password;

            ControllerPasswordComparison = true;
        }

        /// <summary>
        /// Controller ask position passocord trigger.
        /// </summary>
        public override void ExeControllerAskPositionPassword()
        {
            ControllerAskPositionPassword = true;
        }

        /// <summary>
        /// Controller PLC ID settting trigger.
        /// </summary>
        /// <param name="PLCID">Project PLC ID</param>
        public override void ExeControllerIDSet(string PLCID)
        {
            // PLC ID set, cancel and comparison all write the same field, so the most recent call
            // decides the ID sent.
            passwordInformation.PLCID = PLCID;

            ControllerPLCIDSet = true;
        }

        /// <summary>
        /// Controller PLC ID cancel trigger.
        /// </summary>
        public override void ExeControllerIDCancel(string PLCID)
        {
            passwordInformation.PLCID = PLCID;

            ControllerPLCIDCancel = true;
        }

        /// <summary>
        /// Controller PLC ID comparison trigger.
        /// </summary>
        /// <param name="PLCID">Project PLC ID</param>
        public override void ExeControllerIDComparison(string PLCID)
        {
            passwordInformation.PLCID = PLCID;

            ControllerPLCIDComparison = true;
        }

        /// <summary>
        /// Controller read system time trigger.
        /// </summary>
        public override void ExeControllerReadSystemTime()
        {
            ControllerReadSystemTime = true;
        }

        /// <summary>
        /// Controller set system time trigger.
        /// </summary>
        /// <param name="systemTimeInfo">System Time Information</param>
        public override void ExeControllerSetSystemTime(SystemTimeInfo systemTimeInfo)
        {
            systemTimeInformation = systemTimeInfo;
            ControllerSetSystemTime = true;
        }

        /// <summary>
        /// Controller download data exchange table trigger.
        /// </summary>
        /// <param name="deviceID">Device ID</param>
        /// <param name="curDataExTableInfoList">Collection of Data Exchange Table</param>
        public override void ExeControllerDownloadDataExchangeTable(string deviceID,
            List<DataExTableInfo> curDataExTableInfoList)
        {
            // A null or empty list leaves everything untouched and queues nothing.
            if (curDataExTableInfoList?.Count > 0)
            {
                // One progress step per table. Here the count is never 0, because an empty or null
                // list returns above without raising the flag.
                int _policyCount = curDataExTableInfoList?.Count ?? 0;
                foreach (DataExTableInfo item in curDataExTableInfoList)
                {
                    switch (item.Fieldbus)
                    {
                        case DataExTableInfo.FieldbusType.None:
                            // A MaxIOConnections of 0 means unset. It is filled from
                            // GetCurrentMaxIOConnectionsEvent, and stays 0 when nothing handles
                            // that event. Fieldbus types not listed keep their value as it is.
                            if (item.DataExInfo.MaxIOConnections == 0)
                            {
                                // This writes into the caller's DataExTableInfo item, not into a
                                // copy.
                                item.DataExInfo.MaxIOConnections = GetCurrentMaxIOConnectionsEvent?.Invoke(deviceID, item) ?? 0;
                            }
                            break;
                        case DataExTableInfo.FieldbusType.CANopenMaster:
                            if (item.DataExInfo.MaxIOConnections == 0)
                            {
                                item.DataExInfo.MaxIOConnections = GetCurrentMaxIOConnectionsEvent?.Invoke(deviceID, item) ?? 0;
                            }
                            break;
                        case DataExTableInfo.FieldbusType.DeviceNet:
                            if (item.DataExInfo.MaxIOConnections == 0)
                            {
                                item.DataExInfo.MaxIOConnections = GetCurrentMaxIOConnectionsEvent?.Invoke(deviceID, item) ?? 0;
                            }
                            break;
                    }
                }

                asDataExTableInfo = new CornerDataExTableInfo(curDataExTableInfoList)
                {
                    DeviceID = deviceID
                };
                Progress = new Progress(_policyCount);
                ControllerDownloadDataExchangeTable = true;
                // Record Action
                string strAction = MethodBase.GetCurrentMethod().Name;
                base.Record(strAction);
            }
        }

        /// <summary>
        /// Controller upload data exchange table trigger.
        /// </summary>
        /// <param name="deviceID">Device ID</param>
        /// <param name="dataExTableInfoList">Data Exchange Table Information List</param>
        public override void ExeControllerUploadDataExchangeTable(string deviceID, List<DataExTableInfo> dataExTableInfoList)
        {
            // The progress total equals the number of tables passed in.
            int _policyCount = dataExTableInfoList?.Count ?? 0;
            foreach (DataExTableInfo item in dataExTableInfoList)
            {
                switch (item.Fieldbus)
                {
                    case DataExTableInfo.FieldbusType.None:
                        if (item.DataExInfo.MaxIOConnections == 0)
                        {
                            item.DataExInfo.MaxIOConnections = GetCurrentMaxIOConnectionsEvent?.Invoke(deviceID, item) ?? 0;
                        }
                        break;
                    case DataExTableInfo.FieldbusType.CANopenMaster:
                        if (item.DataExInfo.MaxIOConnections == 0)
                        {
                            item.DataExInfo.MaxIOConnections = GetCurrentMaxIOConnectionsEvent?.Invoke(deviceID, item) ?? 0;
                        }
                        break;
                    case DataExTableInfo.FieldbusType.DeviceNet:
                        if (item.DataExInfo.MaxIOConnections == 0)
                        {
                            item.DataExInfo.MaxIOConnections = GetCurrentMaxIOConnectionsEvent?.Invoke(deviceID, item) ?? 0;
                        }
                        break;
                }
            }

            asDataExTableInfo = new CornerDataExTableInfo(dataExTableInfoList)
            {
                DeviceID = deviceID
            };
            Progress = new Progress(_policyCount);
            ControllerUploadDataExchangeTable = true;
            // Record Action
            string strAction = MethodBase.GetCurrentMethod().Name;
            base.Record(strAction);
        }

        /// <summary>
        /// Controller data exchange table online mode trigger.
        /// </summary>
        /// <param name="dataExTableInfoList">Data Exchange Table Information List</param>
        public override void ExeControllerDataExchangeTableOnlineMode(List<DataExTableInfo> dataExTableInfoList)
        {
            // Each call appends another table set rather than replacing the previous one, and the
            // online routine starts directly without a flag.
            asDataExTableInfoList.Add(new CornerDataExTableInfo(dataExTableInfoList));
            Controller_DataExchangeTableOnlineMode();
            // Record Action
            string strAction = MethodBase.GetCurrentMethod().Name;
            base.Record(strAction);
        }

        /// <summary>
        /// Controller download initial table trigger.
        /// </summary>
        /// <param name="initialTable">Initial Table</param>
        public override void ExeControllerDownloadInitialTable(byte[] initialTable)
        {
            this.initialTable = initialTable;
            ControllerDownloadInitialTable = true;
        }

        /// <summary>
        /// Controller download program and Source Code
        /// </summary>
        public override void ExeDownloadProgramAndSourceCode(DownloadProgOption DLProgOption)
        {
            // The option is stored before the flag, so the worker reads the option that belongs to
            // this request.
            ProjectDownloadOption = DLProgOption;

            ControllerDownloadProgramAndSourceCode = true;
        }

        /// <summary>
        /// Upload program and Source Code
        /// </summary>
        public override void ExeUploadProgramAndSourceCode(UploadProgOption ULProgOption)
        {
            ProjectUploadOption = ULProgOption;

            ControllerUploadProgramAndSourceCode = true;
        }

        /// <summary>
        /// Download Position Plan Table from Project PPT Folder 
        /// to Controller PPT
        /// </summary>
        public override void ExeDownloadPositionPlanTable(DownloadProgOption DLPPTOption)
        {
            PPTDownloadOption = DLPPTOption;

            ControllerDownloadPositionPlanTable = true;
        }

        /// <summary>
        /// Upload Position Plan Table from Controller PPT
        /// to Project PPT folder "PositionPlanTable.rdat"
        /// </summary>
        public override void ExeUploadPositionPlanTable(UploadProgOption ULPPTOption)
        {
            PPTUploadOption = ULPPTOption;

            ControllerUploadPositionPlanTable = true;
        }

        /// <summary>
        /// Download EIP tag data from Project EIP Tag Folder
        /// to Controller EtherNet/IP
        /// </summary>
        public override void ExeDownloadEIPTagData(DownloadProgOption DLProgOption)
        {
            ProjectEIPDownloadOption = DLProgOption;

            ControllerDownloadEIPTagData = true;
        }

        /// <summary>
        /// Controller download OPC UA
        /// </summary>
        public override void ExeDownloadOPCUA(DownloadProgOption DLProgOption)
        {
            ProjectOPCUADownloadOption = DLProgOption;

            ControllerDownloadOPCUA = true;
        }

        /// <summary>
        /// Enter into online mode
        /// </summary>
        public override void ExeControllerEnterOnlineMode()
        {
            ControllerEnterOnlineMode = true;
        }

        /// <summary>
        /// Start the state of monitoring or not
        /// </summary>
        /// <param name="isMonitringState">state of monitoring</param>
        public override void ExeControllerStartMonit(bool isMonitringState)
        {
            // Stopping also clears all three finish flags. The next monitoring start then waits
            // for fresh word, bit and force table results.
            if (isMonitringState == true)
            {
                ControllerStartMonitor = true;
                isStartMonitor = true;
            }
            else
            {
                ControllerStartMonitor = false;
                FinishMonitoringWordRegister = false;
                FinishMonitoringBitRegister = false;
                /// add force table 
                FinishMonitoringForceTable = false;
                isStartMonitor = false;
            }
        }

        /// <summary>
        /// Prepare to set word register value
        /// </summary>
        /// <param name="RegisterList">Word Register 設定値 List</param>
        public override void ExeSetWordValue(List<RegisterDataInfo> RegisterList)
        {
            PrepareToSetValueData.Clear();
            foreach (RegisterDataInfo v in RegisterList)
            {
                // This uppercases the caller's own item in place, so the caller's list is changed
                // too.
                v.RegisterName = v.RegisterName.ToUpper();
                RegisterDataInfo TmpData = new RegisterDataInfo();
                // The worker gets its own copy, so changes the caller makes to the list afterwards
                // do not reach the queued request.
                TmpData.copyRegisterValue(v);
                // The communication address is resolved here, once per queued item, so the worker
                // does not look up names itself.
                TmpData.RegisterAddress = GetRegisterCommunicationAddress(v.RegisterName);
                PrepareToSetValueData.Add(TmpData);
            }

            // An empty list clears the flag, so it also cancels any set request that is still
            // pending.
            if (PrepareToSetValueData.Count > 0)
                ControllerSetValue = true;
            else
                ControllerSetValue = false;
        }

        /// <summary>
        /// Prepare to set word register value
        /// </summary>
        /// <param name="RegisterList">Word Register 設定値 List</param>
        public override void ExeSetWordValueMethod1(List<RegisterDataInfo> RegisterList)
        {
            PrepareToSetValueDataMethod1.Clear();
            foreach (RegisterDataInfo v in RegisterList)
            {
                v.RegisterName = v.RegisterName.ToUpper();
                RegisterDataInfo TmpData = new RegisterDataInfo();
                TmpData.copyRegisterValue(v);
                TmpData.RegisterAddress = GetRegisterCommunicationAddress(v.RegisterName);
                PrepareToSetValueDataMethod1.Add(TmpData);
            }

            // Unlike ExeSetWordValue, this raises the flag even when the list is empty.
            ControllerSetValueMethod1 = true;
        }

        /// <summary>
        /// Prepare to read word register value
        /// </summary>
        /// <param name="RegisterList">Word Register List</param>
        public override void ExeReadWordValue(List<RegisterDataInfo> RegisterList)
        {
            PrepareToReadValueData.Clear();
            foreach (RegisterDataInfo v in RegisterList)
            {
                v.RegisterName = v.RegisterName.ToUpper();
                RegisterDataInfo TmpData = new RegisterDataInfo();
                TmpData.copyRegisterValue(v);
                PrepareToReadValueData.Add(TmpData);
            }

            // Nothing to read counts as a finished monitoring pass, so a waiter on
            // FinishMonitoringWordRegister is not left blocked.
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
        /// Prepare to read word register value
        /// </summary>
        /// <param name="RegisterList">Word Register List</param>
        public override void ExeReadWordValueMethod1(List<RegisterDataInfo> RegisterList)
        {
            PrepareToReadValueDataMethod1.Clear();
            foreach (RegisterDataInfo v in RegisterList)
            {
                v.RegisterName = v.RegisterName.ToUpper();
                RegisterDataInfo TmpData = new RegisterDataInfo();
                TmpData.copyRegisterValue(v);
                PrepareToReadValueDataMethod1.Add(TmpData);
            }
            ControllerGetValueMethod1 = true;
        }

        /// <summary>
        /// Prepare to set bit register value
        /// </summary>
        /// <param name="SetBitValueDataList">要設定的 Register List</param>
        public override void ExeSetBitValue(List<RegisterDataInfo> SetBitValueDataList)
        {
            PrepareToSetBitValueData.Clear();
            foreach (RegisterDataInfo SingleData in SetBitValueDataList)
            {
                SingleData.RegisterName = SingleData.RegisterName.ToUpper();
                RegisterDataInfo TmpData = new RegisterDataInfo();
                TmpData.copyRegisterValue(SingleData);
                // The register name is parsed as a number in the base given by PLC_LABEL_LEN_AS,
                // so that value must be 2, 8, 10 or 16. A name with characters outside that base
                // throws FormatException, and a value too large for uint throws OverflowException.
                // Either one abandons the whole batch.
                TmpData.RegisterAddress = Convert.ToUInt32(SingleData.RegisterName, PLC_LABEL_LEN_AS);
                PrepareToSetBitValueData.Add(TmpData);
            }

            if (PrepareToSetBitValueData.Count > 0)
                ControllerSetBitValue = true;
            else
                ControllerSetBitValue = false;
        }

        /// <summary>
        /// Prepare to set bit register value
        /// </summary>
        /// <param name="SetBitValueDataList">要設定的 Register List</param>
        public override void ExeSetBitValueMethod1(List<RegisterDataInfo> SetBitValueDataList)
        {
            PrepareToSetBitValueDataMethod1.Clear();
            foreach (RegisterDataInfo SingleData in SetBitValueDataList)
            {
                SingleData.RegisterName = SingleData.RegisterName.ToUpper();
                RegisterDataInfo TmpData = new RegisterDataInfo();
                TmpData.copyRegisterValue(SingleData);
                TmpData.RegisterAddress = Convert.ToUInt32(SingleData.RegisterName, PLC_LABEL_LEN_AS);
                PrepareToSetBitValueDataMethod1.Add(TmpData);
            }
            ControllerSetBitValueMethod1 = true;
        }

        /// <summary>
        /// Prepare to read bit register value
        /// </summary>
        /// <param name="BitRegisterList">Bit Register List</param>
        public override void ExeReadBitValue(List<RegisterDataInfo> BitRegisterList)
        {
            PrepareToReadBitValueData.Clear();
            foreach (RegisterDataInfo SingleData in BitRegisterList)
            {
                SingleData.RegisterName = SingleData.RegisterName.ToUpper();
                RegisterDataInfo TmpData = new RegisterDataInfo();
                TmpData.copyRegisterValue(SingleData);
                PrepareToReadBitValueData.Add(TmpData);
            }

            // An empty list marks the bit monitoring pass as finished, so a waiter on
            // FinishMonitoringBitRegister does not stall.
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
        /// Prepare to read bit register value
        /// </summary>
        /// <param name="BitRegisterList">Bit Register List</param>
        public override void ExeReadBitValueMethod1(List<RegisterDataInfo> BitRegisterList)
        {
            PrepareToReadBitValueDataMethod1.Clear();
            foreach (RegisterDataInfo SingleData in BitRegisterList)
            {
                SingleData.RegisterName = SingleData.RegisterName.ToUpper();
                RegisterDataInfo TmpData = new RegisterDataInfo();
                TmpData.copyRegisterValue(SingleData);
                PrepareToReadBitValueDataMethod1.Add(TmpData);
            }
            ControllerGetBitValueMethod1 = true;
        }

        /// <summary>
        /// Prepare to force set/reset bit register value
        /// </summary>
        /// <param name="ForceSetResetDataList">Data to Force Set/Reset List</param>
        public override void ExeForceSetResetBit(List<RegisterDataInfo> ForceSetResetDataList)
        {
            // The RegisterCommand is copied explicitly after copyRegisterValue, so the set or
            // reset command goes with each queued item.
            PrepareToForceSetResetBitData.Clear();
            foreach (RegisterDataInfo SingleData in ForceSetResetDataList)
            {
                SingleData.RegisterName = SingleData.RegisterName.ToUpper();
                RegisterDataInfo TmpData = new RegisterDataInfo();
                TmpData.copyRegisterValue(SingleData);
                TmpData.RegisterAddress = GetRegisterCommunicationAddress(SingleData.RegisterName);
                TmpData.RegisterCommand = SingleData.RegisterCommand;
                PrepareToForceSetResetBitData.Add(TmpData);
            }

            // An empty list clears the force flag and so cancels a pending force request.
            if (PrepareToForceSetResetBitData.Count > 0)
                ControllerForceSetResetBit = true;
            else
                ControllerForceSetResetBit = false;
        }

        /// <summary>
        /// Prepare to release all bit register forced value
        /// </summary>
        public override void ExeReleaseAllForceBitValue()
        {
            ControllerForceAllBit = true;
        }

        /// <summary>
        /// Prepare to read Force Coil table
        /// </summary>
        public override void ExeReadForceCoilTable()
        {
            // The finish flag is cleared before the read is queued, so a waiter cannot see the
            // result of an earlier read.
            FinishMonitoringForceTable = false;
            ControllerReadForceCoilTable = true;
        }

        /// <summary>
        /// Controller compare check sum trigger.
        /// </summary>
        /// <param name="checksum">CheckSum Value</param>
        public override void ExeControllerCompareCheckSum(uint checksum)
        {
            CompareChecksum = checksum;
            ControllerCompareChecksum = true;
        }

        /// <summary>
        /// Controller compare check sum trigger.
        /// </summary>
        /// <param name="checksum">CheckSum Value</param>
        /// <param name="initialTableChecksum">initailTable CheckSum Value</param>
        public override void ExeControllerCompareCheckSum(uint checksum, byte[] initialTableChecksum)
        {
            // The table checksum is stored before the flag is set. The one-argument overload
            // leaves any earlier table checksum in place.
            this.initialTableChecksum = initialTableChecksum;
            CompareChecksum = checksum;
            ControllerCompareChecksum = true;
        }

        /// <summary>
        /// Controller Write file register trigger.
        /// </summary>
        /// <param name="FileRegisterValue">File Register Value</param>
        public override void ExeControllerWriteFileRegister(FileRegisterDataInfo FileRegisterValue)
        {
            // The value is copied into the existing object, not the reference, so the caller may
            // reuse its instance afterwards.
            WriteFileRegisterValue.copyFileRegisterValue(FileRegisterValue);
            ControllerWriteFileRegister = true;
        }

        /// <summary>
        /// 讀取 控制器檔案暫存器 內容
        /// </summary>
        /// <param name="ReadStartPos">the start position of File Resiter</param>
        /// <param name="ReadEndPos">the end position of File Resiter</param>
        public override void ExeControllerReadFileRegister(int ReadStartPos, int ReadEndPos)
        {
            // The start and end positions are passed through unchecked. Any range handling happens
            // in the worker.
            ReadFileReg_SendPt_Original = ReadStartPos;
            ReadFileReg_EndPost_Original = ReadEndPos;
            ControllerReadFileRegister = true;
        }

        /// <summary>
        /// Read register rising trigger value
        /// </summary>
        /// <param name="RegisterName">the name of Register</param>
        public override void ExeControllerRegisterRisingTrigger(string RegisterName)
        {
            // Register names are uppercased here, the same as in the register read and write
            // paths.
            RisingTriggerRegisterName = RegisterName.ToUpper();

            ControllerRegisterRisingTrigger = true;
        }

        /// <summary>
        /// Read register falling trigger value
        /// </summary>
        /// <param name="RegisterName">the name of Register</param>
        public override void ExeControllerRegisterFallingTrigger(string RegisterName)
        {
            FallingTriggerRegisterName = RegisterName.ToUpper();

            ControllerRegisterFallingTrigger = true;
        }

        /// <summary>
        /// Write data in the tracer auto mode
        /// </summary>
        /// <param name="info">data for oscilloscope</param>
        public override void ExeTracerAutoModeSetting(OscilloscopeDataInfo info)
        {
            // Tracer auto and trigger settings share tracerDataInfo, so the later call wins.
            tracerDataInfo = info;
            ControllerDownloadTracerAutoModeSetting = true;
        }

        /// <summary>
        /// Write data in the logger auto mode
        /// </summary>
        /// <param name="info">data for oscilloscope</param>
        public override void ExeLoggerAutoModeSetting(OscilloscopeDataInfo info)
        {
            // Logger auto and record settings share loggerDataInfo, so the later call wins.
            loggerDataInfo = info;
            ControllerDownloadLoggerAutoModeSetting = true;
        }

        /// <summary>
        /// Write data in the tracer trigger mode
        /// </summary>
        /// <param name="info">data for oscilloscope</param>
        public override void ExeTracerTriggerModeSetting(OscilloscopeDataInfo info)
        {
            tracerDataInfo = info;
            ControllerDownloadTracerTriggerModeSetting = true;
        }

        /// <summary>
        /// Write data in the logger record mode
        /// </summary>
        /// <param name="info">data for oscilloscope</param>
        public override void ExeLoggerRecordModeSetting(OscilloscopeDataInfo info)
        {
            loggerDataInfo = info;
            ControllerDownloadLoggerRecordModeSetting = true;
        }

        /// <summary>
        /// Read all tracer device value from controller
        /// </summary>
        public override void ExeTracerUploadDeviceValue(bool oscilloscopeMonitorON)
        {
            // oscilloscopeMonitorON is not used. The request is always queued.
            ControllerUploadTracerDeviceValue = true;
        }

        /// <summary>
        /// Read all logger device value from controller
        /// </summary>
        public override void ExeLoggerUploadDeviceValue(bool oscilloscopeMonitorON)
        {
            // oscilloscopeMonitorON is not used here either.
            ControllerUploadLoggerDeviceValue = true;
        }

        /// <summary>
        /// Read all triggered tracer device value from controller
        /// </summary>
        public override void ExeTracerUploadTriggeredDeviceValue()
        {
            ControllerUploadTracerTriggeredDeviceValue = true;
        }

        /// <summary>
        /// Read all triggered logger device value from controller
        /// </summary>
        public override void ExeLoggerUploadTriggeredDeviceValue()
        {
            ControllerUploadLoggerTriggeredDeviceValue = true;
        }

        /// <summary>
        /// Read concentrate on a special property / Tracer action
        /// </summary>
        public override void ExeTracerStateSetting(Tracer.ActionOrState tracerState)
        {
            // This needs tracerDataInfo to have been set by a tracer setting call first. The state
            // is written into that shared object.
            tracerDataInfo.TracerState = tracerState;
            ControllerTracerStateSetting = true;
        }

        /// <summary>
        /// Read concentrate on a special property / Logger action
        /// </summary>
        public override void ExeLoggerStateSetting(Logger.ActionOrState LoggerState)
        {
            // This needs loggerDataInfo to have been set by a logger setting call first. The state
            // is written into that shared object.
            loggerDataInfo.LoggerState = LoggerState;
            ControllerLoggerStateSetting = true;
        }

        /// <summary>
        /// Online Edit - Send Change
        /// </summary>
        public override void ExeOnlineEditSendChange(DownloadProgOption DLProgOption)
        {
            // The option is stored before the flag is raised, and a later call overwrites it if
            // the worker has not run yet.
            OnlineEditSendChangeOption = DLProgOption;

            ControllerOnlineEditSendChange = true;
        }

        /// <summary>
        /// Scan By CANopen
        /// </summary>
        public override void ExeScanByCANopen()
        {
            ScanByCANopen = true;
        }
    }
}
