namespace PelreLin.DranoVel.Localization.Resources {
    public partial class Language {
        
        public static string BOP_BASICDESIGNER_TEACHRES_TITLE {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_TEACHRES_TITLE", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_WELCOME_TOUR {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_WELCOME_TOUR", resourceCulture);
            }
        }
        
        public static string BOP_BASICDESIGNER_WIZARDS {
            get {
                return ResourceManager.GetString("BOP_BASICDESIGNER_WIZARDS", resourceCulture);
            }
        }
        
        public static string BOP_BATCH_SETTING_POU_PASSWORD {
            get {
                return ResourceManager.GetString("BOP_BATCH_SETTING_POU_PASSWORD", resourceCulture);
            }
        }
        
        public static string BOP_BOLD_ITALIC_STYLE {
            get {
                return ResourceManager.GetString("BOP_BOLD_ITALIC_STYLE", resourceCulture);
            }
        }
        
        public static string BOP_BOLD_STYLE {
            get {
                return ResourceManager.GetString("BOP_BOLD_STYLE", resourceCulture);
            }
        }
        
        public static string BOP_Bookmark {
            get {
                return ResourceManager.GetString("BOP_Bookmark", resourceCulture);
            }
        }
        
        public static string BOP_BOOKMARK_CLEARALL {
            get {
                return ResourceManager.GetString("BOP_BOOKMARK_CLEARALL", resourceCulture);
            }
        }
        
        public static string BOP_BOOKMARK_CLEARALL_IN_DOC {
            get {
                return ResourceManager.GetString("BOP_BOOKMARK_CLEARALL_IN_DOC", resourceCulture);
            }
        }
        
        public static string BOP_BOOKMARK_COMMENT {
            get {
                return ResourceManager.GetString("BOP_BOOKMARK_COMMENT", resourceCulture);
            }
        }
        
        public static string BOP_BOOKMARK_DISABLE {
            get {
                return ResourceManager.GetString("BOP_BOOKMARK_DISABLE", resourceCulture);
            }
        }
        
        public static string BOP_BOOKMARK_ENABLE {
            get {
                return ResourceManager.GetString("BOP_BOOKMARK_ENABLE", resourceCulture);
            }
        }
        
        public static string BOP_BOOKMARK_LOCATION {
            get {
                return ResourceManager.GetString("BOP_BOOKMARK_LOCATION", resourceCulture);
            }
        }
        
        public static string BOP_BOOKMARK_NEXT {
            get {
                return ResourceManager.GetString("BOP_BOOKMARK_NEXT", resourceCulture);
            }
        }
        
        public static string BOP_BOOKMARK_NEXT_IN_DOC {
            get {
                return ResourceManager.GetString("BOP_BOOKMARK_NEXT_IN_DOC", resourceCulture);
            }
        }
        
        public static string BOP_BOOKMARK_PREVIOUS {
            get {
                return ResourceManager.GetString("BOP_BOOKMARK_PREVIOUS", resourceCulture);
            }
        }
        
        public static string BOP_BOOKMARK_PREVIOUS_IN_DOC {
            get {
                return ResourceManager.GetString("BOP_BOOKMARK_PREVIOUS_IN_DOC", resourceCulture);
            }
        }
        
        public static string BOP_BOOKMARK_SEARCH {
            get {
                return ResourceManager.GetString("BOP_BOOKMARK_SEARCH", resourceCulture);
            }
        }
        
        public static string BOP_BOOKMARK_SEARCH_NEXT {
            get {
                return ResourceManager.GetString("BOP_BOOKMARK_SEARCH_NEXT", resourceCulture);
            }
        }
        
        public static string BOP_BOOKMARK_SEARCH_PREVIOUS {
            get {
                return ResourceManager.GetString("BOP_BOOKMARK_SEARCH_PREVIOUS", resourceCulture);
            }
        }
        
        public static string BOP_BOOKMARK_TOGGLE {
            get {
                return ResourceManager.GetString("BOP_BOOKMARK_TOGGLE", resourceCulture);
            }
        }
        
        public static string BOP_BOOKMARKSTOOLBAR {
            get {
                return ResourceManager.GetString("BOP_BOOKMARKSTOOLBAR", resourceCulture);
            }
        }
        
        public static string BOP_BROWSE {
            get {
                return ResourceManager.GetString("BOP_BROWSE", resourceCulture);
            }
        }
        
        public static string BOP_Cancel {
            get {
                return ResourceManager.GetString("BOP_Cancel", resourceCulture);
            }
        }
        
        public static string BOP_CANCEL_OPEN_BAK_MSG {
            get {
                return ResourceManager.GetString("BOP_CANCEL_OPEN_BAK_MSG", resourceCulture);
            }
        }
        
        public static string BOP_CANNOT_GREATER_THAN {
            get {
                return ResourceManager.GetString("BOP_CANNOT_GREATER_THAN", resourceCulture);
            }
        }
        
        public static string BOP_CANopenBuilder_Miss {
            get {
                return ResourceManager.GetString("BOP_CANopenBuilder_Miss", resourceCulture);
            }
        }
        
        public static string BOP_CARD_Utility {
            get {
                return ResourceManager.GetString("BOP_CARD_Utility", resourceCulture);
            }
        }
        
        public static string BOP_CARD_UTILITY_Miss {
            get {
                return ResourceManager.GetString("BOP_CARD_UTILITY_Miss", resourceCulture);
            }
        }
        
        public static string BOP_CardUtility {
            get {
                return ResourceManager.GetString("BOP_CardUtility", resourceCulture);
            }
        }
        
        public static string BOP_CATEGORIES {
            get {
                return ResourceManager.GetString("BOP_CATEGORIES", resourceCulture);
            }
        }
        
        public static string BOP_Chart {
            get {
                return ResourceManager.GetString("BOP_Chart", resourceCulture);
            }
        }
        
        public static string BOP_CheckUpdate {
            get {
                return ResourceManager.GetString("BOP_CheckUpdate", resourceCulture);
            }
        }
        
        public static string BOP_CLEAR_ALL_VARIABLE {
            get {
                return ResourceManager.GetString("BOP_CLEAR_ALL_VARIABLE", resourceCulture);
            }
        }
        
        public static string BOP_CLEAR_RAPIDFAULT {
            get {
                return ResourceManager.GetString("BOP_CLEAR_RAPIDFAULT", resourceCulture);
            }
        }
        
        public static string BOP_CLEARALL {
            get {
                return ResourceManager.GetString("BOP_CLEARALL", resourceCulture);
            }
        }
        
        public static string BOP_Click_Here {
            get {
                return ResourceManager.GetString("BOP_Click_Here", resourceCulture);
            }
        }
        
        public static string BOP_CLOSE {
            get {
                return ResourceManager.GetString("BOP_CLOSE", resourceCulture);
            }
        }
        
        public static string BOP_CLOSE_PROJECT {
            get {
                return ResourceManager.GetString("BOP_CLOSE_PROJECT", resourceCulture);
            }
        }
        
        public static string BOP_CLOSE_PROJECT_QUESTION {
            get {
                return ResourceManager.GetString("BOP_CLOSE_PROJECT_QUESTION", resourceCulture);
            }
        }
        
        public static string BOP_CLOSEALLDOCUMENTS {
            get {
                return ResourceManager.GetString("BOP_CLOSEALLDOCUMENTS", resourceCulture);
            }
        }
        
        public static string BOP_CloseDoucment {
            get {
                return ResourceManager.GetString("BOP_CloseDoucment", resourceCulture);
            }
        }
        
        public static string BOP_CLOSEPROJECT {
            get {
                return ResourceManager.GetString("BOP_CLOSEPROJECT", resourceCulture);
            }
        }
        
        public static string BOP_CLR_Intellisense {
            get {
                return ResourceManager.GetString("BOP_CLR_Intellisense", resourceCulture);
            }
        }
        
        public static string BOP_CLR_Intellisense_Background {
            get {
                return ResourceManager.GetString("BOP_CLR_Intellisense_Background", resourceCulture);
            }
        }
        
        public static string BOP_CLR_Sample_Preview_Offline {
            get {
                return ResourceManager.GetString("BOP_CLR_Sample_Preview_Offline", resourceCulture);
            }
        }
        
        public static string BOP_CLR_Sample_Preview_Online {
            get {
                return ResourceManager.GetString("BOP_CLR_Sample_Preview_Online", resourceCulture);
            }
        }
        
        public static string BOP_Colon {
            get {
                return ResourceManager.GetString("BOP_Colon", resourceCulture);
            }
        }
        
        public static string BOP_COLUMN_ID {
            get {
                return ResourceManager.GetString("BOP_COLUMN_ID", resourceCulture);
            }
        }
        
        public static string BOP_COLUMN_NAME {
            get {
                return ResourceManager.GetString("BOP_COLUMN_NAME", resourceCulture);
            }
        }
        
        public static string BOP_COMMANDS {
            get {
                return ResourceManager.GetString("BOP_COMMANDS", resourceCulture);
            }
        }
        
        public static string BOP_Comments {
            get {
                return ResourceManager.GetString("BOP_Comments", resourceCulture);
            }
        }
        
        public static string BOP_COMMUNICATION_TEST_TOOL {
            get {
                return ResourceManager.GetString("BOP_COMMUNICATION_TEST_TOOL", resourceCulture);
            }
        }
        
        public static string BOP_Comparison {
            get {
                return ResourceManager.GetString("BOP_Comparison", resourceCulture);
            }
        }
        
        public static string BOP_COMPILE_DOWNLOAD {
            get {
                return ResourceManager.GetString("BOP_COMPILE_DOWNLOAD", resourceCulture);
            }
        }
        
        public static string BOP_COMPILE_ERROR_OR_CONNECTION_ERROR {
            get {
                return ResourceManager.GetString("BOP_COMPILE_ERROR_OR_CONNECTION_ERROR", resourceCulture);
            }
        }
        
        public static string BOP_COMPONENT {
            get {
                return ResourceManager.GetString("BOP_COMPONENT", resourceCulture);
            }
        }
        
        public static string BOP_CONFIRM_RUN_SWITCH_ON {
            get {
                return ResourceManager.GetString("BOP_CONFIRM_RUN_SWITCH_ON", resourceCulture);
            }
        }
        
        public static string BOP_Confirmation {
            get {
                return ResourceManager.GetString("BOP_Confirmation", resourceCulture);
            }
        }
        
        public static string BOP_CONNECTION_ERROR {
            get {
                return ResourceManager.GetString("BOP_CONNECTION_ERROR", resourceCulture);
            }
        }
        
        public static string BOP_Controller {
            get {
                return ResourceManager.GetString("BOP_Controller", resourceCulture);
            }
        }
        
        public static string BOP_CONVERTOLDPROJECT {
            get {
                return ResourceManager.GetString("BOP_CONVERTOLDPROJECT", resourceCulture);
            }
        }
        
        public static string BOP_COPY {
            get {
                return ResourceManager.GetString("BOP_COPY", resourceCulture);
            }
        }
        
        public static string BOP_CURRENTBLOCK {
            get {
                return ResourceManager.GetString("BOP_CURRENTBLOCK", resourceCulture);
            }
        }
        
        public static string BOP_CURRENTDEVICE {
            get {
                return ResourceManager.GetString("BOP_CURRENTDEVICE", resourceCulture);
            }
        }
        
        public static string BOP_CURRENTDOCUMENT {
            get {
                return ResourceManager.GetString("BOP_CURRENTDOCUMENT", resourceCulture);
            }
        }
        
        public static string BOP_CURRENTPROJECT {
            get {
                return ResourceManager.GetString("BOP_CURRENTPROJECT", resourceCulture);
            }
        }
        
        public static string BOP_CustomerFeedback {
            get {
                return ResourceManager.GetString("BOP_CustomerFeedback", resourceCulture);
            }
        }
        
        public static string BOP_Cut {
            get {
                return ResourceManager.GetString("BOP_Cut", resourceCulture);
            }
        }
        
        public static string BOP_DDF {
            get {
                return ResourceManager.GetString("BOP_DDF", resourceCulture);
            }
        }
        
        public static string BOP_DEBUG_MODE {
            get {
                return ResourceManager.GetString("BOP_DEBUG_MODE", resourceCulture);
            }
        }
        
        public static string BOP_DEFAULT {
            get {
                return ResourceManager.GetString("BOP_DEFAULT", resourceCulture);
            }
        }
        
        public static string BOP_DELETE {
            get {
                return ResourceManager.GetString("BOP_DELETE", resourceCulture);
            }
        }
        
        public static string BOP_DeleteAll {
            get {
                return ResourceManager.GetString("BOP_DeleteAll", resourceCulture);
            }
        }
        
        public static string BOP_DELETECHECK {
            get {
                return ResourceManager.GetString("BOP_DELETECHECK", resourceCulture);
            }
        }
        
        public static string BOP_DELTA_COPYRIGHT_TIP {
            get {
                return ResourceManager.GetString("BOP_DELTA_COPYRIGHT_TIP", resourceCulture);
            }
        }
        
        public static string BOP_DeltaOrThirdPartyDevice {
            get {
                return ResourceManager.GetString("BOP_DeltaOrThirdPartyDevice", resourceCulture);
            }
        }
        
        public static string BOP_DESCRIPTION {
            get {
                return ResourceManager.GetString("BOP_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string BOP_Destination {
            get {
                return ResourceManager.GetString("BOP_Destination", resourceCulture);
            }
        }
        
        public static string BOP_DEV_RENAME_LIMIT {
            get {
                return ResourceManager.GetString("BOP_DEV_RENAME_LIMIT", resourceCulture);
            }
        }
        
        public static string BOP_DEVELOPMENTTOOLBAR {
            get {
                return ResourceManager.GetString("BOP_DEVELOPMENTTOOLBAR", resourceCulture);
            }
        }
        
        public static string BOP_Device {
            get {
                return ResourceManager.GetString("BOP_Device", resourceCulture);
            }
        }
        
        public static string BOP_DEVICE_IS_NOT_COMPILED {
            get {
                return ResourceManager.GetString("BOP_DEVICE_IS_NOT_COMPILED", resourceCulture);
            }
        }
        
        public static string BOP_DEVICE_NOT_COMPILED {
            get {
                return ResourceManager.GetString("BOP_DEVICE_NOT_COMPILED", resourceCulture);
            }
        }
        
        public static string BOP_DEVICE_REPOSITORY {
            get {
                return ResourceManager.GetString("BOP_DEVICE_REPOSITORY", resourceCulture);
            }
        }
        
        public static string BOP_DEVICE_STATUS_AFTER_DOWNLOAD {
            get {
                return ResourceManager.GetString("BOP_DEVICE_STATUS_AFTER_DOWNLOAD", resourceCulture);
            }
        }
        
        public static string BOP_DEVICE_TYPE_NOT_CONSISTENT {
            get {
                return ResourceManager.GetString("BOP_DEVICE_TYPE_NOT_CONSISTENT", resourceCulture);
            }
        }
        
        public static string BOP_DevicePoint {
            get {
                return ResourceManager.GetString("BOP_DevicePoint", resourceCulture);
            }
        }
        
        public static string BOP_DIRECTION {
            get {
                return ResourceManager.GetString("BOP_DIRECTION", resourceCulture);
            }
        }
        
        public static string BOP_DISABLE {
            get {
                return ResourceManager.GetString("BOP_DISABLE", resourceCulture);
            }
        }
        
        public static string BOP_DO_NOT_SHOW_AGAIN {
            get {
                return ResourceManager.GetString("BOP_DO_NOT_SHOW_AGAIN", resourceCulture);
            }
        }
        
        public static string BOP_DocCenter {
            get {
                return ResourceManager.GetString("BOP_DocCenter", resourceCulture);
            }
        }
        
        public static string BOP_DOCUMENTPANEL_AMOUNT_GREATER_THAN_UPPER_LIMIT {
            get {
                return ResourceManager.GetString("BOP_DOCUMENTPANEL_AMOUNT_GREATER_THAN_UPPER_LIMIT", resourceCulture);
            }
        }
        
        public static string BOP_DOWN {
            get {
                return ResourceManager.GetString("BOP_DOWN", resourceCulture);
            }
        }
        
        public static string BOP_Download {
            get {
                return ResourceManager.GetString("BOP_Download", resourceCulture);
            }
        }
        
        public static string BOP_DOWNLOAD_CONTROLLER_SET_RUN_TO_STOP {
            get {
                return ResourceManager.GetString("BOP_DOWNLOAD_CONTROLLER_SET_RUN_TO_STOP", resourceCulture);
            }
        }
        
        public static string BOP_DOWNLOAD_CPU_LABEL_IS_DIFFERENT {
            get {
                return ResourceManager.GetString("BOP_DOWNLOAD_CPU_LABEL_IS_DIFFERENT", resourceCulture);
            }
        }
        
        public static string BOP_DOWNLOAD_DEVICE_REMEMBER {
            get {
                return ResourceManager.GetString("BOP_DOWNLOAD_DEVICE_REMEMBER", resourceCulture);
            }
        }
        
        public static string BOP_DOWNLOAD_DEVICE_SET_TO_ALL {
            get {
                return ResourceManager.GetString("BOP_DOWNLOAD_DEVICE_SET_TO_ALL", resourceCulture);
            }
        }
        
        public static string BOP_DOWNLOAD_DEVICE_STATUS_REMEMBER {
            get {
                return ResourceManager.GetString("BOP_DOWNLOAD_DEVICE_STATUS_REMEMBER", resourceCulture);
            }
        }
        
        public static string BOP_DOWNLOAD_DEVICE_STATUS_SET_ALL {
            get {
                return ResourceManager.GetString("BOP_DOWNLOAD_DEVICE_STATUS_SET_ALL", resourceCulture);
            }
        }
        
        public static string BOP_DOWNLOAD_FAIL {
            get {
                return ResourceManager.GetString("BOP_DOWNLOAD_FAIL", resourceCulture);
            }
        }
        
        public static string BOP_DOWNLOAD_FAIL_DEVICE_NOT_MATCHED {
            get {
                return ResourceManager.GetString("BOP_DOWNLOAD_FAIL_DEVICE_NOT_MATCHED", resourceCulture);
            }
        }
        
        public static string BOP_DOWNLOAD_FORCE_EXECUTION {
            get {
                return ResourceManager.GetString("BOP_DOWNLOAD_FORCE_EXECUTION", resourceCulture);
            }
        }
        
        public static string BOP_DOWNLOAD_ITEM {
            get {
                return ResourceManager.GetString("BOP_DOWNLOAD_ITEM", resourceCulture);
            }
        }
        
        public static string BOP_DOWNLOAD_MANAGER {
            get {
                return ResourceManager.GetString("BOP_DOWNLOAD_MANAGER", resourceCulture);
            }
        }
        
        public static string BOP_DOWNLOAD_PARAMETERS_THROUGH_WIZARD_TO_TAKE_EFFECT {
            get {
                return ResourceManager.GetString("BOP_DOWNLOAD_PARAMETERS_THROUGH_WIZARD_TO_TAKE_EFFECT", resourceCulture);
            }
        }
        
        public static string BOP_DOWNLOAD_PLC_PWD_INCONSISTENT {
            get {
                return ResourceManager.GetString("BOP_DOWNLOAD_PLC_PWD_INCONSISTENT", resourceCulture);
            }
        }
        
        public static string BOP_DOWNLOAD_PROGRESS {
            get {
                return ResourceManager.GetString("BOP_DOWNLOAD_PROGRESS", resourceCulture);
            }
        }
        
        public static string BOP_DOWNLOAD_REMARKS {
            get {
                return ResourceManager.GetString("BOP_DOWNLOAD_REMARKS", resourceCulture);
            }
        }
        
        public static string BOP_DOWNLOAD_SUCCESS {
            get {
                return ResourceManager.GetString("BOP_DOWNLOAD_SUCCESS", resourceCulture);
            }
        }
        
        public static string BOP_DOWNLOAD_TOOLTIP {
            get {
                return ResourceManager.GetString("BOP_DOWNLOAD_TOOLTIP", resourceCulture);
            }
        }
        
        public static string BOP_DOWNLOADING {
            get {
                return ResourceManager.GetString("BOP_DOWNLOADING", resourceCulture);
            }
        }
        
        public static string BOP_drag {
            get {
                return ResourceManager.GetString("BOP_drag", resourceCulture);
            }
        }
        
        public static string BOP_Driver {
            get {
                return ResourceManager.GetString("BOP_Driver", resourceCulture);
            }
        }
        
        public static string BOP_E_BOUNDARY_EXCEED {
            get {
                return ResourceManager.GetString("BOP_E_BOUNDARY_EXCEED", resourceCulture);
            }
        }
        
        public static string BOP_ECAT_CUSTOMIZED_SETTING {
            get {
                return ResourceManager.GetString("BOP_ECAT_CUSTOMIZED_SETTING", resourceCulture);
            }
        }
        
        public static string BOP_EDIT {
            get {
                return ResourceManager.GetString("BOP_EDIT", resourceCulture);
            }
        }
        
        public static string BOP_EditorToolbar {
            get {
                return ResourceManager.GetString("BOP_EditorToolbar", resourceCulture);
            }
        }
        
        public static string BOP_EDITTOOLBAR {
            get {
                return ResourceManager.GetString("BOP_EDITTOOLBAR", resourceCulture);
            }
        }
        
        public static string BOP_EDS_CANOPEN {
            get {
                return ResourceManager.GetString("BOP_EDS_CANOPEN", resourceCulture);
            }
        }
        
        public static string BOP_EDS_EIP {
            get {
                return ResourceManager.GetString("BOP_EDS_EIP", resourceCulture);
            }
        }
        
        public static string BOP_ENABLE {
            get {
                return ResourceManager.GetString("BOP_ENABLE", resourceCulture);
            }
        }
        
        public static string BOP_ENABLE_SHOW_SMART_REMINDER {
            get {
                return ResourceManager.GetString("BOP_ENABLE_SHOW_SMART_REMINDER", resourceCulture);
            }
        }
        
        public static string BOP_EnableDisable {
            get {
                return ResourceManager.GetString("BOP_EnableDisable", resourceCulture);
            }
        }
        
        public static string BOP_End {
            get {
                return ResourceManager.GetString("BOP_End", resourceCulture);
            }
        }
        
        public static string BOP_English {
            get {
                return ResourceManager.GetString("BOP_English", resourceCulture);
            }
        }
        
        public static string BOP_ENTER_PWD {
            get {
                return ResourceManager.GetString("BOP_ENTER_PWD", resourceCulture);
            }
        }
        
        public static string BOP_Err_Caption_File_Imported {
            get {
                return ResourceManager.GetString("BOP_Err_Caption_File_Imported", resourceCulture);
            }
        }
        
        public static string BOP_Err_Msg_File_Cant_Imported {
            get {
                return ResourceManager.GetString("BOP_Err_Msg_File_Cant_Imported", resourceCulture);
            }
        }
        
        public static string BOP_Err_Msg_File_Cant_Imported_Description {
            get {
                return ResourceManager.GetString("BOP_Err_Msg_File_Cant_Imported_Description", resourceCulture);
            }
        }
        
        public static string BOP_Error {
            get {
                return ResourceManager.GetString("BOP_Error", resourceCulture);
            }
        }
        
        public static string BOP_ERROR_1_PROJECT_DIRECTORY_DRIVE_IS_INCORRECT {
            get {
                return ResourceManager.GetString("BOP_ERROR_1_PROJECT_DIRECTORY_DRIVE_IS_INCORRECT", resourceCulture);
            }
        }
        
        public static string BOP_ERROR_1_PROJECT_DIRECTORY_NULL {
            get {
                return ResourceManager.GetString("BOP_ERROR_1_PROJECT_DIRECTORY_NULL", resourceCulture);
            }
        }
        
        public static string BOP_ERROR_1_PROJECT_DIRECTORY_ROOT_PATH_IS_INCORRECT {
            get {
                return ResourceManager.GetString("BOP_ERROR_1_PROJECT_DIRECTORY_ROOT_PATH_IS_INCORRECT", resourceCulture);
            }
        }
        
        public static string BOP_ERROR_1_PROJECT_EXIST {
            get {
                return ResourceManager.GetString("BOP_ERROR_1_PROJECT_EXIST", resourceCulture);
            }
        }
        
        public static string BOP_ERROR_1_PROJECT_NULL {
            get {
                return ResourceManager.GetString("BOP_ERROR_1_PROJECT_NULL", resourceCulture);
            }
        }
        
        public static string BOP_ERROR_1_PROJECT_SPECIAL_CHARACTERS {
            get {
                return ResourceManager.GetString("BOP_ERROR_1_PROJECT_SPECIAL_CHARACTERS", resourceCulture);
            }
        }
        
        public static string BOP_ERROR_1_SOLUTION_EXIST {
            get {
                return ResourceManager.GetString("BOP_ERROR_1_SOLUTION_EXIST", resourceCulture);
            }
        }
        
        public static string BOP_ERROR_1_SOLUTION_NULL {
            get {
                return ResourceManager.GetString("BOP_ERROR_1_SOLUTION_NULL", resourceCulture);
            }
        }
        
        public static string BOP_ERROR_CHOOSE_EXPORT_FILE {
            get {
                return ResourceManager.GetString("BOP_ERROR_CHOOSE_EXPORT_FILE", resourceCulture);
            }
        }
        
        public static string BOP_ERROR_CHOOSE_FILE_PATH {
            get {
                return ResourceManager.GetString("BOP_ERROR_CHOOSE_FILE_PATH", resourceCulture);
            }
        }
        
        public static string BOP_ERROR_DEVICE_SPECIAL_CHARACTERS {
            get {
                return ResourceManager.GetString("BOP_ERROR_DEVICE_SPECIAL_CHARACTERS", resourceCulture);
            }
        }
        
        public static string BOP_ERROR_FILE_EXIT {
            get {
                return ResourceManager.GetString("BOP_ERROR_FILE_EXIT", resourceCulture);
            }
        }
        
        public static string BOP_ERROR_FILE_NOT_EXIT {
            get {
                return ResourceManager.GetString("BOP_ERROR_FILE_NOT_EXIT", resourceCulture);
            }
        }
        
        public static string BOP_Error_Input {
            get {
                return ResourceManager.GetString("BOP_Error_Input", resourceCulture);
            }
        }
        
        public static string BOP_ERROR_INVALID_INPUT {
            get {
                return ResourceManager.GetString("BOP_ERROR_INVALID_INPUT", resourceCulture);
            }
        }
        
        public static string BOP_ERROR_ONLY_ENGNUM_DEVICENAME {
            get {
                return ResourceManager.GetString("BOP_ERROR_ONLY_ENGNUM_DEVICENAME", resourceCulture);
            }
        }
        
        public static string BOP_ERROR_TIME {
            get {
                return ResourceManager.GetString("BOP_ERROR_TIME", resourceCulture);
            }
        }
        
        public static string BOP_ErrorList {
            get {
                return ResourceManager.GetString("BOP_ErrorList", resourceCulture);
            }
        }
        
        public static string BOP_ESI {
            get {
                return ResourceManager.GetString("BOP_ESI", resourceCulture);
            }
        }
        
        public static string BOP_ETHERNET_IP_TABLE {
            get {
                return ResourceManager.GetString("BOP_ETHERNET_IP_TABLE", resourceCulture);
            }
        }
        
        public static string BOP_ExampleProject_Library {
            get {
                return ResourceManager.GetString("BOP_ExampleProject_Library", resourceCulture);
            }
        }
        
        public static string BOP_ExampleProject_Standard {
            get {
                return ResourceManager.GetString("BOP_ExampleProject_Standard", resourceCulture);
            }
        }
        
        public static string BOP_EXCEED_FW_SUPPORT_SYMBOL_LIMIT {
            get {
                return ResourceManager.GetString("BOP_EXCEED_FW_SUPPORT_SYMBOL_LIMIT", resourceCulture);
            }
        }
        
        public static string BOP_Excel {
            get {
                return ResourceManager.GetString("BOP_Excel", resourceCulture);
            }
        }
        
        public static string BOP_Exit {
            get {
                return ResourceManager.GetString("BOP_Exit", resourceCulture);
            }
        }
        
        public static string BOP_EXPORT {
            get {
                return ResourceManager.GetString("BOP_EXPORT", resourceCulture);
            }
        }
        
        public static string BOP_EXPORT_PASSWORD {
            get {
                return ResourceManager.GetString("BOP_EXPORT_PASSWORD", resourceCulture);
            }
        }
        
        public static string BOP_EXPORT_PASSWORD_CONFIRMATION {
            get {
                return ResourceManager.GetString("BOP_EXPORT_PASSWORD_CONFIRMATION", resourceCulture);
            }
        }
        
        public static string BOP_EXPORT_PASSWORD_SETTING {
            get {
                return ResourceManager.GetString("BOP_EXPORT_PASSWORD_SETTING", resourceCulture);
            }
        }
        
        public static string BOP_EXPORT_SELECT {
            get {
                return ResourceManager.GetString("BOP_EXPORT_SELECT", resourceCulture);
            }
        }
        
        public static string BOP_EXPORT_TO_LIBRARY {
            get {
                return ResourceManager.GetString("BOP_EXPORT_TO_LIBRARY", resourceCulture);
            }
        }
        
        public static string BOP_EXPORT_VARIABLE_TABLE {
            get {
                return ResourceManager.GetString("BOP_EXPORT_VARIABLE_TABLE", resourceCulture);
            }
        }
        
        public static string BOP_EXPORT_XML {
            get {
                return ResourceManager.GetString("BOP_EXPORT_XML", resourceCulture);
            }
        }
        
        public static string BOP_ExportENI {
            get {
                return ResourceManager.GetString("BOP_ExportENI", resourceCulture);
            }
        }
        
        public static string BOP_EXTENDER_CODE {
            get {
                return ResourceManager.GetString("BOP_EXTENDER_CODE", resourceCulture);
            }
        }
        
        public static string BOP_EXTENSIONMODULE_Miss {
            get {
                return ResourceManager.GetString("BOP_EXTENSIONMODULE_Miss", resourceCulture);
            }
        }
        
        public static string BOP_FAILED {
            get {
                return ResourceManager.GetString("BOP_FAILED", resourceCulture);
            }
        }
        
        public static string BOP_FAST_CREATE_SOLRADEX_PROJECT {
            get {
                return ResourceManager.GetString("BOP_FAST_CREATE_SOLRADEX_PROJECT", resourceCulture);
            }
        }
        
        public static string BOP_FAST_CREATE_VFD_PROJECT {
            get {
                return ResourceManager.GetString("BOP_FAST_CREATE_VFD_PROJECT", resourceCulture);
            }
        }
        
        public static string BOP_FB_SEARCH {
            get {
                return ResourceManager.GetString("BOP_FB_SEARCH", resourceCulture);
            }
        }
        
        public static string BOP_FIELDBUSTYPE_UPLOAD_CHANGE {
            get {
                return ResourceManager.GetString("BOP_FIELDBUSTYPE_UPLOAD_CHANGE", resourceCulture);
            }
        }
        
        public static string BOP_File {
            get {
                return ResourceManager.GetString("BOP_File", resourceCulture);
            }
        }
        
        public static string BOP_FILE_ALREADY_OPENED {
            get {
                return ResourceManager.GetString("BOP_FILE_ALREADY_OPENED", resourceCulture);
            }
        }
        
        public static string BOP_FILE_CAN_NOT_BE_EXPORTED {
            get {
                return ResourceManager.GetString("BOP_FILE_CAN_NOT_BE_EXPORTED", resourceCulture);
            }
        }
        
        public static string BOP_FileNameEmpty {
            get {
                return ResourceManager.GetString("BOP_FileNameEmpty", resourceCulture);
            }
        }
        
        public static string BOP_FileNameTooLong {
            get {
                return ResourceManager.GetString("BOP_FileNameTooLong", resourceCulture);
            }
        }
        
        public static string BOP_FILL_IN_LIMIT_0_127 {
            get {
                return ResourceManager.GetString("BOP_FILL_IN_LIMIT_0_127", resourceCulture);
            }
        }
        
        public static string BOP_FILL_IN_LIMIT_0_20 {
            get {
                return ResourceManager.GetString("BOP_FILL_IN_LIMIT_0_20", resourceCulture);
            }
        }
        
        public static string BOP_FIND {
            get {
                return ResourceManager.GetString("BOP_FIND", resourceCulture);
            }
        }
        
        public static string BOP_FINDALL {
            get {
                return ResourceManager.GetString("BOP_FINDALL", resourceCulture);
            }
        }
        
        public static string BOP_FindDigit {
            get {
                return ResourceManager.GetString("BOP_FindDigit", resourceCulture);
            }
        }
    }
}
