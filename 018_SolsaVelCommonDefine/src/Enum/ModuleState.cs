using SolsaVel.Define.Language;
using System.ComponentModel.DataAnnotations;
using System;

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Values 0-5 describe a module's online link and 7-10 its run state. 6 sits between them. Keep
    /// the numbers fixed, since they are written out explicitly.
    /// </summary>
    public enum ModuleState
    {
        /// <summary>
        /// OFFLINE, ISCUT and the run/stop members have no Display attribute, so no UserInterface
        /// resource name exists for them.
        /// </summary>
        OFFLINE = 0,   //offline      
        [Display(ResourceType = typeof(UserInterface), Name = "ModuleState_Normal")]
        ONLINE = 1,  //device is online       
        [Display(ResourceType = typeof(UserInterface), Name = "ModuleState_Error")]
        ONLINE_ERROR = 2,  //online error module      
        /// <summary>
        /// The resource key must match the UserInterface entry exactly as spelled, even though it
        /// differs from the member name.
        /// </summary>
        [Display(ResourceType = typeof(UserInterface), Name = "ModuleState_Waring")]
        ONLINE_WARNING = 3,  //online warning module  
        [Display(ResourceType = typeof(UserInterface), Name = "ModuleState_DifferentConfiguration")]
        ONLINE_NOMATCH = 4,  //Different configuration online       
        [Display(ResourceType = typeof(UserInterface), Name = "ModuleState_NoConfiguration")]
        ONLINE_NOCONFIG = 5,  //Not configured to the project     
        ISCUT = 6, //is cut

        RUN = 7,  // is run
        STOP = 8,  // is stop
        RUN_ERROR = 9,  // run error
        STOP_ERROR = 10,  // stop error,
        // Members that the network device model names.
        Disable = 11,
        DisableWithErrorMsg = 12,
        // Members that the network model (036) names.
        DcPowerOff = 20,
        DeleteMark = 21,
        DeviceNoPower = 22,
        ErrorExist = 23,
        ErrorStop = 24,
        ImcompatibleM = 25,
        MismatchExist = 26,
        NoninstallableExist = 27,
        NormalExist = 28,
        NormalRun = 29,
        NormalStop = 30,
        NotExist = 31,
        Origin = 32,
        OutOfRangeOnline = 33,
        Recoverable = 34,
        RecoverableError = 35,
        RecoverableStop = 36,
        Recovery = 37,
        RunRecoverableError = 38,
        RunUnrecoverable = 39,
        RunWithError = 40,
        Unauthorized = 41,
        Unknow = 42,
        Unrecoverable = 43,
        // Members that the diagram views' status text (014) names.
        Stop = 44,
        Paused = 45,
        Error = 46,
        Malfunction = 47,
        // Members that the device views (007) name.
        AF,
        AH_AI,
        AH_AO,
        AH_DI,
        AH_DO,
        AM,
        DI,
        DO,
        Fail,
        Running,
        RunningError,
        RunningLocal,
        RunningRemote,
        RunningTestingLocal,
        RunningTestingRemote,
        SET_AH_DI,
        StopLocal,
        StopRemote,
        StopTestingLocal,
        StopTestingRemote,
        SyncSelfTuningLocal,
        SyncSelfTuningRemote,
        UnConfigured,
        UnMatch,
        // Members that the IFD device view (012) names.
        None,
        Break,
        ModuleAbnormal,
        ModuleLose,
        ModuleRemove,
        RunNormal,
        SettingFail,
        Unknown,
        Warning,
        // Members that the AS device view (006) names.
        Appended,
        ConfigurationInvalid,
        ConfigurationMismatch,
        DcFaul,
        Deleted,
        Diagnosis,
        ModuleDisconnected,
        ModuleError,
        ModuleMissing,
        ModuleNoAction,
        ModuleOperatingNormal,
        ModuleOperatingNormalButNoCache,
        NetworkInitialization,
        Normal,
        NotOktoProceed,
        PowerOnMotionRun,
        PowerOnMotionStop,
        RS485_Device_CONN_BUT_IDENTITY_FAIL,
        RS485_Device_DISCONN,
        SectionError,
        StartupMotionRun,
        StartupMotionStop,
        Stopping,
        Testing,
        // Members that the AS project tree (017) names: the CPU modes in which a module state report is offered.
        RecoveryMode,
        SafeMode,
        UpgradeMode,
        // Members that the AH device view (005) names.
        Backup,
        BlinkingOff,
        Boot_Crash,
        Commissioning,
        Crash,
        HardwareException,
        Identical,
        Idle,
        Mask,
        Modified,
        OnlineCheck,
        OnlineModified,
        Pause,
        Peripheral_Error,
        Peripheral_Error_1,
        Peripheral_Error_2,
        Peripheral_Error_2_1,
        Power_Off,
        Ready,
        Redundant,
        Reserved,
        Reserved_Peripheral_Error_1,
        Reserved_Peripheral_Error_2,
        Reserved_Run,
        Run,
        Stop_Error,
        Warn,
        WarningRun,
        WarningStop,
        // Members that the AH project tree (016) names.
        ErrorPwChgFuWr,
        Conflict,
        ConflictPwChgFuWr,
        ConfigurationFault,
        RunPwChgFuWr,
        StopPwChgFuWr,
        DirectoryUpdate,
    }
}
