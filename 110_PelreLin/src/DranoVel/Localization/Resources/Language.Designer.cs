namespace PelreLin.DranoVel.Localization.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public partial class Language {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Language() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PelreLin.DranoVel.Localization.Resources.Language", typeof(Language).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AS_IOMAPPING_BTN_WARNING {
            get {
                return ResourceManager.GetString("AS_IOMAPPING_BTN_WARNING", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_BEGINNING_RECORD_NUMBER_IS_OUT_OF_RANGE {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_BEGINNING_RECORD_NUMBER_IS_OUT_OF_RANGE", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_BEGINNING_WORD_IS_OUT_OF_RANGE {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_BEGINNING_WORD_IS_OUT_OF_RANGE", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_DOWNLOAD_CODE_HAS_TAKEN_BY_A_USER {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_DOWNLOAD_CODE_HAS_TAKEN_BY_A_USER", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_EMAIL_SETTING_ERROR {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_EMAIL_SETTING_ERROR", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_ETHERNET_SETTING_ERROR {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_ETHERNET_SETTING_ERROR", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_FACTORY_INITIAL_FAIL {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_FACTORY_INITIAL_FAIL", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_ILLEGAL_GATEWAY_ADDRESS {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_ILLEGAL_GATEWAY_ADDRESS", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_ILLEGAL_IP_ADDRESS {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_ILLEGAL_IP_ADDRESS", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_ILLEGAL_NET_MASK_ADDRESS {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_ILLEGAL_NET_MASK_ADDRESS", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_ILLEGAL_NETWORK_NUMBER {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_ILLEGAL_NETWORK_NUMBER", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_ILLEGAL_NODE_NUMBER {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_ILLEGAL_NODE_NUMBER", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_CHECKSUM_OF_PARAMETER {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_CHECKSUM_OF_PARAMETER", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_COMMUNICATION_LOADING_OF_SCAN_TIME {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_COMMUNICATION_LOADING_OF_SCAN_TIME", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_DEVICE_ADDRESS_OF_REMOTE_SETTINGS {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_DEVICE_ADDRESS_OF_REMOTE_SETTINGS", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_DOWNLOAD_CODE {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_DOWNLOAD_CODE", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_INTERRUPT_TIME1 {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_INTERRUPT_TIME1", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_INTERRUPT_TIME2 {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_INTERRUPT_TIME2", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_INTERRUPT_TIME3 {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_INTERRUPT_TIME3", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_INTERRUPT_TIME4 {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_INTERRUPT_TIME4", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_INCORRECt_LATCHED_DEVICE {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_INCORRECt_LATCHED_DEVICE", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_LOG_TYPE {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_LOG_TYPE", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_OPERATION_STATUS {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_OPERATION_STATUS", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_PORT_HARDWARE {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_PORT_HARDWARE", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_SLAVE_ID {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_SLAVE_ID", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_WTD {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_WTD", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_Y_STATE_WHEN_CPU_STOP {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_INCORRECT_Y_STATE_WHEN_CPU_STOP", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_INVALID_ACCESS_RIGHT_CODE {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_INVALID_ACCESS_RIGHT_CODE", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_INVALID_DATA_TYPE {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_INVALID_DATA_TYPE", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_IP_ADDRESS_FILTER_ERROR {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_IP_ADDRESS_FILTER_ERROR", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_NOT_ANY_DATA_DOWNLOADED {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_NOT_ANY_DATA_DOWNLOADED", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_NUMBER_OF_RECORDS_IS_OUT_OF_RANGE {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_NUMBER_OF_RECORDS_IS_OUT_OF_RANGE", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_NUMBER_OF_WORDS_IS_OUT_OF_RANGE {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_NUMBER_OF_WORDS_IS_OUT_OF_RANGE", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_PROTOCOL_SETTINGS_ERROR {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_PROTOCOL_SETTINGS_ERROR", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_STATIC_ARP_FILTER_ERROR {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_STATIC_ARP_FILTER_ERROR", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_TCP_SOCKET_SETTING_ERROR {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_TCP_SOCKET_SETTING_ERROR", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_TRIGGER_SETTING_ERROR {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_TRIGGER_SETTING_ERROR", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_UDP_SOCKET_SETTING_ERROR {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_UDP_SOCKET_SETTING_ERROR", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_WEB_SETTING_ERROR {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_WEB_SETTING_ERROR", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_WRONG_PARAMETER_AREA_CODE {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_WRONG_PARAMETER_AREA_CODE", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_WRONG_RESPONSE_TIME {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_WRONG_RESPONSE_TIME", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_WRONG_RETRY_TIME {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_WRONG_RETRY_TIME", resourceCulture);
            }
        }

        public static string AS_PROTOCOL_EXCEPTION_CODE_WRONG_SCAN_TIME {
            get {
                return ResourceManager.GetString("AS_PROTOCOL_EXCEPTION_CODE_WRONG_SCAN_TIME", resourceCulture);
            }
        }

        public static string BOP_3DChart {
            get {
                return ResourceManager.GetString("BOP_3DChart", resourceCulture);
            }
        }
        
        public static string BOP_ABOUT {
            get {
                return ResourceManager.GetString("BOP_ABOUT", resourceCulture);
            }
        }
        
        public static string BOP_ABOUT_ADD_ON {
            get {
                return ResourceManager.GetString("BOP_ABOUT_ADD_ON", resourceCulture);
            }
        }
        
        public static string BOP_ABOUT_COPYRIGHT {
            get {
                return ResourceManager.GetString("BOP_ABOUT_COPYRIGHT", resourceCulture);
            }
        }
        
        public static string BOP_ABOUT_DISTRIBUTION {
            get {
                return ResourceManager.GetString("BOP_ABOUT_DISTRIBUTION", resourceCulture);
            }
        }
        
        public static string BOP_ABOUT_NAME {
            get {
                return ResourceManager.GetString("BOP_ABOUT_NAME", resourceCulture);
            }
        }
        
        public static string BOP_ABOUT_OS_INFO {
            get {
                return ResourceManager.GetString("BOP_ABOUT_OS_INFO", resourceCulture);
            }
        }
        
        public static string BOP_ABOUT_PRODUCT {
            get {
                return ResourceManager.GetString("BOP_ABOUT_PRODUCT", resourceCulture);
            }
        }
        
        public static string BOP_ABOUT_VERSION {
            get {
                return ResourceManager.GetString("BOP_ABOUT_VERSION", resourceCulture);
            }
        }
        
        public static string BOP_ActionCannotRecover {
            get {
                return ResourceManager.GetString("BOP_ActionCannotRecover", resourceCulture);
            }
        }
        
        public static string BOP_ACTIVE {
            get {
                return ResourceManager.GetString("BOP_ACTIVE", resourceCulture);
            }
        }
        
        public static string BOP_ACTUAL {
            get {
                return ResourceManager.GetString("BOP_ACTUAL", resourceCulture);
            }
        }
        
        public static string BOP_ADD {
            get {
                return ResourceManager.GetString("BOP_ADD", resourceCulture);
            }
        }

        public static string BOP_Add_Folder {
            get {
                return ResourceManager.GetString("BOP_Add_Folder", resourceCulture);
            }
        }
        
        public static string BOP_ADDDEV_AMOUNTLIMIT_MSG {
            get {
                return ResourceManager.GetString("BOP_ADDDEV_AMOUNTLIMIT_MSG", resourceCulture);
            }
        }
        
        public static string BOP_ADDDEV_CLOSE_AFTER_SELECT {
            get {
                return ResourceManager.GetString("BOP_ADDDEV_CLOSE_AFTER_SELECT", resourceCulture);
            }
        }
        
        public static string BOP_ADDDEV_MANUALLY_IMPORTED_DDF {
            get {
                return ResourceManager.GetString("BOP_ADDDEV_MANUALLY_IMPORTED_DDF", resourceCulture);
            }
        }
        
        public static string BOP_ADDDEV_NAME_LIMIT {
            get {
                return ResourceManager.GetString("BOP_ADDDEV_NAME_LIMIT", resourceCulture);
            }
        }
        
        public static string BOP_ADDDEV_PRODDESC {
            get {
                return ResourceManager.GetString("BOP_ADDDEV_PRODDESC", resourceCulture);
            }
        }
        
        public static string BOP_ADDDEV_PRODSPEC {
            get {
                return ResourceManager.GetString("BOP_ADDDEV_PRODSPEC", resourceCulture);
            }
        }
        
        public static string BOP_ADDRESS_FILL_IN_LIMIT_2_16 {
            get {
                return ResourceManager.GetString("BOP_ADDRESS_FILL_IN_LIMIT_2_16", resourceCulture);
            }
        }
        
        public static string BOP_ADDRESS_FILL_IN_LIMIT_4_16 {
            get {
                return ResourceManager.GetString("BOP_ADDRESS_FILL_IN_LIMIT_4_16", resourceCulture);
            }
        }
        
        public static string BOP_ADDRESS_FILL_IN_LIMIT_8_16 {
            get {
                return ResourceManager.GetString("BOP_ADDRESS_FILL_IN_LIMIT_8_16", resourceCulture);
            }
        }
        
        public static string BOP_ADDVAR_AMOUNTLIMIT_MSG {
            get {
                return ResourceManager.GetString("BOP_ADDVAR_AMOUNTLIMIT_MSG", resourceCulture);
            }
        }
        
        public static string BOP_ADDVAR_EXCEED_LIMIT_MSG {
            get {
                return ResourceManager.GetString("BOP_ADDVAR_EXCEED_LIMIT_MSG", resourceCulture);
            }
        }
        
        public static string BOP_ALL {
            get {
                return ResourceManager.GetString("BOP_ALL", resourceCulture);
            }
        }
        
        public static string BOP_Apply {
            get {
                return ResourceManager.GetString("BOP_Apply", resourceCulture);
            }
        }
        
        public static string BOP_APPLY_ALL_VARIABLE {
            get {
                return ResourceManager.GetString("BOP_APPLY_ALL_VARIABLE", resourceCulture);
            }
        }
        
        public static string BOP_APPLY_CONFIRM {
            get {
                return ResourceManager.GetString("BOP_APPLY_CONFIRM", resourceCulture);
            }
        }
        
        public static string BOP_APPLYWINDOWSLAYOUT {
            get {
                return ResourceManager.GetString("BOP_APPLYWINDOWSLAYOUT", resourceCulture);
            }
        }
        
        public static string BOP_ARE_YOU_SURE_TO_SET_ALL_DEFAULTS {
            get {
                return ResourceManager.GetString("BOP_ARE_YOU_SURE_TO_SET_ALL_DEFAULTS", resourceCulture);
            }
        }
        
        public static string BOP_ARE_YOU_SURE_TO_SET_COLOR_DEFAULTS {
            get {
                return ResourceManager.GetString("BOP_ARE_YOU_SURE_TO_SET_COLOR_DEFAULTS", resourceCulture);
            }
        }
        
        public static string BOP_ARE_YOU_SURE_TO_SET_DEFAULTS {
            get {
                return ResourceManager.GetString("BOP_ARE_YOU_SURE_TO_SET_DEFAULTS", resourceCulture);
            }
        }
        
        public static string BOP_ASK_STILL_WANT_ONLINE {
            get {
                return ResourceManager.GetString("BOP_ASK_STILL_WANT_ONLINE", resourceCulture);
            }
        }
        
        public static string BOP_Assignment {
            get {
                return ResourceManager.GetString("BOP_Assignment", resourceCulture);
            }
        }
        
        public static string BOP_AUTO_OPEN_RECENTLY_PROJECT {
            get {
                return ResourceManager.GetString("BOP_AUTO_OPEN_RECENTLY_PROJECT", resourceCulture);
            }
        }
        
        public static string BOP_AUTOHIDE {
            get {
                return ResourceManager.GetString("BOP_AUTOHIDE", resourceCulture);
            }
        }
        
        public static string BOP_AUTOHIDEALL {
            get {
                return ResourceManager.GetString("BOP_AUTOHIDEALL", resourceCulture);
            }
        }
        
        public static string BOP_AUTOTRANS_TAB_TO_SPACE {
            get {
                return ResourceManager.GetString("BOP_AUTOTRANS_TAB_TO_SPACE", resourceCulture);
            }
        }
        
        public static string BOP_Auxiliary {
            get {
                return ResourceManager.GetString("BOP_Auxiliary", resourceCulture);
            }
        }
        
        public static string BOP_AXIS {
            get {
                return ResourceManager.GetString("BOP_AXIS", resourceCulture);
            }
        }
        
        public static string BOP_AXIS_NUMBER {
            get {
                return ResourceManager.GetString("BOP_AXIS_NUMBER", resourceCulture);
            }
        }
        
        public static string BOP_BACKUP_PROJECT_FILE_TIP {
            get {
                return ResourceManager.GetString("BOP_BACKUP_PROJECT_FILE_TIP", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_APPLY {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_APPLY", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_CUSTOMER_FEEDBACK {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_CUSTOMER_FEEDBACK", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_EXE_REQ_PRODUCT_SELECTION_TOOLS {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_EXE_REQ_PRODUCT_SELECTION_TOOLS", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_EXE_REQ_PRODUCT_SELECTION_TOOLS_DESC {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_EXE_REQ_PRODUCT_SELECTION_TOOLS_DESC", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_EXE_REQ_SELECTION_TWO {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_EXE_REQ_SELECTION_TWO", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_EXE_REQ_SELECTION_TWO_DESC {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_EXE_REQ_SELECTION_TWO_DESC", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_EXECUTION {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_EXECUTION", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_FAV_IMPORT_EXPORT {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_FAV_IMPORT_EXPORT", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_FAV_PRINT_ALL_PROJ {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_FAV_PRINT_ALL_PROJ", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_FAV_PRINTER_SETTING {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_FAV_PRINTER_SETTING", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_FAV_PROJ_COMPARISON {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_FAV_PROJ_COMPARISON", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_FAV_PROJ_MANAGEMENT {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_FAV_PROJ_MANAGEMENT", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_FAV_PURCHASING_LIST {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_FAV_PURCHASING_LIST", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_FAV_RES_MANAGEMENT {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_FAV_RES_MANAGEMENT", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_FAV_SELECT_FUNCTION {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_FAV_SELECT_FUNCTION", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_FAV_TOOLS {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_FAV_TOOLS", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_FAV_WORKSPACE {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_FAV_WORKSPACE", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_HELP {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_HELP", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_HELP_DOC_CENTER {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_HELP_DOC_CENTER", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_INSTALL_CHECK_UPDATE {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_INSTALL_CHECK_UPDATE", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_INSTALL_COPYRIGHT {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_INSTALL_COPYRIGHT", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_INSTALL_INFORMATION {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_INSTALL_INFORMATION", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_INSTALL_SOFTWARE {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_INSTALL_SOFTWARE", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_INSTALL_VERSION {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_INSTALL_VERSION", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_LANGUAGE {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_LANGUAGE", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_MAINTENANCE {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_MAINTENANCE", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_MIGRATE_PROJECT {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_MIGRATE_PROJECT", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_MY_FAVORITE {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_MY_FAVORITE", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_NEW_PROJECT {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_NEW_PROJECT", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_OPEN_PROJECT {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_OPEN_PROJECT", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_PROJECT_START {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_PROJECT_START", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_PURCHASING_CATEGORY {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_PURCHASING_CATEGORY", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_PURCHASING_COMBINE {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_PURCHASING_COMBINE", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_PURCHASING_DESCRIPTION {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_PURCHASING_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_PURCHASING_EXPORT {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_PURCHASING_EXPORT", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_PURCHASING_MODEL {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_PURCHASING_MODEL", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_PURCHASING_NODE {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_PURCHASING_NODE", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_PURCHASING_QUANTITY {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_PURCHASING_QUANTITY", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_PURCHASING_SERIAL {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_PURCHASING_SERIAL", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_REQUIREMENT {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_REQUIREMENT", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_SAVE_PROJECT {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_SAVE_PROJECT", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_SETTING {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_SETTING", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_SETTING_INSTALLED_SOFTWARE {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_SETTING_INSTALLED_SOFTWARE", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_SYSTEM_CONS {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_SYSTEM_CONS", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_TEACHRES_BASICDESIGNER_PAGE_NAVIGATION {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_TEACHRES_BASICDESIGNER_PAGE_NAVIGATION", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_TEACHRES_CREATE_NEW_PROJECT {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_TEACHRES_CREATE_NEW_PROJECT", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_TEACHRES_MIGRATE_PROJECT {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_TEACHRES_MIGRATE_PROJECT", resourceCulture);
            }
        }
    }
}
