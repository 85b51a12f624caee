namespace PelreLin.DranoVel.Localization.Resources {
    public partial class Language {
        
        public static string COM_DOWNLOAD_WARNING {
            get {
                return ResourceManager.GetString("COM_DOWNLOAD_WARNING", resourceCulture);
            }
        }
        
        public static string COM_DRIVER_OR_NETWROK_ADAPTER_FAIL {
            get {
                return ResourceManager.GetString("COM_DRIVER_OR_NETWROK_ADAPTER_FAIL", resourceCulture);
            }
        }
        
        public static string COM_DRIVER_SETTING {
            get {
                return ResourceManager.GetString("COM_DRIVER_SETTING", resourceCulture);
            }
        }
        
        public static string COM_E_CANT_CLEAR_ERROR {
            get {
                return ResourceManager.GetString("COM_E_CANT_CLEAR_ERROR", resourceCulture);
            }
        }
        
        public static string COM_E_CHECK_SUM_ERROR {
            get {
                return ResourceManager.GetString("COM_E_CHECK_SUM_ERROR", resourceCulture);
            }
        }
        
        public static string COM_E_COMMGR_INVALID_DRIVER_ID {
            get {
                return ResourceManager.GetString("COM_E_COMMGR_INVALID_DRIVER_ID", resourceCulture);
            }
        }
        
        public static string COM_E_COMMGR_NOT_INSTALL {
            get {
                return ResourceManager.GetString("COM_E_COMMGR_NOT_INSTALL", resourceCulture);
            }
        }
        
        public static string COM_E_COMMGR_NOT_START {
            get {
                return ResourceManager.GetString("COM_E_COMMGR_NOT_START", resourceCulture);
            }
        }
        
        public static string COM_E_COMMGR_NOT_START_SHOULD_OPEN_COMMGR {
            get {
                return ResourceManager.GetString("COM_E_COMMGR_NOT_START_SHOULD_OPEN_COMMGR", resourceCulture);
            }
        }
        
        public static string COM_E_COMMUNICATION_SETTING_NOT_CONNECTED {
            get {
                return ResourceManager.GetString("COM_E_COMMUNICATION_SETTING_NOT_CONNECTED", resourceCulture);
            }
        }
        
        public static string COM_E_CONTROLLER_COMMUNICATION_FAIL {
            get {
                return ResourceManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL", resourceCulture);
            }
        }
        
        public static string COM_E_CONTROLLER_GET_ACCESS_CODE_FAIL {
            get {
                return ResourceManager.GetString("COM_E_CONTROLLER_GET_ACCESS_CODE_FAIL", resourceCulture);
            }
        }
        
        public static string COM_E_CONTROLLER_ID_INCONSISTENT {
            get {
                return ResourceManager.GetString("COM_E_CONTROLLER_ID_INCONSISTENT", resourceCulture);
            }
        }
        
        public static string COM_E_CONTROLLER_MEM_EXCEED {
            get {
                return ResourceManager.GetString("COM_E_CONTROLLER_MEM_EXCEED", resourceCulture);
            }
        }
        
        public static string COM_E_CONTROLLER_MEM_SOURCECODE_EXCEED {
            get {
                return ResourceManager.GetString("COM_E_CONTROLLER_MEM_SOURCECODE_EXCEED", resourceCulture);
            }
        }
        
        public static string COM_E_CONTROLLER_MEM_SOURCECODE_EXCEED_CAPTION {
            get {
                return ResourceManager.GetString("COM_E_CONTROLLER_MEM_SOURCECODE_EXCEED_CAPTION", resourceCulture);
            }
        }
        
        public static string COM_E_CONTROLLER_MEM_SOURCECODE_EXCEED_DETAILS {
            get {
                return ResourceManager.GetString("COM_E_CONTROLLER_MEM_SOURCECODE_EXCEED_DETAILS", resourceCulture);
            }
        }
        
        public static string COM_E_CONTROLLER_MEM_SOURCECODE_EXCEED_SOLUTION {
            get {
                return ResourceManager.GetString("COM_E_CONTROLLER_MEM_SOURCECODE_EXCEED_SOLUTION", resourceCulture);
            }
        }
        
        public static string COM_E_CONTROLLER_NOT_SUPPORT_CANOPEN_UPLOADING {
            get {
                return ResourceManager.GetString("COM_E_CONTROLLER_NOT_SUPPORT_CANOPEN_UPLOADING", resourceCulture);
            }
        }
        
        public static string COM_E_CONTROLLER_PLC_ID_INCONSISTENT {
            get {
                return ResourceManager.GetString("COM_E_CONTROLLER_PLC_ID_INCONSISTENT", resourceCulture);
            }
        }
        
        public static string COM_E_CONTROLLER_PLC_PWD_INCONSISTENT {
            get {
                return ResourceManager.GetString("COM_E_CONTROLLER_PLC_PWD_INCONSISTENT", resourceCulture);
            }
        }
        
        public static string COM_E_CONTROLLER_PRG_SYNTAX_ERROR {
            get {
                return ResourceManager.GetString("COM_E_CONTROLLER_PRG_SYNTAX_ERROR", resourceCulture);
            }
        }
        
        public static string COM_E_CONTROLLER_PRG_SYNTAX_ERROR_AND_STEP_POSITIONING {
            get {
                return ResourceManager.GetString("COM_E_CONTROLLER_PRG_SYNTAX_ERROR_AND_STEP_POSITIONING", resourceCulture);
            }
        }
        
        public static string COM_E_DEBUG_EDIT_ERROR {
            get {
                return ResourceManager.GetString("COM_E_DEBUG_EDIT_ERROR", resourceCulture);
            }
        }
        
        public static string COM_E_DEBUG_INVALID_ACCESS_CODE {
            get {
                return ResourceManager.GetString("COM_E_DEBUG_INVALID_ACCESS_CODE", resourceCulture);
            }
        }
        
        public static string COM_E_DEBUG_INVALID_ACTION_TYPE {
            get {
                return ResourceManager.GetString("COM_E_DEBUG_INVALID_ACTION_TYPE", resourceCulture);
            }
        }
        
        public static string COM_E_DEBUG_INVALID_RESPONSE {
            get {
                return ResourceManager.GetString("COM_E_DEBUG_INVALID_RESPONSE", resourceCulture);
            }
        }
        
        public static string COM_E_DEBUG_INVALID_SETP_NUM {
            get {
                return ResourceManager.GetString("COM_E_DEBUG_INVALID_SETP_NUM", resourceCulture);
            }
        }
        
        public static string COM_E_DEBUG_PLC_HAS_LOCKED {
            get {
                return ResourceManager.GetString("COM_E_DEBUG_PLC_HAS_LOCKED", resourceCulture);
            }
        }
        
        public static string COM_E_DESTINATION_NOT_EXIST {
            get {
                return ResourceManager.GetString("COM_E_DESTINATION_NOT_EXIST", resourceCulture);
            }
        }
        
        public static string COM_E_DIASCREEN_NOT_INSTALL {
            get {
                return ResourceManager.GetString("COM_E_DIASCREEN_NOT_INSTALL", resourceCulture);
            }
        }
        
        public static string COM_E_PRITERIX_NOT_INSTALL {
            get {
                return ResourceManager.GetString("COM_E_PRITERIX_NOT_INSTALL", resourceCulture);
            }
        }
        
        public static string COM_E_MASTER_IN_SLAVE_MODE {
            get {
                return ResourceManager.GetString("COM_E_MASTER_IN_SLAVE_MODE", resourceCulture);
            }
        }
        
        public static string COM_E_NEED_COMPARE_PLCID_PASSWORD {
            get {
                return ResourceManager.GetString("COM_E_NEED_COMPARE_PLCID_PASSWORD", resourceCulture);
            }
        }
        
        public static string COM_E_NO_RESPONSE {
            get {
                return ResourceManager.GetString("COM_E_NO_RESPONSE", resourceCulture);
            }
        }
        
        public static string COM_E_NOT_SUPPORT_PARAM_BACKUP {
            get {
                return ResourceManager.GetString("COM_E_NOT_SUPPORT_PARAM_BACKUP", resourceCulture);
            }
        }
        
        public static string COM_E_PARAM_BACKUP_FAILED {
            get {
                return ResourceManager.GetString("COM_E_PARAM_BACKUP_FAILED", resourceCulture);
            }
        }
        
        public static string COM_E_PARAM_BACKUP_READINGDATA_ERROR {
            get {
                return ResourceManager.GetString("COM_E_PARAM_BACKUP_READINGDATA_ERROR", resourceCulture);
            }
        }
        
        public static string COM_E_PARAM_COMPATIBILITY_FAILED {
            get {
                return ResourceManager.GetString("COM_E_PARAM_COMPATIBILITY_FAILED", resourceCulture);
            }
        }
        
        public static string COM_E_PARAM_RESTORE_ERROR {
            get {
                return ResourceManager.GetString("COM_E_PARAM_RESTORE_ERROR", resourceCulture);
            }
        }
        
        public static string COM_E_PARAM_RESTORE_WRITINGDATA_ERROR {
            get {
                return ResourceManager.GetString("COM_E_PARAM_RESTORE_WRITINGDATA_ERROR", resourceCulture);
            }
        }
        
        public static string COM_E_PLC_COMMUNICATION_EXCEPTION_7401 {
            get {
                return ResourceManager.GetString("COM_E_PLC_COMMUNICATION_EXCEPTION_7401", resourceCulture);
            }
        }
        
        public static string COM_E_PLC_COMMUNICATION_EXCEPTION_7402 {
            get {
                return ResourceManager.GetString("COM_E_PLC_COMMUNICATION_EXCEPTION_7402", resourceCulture);
            }
        }
        
        public static string COM_E_PLC_COMMUNICATION_EXCEPTION_7404 {
            get {
                return ResourceManager.GetString("COM_E_PLC_COMMUNICATION_EXCEPTION_7404", resourceCulture);
            }
        }
        
        public static string COM_E_PLC_COMMUNICATION_EXCEPTION_7405 {
            get {
                return ResourceManager.GetString("COM_E_PLC_COMMUNICATION_EXCEPTION_7405", resourceCulture);
            }
        }
        
        public static string COM_E_PLC_COMMUNICATION_EXCEPTION_7406 {
            get {
                return ResourceManager.GetString("COM_E_PLC_COMMUNICATION_EXCEPTION_7406", resourceCulture);
            }
        }
        
        public static string COM_E_PLC_COMMUNICATION_EXCEPTION_7407 {
            get {
                return ResourceManager.GetString("COM_E_PLC_COMMUNICATION_EXCEPTION_7407", resourceCulture);
            }
        }
        
        public static string COM_E_PLC_COMMUNICATION_EXCEPTION_740F {
            get {
                return ResourceManager.GetString("COM_E_PLC_COMMUNICATION_EXCEPTION_740F", resourceCulture);
            }
        }
        
        public static string COM_E_PLC_COMMUNICATION_EXCEPTION_8105 {
            get {
                return ResourceManager.GetString("COM_E_PLC_COMMUNICATION_EXCEPTION_8105", resourceCulture);
            }
        }
        
        public static string COM_E_PLC_COMMUNICATION_EXCEPTION_8601 {
            get {
                return ResourceManager.GetString("COM_E_PLC_COMMUNICATION_EXCEPTION_8601", resourceCulture);
            }
        }
        
        public static string COM_E_PLC_COMMUNICATION_EXCEPTION_8602 {
            get {
                return ResourceManager.GetString("COM_E_PLC_COMMUNICATION_EXCEPTION_8602", resourceCulture);
            }
        }
        
        public static string COM_E_PLC_COMMUNICATION_EXCEPTION_8603 {
            get {
                return ResourceManager.GetString("COM_E_PLC_COMMUNICATION_EXCEPTION_8603", resourceCulture);
            }
        }
        
        public static string COM_E_PLC_COMMUNICATION_EXCEPTION_8611 {
            get {
                return ResourceManager.GetString("COM_E_PLC_COMMUNICATION_EXCEPTION_8611", resourceCulture);
            }
        }
        
        public static string COM_E_PLC_COMMUNICATION_EXCEPTION_8612 {
            get {
                return ResourceManager.GetString("COM_E_PLC_COMMUNICATION_EXCEPTION_8612", resourceCulture);
            }
        }
        
        public static string COM_E_SDO_INVALID_DATA_LENGTH {
            get {
                return ResourceManager.GetString("COM_E_SDO_INVALID_DATA_LENGTH", resourceCulture);
            }
        }
        
        public static string COM_E_SDO_WRITE_TO_READONLY_OBJECT {
            get {
                return ResourceManager.GetString("COM_E_SDO_WRITE_TO_READONLY_OBJECT", resourceCulture);
            }
        }
        
        public static string COM_E_SIMULATOR_NOT_SUPPORT_CANopen_DOWNLOADING {
            get {
                return ResourceManager.GetString("COM_E_SIMULATOR_NOT_SUPPORT_CANopen_DOWNLOADING", resourceCulture);
            }
        }
        
        public static string COM_E_SIMULATOR_NOT_SUPPORT_CANopen_UPLOADING {
            get {
                return ResourceManager.GetString("COM_E_SIMULATOR_NOT_SUPPORT_CANopen_UPLOADING", resourceCulture);
            }
        }
        
        public static string COM_E_SIMULATOR_NOT_SUPPORT_ECAT_DOWNLOADING {
            get {
                return ResourceManager.GetString("COM_E_SIMULATOR_NOT_SUPPORT_ECAT_DOWNLOADING", resourceCulture);
            }
        }
        
        public static string COM_E_SIMULATOR_NOT_SUPPORT_ECAT_DOWNLOADING_ONLY_VARIABLE {
            get {
                return ResourceManager.GetString("COM_E_SIMULATOR_NOT_SUPPORT_ECAT_DOWNLOADING_ONLY_VARIABLE", resourceCulture);
            }
        }
        
        public static string COM_E_SIMULATOR_NOT_SUPPORT_ECAT_ONLINE {
            get {
                return ResourceManager.GetString("COM_E_SIMULATOR_NOT_SUPPORT_ECAT_ONLINE", resourceCulture);
            }
        }
        
        public static string COM_E_SIMULATOR_NOT_SUPPORT_ECAT_UPLOADING {
            get {
                return ResourceManager.GetString("COM_E_SIMULATOR_NOT_SUPPORT_ECAT_UPLOADING", resourceCulture);
            }
        }
        
        public static string COM_E_SIMULATOR_NOT_SUPPORT_EIP_DOWNLOADING {
            get {
                return ResourceManager.GetString("COM_E_SIMULATOR_NOT_SUPPORT_EIP_DOWNLOADING", resourceCulture);
            }
        }
        
        public static string COM_E_SIMULATOR_NOT_SUPPORT_EIP_UPLOADING {
            get {
                return ResourceManager.GetString("COM_E_SIMULATOR_NOT_SUPPORT_EIP_UPLOADING", resourceCulture);
            }
        }
        
        public static string COM_E_UNABLE_TRIGGER_PARAM_BACKUP {
            get {
                return ResourceManager.GetString("COM_E_UNABLE_TRIGGER_PARAM_BACKUP", resourceCulture);
            }
        }
        
        public static string COM_E_UNABLE_TRIGGER_PARAM_RESTORE {
            get {
                return ResourceManager.GetString("COM_E_UNABLE_TRIGGER_PARAM_RESTORE", resourceCulture);
            }
        }
        
        public static string COM_E_UNKNOWN_ERROR {
            get {
                return ResourceManager.GetString("COM_E_UNKNOWN_ERROR", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_BOOTSTRAP {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_BOOTSTRAP", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X0002 {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X0002", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X0003 {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X0003", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X0004 {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X0004", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X0005 {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X0005", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X0006 {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X0006", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X0007 {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X0007", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X0008 {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X0008", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X0009 {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X0009", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X000A {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X000A", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X000B {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X000B", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X000C {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X000C", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X000D {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X000D", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X000E {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X000E", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X000F {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X000F", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X0010 {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X0010", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X0011 {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X0011", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X0012 {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X0012", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X0013 {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X0013", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_ERROR_0X0014 {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_ERROR_0X0014", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_MASTER_INITIALIZATION {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_MASTER_INITIALIZATION", resourceCulture);
            }
        }
        
        public static string COM_ECAT_ONLINE_OPERATIONAL {
            get {
                return ResourceManager.GetString("COM_ECAT_ONLINE_OPERATIONAL", resourceCulture);
            }
        }
        
        public static string COM_EIP_DEVICE_DOWNLOAD_ERROR {
            get {
                return ResourceManager.GetString("COM_EIP_DEVICE_DOWNLOAD_ERROR", resourceCulture);
            }
        }
        
        public static string COM_EIP_DEVICE_UPLOAD_ERROR {
            get {
                return ResourceManager.GetString("COM_EIP_DEVICE_UPLOAD_ERROR", resourceCulture);
            }
        }
        
        public static string COM_EIP_PARAM_DOWNLOAD_TIMEOUT {
            get {
                return ResourceManager.GetString("COM_EIP_PARAM_DOWNLOAD_TIMEOUT", resourceCulture);
            }
        }
        
        public static string COM_EIP_PARAM_UPLOAD_TIMEOUT {
            get {
                return ResourceManager.GetString("COM_EIP_PARAM_UPLOAD_TIMEOUT", resourceCulture);
            }
        }
        
        public static string COM_ENABLE_BUILD_IN_PLC_CONNECTION {
            get {
                return ResourceManager.GetString("COM_ENABLE_BUILD_IN_PLC_CONNECTION", resourceCulture);
            }
        }
        
        public static string COM_Entry {
            get {
                return ResourceManager.GetString("COM_Entry", resourceCulture);
            }
        }
        
        public static string COM_ERROR_AXIS_COMMUNICATION {
            get {
                return ResourceManager.GetString("COM_ERROR_AXIS_COMMUNICATION", resourceCulture);
            }
        }
        
        public static string COM_ERROR_CHECK_SETTING {
            get {
                return ResourceManager.GetString("COM_ERROR_CHECK_SETTING", resourceCulture);
            }
        }
        
        public static string COM_ERROR_GATEWAY {
            get {
                return ResourceManager.GetString("COM_ERROR_GATEWAY", resourceCulture);
            }
        }
        
        public static string COM_ERROR_IPADDRESS {
            get {
                return ResourceManager.GetString("COM_ERROR_IPADDRESS", resourceCulture);
            }
        }
        
        public static string COM_ERROR_RECTIFIER_COMMUNICATION {
            get {
                return ResourceManager.GetString("COM_ERROR_RECTIFIER_COMMUNICATION", resourceCulture);
            }
        }
        
        public static string COM_ERROR_SUBNET {
            get {
                return ResourceManager.GetString("COM_ERROR_SUBNET", resourceCulture);
            }
        }
        
        public static string COM_ERROR_SUBNETMASK {
            get {
                return ResourceManager.GetString("COM_ERROR_SUBNETMASK", resourceCulture);
            }
        }
        
        public static string COM_ERROR_TWO_IP_FOR_GATEWAY_CHECK {
            get {
                return ResourceManager.GetString("COM_ERROR_TWO_IP_FOR_GATEWAY_CHECK", resourceCulture);
            }
        }
        
        public static string COM_ETHERNET {
            get {
                return ResourceManager.GetString("COM_ETHERNET", resourceCulture);
            }
        }
        
        public static string COM_FILE_CORRUPTION_UPLOAD_FAILED {
            get {
                return ResourceManager.GetString("COM_FILE_CORRUPTION_UPLOAD_FAILED", resourceCulture);
            }
        }
        
        public static string COM_GET_PATH {
            get {
                return ResourceManager.GetString("COM_GET_PATH", resourceCulture);
            }
        }
        
        public static string COM_I_COMMGR_NO_DRIVER {
            get {
                return ResourceManager.GetString("COM_I_COMMGR_NO_DRIVER", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ABORT {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ABORT", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_DOWNLOADING_INVALID_FILE_INDEX {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_DOWNLOADING_INVALID_FILE_INDEX", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_DOWNLOADING_LOAD_APP_FAILED {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_DOWNLOADING_LOAD_APP_FAILED", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_DOWNLOADING_NOT_SUPPORT_VERSION {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_DOWNLOADING_NOT_SUPPORT_VERSION", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_DOWNLOADING_OPEN_FILE_FAILED {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_DOWNLOADING_OPEN_FILE_FAILED", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_DOWNLOADING_OPEN_UPLOADFILE_FAILED {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_DOWNLOADING_OPEN_UPLOADFILE_FAILED", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_DOWNLOADING_RECEIVED_COUNT_ERROR {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_DOWNLOADING_RECEIVED_COUNT_ERROR", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_DOWNLOADING_REQUIREMENT_NOT_EXIST {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_DOWNLOADING_REQUIREMENT_NOT_EXIST", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_DOWNLOADING_RESPONSE_TIMEOUT {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_DOWNLOADING_RESPONSE_TIMEOUT", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_DOWNLOADING_WRONG_COMMAND {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_DOWNLOADING_WRONG_COMMAND", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_DOWNLOADING_WRONG_FILE_COUNT {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_DOWNLOADING_WRONG_FILE_COUNT", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_ATTEMPT_TO_READ_A_WRITE_ONLY_OBJECT {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_ATTEMPT_TO_READ_A_WRITE_ONLY_OBJECT", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_ATTEMPT_TO_WRITE_A_READ_ONLY_OBJECT {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_ATTEMPT_TO_WRITE_A_READ_ONLY_OBJECT", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_CRC_CHECK_CODE_ERROR {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_CRC_CHECK_CODE_ERROR", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_DATA_CANNOT_BE_TRANSFERRED_OR_SAVED_TO_THE_APPLICATION {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_DATA_CANNOT_BE_TRANSFERRED_OR_SAVED_TO_THE_APPLICATION" +
                        "", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_DOES_NOT_SUPPORT_THE_OPERATION_OF_THIS_OBJECT {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_DOES_NOT_SUPPORT_THE_OPERATION_OF_THIS_OBJECT", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_DUE_TO_THE_CURRENT_DEVICE_STATUS_DATA_CANNOT_BE_TRANSFERRED_OR_SAVED_TO_THE_APPLICATION {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_DUE_TO_THE_CURRENT_DEVICE_STATUS_DATA_CANNOT_BE_TRANSFER" +
                        "RED_OR_SAVED_TO_THE_APPLICATION", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_GENERAL_ERROR {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_GENERAL_ERROR", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_GENERAL_PARAMETERS_ARE_NOT_COMPATIBLE {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_GENERAL_PARAMETERS_ARE_NOT_COMPATIBLE", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_INVALID_OR_UNKNOWN_COMMAND_CODE {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_INVALID_OR_UNKNOWN_COMMAND_CODE", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_K_API_ERROR {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_K_API_ERROR", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_K_COMM_FORMAT_ERROR {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_K_COMM_FORMAT_ERROR", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_K_COMM_QUANTITY_ERR {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_K_COMM_QUANTITY_ERR", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_K_COMM_UNKNOW_DRIVER {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_K_COMM_UNKNOW_DRIVER", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_K_DLL_API_FAIL {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_K_DLL_API_FAIL", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_K_ENI_NOT_MATCH {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_K_ENI_NOT_MATCH", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_K_HARDWARE_INITIAL {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_K_HARDWARE_INITIAL", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_K_HARDWARE_INITIAL_TIMEOUT {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_K_HARDWARE_INITIAL_TIMEOUT", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_K_INIT_ECAT_FAIL {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_K_INIT_ECAT_FAIL", resourceCulture);
            }
        }
        
        public static string COM_I_COMMUNICATION_ETHERCAT_K_NETWORK_ERROR {
            get {
                return ResourceManager.GetString("COM_I_COMMUNICATION_ETHERCAT_K_NETWORK_ERROR", resourceCulture);
            }
        }
    }
}
