namespace PelreLin.DranoVel.Localization.Resources {
    public partial class Language {
        
        public static string EPT_BribeLor_CH16_TOPIC_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH16_TOPIC_URL", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH17 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH17", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH18 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH18", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH19 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH19", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH2 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH2", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH2_TOPIC_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH2_TOPIC_URL", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH20 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH20", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH3 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH3", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH3_TOPIC_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH3_TOPIC_URL", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH4 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH4", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH4_3_BasicDesigner_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH4_3_BasicDesigner_URL", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH4_4_AdvancedDesigner_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH4_4_AdvancedDesigner_URL", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH4_TOPIC_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH4_TOPIC_URL", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH5 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH5", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH5_TOPIC_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH5_TOPIC_URL", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH6 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH6", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH6_TOPIC_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH6_TOPIC_URL", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH7 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH7", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH7_TOPIC_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH7_TOPIC_URL", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH8 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH8", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH8_TOPIC_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH8_TOPIC_URL", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH9 {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH9", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_CH9_TOPIC_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_CH9_TOPIC_URL", resourceCulture);
            }
        }
        
        public static string EPT_BribeLor_COMM_BYPASS_TOPIC_URL {
            get {
                return ResourceManager.GetString("EPT_BribeLor_COMM_BYPASS_TOPIC_URL", resourceCulture);
            }
        }
        
        public static string EPT_DialogBoxError {
            get {
                return ResourceManager.GetString("EPT_DialogBoxError", resourceCulture);
            }
        }
        
        public static string EPT_DialogBoxInformation {
            get {
                return ResourceManager.GetString("EPT_DialogBoxInformation", resourceCulture);
            }
        }
        
        public static string EPT_DialogBoxQuestion {
            get {
                return ResourceManager.GetString("EPT_DialogBoxQuestion", resourceCulture);
            }
        }
        
        public static string EPT_DialogBoxWarning {
            get {
                return ResourceManager.GetString("EPT_DialogBoxWarning", resourceCulture);
            }
        }
        
        public static string EPT_DIAPlanner {
            get {
                return ResourceManager.GetString("EPT_DIAPlanner", resourceCulture);
            }
        }
        
        public static string EPT_DIAScreen {
            get {
                return ResourceManager.GetString("EPT_DIAScreen", resourceCulture);
            }
        }
        
        public static string EPT_PriteRix {
            get {
                return ResourceManager.GetString("EPT_PriteRix", resourceCulture);
            }
        }
        
        public static string EPT_DIAStudio {
            get {
                return ResourceManager.GetString("EPT_DIAStudio", resourceCulture);
            }
        }
        
        public static string EPT_eRemote {
            get {
                return ResourceManager.GetString("EPT_eRemote", resourceCulture);
            }
        }
        
        public static string EPT_ERROR_1_PROJECT_FULLPATH_TO_LENGTH {
            get {
                return ResourceManager.GetString("EPT_ERROR_1_PROJECT_FULLPATH_TO_LENGTH", resourceCulture);
            }
        }
        
        public static string EPT_eSrever {
            get {
                return ResourceManager.GetString("EPT_eSrever", resourceCulture);
            }
        }
        
        public static string EPT_HOURS {
            get {
                return ResourceManager.GetString("EPT_HOURS", resourceCulture);
            }
        }
        
        public static string EPT_Import_Files_Tip {
            get {
                return ResourceManager.GetString("EPT_Import_Files_Tip", resourceCulture);
            }
        }
        
        public static string EPT_INFO {
            get {
                return ResourceManager.GetString("EPT_INFO", resourceCulture);
            }
        }
        
        public static string EPT_Install {
            get {
                return ResourceManager.GetString("EPT_Install", resourceCulture);
            }
        }
        
        public static string EPT_MAX {
            get {
                return ResourceManager.GetString("EPT_MAX", resourceCulture);
            }
        }
        
        public static string EPT_MENU_DIASMANUAL {
            get {
                return ResourceManager.GetString("EPT_MENU_DIASMANUAL", resourceCulture);
            }
        }
        
        public static string EPT_MENU_HELP_INSTALLER {
            get {
                return ResourceManager.GetString("EPT_MENU_HELP_INSTALLER", resourceCulture);
            }
        }
        
        public static string EPT_OPTION_DEFAULT {
            get {
                return ResourceManager.GetString("EPT_OPTION_DEFAULT", resourceCulture);
            }
        }
        
        public static string EPT_POSITION {
            get {
                return ResourceManager.GetString("EPT_POSITION", resourceCulture);
            }
        }
        
        public static string EPT_PRINT_COPIES {
            get {
                return ResourceManager.GetString("EPT_PRINT_COPIES", resourceCulture);
            }
        }
        
        public static string EPT_PRINT_COVER_PLANNING {
            get {
                return ResourceManager.GetString("EPT_PRINT_COVER_PLANNING", resourceCulture);
            }
        }
        
        public static string EPT_PRINT_PAGE {
            get {
                return ResourceManager.GetString("EPT_PRINT_PAGE", resourceCulture);
            }
        }
        
        public static string EPT_PRINT_PROJECT_NAME {
            get {
                return ResourceManager.GetString("EPT_PRINT_PROJECT_NAME", resourceCulture);
            }
        }
        
        public static string EPT_PRINT_PROJECT_NAME_FONT {
            get {
                return ResourceManager.GetString("EPT_PRINT_PROJECT_NAME_FONT", resourceCulture);
            }
        }
        
        public static string EPT_Project_Tip {
            get {
                return ResourceManager.GetString("EPT_Project_Tip", resourceCulture);
            }
        }
        
        public static string EPT_PROJECTEXPLORER {
            get {
                return ResourceManager.GetString("EPT_PROJECTEXPLORER", resourceCulture);
            }
        }
        
        public static string EPT_PROJECTNAME {
            get {
                return ResourceManager.GetString("EPT_PROJECTNAME", resourceCulture);
            }
        }
        
        public static string EPT_ReleaseDate {
            get {
                return ResourceManager.GetString("EPT_ReleaseDate", resourceCulture);
            }
        }
        
        public static string EPT_ROW {
            get {
                return ResourceManager.GetString("EPT_ROW", resourceCulture);
            }
        }
        
        public static string EPT_SOLUTIONNAME {
            get {
                return ResourceManager.GetString("EPT_SOLUTIONNAME", resourceCulture);
            }
        }
        
        public static string EPT_TITLE_PRODUCTLIST {
            get {
                return ResourceManager.GetString("EPT_TITLE_PRODUCTLIST", resourceCulture);
            }
        }
        
        public static string EPT_Uninstall {
            get {
                return ResourceManager.GetString("EPT_Uninstall", resourceCulture);
            }
        }
        
        public static string EPT_UpdateAvailable {
            get {
                return ResourceManager.GetString("EPT_UpdateAvailable", resourceCulture);
            }
        }
        
        public static string EPT_Version {
            get {
                return ResourceManager.GetString("EPT_Version", resourceCulture);
            }
        }
        
        public static string EPT_WebsiteDELTA {
            get {
                return ResourceManager.GetString("EPT_WebsiteDELTA", resourceCulture);
            }
        }
        
        public static string EPT_WebsiteTip {
            get {
                return ResourceManager.GetString("EPT_WebsiteTip", resourceCulture);
            }
        }
        
        public static string EPT_WORDS {
            get {
                return ResourceManager.GetString("EPT_WORDS", resourceCulture);
            }
        }
        
        public static string ETHERCAT_MSG_COMMUNICATION_ABORT_VALUE_OF_COE_OBJECT_DICTIONARY {
            get {
                return ResourceManager.GetString("ETHERCAT_MSG_COMMUNICATION_ABORT_VALUE_OF_COE_OBJECT_DICTIONARY", resourceCulture);
            }
        }
        
        public static string ETHERCAT_MSG_DOWNLOAD_VALUE_OF_COE_OBJECT_DICTIONARY_FAILED {
            get {
                return ResourceManager.GetString("ETHERCAT_MSG_DOWNLOAD_VALUE_OF_COE_OBJECT_DICTIONARY_FAILED", resourceCulture);
            }
        }
        
        public static string ETHERCAT_MSG_DOWNLOAD_VALUE_OF_COE_OBJECT_DICTIONARY_SUCCESS {
            get {
                return ResourceManager.GetString("ETHERCAT_MSG_DOWNLOAD_VALUE_OF_COE_OBJECT_DICTIONARY_SUCCESS", resourceCulture);
            }
        }
        
        public static string ETHERCAT_MSG_ERROR_DESCRIPTION {
            get {
                return ResourceManager.GetString("ETHERCAT_MSG_ERROR_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string ETHERCAT_MSG_UPLOAD_VALUE_OF_COE_OBJECT_DICTIONARY_FAILED {
            get {
                return ResourceManager.GetString("ETHERCAT_MSG_UPLOAD_VALUE_OF_COE_OBJECT_DICTIONARY_FAILED", resourceCulture);
            }
        }
        
        public static string ETHERCAT_MSG_UPLOAD_VALUE_OF_COE_OBJECT_DICTIONARY_SUCCESS {
            get {
                return ResourceManager.GetString("ETHERCAT_MSG_UPLOAD_VALUE_OF_COE_OBJECT_DICTIONARY_SUCCESS", resourceCulture);
            }
        }
        
        public static string HPC_DataItem_A_Phase_Pulse_Wave_Point {
            get {
                return ResourceManager.GetString("HPC_DataItem_A_Phase_Pulse_Wave_Point", resourceCulture);
            }
        }
        
        public static string HPC_DataItem_B_Phase_Pulse_Wave_Point {
            get {
                return ResourceManager.GetString("HPC_DataItem_B_Phase_Pulse_Wave_Point", resourceCulture);
            }
        }
        
        public static string HPC_DataItem_Decreasing_Phase_Input_Point {
            get {
                return ResourceManager.GetString("HPC_DataItem_Decreasing_Phase_Input_Point", resourceCulture);
            }
        }
        
        public static string HPC_DataItem_Differential_Maximum_Frequency_Input {
            get {
                return ResourceManager.GetString("HPC_DataItem_Differential_Maximum_Frequency_Input", resourceCulture);
            }
        }
        
        public static string HPC_DataItem_Differential_Voltage_Input {
            get {
                return ResourceManager.GetString("HPC_DataItem_Differential_Voltage_Input", resourceCulture);
            }
        }
        
        public static string HPC_DataItem_Direct_Pulse_Wave_Point {
            get {
                return ResourceManager.GetString("HPC_DataItem_Direct_Pulse_Wave_Point", resourceCulture);
            }
        }
        
        public static string HPC_DataItem_Increasing_Phase_Input_Point {
            get {
                return ResourceManager.GetString("HPC_DataItem_Increasing_Phase_Input_Point", resourceCulture);
            }
        }
        
        public static string HPC_DataItem_Maximum_Frequency_Input {
            get {
                return ResourceManager.GetString("HPC_DataItem_Maximum_Frequency_Input", resourceCulture);
            }
        }
        
        public static string HPC_DataItem_Reset_Input_Function {
            get {
                return ResourceManager.GetString("HPC_DataItem_Reset_Input_Function", resourceCulture);
            }
        }
        
        public static string HPC_DataItem_Reset_Input_Point {
            get {
                return ResourceManager.GetString("HPC_DataItem_Reset_Input_Point", resourceCulture);
            }
        }
        
        public static string HPC_DataItem_Reset_Input_Point_Note {
            get {
                return ResourceManager.GetString("HPC_DataItem_Reset_Input_Point_Note", resourceCulture);
            }
        }
        
        public static string HPC_DataItem_Setting_Counter_Mode {
            get {
                return ResourceManager.GetString("HPC_DataItem_Setting_Counter_Mode", resourceCulture);
            }
        }
        
        public static string HPC_DataItem_Setting_Counter_Mode_Note {
            get {
                return ResourceManager.GetString("HPC_DataItem_Setting_Counter_Mode_Note", resourceCulture);
            }
        }
        
        public static string HPC_DataItem_Setting_Pulse_Wave_Point {
            get {
                return ResourceManager.GetString("HPC_DataItem_Setting_Pulse_Wave_Point", resourceCulture);
            }
        }
        
        public static string HPC_DataItem_Setting_Reverse_Function {
            get {
                return ResourceManager.GetString("HPC_DataItem_Setting_Reverse_Function", resourceCulture);
            }
        }
        
        public static string HPC_DataItem_Setting_Up_Down_Counter_Mode {
            get {
                return ResourceManager.GetString("HPC_DataItem_Setting_Up_Down_Counter_Mode", resourceCulture);
            }
        }
        
        public static string HPC_DataItem_Up_Down_Counter_Mode {
            get {
                return ResourceManager.GetString("HPC_DataItem_Up_Down_Counter_Mode", resourceCulture);
            }
        }
        
        public static string HPC_DataItem_Voltage_Input {
            get {
                return ResourceManager.GetString("HPC_DataItem_Voltage_Input", resourceCulture);
            }
        }
        
        public static string HPC_UI_Arrival_Value {
            get {
                return ResourceManager.GetString("HPC_UI_Arrival_Value", resourceCulture);
            }
        }
        
        public static string HPC_UI_Counter {
            get {
                return ResourceManager.GetString("HPC_UI_Counter", resourceCulture);
            }
        }
        
        public static string HPC_UI_Decimal_Key {
            get {
                return ResourceManager.GetString("HPC_UI_Decimal_Key", resourceCulture);
            }
        }
        
        public static string HPC_UI_ERROR_NO_INPUT_POINTS {
            get {
                return ResourceManager.GetString("HPC_UI_ERROR_NO_INPUT_POINTS", resourceCulture);
            }
        }
        
        public static string HPC_UI_Hard_One_Phase_One_Input {
            get {
                return ResourceManager.GetString("HPC_UI_Hard_One_Phase_One_Input", resourceCulture);
            }
        }
        
        public static string HPC_UI_Hard_One_Phase_Two_Inputs {
            get {
                return ResourceManager.GetString("HPC_UI_Hard_One_Phase_Two_Inputs", resourceCulture);
            }
        }
        
        public static string HPC_UI_Hard_Two_Phase_Two_Inputs {
            get {
                return ResourceManager.GetString("HPC_UI_Hard_Two_Phase_Two_Inputs", resourceCulture);
            }
        }
        
        public static string HPC_UI_HexaDecimal_Key {
            get {
                return ResourceManager.GetString("HPC_UI_HexaDecimal_Key", resourceCulture);
            }
        }
        
        public static string HPC_UI_Input_Point {
            get {
                return ResourceManager.GetString("HPC_UI_Input_Point", resourceCulture);
            }
        }
        
        public static string HPC_UI_Soft_One_Phase_One_Input {
            get {
                return ResourceManager.GetString("HPC_UI_Soft_One_Phase_One_Input", resourceCulture);
            }
        }
        
        public static string HPC_UI_Soft_One_Phase_Two_Inputs {
            get {
                return ResourceManager.GetString("HPC_UI_Soft_One_Phase_Two_Inputs", resourceCulture);
            }
        }
        
        public static string HPC_UI_Soft_Two_Phase_Two_Inputs {
            get {
                return ResourceManager.GetString("HPC_UI_Soft_Two_Phase_Two_Inputs", resourceCulture);
            }
        }
        
        public static string HPC_UI_Soft_Two_Phase_Up_Down_Inputs {
            get {
                return ResourceManager.GetString("HPC_UI_Soft_Two_Phase_Up_Down_Inputs", resourceCulture);
            }
        }
        
        public static string HPC_UI_TitleName {
            get {
                return ResourceManager.GetString("HPC_UI_TitleName", resourceCulture);
            }
        }
        
        public static string HPC_UI_Type {
            get {
                return ResourceManager.GetString("HPC_UI_Type", resourceCulture);
            }
        }
        
        public static string HW_MSG_DVP_S_RUN_BEFORE_SCAN {
            get {
                return ResourceManager.GetString("HW_MSG_DVP_S_RUN_BEFORE_SCAN", resourceCulture);
            }
        }
        
        public static string HW_MSG_DVP_S_RUN_BEFORE_SCAN_OR_LIMIT_AMOUNT {
            get {
                return ResourceManager.GetString("HW_MSG_DVP_S_RUN_BEFORE_SCAN_OR_LIMIT_AMOUNT", resourceCulture);
            }
        }
        
        public static string HWC_ADD_MODULE_ICON {
            get {
                return ResourceManager.GetString("HWC_ADD_MODULE_ICON", resourceCulture);
            }
        }
        
        public static string HWC_ADD_REMOTE_RACK_ICON {
            get {
                return ResourceManager.GetString("HWC_ADD_REMOTE_RACK_ICON", resourceCulture);
            }
        }
        
        public static string HWC_AddDeviceModule {
            get {
                return ResourceManager.GetString("HWC_AddDeviceModule", resourceCulture);
            }
        }
        
        public static string HWC_ARRANGEMENT {
            get {
                return ResourceManager.GetString("HWC_ARRANGEMENT", resourceCulture);
            }
        }
        
        public static string HWC_BASICDESIGNER_DEVICE {
            get {
                return ResourceManager.GetString("HWC_BASICDESIGNER_DEVICE", resourceCulture);
            }
        }
        
        public static string HWC_BASICDESIGNER_FAV_IO {
            get {
                return ResourceManager.GetString("HWC_BASICDESIGNER_FAV_IO", resourceCulture);
            }
        }
        
        public static string HWC_BASICDESIGNER_FAV_MEMORY {
            get {
                return ResourceManager.GetString("HWC_BASICDESIGNER_FAV_MEMORY", resourceCulture);
            }
        }
        
        public static string HWC_BASICDESIGNER_PART_NUMBER {
            get {
                return ResourceManager.GetString("HWC_BASICDESIGNER_PART_NUMBER", resourceCulture);
            }
        }
        
        public static string HWC_BASICDESIGNER_SYSTEM_CABINET_PLANNING {
            get {
                return ResourceManager.GetString("HWC_BASICDESIGNER_SYSTEM_CABINET_PLANNING", resourceCulture);
            }
        }
        
        public static string HWC_BEFORE_DOWNLOAD_IS_RUN {
            get {
                return ResourceManager.GetString("HWC_BEFORE_DOWNLOAD_IS_RUN", resourceCulture);
            }
        }
        
        public static string HWC_CANCEL {
            get {
                return ResourceManager.GetString("HWC_CANCEL", resourceCulture);
            }
        }
        
        public static string HWC_CANOPENBUILDER_REOPEN {
            get {
                return ResourceManager.GetString("HWC_CANOPENBUILDER_REOPEN", resourceCulture);
            }
        }
        
        public static string HWC_COMM_CARD_SETTING {
            get {
                return ResourceManager.GetString("HWC_COMM_CARD_SETTING", resourceCulture);
            }
        }
        
        public static string HWC_COMMUNICATION_CARD {
            get {
                return ResourceManager.GetString("HWC_COMMUNICATION_CARD", resourceCulture);
            }
        }
        
        public static string HWC_COMMUNICATION_CARD_DCI_NOT_INSTALL {
            get {
                return ResourceManager.GetString("HWC_COMMUNICATION_CARD_DCI_NOT_INSTALL", resourceCulture);
            }
        }
        
        public static string HWC_COMMUNICATION_CARD_DCI_NOT_SUPPORT {
            get {
                return ResourceManager.GetString("HWC_COMMUNICATION_CARD_DCI_NOT_SUPPORT", resourceCulture);
            }
        }
        
        public static string HWC_COMMUNICATION_CARD_DCI_REOPEN {
            get {
                return ResourceManager.GetString("HWC_COMMUNICATION_CARD_DCI_REOPEN", resourceCulture);
            }
        }
        
        public static string HWC_COMMUNICATION_CARD_IP_INVALID {
            get {
                return ResourceManager.GetString("HWC_COMMUNICATION_CARD_IP_INVALID", resourceCulture);
            }
        }
        
        public static string HWC_COMMUNICATION_CARD_SCM_NOT_INSTALL {
            get {
                return ResourceManager.GetString("HWC_COMMUNICATION_CARD_SCM_NOT_INSTALL", resourceCulture);
            }
        }
        
        public static string HWC_COMMUNICATION_MODULE_SCM_CLOSE {
            get {
                return ResourceManager.GetString("HWC_COMMUNICATION_MODULE_SCM_CLOSE", resourceCulture);
            }
        }
        
        public static string HWC_COMMUNICATION_MODULE_SCM_CONNECT_SUPPORT {
            get {
                return ResourceManager.GetString("HWC_COMMUNICATION_MODULE_SCM_CONNECT_SUPPORT", resourceCulture);
            }
        }
        
        public static string HWC_COMMUNICATION_MODULE_SCM_LAUNCH {
            get {
                return ResourceManager.GetString("HWC_COMMUNICATION_MODULE_SCM_LAUNCH", resourceCulture);
            }
        }
        
        public static string HWC_COMMUNICATION_MODULE_SCM_LAUNCH_FAIL {
            get {
                return ResourceManager.GetString("HWC_COMMUNICATION_MODULE_SCM_LAUNCH_FAIL", resourceCulture);
            }
        }
        
        public static string HWC_COMMUNICATION_MODULE_SCM_NAME {
            get {
                return ResourceManager.GetString("HWC_COMMUNICATION_MODULE_SCM_NAME", resourceCulture);
            }
        }
        
        public static string HWC_COMMUNICATION_MODULE_SCM_PARAMETER_INVALID {
            get {
                return ResourceManager.GetString("HWC_COMMUNICATION_MODULE_SCM_PARAMETER_INVALID", resourceCulture);
            }
        }
        
        public static string HWC_COMMUNICATION_MODULE_SCM_REOPEN {
            get {
                return ResourceManager.GetString("HWC_COMMUNICATION_MODULE_SCM_REOPEN", resourceCulture);
            }
        }
        
        public static string HWC_COMMUNICATION_MODULE_SOFTWARE {
            get {
                return ResourceManager.GetString("HWC_COMMUNICATION_MODULE_SOFTWARE", resourceCulture);
            }
        }
        
        public static string HWC_COMMUNICATION_MSG_FAILED_TO_SET_THE_BLOCKER_OF_THE_LC_MODULE_ON_THE_RIGHT_SIDE_OF_THE_CPU {
            get {
                return ResourceManager.GetString("HWC_COMMUNICATION_MSG_FAILED_TO_SET_THE_BLOCKER_OF_THE_LC_MODULE_ON_THE_RIGHT_SIDE_OF_THE_CPU", resourceCulture);
            }
        }
        
        public static string HWC_COMMUNICATION_MSG_FAILED_TO_SET_THE_BLOCKER_OF_THE_LC_MODULE_ON_THE_RIGHT_SIDE_OF_THE_REMOTE_DEVICE {
            get {
                return ResourceManager.GetString("HWC_COMMUNICATION_MSG_FAILED_TO_SET_THE_BLOCKER_OF_THE_LC_MODULE_ON_THE_RIGHT_SIDE_OF_THE_REMOTE_DEVICE", resourceCulture);
            }
        }
        
        public static string HWC_CONFIG_RTU {
            get {
                return ResourceManager.GetString("HWC_CONFIG_RTU", resourceCulture);
            }
        }
        
        public static string HWC_CONFIRM_AUTO_INSERT_FC {
            get {
                return ResourceManager.GetString("HWC_CONFIRM_AUTO_INSERT_FC", resourceCulture);
            }
        }
        
        public static string HWC_CONFIRM_CHANGE_FIELDBUS {
            get {
                return ResourceManager.GetString("HWC_CONFIRM_CHANGE_FIELDBUS", resourceCulture);
            }
        }
        
        public static string HWC_CONFIRM_SHOW_IOSCAN_RLT {
            get {
                return ResourceManager.GetString("HWC_CONFIRM_SHOW_IOSCAN_RLT", resourceCulture);
            }
        }
        
        public static string HWC_CURRENT_EXTERNAL {
            get {
                return ResourceManager.GetString("HWC_CURRENT_EXTERNAL", resourceCulture);
            }
        }
        
        public static string HWC_CURRENT_INTERNAL {
            get {
                return ResourceManager.GetString("HWC_CURRENT_INTERNAL", resourceCulture);
            }
        }
        
        public static string HWC_DATA_INCORRECT_FROM_COMMUICATION {
            get {
                return ResourceManager.GetString("HWC_DATA_INCORRECT_FROM_COMMUICATION", resourceCulture);
            }
        }
        
        public static string HWC_DATA_INCORRECT_FROM_COMMUICATION_740F {
            get {
                return ResourceManager.GetString("HWC_DATA_INCORRECT_FROM_COMMUICATION_740F", resourceCulture);
            }
        }
        
        public static string HWC_DEVICE {
            get {
                return ResourceManager.GetString("HWC_DEVICE", resourceCulture);
            }
        }
        
        public static string HWC_DEVICENAME {
            get {
                return ResourceManager.GetString("HWC_DEVICENAME", resourceCulture);
            }
        }
        
        public static string HWC_DEVICENETBUILDER_NOT_INSTALL {
            get {
                return ResourceManager.GetString("HWC_DEVICENETBUILDER_NOT_INSTALL", resourceCulture);
            }
        }
        
        public static string HWC_DEVICENETBUILDER_REOPEN {
            get {
                return ResourceManager.GetString("HWC_DEVICENETBUILDER_REOPEN", resourceCulture);
            }
        }
        
        public static string HWC_DeviceResource {
            get {
                return ResourceManager.GetString("HWC_DeviceResource", resourceCulture);
            }
        }
        
        public static string HWC_DISABLE_CHANGE_VFD_CARD_IN_ONELINE {
            get {
                return ResourceManager.GetString("HWC_DISABLE_CHANGE_VFD_CARD_IN_ONELINE", resourceCulture);
            }
        }
        
        public static string HWC_DVP_IO_MODULE_CONFIG_SELECT_PARAMETER_CHECK_INFO {
            get {
                return ResourceManager.GetString("HWC_DVP_IO_MODULE_CONFIG_SELECT_PARAMETER_CHECK_INFO", resourceCulture);
            }
        }
        
        public static string HWC_DVP_LEFT_MODULE {
            get {
                return ResourceManager.GetString("HWC_DVP_LEFT_MODULE", resourceCulture);
            }
        }
        
        public static string HWC_DVP_MODULE_ADJUSTED_GAIN_VALUE {
            get {
                return ResourceManager.GetString("HWC_DVP_MODULE_ADJUSTED_GAIN_VALUE", resourceCulture);
            }
        }
        
        public static string HWC_DVP_MODULE_ADJUSTED_OFFSET_VALUE {
            get {
                return ResourceManager.GetString("HWC_DVP_MODULE_ADJUSTED_OFFSET_VALUE", resourceCulture);
            }
        }
        
        public static string HWC_DVP_MODULE_LOWER_BOUND {
            get {
                return ResourceManager.GetString("HWC_DVP_MODULE_LOWER_BOUND", resourceCulture);
            }
        }
        
        public static string HWC_DVP_MODULE_PARAMETER_ADJUSTED_OFFSET_GAIN_VALUE_INFO_MESSAGE {
            get {
                return ResourceManager.GetString("HWC_DVP_MODULE_PARAMETER_ADJUSTED_OFFSET_GAIN_VALUE_INFO_MESSAGE", resourceCulture);
            }
        }
        
        public static string HWC_DVP_MODULE_PARAMETER_LOWER_UPPER_INFO_MESSAGE {
            get {
                return ResourceManager.GetString("HWC_DVP_MODULE_PARAMETER_LOWER_UPPER_INFO_MESSAGE", resourceCulture);
            }
        }
        
        public static string HWC_DVP_MODULE_READ_TOOLTIP {
            get {
                return ResourceManager.GetString("HWC_DVP_MODULE_READ_TOOLTIP", resourceCulture);
            }
        }
        
        public static string HWC_DVP_MODULE_UPPER_BOUND {
            get {
                return ResourceManager.GetString("HWC_DVP_MODULE_UPPER_BOUND", resourceCulture);
            }
        }
        
        public static string HWC_DVP_MODULE_WRITE_TOOLTIP {
            get {
                return ResourceManager.GetString("HWC_DVP_MODULE_WRITE_TOOLTIP", resourceCulture);
            }
        }
        
        public static string HWC_DVP_RIGHT_MODULE {
            get {
                return ResourceManager.GetString("HWC_DVP_RIGHT_MODULE", resourceCulture);
            }
        }
        
        public static string HWC_ETHERCAT {
            get {
                return ResourceManager.GetString("HWC_ETHERCAT", resourceCulture);
            }
        }
        
        public static string HWC_EXTENSIONMODULE_REOPEN {
            get {
                return ResourceManager.GetString("HWC_EXTENSIONMODULE_REOPEN", resourceCulture);
            }
        }
        
        public static string HWC_EXTRACK_SECTION {
            get {
                return ResourceManager.GetString("HWC_EXTRACK_SECTION", resourceCulture);
            }
        }
        
        public static string HWC_Firmware_Version {
            get {
                return ResourceManager.GetString("HWC_Firmware_Version", resourceCulture);
            }
        }
        
        public static string HWC_Firmware_Version_Online {
            get {
                return ResourceManager.GetString("HWC_Firmware_Version_Online", resourceCulture);
            }
        }
        
        public static string HWC_FORMAT_PLC_MEMORY {
            get {
                return ResourceManager.GetString("HWC_FORMAT_PLC_MEMORY", resourceCulture);
            }
        }
    }
}
