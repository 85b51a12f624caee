namespace PelreLin.DranoVel.Localization.Resources {
    public partial class Language {
        
        public static string COM_SETUP_VFD_PLC_CONNECTION_STATUS_FAIL {
            get {
                return ResourceManager.GetString("COM_SETUP_VFD_PLC_CONNECTION_STATUS_FAIL", resourceCulture);
            }
        }
        
        public static string COM_SETUP_VFD_PLC_CONNECTION_STATUS_SUCCESS {
            get {
                return ResourceManager.GetString("COM_SETUP_VFD_PLC_CONNECTION_STATUS_SUCCESS", resourceCulture);
            }
        }
        
        public static string COM_SIMULATOR_STOP {
            get {
                return ResourceManager.GetString("COM_SIMULATOR_STOP", resourceCulture);
            }
        }
        
        public static string COM_SOFTWARE_NOT_SUPPORT {
            get {
                return ResourceManager.GetString("COM_SOFTWARE_NOT_SUPPORT", resourceCulture);
            }
        }
        
        public static string COM_STATION_NUMBER_WARNING {
            get {
                return ResourceManager.GetString("COM_STATION_NUMBER_WARNING", resourceCulture);
            }
        }
        
        public static string COM_SYNCHRONIZE {
            get {
                return ResourceManager.GetString("COM_SYNCHRONIZE", resourceCulture);
            }
        }
        
        public static string COM_Synchronized {
            get {
                return ResourceManager.GetString("COM_Synchronized", resourceCulture);
            }
        }
        
        public static string COM_TIMEOUT {
            get {
                return ResourceManager.GetString("COM_TIMEOUT", resourceCulture);
            }
        }
        
        public static string COM_TOOLBAR_SHORTCUT {
            get {
                return ResourceManager.GetString("COM_TOOLBAR_SHORTCUT", resourceCulture);
            }
        }
        
        public static string COM_UNABLE_TO_DOWNLOAD_FILE_IS_OVER_LIMIT {
            get {
                return ResourceManager.GetString("COM_UNABLE_TO_DOWNLOAD_FILE_IS_OVER_LIMIT", resourceCulture);
            }
        }
        
        public static string COM_UPDOWNLOAD_CHECK {
            get {
                return ResourceManager.GetString("COM_UPDOWNLOAD_CHECK", resourceCulture);
            }
        }
        
        public static string COM_UPDOWNLOAD_DESCRIPTION {
            get {
                return ResourceManager.GetString("COM_UPDOWNLOAD_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string COM_UPDOWNLOAD_DEVICE_STATUS_AFTER_DOWNLOAD {
            get {
                return ResourceManager.GetString("COM_UPDOWNLOAD_DEVICE_STATUS_AFTER_DOWNLOAD", resourceCulture);
            }
        }
        
        public static string COM_UPDOWNLOAD_MANAGER_DOWNLOAD_IS_RUNNING_MESSAGE {
            get {
                return ResourceManager.GetString("COM_UPDOWNLOAD_MANAGER_DOWNLOAD_IS_RUNNING_MESSAGE", resourceCulture);
            }
        }
        
        public static string COM_UPDOWNLOAD_PASSWORD {
            get {
                return ResourceManager.GetString("COM_UPDOWNLOAD_PASSWORD", resourceCulture);
            }
        }
        
        public static string COM_UPDOWNLOAD_PROGRESS {
            get {
                return ResourceManager.GetString("COM_UPDOWNLOAD_PROGRESS", resourceCulture);
            }
        }
        
        public static string COM_UPDOWNLOAD_TARGET {
            get {
                return ResourceManager.GetString("COM_UPDOWNLOAD_TARGET", resourceCulture);
            }
        }
        
        public static string COM_UPLOAD_DOWNLOAD_PARTIAL_ITEM_FAILURE {
            get {
                return ResourceManager.GetString("COM_UPLOAD_DOWNLOAD_PARTIAL_ITEM_FAILURE", resourceCulture);
            }
        }
        
        public static string COM_UPLOAD_FAILURE {
            get {
                return ResourceManager.GetString("COM_UPLOAD_FAILURE", resourceCulture);
            }
        }
        
        public static string COM_UPLOAD_IS_ISPSOFT_FILE {
            get {
                return ResourceManager.GetString("COM_UPLOAD_IS_ISPSOFT_FILE", resourceCulture);
            }
        }
        
        public static string COM_UPLOAD_NEW_DEVICE {
            get {
                return ResourceManager.GetString("COM_UPLOAD_NEW_DEVICE", resourceCulture);
            }
        }
        
        public static string COM_UPLOAD_NOT_AVAILABLE {
            get {
                return ResourceManager.GetString("COM_UPLOAD_NOT_AVAILABLE", resourceCulture);
            }
        }
        
        public static string COM_UPLOAD_PERCENT {
            get {
                return ResourceManager.GetString("COM_UPLOAD_PERCENT", resourceCulture);
            }
        }
        
        public static string COM_UPLOAD_READY_FOR_UPLOAD {
            get {
                return ResourceManager.GetString("COM_UPLOAD_READY_FOR_UPLOAD", resourceCulture);
            }
        }
        
        public static string COM_UPLOAD_RECOMMEND_RESTART_APP {
            get {
                return ResourceManager.GetString("COM_UPLOAD_RECOMMEND_RESTART_APP", resourceCulture);
            }
        }
        
        public static string COM_UPLOAD_SUCCESS {
            get {
                return ResourceManager.GetString("COM_UPLOAD_SUCCESS", resourceCulture);
            }
        }
        
        public static string COM_UPLOAD_UPLOADING {
            get {
                return ResourceManager.GetString("COM_UPLOAD_UPLOADING", resourceCulture);
            }
        }
        
        public static string COM_USER_PROGRAM {
            get {
                return ResourceManager.GetString("COM_USER_PROGRAM", resourceCulture);
            }
        }
        
        public static string COM_VFD_ROUTING_PATH_ADD_CARD_WARNING_MESSAGE {
            get {
                return ResourceManager.GetString("COM_VFD_ROUTING_PATH_ADD_CARD_WARNING_MESSAGE", resourceCulture);
            }
        }
        
        public static string COM_W_ACCESS_CODE_NOT_RELEASE {
            get {
                return ResourceManager.GetString("COM_W_ACCESS_CODE_NOT_RELEASE", resourceCulture);
            }
        }
        
        public static string COM_WARNING_LEFT_MODULE_NOT_CONNCTED_WHEN_PARAMETER_DOWNLOAD {
            get {
                return ResourceManager.GetString("COM_WARNING_LEFT_MODULE_NOT_CONNCTED_WHEN_PARAMETER_DOWNLOAD", resourceCulture);
            }
        }
        
        public static string COM_WARNING_LEFT_MODULE_NOT_CONNCTED_WHEN_PARAMETER_UPLOAD {
            get {
                return ResourceManager.GetString("COM_WARNING_LEFT_MODULE_NOT_CONNCTED_WHEN_PARAMETER_UPLOAD", resourceCulture);
            }
        }
        
        public static string COM_WARNING_LEFT_MODULE_PARAMETER_UPLOAD_WITH_ACTUAL_VALUE {
            get {
                return ResourceManager.GetString("COM_WARNING_LEFT_MODULE_PARAMETER_UPLOAD_WITH_ACTUAL_VALUE", resourceCulture);
            }
        }
        
        public static string COM_WARNING_RIGHT_MODULE_NOT_CONNCTED_WHEN_PARAMETER_DOWNLOAD {
            get {
                return ResourceManager.GetString("COM_WARNING_RIGHT_MODULE_NOT_CONNCTED_WHEN_PARAMETER_DOWNLOAD", resourceCulture);
            }
        }
        
        public static string COM_WARNING_RIGHT_MODULE_NOT_CONNCTED_WHEN_PARAMETER_UPLOAD {
            get {
                return ResourceManager.GetString("COM_WARNING_RIGHT_MODULE_NOT_CONNCTED_WHEN_PARAMETER_UPLOAD", resourceCulture);
            }
        }
        
        public static string COM_WARNING_RIGHT_MODULE_PARAMETER_UPLOAD_WITH_ACTUAL_VALUE {
            get {
                return ResourceManager.GetString("COM_WARNING_RIGHT_MODULE_PARAMETER_UPLOAD_WITH_ACTUAL_VALUE", resourceCulture);
            }
        }
        
        public static string COM_WRITE_COMMUNICATION_FAIL {
            get {
                return ResourceManager.GetString("COM_WRITE_COMMUNICATION_FAIL", resourceCulture);
            }
        }
        
        public static string COM_WRITE_COMMUNICATION_SUCCESS {
            get {
                return ResourceManager.GetString("COM_WRITE_COMMUNICATION_SUCCESS", resourceCulture);
            }
        }
        
        public static string DEVREPOS_CANNOTUSE {
            get {
                return ResourceManager.GetString("DEVREPOS_CANNOTUSE", resourceCulture);
            }
        }
        
        public static string DEVREPOS_CATEGORY {
            get {
                return ResourceManager.GetString("DEVREPOS_CATEGORY", resourceCulture);
            }
        }
        
        public static string DEVREPOS_CLOSEDEVREPOS {
            get {
                return ResourceManager.GetString("DEVREPOS_CLOSEDEVREPOS", resourceCulture);
            }
        }
        
        public static string DEVREPOS_COMPLETETASK {
            get {
                return ResourceManager.GetString("DEVREPOS_COMPLETETASK", resourceCulture);
            }
        }
        
        public static string DEVREPOS_ERRORTYPE_CANOPEN_EDS_ERROR_ID {
            get {
                return ResourceManager.GetString("DEVREPOS_ERRORTYPE_CANOPEN_EDS_ERROR_ID", resourceCulture);
            }
        }
        
        public static string DEVREPOS_ERRORTYPE_CANOPEN_EDS_ERROR_MUSTFILLED {
            get {
                return ResourceManager.GetString("DEVREPOS_ERRORTYPE_CANOPEN_EDS_ERROR_MUSTFILLED", resourceCulture);
            }
        }
        
        public static string DEVREPOS_ERRORTYPE_CONTENT_CORRECT {
            get {
                return ResourceManager.GetString("DEVREPOS_ERRORTYPE_CONTENT_CORRECT", resourceCulture);
            }
        }
        
        public static string DEVREPOS_ERRORTYPE_CONTENT_ERROR {
            get {
                return ResourceManager.GetString("DEVREPOS_ERRORTYPE_CONTENT_ERROR", resourceCulture);
            }
        }
        
        public static string DEVREPOS_ERRORTYPE_EIP_EDS_ERROR_ID {
            get {
                return ResourceManager.GetString("DEVREPOS_ERRORTYPE_EIP_EDS_ERROR_ID", resourceCulture);
            }
        }
        
        public static string DEVREPOS_ERRORTYPE_ERROR_ID {
            get {
                return ResourceManager.GetString("DEVREPOS_ERRORTYPE_ERROR_ID", resourceCulture);
            }
        }
        
        public static string DEVREPOS_ERRORTYPE_LACK_INFO {
            get {
                return ResourceManager.GetString("DEVREPOS_ERRORTYPE_LACK_INFO", resourceCulture);
            }
        }
        
        public static string DEVREPOS_ERRORTYPE_NOT_INSTALLED_MODULE {
            get {
                return ResourceManager.GetString("DEVREPOS_ERRORTYPE_NOT_INSTALLED_MODULE", resourceCulture);
            }
        }
        
        public static string DEVREPOS_ERRORTYPE_NOT_SUPPORT {
            get {
                return ResourceManager.GetString("DEVREPOS_ERRORTYPE_NOT_SUPPORT", resourceCulture);
            }
        }
        
        public static string DEVREPOS_ESI_IMPORTHINT {
            get {
                return ResourceManager.GetString("DEVREPOS_ESI_IMPORTHINT", resourceCulture);
            }
        }
        
        public static string DEVREPOS_EXPAND_NEXT_LEVEL {
            get {
                return ResourceManager.GetString("DEVREPOS_EXPAND_NEXT_LEVEL", resourceCulture);
            }
        }
        
        public static string DEVREPOS_FILE_ERROR {
            get {
                return ResourceManager.GetString("DEVREPOS_FILE_ERROR", resourceCulture);
            }
        }
        
        public static string DEVREPOS_FILEERROR {
            get {
                return ResourceManager.GetString("DEVREPOS_FILEERROR", resourceCulture);
            }
        }
        
        public static string DEVREPOS_FILEERROR_AMOUNT {
            get {
                return ResourceManager.GetString("DEVREPOS_FILEERROR_AMOUNT", resourceCulture);
            }
        }
        
        public static string DEVREPOS_FILEERROR_CORRECT {
            get {
                return ResourceManager.GetString("DEVREPOS_FILEERROR_CORRECT", resourceCulture);
            }
        }
        
        public static string DEVREPOS_FILEERROR_ERR_CONTENT {
            get {
                return ResourceManager.GetString("DEVREPOS_FILEERROR_ERR_CONTENT", resourceCulture);
            }
        }
        
        public static string DEVREPOS_FILEERROR_ERR_FILE_DEVICE_INFO {
            get {
                return ResourceManager.GetString("DEVREPOS_FILEERROR_ERR_FILE_DEVICE_INFO", resourceCulture);
            }
        }
        
        public static string DEVREPOS_FILEFORMAT {
            get {
                return ResourceManager.GetString("DEVREPOS_FILEFORMAT", resourceCulture);
            }
        }
        
        public static string DEVREPOS_FILEMODDATE {
            get {
                return ResourceManager.GetString("DEVREPOS_FILEMODDATE", resourceCulture);
            }
        }
        
        public static string DEVREPOS_FILENAME {
            get {
                return ResourceManager.GetString("DEVREPOS_FILENAME", resourceCulture);
            }
        }
        
        public static string DEVREPOS_FILEREVISION {
            get {
                return ResourceManager.GetString("DEVREPOS_FILEREVISION", resourceCulture);
            }
        }
        
        public static string DEVREPOS_IMAGEFRONTVIEW {
            get {
                return ResourceManager.GetString("DEVREPOS_IMAGEFRONTVIEW", resourceCulture);
            }
        }
        
        public static string DEVREPOS_IMAGESIDEVIEW {
            get {
                return ResourceManager.GetString("DEVREPOS_IMAGESIDEVIEW", resourceCulture);
            }
        }
        
        public static string DEVREPOS_IMPOETEDLIST {
            get {
                return ResourceManager.GetString("DEVREPOS_IMPOETEDLIST", resourceCulture);
            }
        }
        
        public static string DEVREPOS_IMPORTFILEFROMFOLDER {
            get {
                return ResourceManager.GetString("DEVREPOS_IMPORTFILEFROMFOLDER", resourceCulture);
            }
        }
        
        public static string DEVREPOS_IMPORTHINT {
            get {
                return ResourceManager.GetString("DEVREPOS_IMPORTHINT", resourceCulture);
            }
        }
        
        public static string DEVREPOS_MSG_ERRORCONTENTFILE {
            get {
                return ResourceManager.GetString("DEVREPOS_MSG_ERRORCONTENTFILE", resourceCulture);
            }
        }
        
        public static string DEVREPOS_MSG_ERRORCONTENTFILENUMBER {
            get {
                return ResourceManager.GetString("DEVREPOS_MSG_ERRORCONTENTFILENUMBER", resourceCulture);
            }
        }
        
        public static string DEVREPOS_MSG_FILE_PROCESSING {
            get {
                return ResourceManager.GetString("DEVREPOS_MSG_FILE_PROCESSING", resourceCulture);
            }
        }
        
        public static string DEVREPOS_MSG_IMPORT_FAIL {
            get {
                return ResourceManager.GetString("DEVREPOS_MSG_IMPORT_FAIL", resourceCulture);
            }
        }
        
        public static string DEVREPOS_MSG_IMPORT_SUCCESS {
            get {
                return ResourceManager.GetString("DEVREPOS_MSG_IMPORT_SUCCESS", resourceCulture);
            }
        }
        
        public static string DEVREPOS_MSG_INSTALLED_FILELIST {
            get {
                return ResourceManager.GetString("DEVREPOS_MSG_INSTALLED_FILELIST", resourceCulture);
            }
        }
        
        public static string DEVREPOS_MSG_NO_FILE_REMOVED {
            get {
                return ResourceManager.GetString("DEVREPOS_MSG_NO_FILE_REMOVED", resourceCulture);
            }
        }
        
        public static string DEVREPOS_MSG_RESTARUP_SOFTWARE {
            get {
                return ResourceManager.GetString("DEVREPOS_MSG_RESTARUP_SOFTWARE", resourceCulture);
            }
        }
        
        public static string DEVREPOS_MSG_STARTUP {
            get {
                return ResourceManager.GetString("DEVREPOS_MSG_STARTUP", resourceCulture);
            }
        }
        
        public static string DEVREPOS_MSG_TITLE_STARTUP {
            get {
                return ResourceManager.GetString("DEVREPOS_MSG_TITLE_STARTUP", resourceCulture);
            }
        }
        
        public static string DEVREPOS_MSG_UNINSTALL_FAIL {
            get {
                return ResourceManager.GetString("DEVREPOS_MSG_UNINSTALL_FAIL", resourceCulture);
            }
        }
        
        public static string DEVREPOS_MSG_UNINSTALL_SUCCESS {
            get {
                return ResourceManager.GetString("DEVREPOS_MSG_UNINSTALL_SUCCESS", resourceCulture);
            }
        }
        
        public static string DEVREPOS_NEXTSTEPHINT {
            get {
                return ResourceManager.GetString("DEVREPOS_NEXTSTEPHINT", resourceCulture);
            }
        }
        
        public static string DEVREPOS_PRODUCTNAME {
            get {
                return ResourceManager.GetString("DEVREPOS_PRODUCTNAME", resourceCulture);
            }
        }
        
        public static string DEVREPOS_REMOVALFILEFORMAT {
            get {
                return ResourceManager.GetString("DEVREPOS_REMOVALFILEFORMAT", resourceCulture);
            }
        }
        
        public static string DEVREPOS_REMOVEFILE {
            get {
                return ResourceManager.GetString("DEVREPOS_REMOVEFILE", resourceCulture);
            }
        }
        
        public static string DEVREPOS_REMOVEFILEFORMATHINT {
            get {
                return ResourceManager.GetString("DEVREPOS_REMOVEFILEFORMATHINT", resourceCulture);
            }
        }
        
        public static string DEVREPOS_REMOVEHINT {
            get {
                return ResourceManager.GetString("DEVREPOS_REMOVEHINT", resourceCulture);
            }
        }
        
        public static string DEVREPOS_RESTARUP_SOFTWARE {
            get {
                return ResourceManager.GetString("DEVREPOS_RESTARUP_SOFTWARE", resourceCulture);
            }
        }
        
        public static string DEVREPOS_SELECTIMPORTHINT {
            get {
                return ResourceManager.GetString("DEVREPOS_SELECTIMPORTHINT", resourceCulture);
            }
        }
        
        public static string DEVREPOS_SELECTREMOVALFILE {
            get {
                return ResourceManager.GetString("DEVREPOS_SELECTREMOVALFILE", resourceCulture);
            }
        }
        
        public static string DEVREPOS_SELECTTASK {
            get {
                return ResourceManager.GetString("DEVREPOS_SELECTTASK", resourceCulture);
            }
        }
        
        public static string DEVREPOS_TASKCOMPLETE {
            get {
                return ResourceManager.GetString("DEVREPOS_TASKCOMPLETE", resourceCulture);
            }
        }
        
        public static string DEVREPOS_TASKRESULT {
            get {
                return ResourceManager.GetString("DEVREPOS_TASKRESULT", resourceCulture);
            }
        }
        
        public static string DEVREPOS_VENDERNAME {
            get {
                return ResourceManager.GetString("DEVREPOS_VENDERNAME", resourceCulture);
            }
        }
        
        public static string DEVREPOS_WELCOME {
            get {
                return ResourceManager.GetString("DEVREPOS_WELCOME", resourceCulture);
            }
        }
        
        public static string DRA_BIT_RANGE {
            get {
                return ResourceManager.GetString("DRA_BIT_RANGE", resourceCulture);
            }
        }
        
        public static string DRA_COUNTERS {
            get {
                return ResourceManager.GetString("DRA_COUNTERS", resourceCulture);
            }
        }
        
        public static string DRA_SETTING_COMMENT {
            get {
                return ResourceManager.GetString("DRA_SETTING_COMMENT", resourceCulture);
            }
        }
        
        public static string DRA_SETTING_DESCRIBE {
            get {
                return ResourceManager.GetString("DRA_SETTING_DESCRIBE", resourceCulture);
            }
        }
        
        public static string DRA_TIMERS {
            get {
                return ResourceManager.GetString("DRA_TIMERS", resourceCulture);
            }
        }
        
        public static string DRA_TITLENAME {
            get {
                return ResourceManager.GetString("DRA_TITLENAME", resourceCulture);
            }
        }
        
        public static string DRA_WORD_RANGE {
            get {
                return ResourceManager.GetString("DRA_WORD_RANGE", resourceCulture);
            }
        }
        
        public static string ECAT_AS300_MASTER_UPDATE_FW_VERSION {
            get {
                return ResourceManager.GetString("ECAT_AS300_MASTER_UPDATE_FW_VERSION", resourceCulture);
            }
        }
        
        public static string ECAT_ASFECAT_UPDATE_FW_VERSION {
            get {
                return ResourceManager.GetString("ECAT_ASFECAT_UPDATE_FW_VERSION", resourceCulture);
            }
        }
        
        public static string ECAT_ASK_API_PART_IS_FULL {
            get {
                return ResourceManager.GetString("ECAT_ASK_API_PART_IS_FULL", resourceCulture);
            }
        }
        
        public static string ECAT_CANNOT_ONLINE {
            get {
                return ResourceManager.GetString("ECAT_CANNOT_ONLINE", resourceCulture);
            }
        }
        
        public static string ECAT_DVPES3TEC_MASTER_UPDATE_FW_VERSION {
            get {
                return ResourceManager.GetString("ECAT_DVPES3TEC_MASTER_UPDATE_FW_VERSION", resourceCulture);
            }
        }
        
        public static string ECAT_ERR_DATAGRAM_EXCEED_LIMIT {
            get {
                return ResourceManager.GetString("ECAT_ERR_DATAGRAM_EXCEED_LIMIT", resourceCulture);
            }
        }
        
        public static string ECAT_ERR_DUPLICATE_PDO_ENTRY {
            get {
                return ResourceManager.GetString("ECAT_ERR_DUPLICATE_PDO_ENTRY", resourceCulture);
            }
        }
        
        public static string ECAT_ERR_IOMAPPING_ADDRESS_ALLOCATE_EXCEED_LIMIT {
            get {
                return ResourceManager.GetString("ECAT_ERR_IOMAPPING_ADDRESS_ALLOCATE_EXCEED_LIMIT", resourceCulture);
            }
        }
        
        public static string ECAT_ESI_NOT_IN_ALLOW_LIST {
            get {
                return ResourceManager.GetString("ECAT_ESI_NOT_IN_ALLOW_LIST", resourceCulture);
            }
        }
        
        public static string ECAT_FECAT_STATUS_API {
            get {
                return ResourceManager.GetString("ECAT_FECAT_STATUS_API", resourceCulture);
            }
        }
        
        public static string ECAT_FECAT_STATUS_GENERAL {
            get {
                return ResourceManager.GetString("ECAT_FECAT_STATUS_GENERAL", resourceCulture);
            }
        }
        
        public static string ECAT_FECAT_STATUS_SWITCHING_OUT_OF_ADDRESS {
            get {
                return ResourceManager.GetString("ECAT_FECAT_STATUS_SWITCHING_OUT_OF_ADDRESS", resourceCulture);
            }
        }
        
        public static string ECAT_FECAT_STATUS_SWITCHING_WARNING {
            get {
                return ResourceManager.GetString("ECAT_FECAT_STATUS_SWITCHING_WARNING", resourceCulture);
            }
        }
        
        public static string ECAT_NOT_SUPPORT_SLAVE {
            get {
                return ResourceManager.GetString("ECAT_NOT_SUPPORT_SLAVE", resourceCulture);
            }
        }
        
        public static string ECAT_PDO_REMOVE_WARNING {
            get {
                return ResourceManager.GetString("ECAT_PDO_REMOVE_WARNING", resourceCulture);
            }
        }
        
        public static string ECAT_REORDER_SLAVE {
            get {
                return ResourceManager.GetString("ECAT_REORDER_SLAVE", resourceCulture);
            }
        }
        
        public static string ECAT_REORDER_SLAVE_TO_FIX_ERROR {
            get {
                return ResourceManager.GetString("ECAT_REORDER_SLAVE_TO_FIX_ERROR", resourceCulture);
            }
        }
        
        public static string ECAT_SLAVE_NOT_IN_ALLOW_LIST {
            get {
                return ResourceManager.GetString("ECAT_SLAVE_NOT_IN_ALLOW_LIST", resourceCulture);
            }
        }
        
        public static string ECAT_SLAVE_ORDER_RULE {
            get {
                return ResourceManager.GetString("ECAT_SLAVE_ORDER_RULE", resourceCulture);
            }
        }
        
        public static string ECAT_SUBCORE_UPDATE_FW_VERSION {
            get {
                return ResourceManager.GetString("ECAT_SUBCORE_UPDATE_FW_VERSION", resourceCulture);
            }
        }
        
        public static string ECAT_TRY_INSERT_NON_DELTA_DRIVE_TO_API_AREA {
            get {
                return ResourceManager.GetString("ECAT_TRY_INSERT_NON_DELTA_DRIVE_TO_API_AREA", resourceCulture);
            }
        }
        
        public static string EIP_CPU_NOT_SUPPORT_SLAVE {
            get {
                return ResourceManager.GetString("EIP_CPU_NOT_SUPPORT_SLAVE", resourceCulture);
            }
        }
        
        public static string EIP_PARAM_ITEM_BEACONINTERVAL {
            get {
                return ResourceManager.GetString("EIP_PARAM_ITEM_BEACONINTERVAL", resourceCulture);
            }
        }
        
        public static string EIP_PARAM_ITEM_BEACONTIMEOUT {
            get {
                return ResourceManager.GetString("EIP_PARAM_ITEM_BEACONTIMEOUT", resourceCulture);
            }
        }
        
        public static string EIP_PARAM_ITEM_DLRINFORMATION {
            get {
                return ResourceManager.GetString("EIP_PARAM_ITEM_DLRINFORMATION", resourceCulture);
            }
        }
        
        public static string EIP_PARAM_ITEM_ENABLESUPERVISORMODE {
            get {
                return ResourceManager.GetString("EIP_PARAM_ITEM_ENABLESUPERVISORMODE", resourceCulture);
            }
        }
        
        public static string EIP_PARAM_ITEM_IPCONFIGURED {
            get {
                return ResourceManager.GetString("EIP_PARAM_ITEM_IPCONFIGURED", resourceCulture);
            }
        }
        
        public static string EIP_PARAM_ITEM_NODE_P1 {
            get {
                return ResourceManager.GetString("EIP_PARAM_ITEM_NODE_P1", resourceCulture);
            }
        }
        
        public static string EIP_PARAM_ITEM_NODE_P2 {
            get {
                return ResourceManager.GetString("EIP_PARAM_ITEM_NODE_P2", resourceCulture);
            }
        }
        
        public static string EIP_PARAM_ITEM_RINGFAULT {
            get {
                return ResourceManager.GetString("EIP_PARAM_ITEM_RINGFAULT", resourceCulture);
            }
        }
        
        public static string EIP_PARAM_ITEM_RINGPROTOCOLVLANID {
            get {
                return ResourceManager.GetString("EIP_PARAM_ITEM_RINGPROTOCOLVLANID", resourceCulture);
            }
        }
        
        public static string EPT_BackupProject_Tip {
            get {
                return ResourceManager.GetString("EPT_BackupProject_Tip", resourceCulture);
            }
        }
        
        public static string EPT_BYTES {
            get {
                return ResourceManager.GetString("EPT_BYTES", resourceCulture);
            }
        }
        
        public static string EPT_CLR_Window_Offline_Active_Frame {
            get {
                return ResourceManager.GetString("EPT_CLR_Window_Offline_Active_Frame", resourceCulture);
            }
        }
        
        public static string EPT_CLR_Window_Offline_InActive_Frame {
            get {
                return ResourceManager.GetString("EPT_CLR_Window_Offline_InActive_Frame", resourceCulture);
            }
        }
        
        public static string EPT_CLR_Window_Online_Active_Frame {
            get {
                return ResourceManager.GetString("EPT_CLR_Window_Online_Active_Frame", resourceCulture);
            }
        }
        
        public static string EPT_CLR_Window_Online_InActive_Frame {
            get {
                return ResourceManager.GetString("EPT_CLR_Window_Online_InActive_Frame", resourceCulture);
            }
        }
        
        public static string EPT_COLUMN {
            get {
                return ResourceManager.GetString("EPT_COLUMN", resourceCulture);
            }
        }
        
        public static string EPT_CopyrightDeclare {
            get {
                return ResourceManager.GetString("EPT_CopyrightDeclare", resourceCulture);
            }
        }
        
        public static string EPT_CopyrightWarning {
            get {
                return ResourceManager.GetString("EPT_CopyrightWarning", resourceCulture);
            }
        }
        
        public static string EPT_DESCRIPTION {
            get {
                return ResourceManager.GetString("EPT_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string EPT_DIACloud {
            get {
                return ResourceManager.GetString("EPT_DIACloud", resourceCulture);
            }
        }
        
        public static string EPT_DIACommission {
            get {
                return ResourceManager.GetString("EPT_DIACommission", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor {
            get {
                return ResourceManager.GetString("EPT_BribeLor", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH1 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH1", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH1_TOPIC_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH1_TOPIC_URL", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH10 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH10", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH10_TOPIC_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH10_TOPIC_URL", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH11 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH11", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH11_TOPIC_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH11_TOPIC_URL", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH12 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH12", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH12_TOPIC_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH12_TOPIC_URL", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH13 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH13", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH13_TOPIC_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH13_TOPIC_URL", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH14 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH14", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH14_TOPIC_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH14_TOPIC_URL", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH15 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH15", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH15_TOPIC_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH15_TOPIC_URL", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH16 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH16", resourceCulture);
            }
        }
    }
}
