using System;
using SystemInformation = PelreLin.DranoVel.Communication.CommProcessMgr.SystemInformation;
using static PelreLin.DranoVel.Communication.Protocol.QipLib;
using System.Collections.Generic;
using System.Windows.Forms;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System.Timers;
using System.IO.Ports;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    /// <summary>
    ///  This is the common and Ethernet communication process manager,using Active object pattern
    /// </summary>
    public partial class CornerCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region event
        /// <summary>
        /// occurs when the name of the current device label is requested
        /// </summary>
        public override event CommProcessManager.GetCurrentDeviceLabelName GetCurrentDeviceLabelNameEvent;

        /// <summary>
        /// occurs when the communication is difference label name between the caster and responsor
        /// </summary>
        public override event Func<UserAction, UserAction> OnDiffLabelNameEvent;

        /// <summary>
        /// occurs when the communication is finished the communication of getting label name.
        /// </summary>
        public override event Action<bool, ResultStatus> OnFinishLabelNameCheckEvent;

        /// <summary>
        /// occurs when the communication is difference setting between the caster and responsor
        /// </summary>
        public override event Func<UserAction, UserAction> OnDiffModuleSettingEvent;

        /// <summary>
        /// occurs when the communication is finished the communication of getting information.
        /// </summary>
        public override event Action<DeviceInfomation, string, ResultStatus> OnFinishGetControllerInformation;

        /// <summary>
        /// occurs when the PLC is running.
        /// </summary>
        public override event Action<CPUStatus, ResultStatus> OnFinishSetPLCRunEvent;

        /// <summary>
        /// occurs when the PLC is stop.
        /// </summary>
        public override event Action<CPUStatus, ResultStatus> OnFinishSetPLCStopEvent;

        /// <summary>
        /// occurs when the PLC is scan ethernet ip signal.
        /// </summary>
        public override event Action<EtherNetIPNSStatusType, EtherNetIPMSStatusType, ResultStatus> OnFinishGetEIPSignalEvent;

        /// <summary>
        /// occurs when the PLC is get I/O configurate done
        /// </summary>
        public override event Action<List<string>, ResultStatus> OnFinishInitialTableInitialize;

        /// <summary>
        /// occurs when the communication is finished the communication of confirm the PLC system CPU status.
        /// </summary>
        public override event Action<CPUStatus, bool, bool, Int64, Int64, ResultStatus> OnFinishReadDeviceStatusEvent;

        /// <summary>
        /// occurs when the communication is finished the communication of reading special module quantity.
        /// </summary>
        public override event Action<bool, ResultStatus> OnFinishHwOnlineCheckEvent;

        /// <summary>
        /// occurs when the communication is finished the communication of uploading the project of PLC.
        /// </summary>
        public override event Action<SystemInformation, IOModuleDataInfo, ResultStatus> OnFinishHwOnlineModeEvent;

        /// <summary>
        /// occurs when the communication is finished the communication of uploading the EIP TAG of PLC.
        /// </summary>
        public override event Action<SystemInformation, IOModuleDataInfo, object, ResultStatus> OnFinishEIP_RTU_HwOnlineModeEvent;
        /// <summary>
        /// occurs when the communication is finished the communication of clearing the project of PLC.
        /// </summary>
        public override event Action<string, ResultStatus> OnFinishProgramCleanEvent;
        /// <summary>
        /// occurs when the communication is finished the communication of reset the PLC.
        /// </summary>
        public override event Action<string, ResultStatus> OnFinishPLCResetEvent;


        /// <summary>
        /// occurs when the communication is finished setting the password
        /// </summary>
        public override event Action<string, ResultStatus> OnFinishPasswordSettingEvent;

        /// <summary>
        /// occurs when the communication is finished changing the password
        /// </summary>
        public override event Action<string, ResultStatus> OnFinishPasswordChangeEvent;

        /// <summary>
        /// occurs when the communication is finished cancelling the password
        /// </summary>
        public override event Action<string, ResultStatus> OnFinishPasswordCancelEvent;

        /// <summary>
        /// occurs when the communication is finished comparing the password
        /// </summary>
        public override event Action<string, ResultStatus> OnFinishPasswordCompareEvent;

        /// <summary>
        /// occurs when the communication has finished ask the PLC about position password
        /// </summary>
        public override event Action<PasswordLockStatus, ResultStatus> OnFinishAskPositionPasswordEvent;

        /// <summary>
        /// occurs when the communication is finished setting the PLC id
        /// </summary>
        public override event Action<string, ResultStatus> OnFinishPLCIDSettingEvent;

        /// <summary>
        /// occurs when the communication is finished cancelling the PLC id
        /// </summary>
        public override event Action<string, ResultStatus> OnFinishPLCIDCancelEvent;
        #endregion
    }
}
