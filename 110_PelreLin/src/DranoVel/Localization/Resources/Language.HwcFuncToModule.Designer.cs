namespace PelreLin.DranoVel.Localization.Resources {
    public partial class Language {
        
        public static string HWC_FUNC_SELECT_IS_NONE {
            get {
                return ResourceManager.GetString("HWC_FUNC_SELECT_IS_NONE", resourceCulture);
            }
        }
        
        public static string HWC_FUNC_SETTING_TITLE {
            get {
                return ResourceManager.GetString("HWC_FUNC_SETTING_TITLE", resourceCulture);
            }
        }
        
        public static string HWC_FUNC_SLOT_1 {
            get {
                return ResourceManager.GetString("HWC_FUNC_SLOT_1", resourceCulture);
            }
        }
        
        public static string HWC_FUNC_SLOT_2 {
            get {
                return ResourceManager.GetString("HWC_FUNC_SLOT_2", resourceCulture);
            }
        }
        
        public static string HWC_FUNCTION_CARD_MISMATCH_DETECTED {
            get {
                return ResourceManager.GetString("HWC_FUNCTION_CARD_MISMATCH_DETECTED", resourceCulture);
            }
        }
        
        public static string HWC_HardwareConfiguration {
            get {
                return ResourceManager.GetString("HWC_HardwareConfiguration", resourceCulture);
            }
        }
        
        public static string HWC_HWconfig {
            get {
                return ResourceManager.GetString("HWC_HWconfig", resourceCulture);
            }
        }
        
        public static string HWC_INFO_OUTPUT_POWER_CURRENT {
            get {
                return ResourceManager.GetString("HWC_INFO_OUTPUT_POWER_CURRENT", resourceCulture);
            }
        }
        
        public static string HWC_INFO_PAR_NOT_RETAIN {
            get {
                return ResourceManager.GetString("HWC_INFO_PAR_NOT_RETAIN", resourceCulture);
            }
        }
        
        public static string HWC_INFO_TOTAL_MODULE_WIDTH {
            get {
                return ResourceManager.GetString("HWC_INFO_TOTAL_MODULE_WIDTH", resourceCulture);
            }
        }
        
        public static string HWC_INITIAL_PLC {
            get {
                return ResourceManager.GetString("HWC_INITIAL_PLC", resourceCulture);
            }
        }
        
        public static string HWC_INTERGRATED_MODULE_DIO {
            get {
                return ResourceManager.GetString("HWC_INTERGRATED_MODULE_DIO", resourceCulture);
            }
        }
        
        public static string HWC_INTERGRATED_MODULE_POINTS_RULE {
            get {
                return ResourceManager.GetString("HWC_INTERGRATED_MODULE_POINTS_RULE", resourceCulture);
            }
        }
        
        public static string HWC_IO {
            get {
                return ResourceManager.GetString("HWC_IO", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_ADD_VARIABLE {
            get {
                return ResourceManager.GetString("HWC_IOMAP_ADD_VARIABLE", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_ADDRESS {
            get {
                return ResourceManager.GetString("HWC_IOMAP_ADDRESS", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_BINARY {
            get {
                return ResourceManager.GetString("HWC_IOMAP_BINARY", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_BIT_LENGTH {
            get {
                return ResourceManager.GetString("HWC_IOMAP_BIT_LENGTH", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_CHANNEL {
            get {
                return ResourceManager.GetString("HWC_IOMAP_CHANNEL", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_COMMENT {
            get {
                return ResourceManager.GetString("HWC_IOMAP_COMMENT", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_CURRENT_VALUE {
            get {
                return ResourceManager.GetString("HWC_IOMAP_CURRENT_VALUE", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DECIMAL {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DECIMAL", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DECIMAL_PLACE {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DECIMAL_PLACE", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DESCR_AS_SR168 {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DESCR_AS_SR168", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DESCR_AS_SR169 {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DESCR_AS_SR169", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DESCR_AS_SR170 {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DESCR_AS_SR170", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DESCR_AS_SR171 {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DESCR_AS_SR171", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DESCR_AS_SR172 {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DESCR_AS_SR172", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DESCR_AS_SR173 {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DESCR_AS_SR173", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DESCR_AS_SR174 {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DESCR_AS_SR174", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DESCR_AS_SR175 {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DESCR_AS_SR175", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DESCR_BUILDINAIO_SR168 {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DESCR_BUILDINAIO_SR168", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DESCR_BUILDINAIO_SR169 {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DESCR_BUILDINAIO_SR169", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DESCR_BUILDINAIO_SR170 {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DESCR_BUILDINAIO_SR170", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DESCR_BUILDINAIO_SR171 {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DESCR_BUILDINAIO_SR171", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DESCR_BUILDINAIO_SR172 {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DESCR_BUILDINAIO_SR172", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DESCR_BUILDINAIO_SR173 {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DESCR_BUILDINAIO_SR173", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DESCR_BUILDINAIO_SR174 {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DESCR_BUILDINAIO_SR174", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DESCR_BUILDINAIO_SR175 {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DESCR_BUILDINAIO_SR175", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DISPLAY_FORMAT {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DISPLAY_FORMAT", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_DOWNLOAD {
            get {
                return ResourceManager.GetString("HWC_IOMAP_DOWNLOAD", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_ETHERCAT_IOMAPPING {
            get {
                return ResourceManager.GetString("HWC_IOMAP_ETHERCAT_IOMAPPING", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_GENERAL_FLOATING {
            get {
                return ResourceManager.GetString("HWC_IOMAP_GENERAL_FLOATING", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_HARDWARE_IOMAPPING {
            get {
                return ResourceManager.GetString("HWC_IOMAP_HARDWARE_IOMAPPING", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_HEXADECIMAL {
            get {
                return ResourceManager.GetString("HWC_IOMAP_HEXADECIMAL", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_IO_MAPPING_TABLE {
            get {
                return ResourceManager.GetString("HWC_IOMAP_IO_MAPPING_TABLE", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_IOMAPPING {
            get {
                return ResourceManager.GetString("HWC_IOMAP_IOMAPPING", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_MSG_REGISTER_REALLOCATED {
            get {
                return ResourceManager.GetString("HWC_IOMAP_MSG_REGISTER_REALLOCATED", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_MSG_SELECT_ITEM {
            get {
                return ResourceManager.GetString("HWC_IOMAP_MSG_SELECT_ITEM", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_MSG_VARIABLE_ALL_APPLY {
            get {
                return ResourceManager.GetString("HWC_IOMAP_MSG_VARIABLE_ALL_APPLY", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_MSG_VARIABLE_ALL_CLEAR {
            get {
                return ResourceManager.GetString("HWC_IOMAP_MSG_VARIABLE_ALL_CLEAR", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_MSG_VARIABLE_APPLY {
            get {
                return ResourceManager.GetString("HWC_IOMAP_MSG_VARIABLE_APPLY", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_MSG_VARIABLE_CLEAR {
            get {
                return ResourceManager.GetString("HWC_IOMAP_MSG_VARIABLE_CLEAR", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_MSG_VARIABLE_DELETE {
            get {
                return ResourceManager.GetString("HWC_IOMAP_MSG_VARIABLE_DELETE", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_MSG_VARIABLE_DESELECT_ALL {
            get {
                return ResourceManager.GetString("HWC_IOMAP_MSG_VARIABLE_DESELECT_ALL", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_MSG_VARIABLE_SELECT_ALL {
            get {
                return ResourceManager.GetString("HWC_IOMAP_MSG_VARIABLE_SELECT_ALL", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_SELECT_EXISTING_VARIABLE {
            get {
                return ResourceManager.GetString("HWC_IOMAP_SELECT_EXISTING_VARIABLE", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_SELECT_VARIABLE_SHEET {
            get {
                return ResourceManager.GetString("HWC_IOMAP_SELECT_VARIABLE_SHEET", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_SET_VALUE {
            get {
                return ResourceManager.GetString("HWC_IOMAP_SET_VALUE", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_STR_ADDRESS_EMPTY {
            get {
                return ResourceManager.GetString("HWC_IOMAP_STR_ADDRESS_EMPTY", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_STR_ADDRESS_ILLEGAL {
            get {
                return ResourceManager.GetString("HWC_IOMAP_STR_ADDRESS_ILLEGAL", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_STR_ADDRESS_OCCUPIED {
            get {
                return ResourceManager.GetString("HWC_IOMAP_STR_ADDRESS_OCCUPIED", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_STR_ADDRESS_REPEAT {
            get {
                return ResourceManager.GetString("HWC_IOMAP_STR_ADDRESS_REPEAT", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_STR_ETHERCAT_IOMAPPING_LOAD_ERROR {
            get {
                return ResourceManager.GetString("HWC_IOMAP_STR_ETHERCAT_IOMAPPING_LOAD_ERROR", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_STR_ETHERCAT_IOMAPPING_SAVE_ERROR {
            get {
                return ResourceManager.GetString("HWC_IOMAP_STR_ETHERCAT_IOMAPPING_SAVE_ERROR", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_SYNCHRONIZATION {
            get {
                return ResourceManager.GetString("HWC_IOMAP_SYNCHRONIZATION", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_TYPE {
            get {
                return ResourceManager.GetString("HWC_IOMAP_TYPE", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_UNSIGN_DECIMAL {
            get {
                return ResourceManager.GetString("HWC_IOMAP_UNSIGN_DECIMAL", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_USE_EXISTING_VARIABLE {
            get {
                return ResourceManager.GetString("HWC_IOMAP_USE_EXISTING_VARIABLE", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_VALUE {
            get {
                return ResourceManager.GetString("HWC_IOMAP_VALUE", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_VARIABLE {
            get {
                return ResourceManager.GetString("HWC_IOMAP_VARIABLE", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_VARIABLE_APPLY {
            get {
                return ResourceManager.GetString("HWC_IOMAP_VARIABLE_APPLY", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_VARIABLE_CLEAR {
            get {
                return ResourceManager.GetString("HWC_IOMAP_VARIABLE_CLEAR", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_VARIABLE_DELETE {
            get {
                return ResourceManager.GetString("HWC_IOMAP_VARIABLE_DELETE", resourceCulture);
            }
        }
        
        public static string HWC_IOMAP_VARIABLE_TABLE {
            get {
                return ResourceManager.GetString("HWC_IOMAP_VARIABLE_TABLE", resourceCulture);
            }
        }
        
        public static string HWC_IOSCAN {
            get {
                return ResourceManager.GetString("HWC_IOSCAN", resourceCulture);
            }
        }
        
        public static string HWC_IOSCAN_CONFIG_LIMIT {
            get {
                return ResourceManager.GetString("HWC_IOSCAN_CONFIG_LIMIT", resourceCulture);
            }
        }
        
        public static string HWC_IOSCAN_MODULE_PARAMETER_FALLBACK {
            get {
                return ResourceManager.GetString("HWC_IOSCAN_MODULE_PARAMETER_FALLBACK", resourceCulture);
            }
        }
        
        public static string HWC_LCSOFT_REOPEN {
            get {
                return ResourceManager.GetString("HWC_LCSOFT_REOPEN", resourceCulture);
            }
        }
        
        public static string HWC_MAIN_MODULE {
            get {
                return ResourceManager.GetString("HWC_MAIN_MODULE", resourceCulture);
            }
        }
        
        public static string HWC_MAINBACKPLANE_MODEL {
            get {
                return ResourceManager.GetString("HWC_MAINBACKPLANE_MODEL", resourceCulture);
            }
        }
        
        public static string HWC_MAINRACK_SECTION {
            get {
                return ResourceManager.GetString("HWC_MAINRACK_SECTION", resourceCulture);
            }
        }
        
        public static string HWC_Memory {
            get {
                return ResourceManager.GetString("HWC_Memory", resourceCulture);
            }
        }
        
        public static string HWC_MENU_OPEN_EXTMODULEMONITOR {
            get {
                return ResourceManager.GetString("HWC_MENU_OPEN_EXTMODULEMONITOR", resourceCulture);
            }
        }
        
        public static string HWC_MENU_OPEN_PARAMETER_EDITOR {
            get {
                return ResourceManager.GetString("HWC_MENU_OPEN_PARAMETER_EDITOR", resourceCulture);
            }
        }
        
        public static string HWC_MENU_REPLACE_MODULE {
            get {
                return ResourceManager.GetString("HWC_MENU_REPLACE_MODULE", resourceCulture);
            }
        }
        
        public static string HWC_MENU_SET_FUNCTION_CARD {
            get {
                return ResourceManager.GetString("HWC_MENU_SET_FUNCTION_CARD", resourceCulture);
            }
        }
        
        public static string HWC_MENU_SHUTDOWN {
            get {
                return ResourceManager.GetString("HWC_MENU_SHUTDOWN", resourceCulture);
            }
        }
        
        public static string HWC_MODULE {
            get {
                return ResourceManager.GetString("HWC_MODULE", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_CHECKING_RULE {
            get {
                return ResourceManager.GetString("HWC_MODULE_CHECKING_RULE", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_DIGITAL_DOWNLOAD_INFO {
            get {
                return ResourceManager.GetString("HWC_MODULE_DIGITAL_DOWNLOAD_INFO", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_DIGITAL_E_CONFIG_LIMIT {
            get {
                return ResourceManager.GetString("HWC_MODULE_DIGITAL_E_CONFIG_LIMIT", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_DIGITAL_INPUT_LIMIT {
            get {
                return ResourceManager.GetString("HWC_MODULE_DIGITAL_INPUT_LIMIT", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_DIGITAL_OUTPUT_LIMIT {
            get {
                return ResourceManager.GetString("HWC_MODULE_DIGITAL_OUTPUT_LIMIT", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_DIGITAL_RUN_LIMIT {
            get {
                return ResourceManager.GetString("HWC_MODULE_DIGITAL_RUN_LIMIT", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_DIGITAL_S_CONFIG_LIMIT {
            get {
                return ResourceManager.GetString("HWC_MODULE_DIGITAL_S_CONFIG_LIMIT", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_DIGITAL_UPLOAD_DIFFERENT {
            get {
                return ResourceManager.GetString("HWC_MODULE_DIGITAL_UPLOAD_DIFFERENT", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_DIGITAL_UPLOAD_QUESTION {
            get {
                return ResourceManager.GetString("HWC_MODULE_DIGITAL_UPLOAD_QUESTION", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_DIO {
            get {
                return ResourceManager.GetString("HWC_MODULE_DIO", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_DIO_INPUT_COUNT {
            get {
                return ResourceManager.GetString("HWC_MODULE_DIO_INPUT_COUNT", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_DIO_INPUT_MAX {
            get {
                return ResourceManager.GetString("HWC_MODULE_DIO_INPUT_MAX", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_DIO_IO_MAX {
            get {
                return ResourceManager.GetString("HWC_MODULE_DIO_IO_MAX", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_DIO_OUTPUT_COUNT {
            get {
                return ResourceManager.GetString("HWC_MODULE_DIO_OUTPUT_COUNT", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_DIO_OUTPUT_MAX {
            get {
                return ResourceManager.GetString("HWC_MODULE_DIO_OUTPUT_MAX", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_DIO_TOTAL_INPUT_POINT {
            get {
                return ResourceManager.GetString("HWC_MODULE_DIO_TOTAL_INPUT_POINT", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_DIO_TOTAL_OUTPUT_POINT {
            get {
                return ResourceManager.GetString("HWC_MODULE_DIO_TOTAL_OUTPUT_POINT", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_INPUTPOINT_LIMIT {
            get {
                return ResourceManager.GetString("HWC_MODULE_INPUTPOINT_LIMIT", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_IOPOINT_LIMIT {
            get {
                return ResourceManager.GetString("HWC_MODULE_IOPOINT_LIMIT", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_CALIBRATION {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_CALIBRATION", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_CALIBRATION_ENABLED {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_CALIBRATION_ENABLED", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_CALIBRATION_POINT {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_CALIBRATION_POINT", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_CLEAR_SUBTRACKTING_TARE {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_CLEAR_SUBTRACKTING_TARE", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_COMPLETE {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_COMPLETE", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_DRIVER_BOARD_FAILURE {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_DRIVER_BOARD_FAILURE", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_EXCEEDING_MAX_WEIGHT {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_EXCEEDING_MAX_WEIGHT", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_EXISTED_STANDALONE_PROJUPDOWNLOAD {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_EXISTED_STANDALONE_PROJUPDOWNLOAD", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_EXTERNAL_POWER_FAILURE {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_EXTERNAL_POWER_FAILURE", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_FINISH {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_FINISH", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_HARDWARE_FAILURE {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_HARDWARE_FAILURE", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_INPUT_VOLTAGE_ERROR {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_INPUT_VOLTAGE_ERROR", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_MEASUREMENT_SETTING {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_MEASUREMENT_SETTING", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_NO_LOAD {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_NO_LOAD", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_NOT_AVAILABLE {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_NOT_AVAILABLE", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_ONLINE_FAIL {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_ONLINE_FAIL", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_REPLACE_CURRENT_ALL_PARAM_TO_DEFAULT {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_REPLACE_CURRENT_ALL_PARAM_TO_DEFAULT", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_RETRY {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_RETRY", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_STABLE_MEASUREMENT {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_STABLE_MEASUREMENT", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_START_CALIBRATION {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_START_CALIBRATION", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_STR_CALIBRATION_INFO_FINAL {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_STR_CALIBRATION_INFO_FINAL", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_STR_CALIBRATION_INFO_NO_LOAD {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_STR_CALIBRATION_INFO_NO_LOAD", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_STR_CALIBRATION_INFO_WITH_LOAD {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_STR_CALIBRATION_INFO_WITH_LOAD", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_STR_COMM_TIME_OUT {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_STR_COMM_TIME_OUT", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_STR_CONFIRM_ADD_LOAD {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_STR_CONFIRM_ADD_LOAD", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_STR_CONFIRM_NO_LOAD {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_STR_CONFIRM_NO_LOAD", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_STR_CONFIRM_UPDOWNLOAD_COMPLETE {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_STR_CONFIRM_UPDOWNLOAD_COMPLETE", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_STR_WHETHER_ALL_PARAM_UPLOAD {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_STR_WHETHER_ALL_PARAM_UPLOAD", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_STR_WHETHER_CLOSE_CALIBRATION_PROCESS_COMM_FAIL {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_STR_WHETHER_CLOSE_CALIBRATION_PROCESS_COMM_FAIL", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_STR_WHETHER_CLOSE_WIZARD_CALIBRATION_EXECUTED {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_STR_WHETHER_CLOSE_WIZARD_CALIBRATION_EXECUTED", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_STR_WHETHER_CLOSE_WIZARD_COMM_FAIL {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_STR_WHETHER_CLOSE_WIZARD_COMM_FAIL", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_STR_WHETHER_SWITCH_TO_OFFLINE {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_STR_WHETHER_SWITCH_TO_OFFLINE", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_STR_WHETHER_TRUN_OFF_CALIBRATION {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_STR_WHETHER_TRUN_OFF_CALIBRATION", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_STR_WHETHER_TURN_OFFLINE_CALIBRATION_EXECUTED {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_STR_WHETHER_TURN_OFFLINE_CALIBRATION_EXECUTED", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_SUBTRACTING_TARE {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_SUBTRACTING_TARE", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_TARE_WEIGHT {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_TARE_WEIGHT", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_TUNING_ERROR {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_TUNING_ERROR", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_WEIGHT_VALUE {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_WEIGHT_VALUE", resourceCulture);
            }
        }
        
        public static string HWC_MODULE_LC_WIZARD_ZERO {
            get {
                return ResourceManager.GetString("HWC_MODULE_LC_WIZARD_ZERO", resourceCulture);
            }
        }
    }
}
