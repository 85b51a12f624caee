namespace PelreLin.DranoVel.Localization.Resources {
    public partial class Language {

        public static string NWC_DATAEX_CANOPEN_UI_BITLENGTH {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CANOPEN_UI_BITLENGTH", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_CANOPEN_UI_DATA_TYPE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CANOPEN_UI_DATA_TYPE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_CANOPEN_UI_EDIT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CANOPEN_UI_EDIT", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_CANOPEN_UI_INDEX {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CANOPEN_UI_INDEX", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_CANOPEN_UI_OBJECTNAME {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CANOPEN_UI_OBJECTNAME", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_CANOPEN_UI_PARAMETERS_FROM_EDS_FILE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CANOPEN_UI_PARAMETERS_FROM_EDS_FILE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_CANOPEN_UI_SEARCHHINT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CANOPEN_UI_SEARCHHINT", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_CANOPEN_UI_SLAVE_PARAMETER {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CANOPEN_UI_SLAVE_PARAMETER", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_CANOPEN_UI_SUBINDEX {
            get {
                return ResourceManager.GetString("NWC_DATAEX_CANOPEN_UI_SUBINDEX", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_CIP_EXCEED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_CIP_EXCEED", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_ALL_OF_SLAVE_DEVICE_HAS_NOT_SUPPORT_TAG_MODE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_ALL_OF_SLAVE_DEVICE_HAS_NOT_SUPPORT_TAG_MODE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_APPLICATION_MODE_NOT_FOUND {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_APPLICATION_MODE_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_CAN_NOT_FIND_EIP_EDS_FILE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_CAN_NOT_FIND_EIP_EDS_FILE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_CHANGE_OF_STATE_MODE_NOT_FOUND {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_CHANGE_OF_STATE_MODE_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_COMPATIABLE_KEYING_MODE_NOT_FOUND {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_COMPATIABLE_KEYING_MODE_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_CYCLIC_MODE_NOT_FOUND {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_CYCLIC_MODE_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_DEVICE_CAN_ONLY_EXIST_ONE_IN_THE_TABLE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_DEVICE_CAN_ONLY_EXIST_ONE_IN_THE_TABLE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_DEVICE_HAS_RUN_OUT_OF_CONNECTION {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_DEVICE_HAS_RUN_OUT_OF_CONNECTION", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_DISABLE_KEYING_MODE_NOT_FOUND {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_DISABLE_KEYING_MODE_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_DOES_NOT_EXIST_IN_THE_EIP_VARIABLE_WORKSHEET_CONSUMED_TAG {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_DOES_NOT_EXIST_IN_THE_EIP_VARIABLE_WORKSHEET_CONSUMED_TAG", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_EDS_FILE_CANNOT_FIND_MAX_CIP_CONNECTIONS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_EDS_FILE_CANNOT_FIND_MAX_CIP_CONNECTIONS", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_EXACT_MATCH_MODE_NOT_FOUND {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_EXACT_MATCH_MODE_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_EXCLUSIVE_OWNER_MODE_NOT_FOUND {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_EXCLUSIVE_OWNER_MODE_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_FAIL_TO_FIND_PARAMETER_DATA {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_FAIL_TO_FIND_PARAMETER_DATA", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_FAILED_TO_GET_ELECTRONIC_KEY {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_FAILED_TO_GET_ELECTRONIC_KEY", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_FAILED_TO_GET_TRANSPORT_TYPE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_FAILED_TO_GET_TRANSPORT_TYPE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_FAILED_TO_GET_TRIGGER_MODE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_FAILED_TO_GET_TRIGGER_MODE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_FAILED_TO_TRANSFER_DATA {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_FAILED_TO_TRANSFER_DATA", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_GET_MULTICAST_FAIL {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_GET_MULTICAST_FAIL", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_GET_RPI_FAIL {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_GET_RPI_FAIL", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_GET_TRIGGER_MODE_FAIL {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_GET_TRIGGER_MODE_FAIL", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_INPUT_ONLY_MODE_NOT_FOUND {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_INPUT_ONLY_MODE_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_LISTEN_ONLY_MODE_NOT_FOUND {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_LISTEN_ONLY_MODE_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_LOADED_CONFIGURE_FAILED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_LOADED_CONFIGURE_FAILED", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_LOADED_CONNECTION_PATH_PARAMETER_FAILED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_LOADED_CONNECTION_PATH_PARAMETER_FAILED", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_LOADED_IO_PARAMETER_FAILED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_LOADED_IO_PARAMETER_FAILED", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_MULICAST_MODE_NOT_FOUND {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_MULICAST_MODE_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_MULICAST_VALUE_NOT_FOUND {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_MULICAST_VALUE_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_NO_CONSUMED_TAG_AVAILABLE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_NO_CONSUMED_TAG_AVAILABLE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_NO_PRODUCED_TAG_AVAILABLE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_NO_PRODUCED_TAG_AVAILABLE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_POINT_TO_POINT_MODE_NOT_FOUND {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_POINT_TO_POINT_MODE_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_PORT_SEGEMENT_ENABLE_NOT_FOUND {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_PORT_SEGEMENT_ENABLE_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_PORT_USED_VALUE_NOT_FOUND {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_PORT_USED_VALUE_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_TAG_DOES_NOT_BELONG_TO_THIS_DEVICE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_TAG_DOES_NOT_BELONG_TO_THIS_DEVICE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_THIS_SLAVE_DEVICE_DOES_NOT_SUPPORT_TAG_MODE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_THIS_SLAVE_DEVICE_DOES_NOT_SUPPORT_TAG_MODE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_THIS_TAG_DOES_NOT_BELONG_TO_THIS_DEVICE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_THIS_TAG_DOES_NOT_BELONG_TO_THIS_DEVICE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_MSG_THIS_VERSION_OF_THE_ETHERNET_IP_DATA_EXCHANGE_TABLE_DOES_NOT_CURRENTLY_SUPPORT_THIS_SLAVE_DEVICE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_MSG_THIS_VERSION_OF_THE_ETHERNET_IP_DATA_EXCHANGE_TABLE_DOES_NOT_CURRENT" +
                        "LY_SUPPORT_THIS_SLAVE_DEVICE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_NO_SLAVE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_NO_SLAVE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_CONFIGRATION_SYMBOL_DOES_NOT_EXIST {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_CONFIGRATION_SYMBOL_DOES_NOT_EXIST", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_CONNECTION_IN_USE_OR_DUPLICATE_FORWARD_OPEN {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_CONNECTION_IN_USE_OR_DUPLICATE_FORWARD_OPEN", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_CONSUMING_SYMBOL_DOES_NOT_EXIST {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_CONSUMING_SYMBOL_DOES_NOT_EXIST", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_DEVICE_TYPE_MISMATCH {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_DEVICE_TYPE_MISMATCH", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_DIRECTION_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_DIRECTION_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_FORWARD_CLOSE_SERVICE_CONNECTION_PATH_MISMATCH {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_FORWARD_CLOSE_SERVICE_CONNECTION_PATH_MISMATCH", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INCONSISTENT_APPLICATION_PATH_COMBINATION {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INCONSISTENT_APPLICATION_PATH_COMBINATION", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INCONSISTENT_CONSUME_DATA_FORMAT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INCONSISTENT_CONSUME_DATA_FORMAT", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INCONSISTENT_PRODUCE_DATA_FORMAT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INCONSISTENT_PRODUCE_DATA_FORMAT", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVAILD_O_T_PATH {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVAILD_O_T_PATH", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVAILD_O_T_PATHNO_USER_CONFIGURABLE_LINK_CONSUMER_RESOURCES_CONFIGURED_IN_THE_PRODUCING_MODULE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVAILD_O_T_PATHNO_USER_CONFIGURABLE_LINK_CONSUMER_RESOURCES" +
                        "_CONFIGURED_IN_THE_PRODUCING_MODULE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVAILD_T_O_PATH {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVAILD_T_O_PATH", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_CONFIGURATION_APPLICATION_PATH {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_CONFIGURATION_APPLICATION_PATH", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_CONFIGURATION_SIZE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_CONFIGURATION_SIZE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_CONNECTION_SIZE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_CONNECTION_SIZE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_NETWROK_CONNECTION_PARAMETER {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_NETWROK_CONNECTION_PARAMETER", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_RPI {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_RPI", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_DATA_ADDRESS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_DATA_ADDRESS", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_NETWORK_CONNECTION_FIXED_VARIABLE_FLAG {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_NETWORK_CONNECTION_FIXED_VARIABLE_FLAG", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_NETWORK_CONNECTION_PRIORITY {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_NETWORK_CONNECTION_PRIORITY", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_NETWORK_CONNECTION_REDUNDANT_OWNER {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_NETWORK_CONNECTION_REDUNDANT_OWNER", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_NETWORK_CONNECTION_TYPE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_NETWORK_CONNECTION_TYPE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_TARGET_SIZE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_TARGET_SIZE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_OR_INCONSISTENT_CONFIGURATION_APPLICATION_PATH {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_OR_INCONSISTENT_CONFIGURATION_APPLICATION_PATH", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_PRODUCE_CONSUME_DATA_FORMAT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_PRODUCE_CONSUME_DATA_FORMAT", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_PRODUCED_OR_CONSUMED_APPLICATION_PATH {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_PRODUCED_OR_CONSUMED_APPLICATION_PATH", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_SEGMENT_IN_CONNECTION_PATH {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_SEGMENT_IN_CONNECTION_PATH", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_CONNECTION_PARAMETER {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_CONNECTION_PARAMETER", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_DATA_ADDRESS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_DATA_ADDRESS", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_NETWORK_CONNECTION_FIXED_VARIABLE_FLAG {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_NETWORK_CONNECTION_FIXED_VARIABLE_FLAG", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_NETWORK_CONNECTION_PRIORITY {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_NETWORK_CONNECTION_PRIORITY", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_NETWORK_CONNECTION_TYPE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_NETWORK_CONNECTION_TYPE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_RPI {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_RPI", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_TARGET_SIZE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_TARGET_SIZE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_IO_CONNECTION_HEADER_NOT_VAILD {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_IO_CONNECTION_HEADER_NOT_VAILD", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_LINK_ADDRESS_NOT_VALID {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_LINK_ADDRESS_NOT_VALID", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_LINK_ADDRESS_TO_SELF_INVALID {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_LINK_ADDRESS_TO_SELF_INVALID", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_MESSAGE_TOO_LARGE_FOR_UNCONNECTED_SEND_SERVICE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_MESSAGE_TOO_LARGE_FOR_UNCONNECTED_SEND_SERVICE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_MISCELLANEOUS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_MISCELLANEOUS", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_NETWORK_CONECTION_PRIORITY {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_NETWORK_CONECTION_PRIORITY", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_NETWORK_CONECTION_SIZE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_NETWORK_CONECTION_SIZE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_NETWORK_CONNECTION_FIXED_VARIABLE_BIT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_NETWORK_CONNECTION_FIXED_VARIABLE_BIT", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_PRODUCTION_INHIBIT_TIME_SEGMENT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_PRODUCTION_INHIBIT_TIME_SEGMENT", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_PRODUCTION_TRIGGER {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_PRODUCTION_TRIGGER", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_TRANSPORT_CLASS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_TRANSPORT_CLASS", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_MODULE_CONNECTION_ALREADY_ESTABLISHED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_MODULE_CONNECTION_ALREADY_ESTABLISHED", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_NETWORK_BANDWIDTH_PPS_NOT_AVAILABLE_FOR_DATA {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NETWORK_BANDWIDTH_PPS_NOT_AVAILABLE_FOR_DATA", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_NETWORK_LINK_OFFLINE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NETWORK_LINK_OFFLINE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_NO_BUFFER_MEMORY_AVAILABLE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NO_BUFFER_MEMORY_AVAILABLE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_NO_CONFIGURED_FOR_OFF_SUBNET_MULTICAST {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NO_CONFIGURED_FOR_OFF_SUBNET_MULTICAST", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_NO_CONSUMED_CONNECTION_ID_FILTER_AVAILABLE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NO_CONSUMED_CONNECTION_ID_FILTER_AVAILABLE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_NO_MORE_USER_CONFIGURABLE_LINK_CONSUMER_RESOURCES_A_VAILABLE_IN_THE_PRODUCING_MODULE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NO_MORE_USER_CONFIGURABLE_LINK_CONSUMER_RESOURCES_A_VAILABLE_I" +
                        "N_THE_PRODUCING_MODULE", resourceCulture);
            }
        }
        
        public static string NWC_DATAEX_EIP_ONLINE_MSG_NO_ORIGINATOR_APPLICATION_DATA_AVALIABLE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NO_ORIGINATOR_APPLICATION_DATA_AVALIABLE", resourceCulture);
            }
        }
    }
}
