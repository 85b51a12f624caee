namespace PelreLin.DranoVel.Localization.Resources {
    public partial class Language {
        
        public static string CMS_Ram {
            get {
                return ResourceManager.GetString("CMS_Ram", resourceCulture);
            }
        }
        
        public static string CMS_ReadOnly {
            get {
                return ResourceManager.GetString("CMS_ReadOnly", resourceCulture);
            }
        }
        
        public static string CMS_Reboot {
            get {
                return ResourceManager.GetString("CMS_Reboot", resourceCulture);
            }
        }
        
        public static string CMS_RECORDER_ENABLE {
            get {
                return ResourceManager.GetString("CMS_RECORDER_ENABLE", resourceCulture);
            }
        }
        
        public static string CMS_RECORDER_SETTING {
            get {
                return ResourceManager.GetString("CMS_RECORDER_SETTING", resourceCulture);
            }
        }
        
        public static string CMS_RECORDER_SPACE_WARNING {
            get {
                return ResourceManager.GetString("CMS_RECORDER_SPACE_WARNING", resourceCulture);
            }
        }
        
        public static string CMS_Redo {
            get {
                return ResourceManager.GetString("CMS_Redo", resourceCulture);
            }
        }
        
        public static string CMS_REPEAT_TRIGGER {
            get {
                return ResourceManager.GetString("CMS_REPEAT_TRIGGER", resourceCulture);
            }
        }
        
        public static string CMS_REQUIRE {
            get {
                return ResourceManager.GetString("CMS_REQUIRE", resourceCulture);
            }
        }
        
        public static string CMS_REVActive {
            get {
                return ResourceManager.GetString("CMS_REVActive", resourceCulture);
            }
        }
        
        public static string CMS_REVDisable {
            get {
                return ResourceManager.GetString("CMS_REVDisable", resourceCulture);
            }
        }
        
        public static string CMS_REVNormal {
            get {
                return ResourceManager.GetString("CMS_REVNormal", resourceCulture);
            }
        }
        
        public static string CMS_RTC_ERROR_FORMAT {
            get {
                return ResourceManager.GetString("CMS_RTC_ERROR_FORMAT", resourceCulture);
            }
        }
        
        public static string CMS_RUNActive {
            get {
                return ResourceManager.GetString("CMS_RUNActive", resourceCulture);
            }
        }
        
        public static string CMS_RUNDisable {
            get {
                return ResourceManager.GetString("CMS_RUNDisable", resourceCulture);
            }
        }
        
        public static string CMS_RUNNormal {
            get {
                return ResourceManager.GetString("CMS_RUNNormal", resourceCulture);
            }
        }
        
        public static string CMS_SAMPLE_RATE {
            get {
                return ResourceManager.GetString("CMS_SAMPLE_RATE", resourceCulture);
            }
        }
        
        public static string CMS_Scope {
            get {
                return ResourceManager.GetString("CMS_Scope", resourceCulture);
            }
        }
        
        public static string CMS_ScopeRun {
            get {
                return ResourceManager.GetString("CMS_ScopeRun", resourceCulture);
            }
        }
        
        public static string CMS_ScopeStop {
            get {
                return ResourceManager.GetString("CMS_ScopeStop", resourceCulture);
            }
        }
        
        public static string CMS_SDO_INDEX_ERROR {
            get {
                return ResourceManager.GetString("CMS_SDO_INDEX_ERROR", resourceCulture);
            }
        }
        
        public static string CMS_SDO_NO_RESPONSE_STATION {
            get {
                return ResourceManager.GetString("CMS_SDO_NO_RESPONSE_STATION", resourceCulture);
            }
        }
        
        public static string CMS_SDO_SUBINDEX_ERROR {
            get {
                return ResourceManager.GetString("CMS_SDO_SUBINDEX_ERROR", resourceCulture);
            }
        }
        
        public static string CMS_SELECTED_LIST {
            get {
                return ResourceManager.GetString("CMS_SELECTED_LIST", resourceCulture);
            }
        }
        
        public static string CMS_SettingSetting {
            get {
                return ResourceManager.GetString("CMS_SettingSetting", resourceCulture);
            }
        }
        
        public static string CMS_SharedMultiAxes {
            get {
                return ResourceManager.GetString("CMS_SharedMultiAxes", resourceCulture);
            }
        }
        
        public static string CMS_SINGLE_TRIGGER {
            get {
                return ResourceManager.GetString("CMS_SINGLE_TRIGGER", resourceCulture);
            }
        }
        
        public static string CMS_SPEED {
            get {
                return ResourceManager.GetString("CMS_SPEED", resourceCulture);
            }
        }
        
        public static string CMS_SPEED_CURVE {
            get {
                return ResourceManager.GetString("CMS_SPEED_CURVE", resourceCulture);
            }
        }
        
        public static string CMS_SPEED_INPUT {
            get {
                return ResourceManager.GetString("CMS_SPEED_INPUT", resourceCulture);
            }
        }
        
        public static string CMS_STATIONID_REPEAT {
            get {
                return ResourceManager.GetString("CMS_STATIONID_REPEAT", resourceCulture);
            }
        }
        
        public static string CMS_StepPosition {
            get {
                return ResourceManager.GetString("CMS_StepPosition", resourceCulture);
            }
        }
        
        public static string CMS_STOP {
            get {
                return ResourceManager.GetString("CMS_STOP", resourceCulture);
            }
        }
        
        public static string CMS_STOP_AFTER_TRIGGER {
            get {
                return ResourceManager.GetString("CMS_STOP_AFTER_TRIGGER", resourceCulture);
            }
        }
        
        public static string CMS_STOPRESETActive {
            get {
                return ResourceManager.GetString("CMS_STOPRESETActive", resourceCulture);
            }
        }
        
        public static string CMS_STOPRESETDisable {
            get {
                return ResourceManager.GetString("CMS_STOPRESETDisable", resourceCulture);
            }
        }
        
        public static string CMS_STOPRESETNormal {
            get {
                return ResourceManager.GetString("CMS_STOPRESETNormal", resourceCulture);
            }
        }
        
        public static string CMS_SYNCCYCLE_OVERBOUND {
            get {
                return ResourceManager.GetString("CMS_SYNCCYCLE_OVERBOUND", resourceCulture);
            }
        }
        
        public static string CMS_SysErrInfo_Extend_Module_Error {
            get {
                return ResourceManager.GetString("CMS_SysErrInfo_Extend_Module_Error", resourceCulture);
            }
        }
        
        public static string CMS_SysErrInfo_Extend_Module_Error_Code {
            get {
                return ResourceManager.GetString("CMS_SysErrInfo_Extend_Module_Error_Code", resourceCulture);
            }
        }
        
        public static string CMS_SysErrInfo_Extend_Module_Exception {
            get {
                return ResourceManager.GetString("CMS_SysErrInfo_Extend_Module_Exception", resourceCulture);
            }
        }
        
        public static string CMS_SysErrInfo_Extend_Module_ID {
            get {
                return ResourceManager.GetString("CMS_SysErrInfo_Extend_Module_ID", resourceCulture);
            }
        }
        
        public static string CMS_SysErrInfo_Extend_Module_Idle {
            get {
                return ResourceManager.GetString("CMS_SysErrInfo_Extend_Module_Idle", resourceCulture);
            }
        }
        
        public static string CMS_SysErrInfo_Extend_Module_Init {
            get {
                return ResourceManager.GetString("CMS_SysErrInfo_Extend_Module_Init", resourceCulture);
            }
        }
        
        public static string CMS_SysErrInfo_Extend_Module_Name {
            get {
                return ResourceManager.GetString("CMS_SysErrInfo_Extend_Module_Name", resourceCulture);
            }
        }
        
        public static string CMS_SysErrInfo_Extend_Module_Run {
            get {
                return ResourceManager.GetString("CMS_SysErrInfo_Extend_Module_Run", resourceCulture);
            }
        }
        
        public static string CMS_SysErrInfo_Extend_Module_Status {
            get {
                return ResourceManager.GetString("CMS_SysErrInfo_Extend_Module_Status", resourceCulture);
            }
        }
        
        public static string CMS_SysErrInfo_Extend_Module_Status_Code {
            get {
                return ResourceManager.GetString("CMS_SysErrInfo_Extend_Module_Status_Code", resourceCulture);
            }
        }
        
        public static string CMS_SysErrInfo_Extend_Module_Type {
            get {
                return ResourceManager.GetString("CMS_SysErrInfo_Extend_Module_Type", resourceCulture);
            }
        }
        
        public static string CMS_SysErrInfo_Extend_Module_Warning {
            get {
                return ResourceManager.GetString("CMS_SysErrInfo_Extend_Module_Warning", resourceCulture);
            }
        }
        
        public static string CMS_Systemanalysis {
            get {
                return ResourceManager.GetString("CMS_Systemanalysis", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_ALARM_CHECK {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_ALARM_CHECK", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_ALARM_CONTENT {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_ALARM_CONTENT", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_ALARM_HANDLE {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_ALARM_HANDLE", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_ALARM_REASON {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_ALARM_REASON", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_AllLogComponent {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_AllLogComponent", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_AllLogType {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_AllLogType", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_AXIS {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_AXIS", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_Back_Plane {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_Back_Plane", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_CAPACITY {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_CAPACITY", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_COMMUNICATIONADDRESS {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_COMMUNICATIONADDRESS", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_CONTROLMODE {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_CONTROLMODE", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_CONVERTIBLE_MODULE_NUMBER {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_CONVERTIBLE_MODULE_NUMBER", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_CPU {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_CPU", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_CURRENT {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_CURRENT", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_Current_Error {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_Current_Error", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_DATE {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_DATE", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_Date_Time {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_Date_Time", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_DETAIL {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_DETAIL", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_DEVELOPING {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_DEVELOPING", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_DI_DO_MODULES {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_DI_DO_MODULES", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_DownloadLogClear {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_DownloadLogClear", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_ERROR_CHECKLIST {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_ERROR_CHECKLIST", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_Error_Code {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_Error_Code", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_ERROR_CODE_HEADER {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_ERROR_CODE_HEADER", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_ERROR_INFORMATION {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_ERROR_INFORMATION", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_Error_Message {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_Error_Message", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_ERROR_NAME {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_ERROR_NAME", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_ERROR_STEP {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_ERROR_STEP", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_ERROR_STEP_Column {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_ERROR_STEP_Column", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_ErrorLogClear {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_ErrorLogClear", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_Extend_Module {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_Extend_Module", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_FIRMWAREVERSION {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_FIRMWAREVERSION", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_FIX_METHOD {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_FIX_METHOD", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_GOTO_ERROR_STEP {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_GOTO_ERROR_STEP", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_GRAMMAR_CHECK {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_GRAMMAR_CHECK", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_Hardware_Error {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_Hardware_Error", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_History_Error {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_History_Error", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_INFORMATION {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_INFORMATION", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_INPUT_POINTS {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_INPUT_POINTS", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_Item {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_Item", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_LABEL {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_LABEL", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_LOADSELECT {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_LOADSELECT", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_LOCKED {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_LOCKED", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_LogFullToClean {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_LogFullToClean", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_MAC {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_MAC", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_MAX {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_MAX", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_MIN {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_MIN", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_Module_ID {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_Module_ID", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_QUAMEVIK_Logger {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_QUAMEVIK_Logger", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_NAME {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_NAME", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_NotSupport {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_NotSupport", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_NUMBER_OF_SPECIAL_MODULES {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_NUMBER_OF_SPECIAL_MODULES", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_ON_DURATION_DAY {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_ON_DURATION_DAY", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_ON_DURATION_MIN {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_ON_DURATION_MIN", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_Open_Error_Log_File {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_Open_Error_Log_File", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_OPERATINGTIME {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_OPERATINGTIME", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_OPERATION_MODE {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_OPERATION_MODE", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_OUTPUT_POINTS {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_OUTPUT_POINTS", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_PLC_Download_Log {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_PLC_Download_Log", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_PLC_Error_Log {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_PLC_Error_Log", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_PLC_FIX000A_1 {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_PLC_FIX000A_1", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_PLC_FIX000A_2 {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_PLC_FIX000A_2", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_PLC_FIX000C {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_PLC_FIX000C", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_PLC_FIX0010 {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_PLC_FIX0010", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_PLC_FIX002E {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_PLC_FIX002E", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_PLC_FIX002F {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_PLC_FIX002F", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_PLC_FIX0070 {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_PLC_FIX0070", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_PLC_Information {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_PLC_Information", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_PLC_STATUS_CHANGE_LOG {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_PLC_STATUS_CHANGE_LOG", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_PLC_TYPE {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_PLC_TYPE", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_PROGRAM {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_PROGRAM", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_RATEDCURRENT {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_RATEDCURRENT", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_RATEDPOWER {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_RATEDPOWER", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_RATEDVOLTAGE {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_RATEDVOLTAGE", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_READ_WRITE_PROTECT {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_READ_WRITE_PROTECT", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_RefreshSuccess {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_RefreshSuccess", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_RELATED_INFORMATION {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_RELATED_INFORMATION", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_RESET {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_RESET", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_SCAN_TIME {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_SCAN_TIME", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_SerialNumber {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_SerialNumber", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_Show_Item {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_Show_Item", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_Slot {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_Slot", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_STATION_ADDRESS {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_STATION_ADDRESS", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_Status_Changing_Log {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_Status_Changing_Log", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_StatusLogClear {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_StatusLogClear", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_System_Error {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_System_Error", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_SYSTEM_INFORMATION {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_SYSTEM_INFORMATION", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_TAB_NAME {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_TAB_NAME", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_UNLOCK {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_UNLOCK", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_VERSION {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_VERSION", resourceCulture);
            }
        }
        
        public static string CMS_SystemErrorInfo_WRITE_PROTECT {
            get {
                return ResourceManager.GetString("CMS_SystemErrorInfo_WRITE_PROTECT", resourceCulture);
            }
        }
        
        public static string CMS_SystemInfo {
            get {
                return ResourceManager.GetString("CMS_SystemInfo", resourceCulture);
            }
        }
        
        public static string CMS_TC_CLOSE_SYNC_STATION_NUM_SUCCESS {
            get {
                return ResourceManager.GetString("CMS_TC_CLOSE_SYNC_STATION_NUM_SUCCESS", resourceCulture);
            }
        }
        
        public static string CMS_TC_CONFIRM_CLOSE_SYNC_STATION_NUM {
            get {
                return ResourceManager.GetString("CMS_TC_CONFIRM_CLOSE_SYNC_STATION_NUM", resourceCulture);
            }
        }
        
        public static string CMS_TC_CONFIRM_OPEN_SYNC_STATION_NUM {
            get {
                return ResourceManager.GetString("CMS_TC_CONFIRM_OPEN_SYNC_STATION_NUM", resourceCulture);
            }
        }
        
        public static string CMS_TC_MSG_ONLINE_PARAMETER_SETTING {
            get {
                return ResourceManager.GetString("CMS_TC_MSG_ONLINE_PARAMETER_SETTING", resourceCulture);
            }
        }
        
        public static string CMS_TC_OPEN_SYNC_STATION_NUM_SUCCESS {
            get {
                return ResourceManager.GetString("CMS_TC_OPEN_SYNC_STATION_NUM_SUCCESS", resourceCulture);
            }
        }
        
        public static string CMS_TC_SYNC_STATION_NO {
            get {
                return ResourceManager.GetString("CMS_TC_SYNC_STATION_NO", resourceCulture);
            }
        }
        
        public static string CMS_TC_SYNC_STATION_NUM_FAILURE {
            get {
                return ResourceManager.GetString("CMS_TC_SYNC_STATION_NUM_FAILURE", resourceCulture);
            }
        }
        
        public static string CMS_TC_SYNC_STATION_NUM_NOT_SUPPORT {
            get {
                return ResourceManager.GetString("CMS_TC_SYNC_STATION_NUM_NOT_SUPPORT", resourceCulture);
            }
        }
        
        public static string CMS_TEMPERATURE_COMM_RXDILLADDR {
            get {
                return ResourceManager.GetString("CMS_TEMPERATURE_COMM_RXDILLADDR", resourceCulture);
            }
        }
        
        public static string CMS_TEMPERATURE_COMM_RXDILLBUSY {
            get {
                return ResourceManager.GetString("CMS_TEMPERATURE_COMM_RXDILLBUSY", resourceCulture);
            }
        }
        
        public static string CMS_TEMPERATURE_COMM_RXDILLCMD {
            get {
                return ResourceManager.GetString("CMS_TEMPERATURE_COMM_RXDILLCMD", resourceCulture);
            }
        }
        
        public static string CMS_TEMPERATURE_COMM_RXDILLDATA {
            get {
                return ResourceManager.GetString("CMS_TEMPERATURE_COMM_RXDILLDATA", resourceCulture);
            }
        }
        
        public static string CMS_TEMPERATURE_COMM_RXDILLFUNC {
            get {
                return ResourceManager.GetString("CMS_TEMPERATURE_COMM_RXDILLFUNC", resourceCulture);
            }
        }
        
        public static string CMS_TEMPERATURE_COMM_RXDILLLRC {
            get {
                return ResourceManager.GetString("CMS_TEMPERATURE_COMM_RXDILLLRC", resourceCulture);
            }
        }
        
        public static string CMS_TEMPERATURE_MONITOR {
            get {
                return ResourceManager.GetString("CMS_TEMPERATURE_MONITOR", resourceCulture);
            }
        }
        
        public static string CMS_TEMPERATURE_MONITOR_AL1H {
            get {
                return ResourceManager.GetString("CMS_TEMPERATURE_MONITOR_AL1H", resourceCulture);
            }
        }
        
        public static string CMS_TEMPERATURE_MONITOR_AL1L {
            get {
                return ResourceManager.GetString("CMS_TEMPERATURE_MONITOR_AL1L", resourceCulture);
            }
        }
        
        public static string CMS_TEMPERATURE_MONITOR_AL2H {
            get {
                return ResourceManager.GetString("CMS_TEMPERATURE_MONITOR_AL2H", resourceCulture);
            }
        }
        
        public static string CMS_TEMPERATURE_MONITOR_AL2L {
            get {
                return ResourceManager.GetString("CMS_TEMPERATURE_MONITOR_AL2L", resourceCulture);
            }
        }
        
        public static string CMS_TEMPERATURE_MONITOR_ALARM {
            get {
                return ResourceManager.GetString("CMS_TEMPERATURE_MONITOR_ALARM", resourceCulture);
            }
        }
        
        public static string CMS_TEMPERATURE_MONITOR_ALARM_1 {
            get {
                return ResourceManager.GetString("CMS_TEMPERATURE_MONITOR_ALARM_1", resourceCulture);
            }
        }
        
        public static string CMS_TEMPERATURE_MONITOR_ALARM_2 {
            get {
                return ResourceManager.GetString("CMS_TEMPERATURE_MONITOR_ALARM_2", resourceCulture);
            }
        }
        
        public static string CMS_TEMPERATURE_MONITOR_ALARM_LOW {
            get {
                return ResourceManager.GetString("CMS_TEMPERATURE_MONITOR_ALARM_LOW", resourceCulture);
            }
        }
    }
}
