namespace PelreLin.DranoVel.Localization.Resources {
    public partial class Language
    {
        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_DATAEX_PROG_CONSIST {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_DATAEX_PROG_CONSIST", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_DO_YOU_WANT_TO_CONTINUE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_DO_YOU_WANT_TO_CONTINUE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_ERROR_TO_ADD_DATA {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_ERROR_TO_ADD_DATA", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_FAILURE_FIELDBUS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_FAILURE_FIELDBUS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_FOR_DISPLAY_NAME {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_FOR_DISPLAY_NAME", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_FOR_ERROR_LIST_TABLE_IS_INCONSISTENT_WITH_THE_DEVICE_PLEASE_DOWNLOAD_IT_FIRST {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_FOR_ERROR_LIST_TABLE_IS_INCONSISTENT_WITH_THE_DEVICE_PLEASE_DOWNLOAD" +
                        "_IT_FIRST", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_HAS_BEEN_USED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_HAS_BEEN_USED", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_IN_THE_NO {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_IN_THE_NO", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_IP_ADDRESS_IS_INVALID {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_IP_ADDRESS_IS_INVALID", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_NO_AVAILABLE_IP_ADDRESS_CAN_BE_USED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_NO_AVAILABLE_IP_ADDRESS_CAN_BE_USED", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_NO_AVAILABLE_STATION_ADDRESS_CAN_BE_USED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_NO_AVAILABLE_STATION_ADDRESS_CAN_BE_USED", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_NO_MATCHED_ITEM {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_NO_MATCHED_ITEM", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_PLEASE_CHECK {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_PLEASE_CHECK", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_PLEASE_CONNECT_AT_LEAST_ONE_NETWORK_LINE_BETWEEN_DEVICES_FIRST {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_PLEASE_CONNECT_AT_LEAST_ONE_NETWORK_LINE_BETWEEN_DEVICES_FIRST", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_PLEASE_CREATE_AT_LEAST_ONE_DATA_EXCHANGE_TABLE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_PLEASE_CREATE_AT_LEAST_ONE_DATA_EXCHANGE_TABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_PLEASE_ENTER_THE_VALUE_IN_OCTAL_DATA_FORMAT {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_PLEASE_ENTER_THE_VALUE_IN_OCTAL_DATA_FORMAT", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_RPI_SETTOALL_FAIL {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_RPI_SETTOALL_FAIL", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_RPI_SETTOALL_SUCCESS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_RPI_SETTOALL_SUCCESS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_SINGLE_REGISTER_CANNOT_BE_SELECTED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_SINGLE_REGISTER_CANNOT_BE_SELECTED", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_TABLE_IS_INCONSISTENT_WITH_THE_DEVICE_PLEASE_DOWNLOAD_IT_FIRST {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_TABLE_IS_INCONSISTENT_WITH_THE_DEVICE_PLEASE_DOWNLOAD_IT_FIRST", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_THE_BIT_NUMBER_IS_OUT_OF_RANGE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_THE_BIT_NUMBER_IS_OUT_OF_RANGE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_THE_DIGIT_IS_OUT_OF_RANGE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_THE_MAXIMUM_CONNECTIONS_HAS_BEEN_REACHED {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_THE_MAXIMUM_CONNECTIONS_HAS_BEEN_REACHED", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_TIMEOUT_SETTOALL_SUCCESS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_TIMEOUT_SETTOALL_SUCCESS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_UPLOAD_DATA_EXCHANGE_TABLE_FAIL {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_UPLOAD_DATA_EXCHANGE_TABLE_FAIL", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_UPLOAD_DATA_EXCHANGE_TABLE_SUCCESS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_UPLOAD_DATA_EXCHANGE_TABLE_SUCCESS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_MSG_UPLOAD_DOWNLOAD_DATA_EXCHANGE_TABLE_SUCCESS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_MSG_UPLOAD_DOWNLOAD_DATA_EXCHANGE_TABLE_SUCCESS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_ADDRESS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_ADDRESS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_DECIMAL_PLACE_VALUE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_DECIMAL_PLACE_VALUE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_ERROR_DESCRIPTION {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_ERROR_DESCRIPTION", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_IP_ADDRESS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_IP_ADDRESS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_LENGTH {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_LENGTH", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_LOCAL_START_ADDRESS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_LOCAL_START_ADDRESS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_LOCATION {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_LOCATION", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_MONITOR_STATUS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_MONITOR_STATUS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_MOVE_DOWN {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_MOVE_DOWN", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_MOVE_UP {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_MOVE_UP", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_NAME {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_NAME", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_NUMBER {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_NUMBER", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_QUANTITY {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_QUANTITY", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_READ {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_READ", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_REMOTE_START_ADDRESS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_REMOTE_START_ADDRESS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_RESET_VARIABLE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_RESET_VARIABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_RESET_VARIABLE_CONFIRM {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_RESET_VARIABLE_CONFIRM", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_SET_USER_SETTING {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_SET_USER_SETTING", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_SLAVE_NAME {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_SLAVE_NAME", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_STATION_ADDRESS {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_STATION_ADDRESS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_VALUE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_VALUE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DATAEX_UI_WRITE {
            get {
                return ResourceManager.GetString("NWC_DATAEX_UI_WRITE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DataExchangeSetting {
            get {
                return ResourceManager.GetString("NWC_DataExchangeSetting", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DataExTable {
            get {
                return ResourceManager.GetString("NWC_DataExTable", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DeleteSyncWarn {
            get {
                return ResourceManager.GetString("NWC_DeleteSyncWarn", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DEVICETYPE {
            get {
                return ResourceManager.GetString("NWC_DEVICETYPE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DIFF_FIELDBUS_WARN {
            get {
                return ResourceManager.GetString("NWC_DIFF_FIELDBUS_WARN", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DIFF_INTERFACE {
            get {
                return ResourceManager.GetString("NWC_DIFF_INTERFACE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DISPLAYDEV_ERROR {
            get {
                return ResourceManager.GetString("NWC_DISPLAYDEV_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DisplayNW {
            get {
                return ResourceManager.GetString("NWC_DisplayNW", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DOWNLOAD_DATA_EXCHANGE_TABLE {
            get {
                return ResourceManager.GetString("NWC_DOWNLOAD_DATA_EXCHANGE_TABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DUPLICATE_IP {
            get {
                return ResourceManager.GetString("NWC_DUPLICATE_IP", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_DUPLICATE_STATIONID {
            get {
                return ResourceManager.GetString("NWC_DUPLICATE_STATIONID", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EDS_IMPORT_MANUAL_ADD_DEVICE {
            get {
                return ResourceManager.GetString("NWC_EDS_IMPORT_MANUAL_ADD_DEVICE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP {
            get {
                return ResourceManager.GetString("NWC_EIP", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_DatatEx_NeedToCompileByAutoRegister {
            get {
                return ResourceManager.GetString("NWC_EIP_DatatEx_NeedToCompileByAutoRegister", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_DatatEX_Tag_AutoAddress {
            get {
                return ResourceManager.GetString("NWC_EIP_DatatEX_Tag_AutoAddress", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_DOWNLOAD_FAILED {
            get {
                return ResourceManager.GetString("NWC_EIP_DOWNLOAD_FAILED", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_INI_PRODUCT_NOT_FOUND {
            get {
                return ResourceManager.GetString("NWC_EIP_INI_PRODUCT_NOT_FOUND", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_INI_VENDOR_NOT_FOUND {
            get {
                return ResourceManager.GetString("NWC_EIP_INI_VENDOR_NOT_FOUND", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_INITIAL_ERROR {
            get {
                return ResourceManager.GetString("NWC_EIP_INITIAL_ERROR", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_OPEN_DATA_EXCHANGE_ERROR_MESSAGE {
            get {
                return ResourceManager.GetString("NWC_EIP_OPEN_DATA_EXCHANGE_ERROR_MESSAGE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ALLPARAM {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ALLPARAM", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ATTRIBUTE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ATTRIBUTE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_CATAGORY_DLR {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_CATAGORY_DLR", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_CATAGORY_IP {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_CATAGORY_IP", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_CATAGORY_MODULE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_CATAGORY_MODULE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_CATAGORY_PORT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_CATAGORY_PORT", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_COLUMN_DUPLEX {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_COLUMN_DUPLEX", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_COLUMN_HARDWAREFAULT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_COLUMN_HARDWAREFAULT", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_COLUMN_LINKSTATUS {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_COLUMN_LINKSTATUS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_COLUMN_NAME {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_COLUMN_NAME", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_COLUMN_NEGOTIATIONSTATUS {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_COLUMN_NEGOTIATIONSTATUS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_COLUMN_PORT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_COLUMN_PORT", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_COLUMN_SPEED {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_COLUMN_SPEED", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_COLUMN_VALUE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_COLUMN_VALUE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_DEFAULT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_DEFAULT", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_DEVICE_UNCONNECT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_DEVICE_UNCONNECT", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_EIPPARAMETERVIEW {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_EIPPARAMETERVIEW", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ENUM_DLRSUPERVISORMODE_DISABLE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ENUM_DLRSUPERVISORMODE_DISABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ENUM_DLRSUPERVISORMODE_ENABLE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ENUM_DLRSUPERVISORMODE_ENABLE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ENUM_IPCONFIGTYPE_BOOTP {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ENUM_IPCONFIGTYPE_BOOTP", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ENUM_IPCONFIGTYPE_DHCP {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ENUM_IPCONFIGTYPE_DHCP", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ENUM_IPCONFIGTYPE_STATIC {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ENUM_IPCONFIGTYPE_STATIC", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_EXPORT_EXCEPT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_EXPORT_EXCEPT", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_HELP {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_HELP", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_IMPORT_DATAFORMAT_ERR {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_IMPORT_DATAFORMAT_ERR", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_IMPORT_EXCEPT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_IMPORT_EXCEPT", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_ACTIVESUPERVISORPRECEDENCE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_ACTIVESUPERVISORPRECEDENCE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_BEACONINTERVAL {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_BEACONINTERVAL", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_BEACONTIMEOUT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_BEACONTIMEOUT", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_CONFIGURED {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_CONFIGURED", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_DLRINFORMATION {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_DLRINFORMATION", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_ENABLESUPERVISORMODE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_ENABLESUPERVISORMODE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_FAULTDETECTED {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_FAULTDETECTED", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_GATEWAYADDRESS {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_GATEWAYADDRESS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_HOSTNAME {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_HOSTNAME", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_IDENTIFICATION {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_IDENTIFICATION", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_INTERNALSTAGE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_INTERNALSTAGE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_IPADDRESS {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_IPADDRESS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_IPCONFIGURED {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_IPCONFIGURED", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_LASTNODEONPORT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_LASTNODEONPORT", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_MAJORFAULT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_MAJORFAULT", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_MINORFAULT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_MINORFAULT", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_MODULEIDENTITY {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_MODULEIDENTITY", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_NETWORKSTATUS {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_NETWORKSTATUS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_NETWORKTOPOLOGY {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_NETWORKTOPOLOGY", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_OWNED {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_OWNED", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_PARAMETERS {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_PARAMETERS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_PORT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_PORT", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_PRODUCTNAME {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_PRODUCTNAME", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_PRODUCTTYPE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_PRODUCTTYPE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_REVISION {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_REVISION", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_RINGFAULT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_RINGFAULT", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_RINGPROTOCOLVLANID {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_RINGPROTOCOLVLANID", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_RINGSUPERVISOR {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_RINGSUPERVISOR", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_STATUS {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_STATUS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_SUBNETMASK {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_SUBNETMASK", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_SUPERVISORPRECEDENCE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_SUPERVISORPRECEDENCE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_SUPERVISORSTATUS {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_SUPERVISORSTATUS", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_ITEM_VENDOR {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_ITEM_VENDOR", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_MAX {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_MAX", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_MIN {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_MIN", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_NAME {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_NAME", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_NUMBER {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_NUMBER", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_TOOLBAR_DOWNLOAD {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_TOOLBAR_DOWNLOAD", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_TOOLBAR_UPLOAD {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_TOOLBAR_UPLOAD", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_UNIT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_UNIT", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_UNKNOWN {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_UNKNOWN", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_UPLOAD_EXCEPT {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_UPLOAD_EXCEPT", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_VALUE {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_VALUE_CONFIGURED_CONFIGURED {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_CONFIGURED_CONFIGURED", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_VALUE_CONFIGURED_NO {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_CONFIGURED_NO", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_VALUE_DUPLEX_FULL {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_DUPLEX_FULL", resourceCulture);
            }
        }

        /// <summary>
        ///   retrieves a string from the project resource.
        /// </summary>
        public static string NWC_EIP_PARAM_VALUE_DUPLEX_HALF {
            get {
                return ResourceManager.GetString("NWC_EIP_PARAM_VALUE_DUPLEX_HALF", resourceCulture);
            }
        }
    }
}
