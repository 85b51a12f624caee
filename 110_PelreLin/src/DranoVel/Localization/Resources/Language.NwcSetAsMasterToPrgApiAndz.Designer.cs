namespace PelreLin.DranoVel.Localization.Resources {
    /// <summary>
    ///   一個強類型的資源類別，用來查詢當地語系化的字串等等。
    /// </summary>
    // 這個類別是自動產生的，來自 StronglyTypedResourceBuilder
    // 類別，透過類似 ResGen 或 Visual Studio 的工具。
    // 若要加入或移除成員，請編輯您的 .ResX 檔，然後
    //（在 VS 中使用 /str 選項）重新執行 ResGen
    // 或重建 VS 專案。
    public partial class Language {
        
        public static string NWC_SetAsMaster {
            get {
                return ResourceManager.GetString("NWC_SetAsMaster", resourceCulture);
            }
        }

        public static string NWC_SHOW_ADD_DEVICE_TOOLBOX {
            get {
                return ResourceManager.GetString("NWC_SHOW_ADD_DEVICE_TOOLBOX", resourceCulture);
            }
        }
        
        public static string NWC_SHOW_COLOR_DESCRIPTION {
            get {
                return ResourceManager.GetString("NWC_SHOW_COLOR_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string NWC_ShowDevice {
            get {
                return ResourceManager.GetString("NWC_ShowDevice", resourceCulture);
            }
        }
        
        public static string NWC_SlotNum {
            get {
                return ResourceManager.GetString("NWC_SlotNum", resourceCulture);
            }
        }
        
        public static string NWC_StandardList {
            get {
                return ResourceManager.GetString("NWC_StandardList", resourceCulture);
            }
        }
        
        public static string NWC_STATIONID {
            get {
                return ResourceManager.GetString("NWC_STATIONID", resourceCulture);
            }
        }
        
        public static string NWC_STATIONIDANDIP {
            get {
                return ResourceManager.GetString("NWC_STATIONIDANDIP", resourceCulture);
            }
        }
        
        public static string NWC_SYNCADD_ERROR {
            get {
                return ResourceManager.GetString("NWC_SYNCADD_ERROR", resourceCulture);
            }
        }
        
        public static string NWC_SYNCDELETE_DATAEX_ERROR {
            get {
                return ResourceManager.GetString("NWC_SYNCDELETE_DATAEX_ERROR", resourceCulture);
            }
        }
        
        public static string NWC_SYNCDELETE_DEV_ERROR {
            get {
                return ResourceManager.GetString("NWC_SYNCDELETE_DEV_ERROR", resourceCulture);
            }
        }
        
        public static string NWC_SYNCPARA_CHANGE_ERROR {
            get {
                return ResourceManager.GetString("NWC_SYNCPARA_CHANGE_ERROR", resourceCulture);
            }
        }
        
        public static string NWC_SYNCPARA_NOTFOUND {
            get {
                return ResourceManager.GetString("NWC_SYNCPARA_NOTFOUND", resourceCulture);
            }
        }
        
        public static string NWC_SYNCPARA_OUTOFRANGE {
            get {
                return ResourceManager.GetString("NWC_SYNCPARA_OUTOFRANGE", resourceCulture);
            }
        }
        
        public static string NWC_SYNCUPDATE_DATAEX_ERROR {
            get {
                return ResourceManager.GetString("NWC_SYNCUPDATE_DATAEX_ERROR", resourceCulture);
            }
        }
        
        public static string NWC_SystemErrorInfo_Network_Error {
            get {
                return ResourceManager.GetString("NWC_SystemErrorInfo_Network_Error", resourceCulture);
            }
        }
        
        public static string NWC_TEST_GETSTRING1 {
            get {
                return ResourceManager.GetString("NWC_TEST_GETSTRING1", resourceCulture);
            }
        }
        
        public static string NWC_THE_EDS_OF_ADAPTER_DOES_NOT_SUPPORT_DATA_EXCHANGE_CONNECTION {
            get {
                return ResourceManager.GetString("NWC_THE_EDS_OF_ADAPTER_DOES_NOT_SUPPORT_DATA_EXCHANGE_CONNECTION", resourceCulture);
            }
        }
        
        public static string NWC_TransmitPDO {
            get {
                return ResourceManager.GetString("NWC_TransmitPDO", resourceCulture);
            }
        }
        
        public static string NWC_UPLOAD_DATA_EXCHANGE_TABLE {
            get {
                return ResourceManager.GetString("NWC_UPLOAD_DATA_EXCHANGE_TABLE", resourceCulture);
            }
        }
        
        public static string NWC_UPLOAD_DEVICE_MERGE_INFO_IPADDRESS {
            get {
                return ResourceManager.GetString("NWC_UPLOAD_DEVICE_MERGE_INFO_IPADDRESS", resourceCulture);
            }
        }
        
        public static string NWC_UPLOAD_DEVICE_MERGE_INFO_STATION {
            get {
                return ResourceManager.GetString("NWC_UPLOAD_DEVICE_MERGE_INFO_STATION", resourceCulture);
            }
        }
        
        public static string NWC_UPLOADREPLACE_MSG {
            get {
                return ResourceManager.GetString("NWC_UPLOADREPLACE_MSG", resourceCulture);
            }
        }
        
        public static string NWC_UploadSacnning {
            get {
                return ResourceManager.GetString("NWC_UploadSacnning", resourceCulture);
            }
        }
        
        public static string NWC_WANING_MESSAGE_CANOPEN_BLEND_MODE {
            get {
                return ResourceManager.GetString("NWC_WANING_MESSAGE_CANOPEN_BLEND_MODE", resourceCulture);
            }
        }
        
        public static string NWC_WANING_MESSAGE_SCM_CONNECT_LIMIT {
            get {
                return ResourceManager.GetString("NWC_WANING_MESSAGE_SCM_CONNECT_LIMIT", resourceCulture);
            }
        }
        
        public static string NWC_WANING_MESSAGE_SCM_CONNECT_LIMIT_MODBUS {
            get {
                return ResourceManager.GetString("NWC_WANING_MESSAGE_SCM_CONNECT_LIMIT_MODBUS", resourceCulture);
            }
        }
        
        public static string NWC_WARNING_MESSAGE_RS232_CONNECT_LIMIT {
            get {
                return ResourceManager.GetString("NWC_WARNING_MESSAGE_RS232_CONNECT_LIMIT", resourceCulture);
            }
        }
        
        public static string OSCILLOSCOPE_MSG_InputQuantityBetween {
            get {
                return ResourceManager.GetString("OSCILLOSCOPE_MSG_InputQuantityBetween", resourceCulture);
            }
        }
        
        public static string PRC_ExpandAllCodeFoldings {
            get {
                return ResourceManager.GetString("PRC_ExpandAllCodeFoldings", resourceCulture);
            }
        }
        
        public static string PRG_16_BIT {
            get {
                return ResourceManager.GetString("PRG_16_BIT", resourceCulture);
            }
        }
        
        public static string PRG_32_BIT {
            get {
                return ResourceManager.GetString("PRG_32_BIT", resourceCulture);
            }
        }
        
        public static string PRG_Abstract {
            get {
                return ResourceManager.GetString("PRG_Abstract", resourceCulture);
            }
        }
        
        public static string PRG_AccessSpecifier {
            get {
                return ResourceManager.GetString("PRG_AccessSpecifier", resourceCulture);
            }
        }
        
        public static string PRG_ACTION_QUALIFY {
            get {
                return ResourceManager.GetString("PRG_ACTION_QUALIFY", resourceCulture);
            }
        }
        
        public static string PRG_ACTION_QUALIFY_D {
            get {
                return ResourceManager.GetString("PRG_ACTION_QUALIFY_D", resourceCulture);
            }
        }
        
        public static string PRG_ACTION_QUALIFY_DS {
            get {
                return ResourceManager.GetString("PRG_ACTION_QUALIFY_DS", resourceCulture);
            }
        }
        
        public static string PRG_ACTION_QUALIFY_L {
            get {
                return ResourceManager.GetString("PRG_ACTION_QUALIFY_L", resourceCulture);
            }
        }
        
        public static string PRG_ACTION_QUALIFY_N {
            get {
                return ResourceManager.GetString("PRG_ACTION_QUALIFY_N", resourceCulture);
            }
        }
        
        public static string PRG_ACTION_QUALIFY_P {
            get {
                return ResourceManager.GetString("PRG_ACTION_QUALIFY_P", resourceCulture);
            }
        }
        
        public static string PRG_ACTION_QUALIFY_P0 {
            get {
                return ResourceManager.GetString("PRG_ACTION_QUALIFY_P0", resourceCulture);
            }
        }
        
        public static string PRG_ACTION_QUALIFY_P1 {
            get {
                return ResourceManager.GetString("PRG_ACTION_QUALIFY_P1", resourceCulture);
            }
        }
        
        public static string PRG_ACTION_QUALIFY_R {
            get {
                return ResourceManager.GetString("PRG_ACTION_QUALIFY_R", resourceCulture);
            }
        }
        
        public static string PRG_ACTION_QUALIFY_S {
            get {
                return ResourceManager.GetString("PRG_ACTION_QUALIFY_S", resourceCulture);
            }
        }
        
        public static string PRG_ACTION_QUALIFY_SD {
            get {
                return ResourceManager.GetString("PRG_ACTION_QUALIFY_SD", resourceCulture);
            }
        }
        
        public static string PRG_ACTION_QUALIFY_SL {
            get {
                return ResourceManager.GetString("PRG_ACTION_QUALIFY_SL", resourceCulture);
            }
        }
        
        public static string PRG_ACTION_TIME {
            get {
                return ResourceManager.GetString("PRG_ACTION_TIME", resourceCulture);
            }
        }
        
        public static string PRG_Actions {
            get {
                return ResourceManager.GetString("PRG_Actions", resourceCulture);
            }
        }
        
        public static string PRG_ActionSetting {
            get {
                return ResourceManager.GetString("PRG_ActionSetting", resourceCulture);
            }
        }
        
        public static string PRG_Active {
            get {
                return ResourceManager.GetString("PRG_Active", resourceCulture);
            }
        }
        
        public static string PRG_Add_Address_Comment {
            get {
                return ResourceManager.GetString("PRG_Add_Address_Comment", resourceCulture);
            }
        }
        
        public static string PRG_ADD_FUNCTION {
            get {
                return ResourceManager.GetString("PRG_ADD_FUNCTION", resourceCulture);
            }
        }
        
        public static string PRG_ADD_FUNCTION_BLOCK {
            get {
                return ResourceManager.GetString("PRG_ADD_FUNCTION_BLOCK", resourceCulture);
            }
        }
        
        public static string PRG_Add_Image {
            get {
                return ResourceManager.GetString("PRG_Add_Image", resourceCulture);
            }
        }
        
        public static string PRG_ADD_INTERFACE {
            get {
                return ResourceManager.GetString("PRG_ADD_INTERFACE", resourceCulture);
            }
        }
        
        public static string PRG_ADD_Method {
            get {
                return ResourceManager.GetString("PRG_ADD_Method", resourceCulture);
            }
        }
        
        public static string PRG_ADD_NEW_LIBRARY {
            get {
                return ResourceManager.GetString("PRG_ADD_NEW_LIBRARY", resourceCulture);
            }
        }
        
        public static string PRG_ADD_POU_FUNCTION {
            get {
                return ResourceManager.GetString("PRG_ADD_POU_FUNCTION", resourceCulture);
            }
        }
        
        public static string PRG_ADD_POU_FUNCTION_BLOCK {
            get {
                return ResourceManager.GetString("PRG_ADD_POU_FUNCTION_BLOCK", resourceCulture);
            }
        }
        
        public static string PRG_ADD_POU_IMPLEMENTATION_LANGUAGE {
            get {
                return ResourceManager.GetString("PRG_ADD_POU_IMPLEMENTATION_LANGUAGE", resourceCulture);
            }
        }
        
        public static string PRG_ADD_POU_NAME {
            get {
                return ResourceManager.GetString("PRG_ADD_POU_NAME", resourceCulture);
            }
        }
        
        public static string PRG_ADD_POU_PROGRAM {
            get {
                return ResourceManager.GetString("PRG_ADD_POU_PROGRAM", resourceCulture);
            }
        }
        
        public static string PRG_ADD_POU_RETURN_TYPE {
            get {
                return ResourceManager.GetString("PRG_ADD_POU_RETURN_TYPE", resourceCulture);
            }
        }
        
        public static string PRG_ADD_POU_TYPE {
            get {
                return ResourceManager.GetString("PRG_ADD_POU_TYPE", resourceCulture);
            }
        }
        
        public static string PRG_ADD_VAR_TABLE_NAME {
            get {
                return ResourceManager.GetString("PRG_ADD_VAR_TABLE_NAME", resourceCulture);
            }
        }
        
        public static string PRG_ADD_VARIABLE_TO_POU {
            get {
                return ResourceManager.GetString("PRG_ADD_VARIABLE_TO_POU", resourceCulture);
            }
        }
        
        public static string PRG_Addaction {
            get {
                return ResourceManager.GetString("PRG_Addaction", resourceCulture);
            }
        }
        
        public static string PRG_AddDUT {
            get {
                return ResourceManager.GetString("PRG_AddDUT", resourceCulture);
            }
        }
        
        public static string PRG_AddGlobalVarTable {
            get {
                return ResourceManager.GetString("PRG_AddGlobalVarTable", resourceCulture);
            }
        }
        
        public static string PRG_Additional_Instruction {
            get {
                return ResourceManager.GetString("PRG_Additional_Instruction", resourceCulture);
            }
        }
        
        public static string PRG_AddPOU {
            get {
                return ResourceManager.GetString("PRG_AddPOU", resourceCulture);
            }
        }
        
        public static string PRG_AddresEditTransferSetup {
            get {
                return ResourceManager.GetString("PRG_AddresEditTransferSetup", resourceCulture);
            }
        }
        
        public static string PRG_Address {
            get {
                return ResourceManager.GetString("PRG_Address", resourceCulture);
            }
        }
        
        public static string PRG_ADDRESS_ADD_COMMENT {
            get {
                return ResourceManager.GetString("PRG_ADDRESS_ADD_COMMENT", resourceCulture);
            }
        }
        
        public static string PRG_ADDRESS_ALREADY_USED_CANNOT_REPLACE {
            get {
                return ResourceManager.GetString("PRG_ADDRESS_ALREADY_USED_CANNOT_REPLACE", resourceCulture);
            }
        }
        
        public static string PRG_ADDRESS_CLEAR_ALL_CMT {
            get {
                return ResourceManager.GetString("PRG_ADDRESS_CLEAR_ALL_CMT", resourceCulture);
            }
        }
        
        public static string PRG_ADDRESS_CLEAR_PAGE_CMT {
            get {
                return ResourceManager.GetString("PRG_ADDRESS_CLEAR_PAGE_CMT", resourceCulture);
            }
        }
        
        public static string PRG_ADDRESS_CLEAR_SEL_CMT {
            get {
                return ResourceManager.GetString("PRG_ADDRESS_CLEAR_SEL_CMT", resourceCulture);
            }
        }
        
        public static string PRG_ADDRESS_COLLAPSE {
            get {
                return ResourceManager.GetString("PRG_ADDRESS_COLLAPSE", resourceCulture);
            }
        }
        
        public static string PRG_Address_Edit {
            get {
                return ResourceManager.GetString("PRG_Address_Edit", resourceCulture);
            }
        }
        
        public static string PRG_Address_Edit_Confirm_Abort {
            get {
                return ResourceManager.GetString("PRG_Address_Edit_Confirm_Abort", resourceCulture);
            }
        }
        
        public static string PRG_ADDRESS_EXPAND {
            get {
                return ResourceManager.GetString("PRG_ADDRESS_EXPAND", resourceCulture);
            }
        }
        
        public static string PRG_AddressCommentAddress {
            get {
                return ResourceManager.GetString("PRG_AddressCommentAddress", resourceCulture);
            }
        }
        
        public static string PRG_AddressCommentAlreadyExists {
            get {
                return ResourceManager.GetString("PRG_AddressCommentAlreadyExists", resourceCulture);
            }
        }
        
        public static string PRG_AddressCommentBitNumber {
            get {
                return ResourceManager.GetString("PRG_AddressCommentBitNumber", resourceCulture);
            }
        }
        
        public static string PRG_AddressCommentCount {
            get {
                return ResourceManager.GetString("PRG_AddressCommentCount", resourceCulture);
            }
        }
        
        public static string PRG_AddressCommentCountBelow100 {
            get {
                return ResourceManager.GetString("PRG_AddressCommentCountBelow100", resourceCulture);
            }
        }
        
        public static string PRG_AddressCommentNoMatchItem {
            get {
                return ResourceManager.GetString("PRG_AddressCommentNoMatchItem", resourceCulture);
            }
        }
        
        public static string PRG_AddressCommentRegister {
            get {
                return ResourceManager.GetString("PRG_AddressCommentRegister", resourceCulture);
            }
        }
        
        public static string PRG_AddressCommentSelectAddress {
            get {
                return ResourceManager.GetString("PRG_AddressCommentSelectAddress", resourceCulture);
            }
        }
        
        public static string PRG_AddressEditActivate {
            get {
                return ResourceManager.GetString("PRG_AddressEditActivate", resourceCulture);
            }
        }
        
        public static string PRG_AddressEditAll {
            get {
                return ResourceManager.GetString("PRG_AddressEditAll", resourceCulture);
            }
        }
        
        public static string PRG_AddressEditAskClear {
            get {
                return ResourceManager.GetString("PRG_AddressEditAskClear", resourceCulture);
            }
        }
        
        public static string PRG_AddressEditClear {
            get {
                return ResourceManager.GetString("PRG_AddressEditClear", resourceCulture);
            }
        }
        
        public static string PRG_AddressEditClearCompleted {
            get {
                return ResourceManager.GetString("PRG_AddressEditClearCompleted", resourceCulture);
            }
        }
        
        public static string PRG_AddressEditEnd {
            get {
                return ResourceManager.GetString("PRG_AddressEditEnd", resourceCulture);
            }
        }
        
        public static string PRG_AddressEditFormat {
            get {
                return ResourceManager.GetString("PRG_AddressEditFormat", resourceCulture);
            }
        }
        
        public static string PRG_AddressEditLength {
            get {
                return ResourceManager.GetString("PRG_AddressEditLength", resourceCulture);
            }
        }
        
        public static string PRG_AddressEditPart {
            get {
                return ResourceManager.GetString("PRG_AddressEditPart", resourceCulture);
            }
        }
        
        public static string PRG_AddressEditRead {
            get {
                return ResourceManager.GetString("PRG_AddressEditRead", resourceCulture);
            }
        }
        
        public static string PRG_AddressEditSettingRange {
            get {
                return ResourceManager.GetString("PRG_AddressEditSettingRange", resourceCulture);
            }
        }
        
        public static string PRG_AddressEditStart {
            get {
                return ResourceManager.GetString("PRG_AddressEditStart", resourceCulture);
            }
        }
        
        public static string PRG_AddressEditTransfer {
            get {
                return ResourceManager.GetString("PRG_AddressEditTransfer", resourceCulture);
            }
        }
        
        public static string PRG_AddressEditTransferCompleted {
            get {
                return ResourceManager.GetString("PRG_AddressEditTransferCompleted", resourceCulture);
            }
        }
        
        public static string PRG_AddressEditTransferFailed {
            get {
                return ResourceManager.GetString("PRG_AddressEditTransferFailed", resourceCulture);
            }
        }
        
        public static string PRG_AddressEditWrite {
            get {
                return ResourceManager.GetString("PRG_AddressEditWrite", resourceCulture);
            }
        }
        
        public static string PRG_AddressMode {
            get {
                return ResourceManager.GetString("PRG_AddressMode", resourceCulture);
            }
        }
        
        public static string PRG_AddressNotAvailable {
            get {
                return ResourceManager.GetString("PRG_AddressNotAvailable", resourceCulture);
            }
        }
        
        public static string PRG_AddressReferenceSegment {
            get {
                return ResourceManager.GetString("PRG_AddressReferenceSegment", resourceCulture);
            }
        }
        
        public static string PRG_AddressReferenceSize {
            get {
                return ResourceManager.GetString("PRG_AddressReferenceSize", resourceCulture);
            }
        }
        
        public static string PRG_AddressUsageIsntUsed {
            get {
                return ResourceManager.GetString("PRG_AddressUsageIsntUsed", resourceCulture);
            }
        }
        
        public static string PRG_Addstep {
            get {
                return ResourceManager.GetString("PRG_Addstep", resourceCulture);
            }
        }
        
        public static string PRG_AddTask {
            get {
                return ResourceManager.GetString("PRG_AddTask", resourceCulture);
            }
        }
        
        public static string PRG_AddTran {
            get {
                return ResourceManager.GetString("PRG_AddTran", resourceCulture);
            }
        }
        
        public static string PRG_AddTransition {
            get {
                return ResourceManager.GetString("PRG_AddTransition", resourceCulture);
            }
        }
        
        public static string PRG_AddVariable {
            get {
                return ResourceManager.GetString("PRG_AddVariable", resourceCulture);
            }
        }
        
        public static string PRG_AddWatchToDataLogger {
            get {
                return ResourceManager.GetString("PRG_AddWatchToDataLogger", resourceCulture);
            }
        }
        
        public static string PRG_AddWatchToMonitorTable {
            get {
                return ResourceManager.GetString("PRG_AddWatchToMonitorTable", resourceCulture);
            }
        }
        
        public static string PRG_AddWatchToOscilloscopse {
            get {
                return ResourceManager.GetString("PRG_AddWatchToOscilloscopse", resourceCulture);
            }
        }
        
        public static string PRG_ALIAS_FOR {
            get {
                return ResourceManager.GetString("PRG_ALIAS_FOR", resourceCulture);
            }
        }
        
        public static string PRG_ALIAS_NAME {
            get {
                return ResourceManager.GetString("PRG_ALIAS_NAME", resourceCulture);
            }
        }
        
        public static string PRG_AND {
            get {
                return ResourceManager.GetString("PRG_AND", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ABS {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ABS", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ABS_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ABS_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ABSD {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ABSD", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ABSD_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ABSD_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ABSD_N {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ABSD_N", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ABSD_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ABSD_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ABSD_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ABSD_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ABSR {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ABSR", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ABSR_D1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ABSR_D1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ABSR_D2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ABSR_D2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ABSR_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ABSR_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ACOS {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ACOS", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ACOS_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ACOS_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ACOS_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ACOS_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ADD {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ADD", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ADD_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ADD_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ADD_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ADD_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ADD_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ADD_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ALT {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ALT", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ALT_D {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ALT_D", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_AN {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_AN", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_AN_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_AN_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_AN_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_AN_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDF {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDF", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDF_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDF_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDLessThan {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDLessThan", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDLessThan_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDLessThan_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDLessThan_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDLessThan_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDLessThanEqual {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDLessThanEqual", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDLessThanEqual_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDLessThanEqual_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDLessThanEqual_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDLessThanEqual_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDMoreThan {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDMoreThan", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDMoreThan_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDMoreThan_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDMoreThan_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDMoreThan_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDMoreThanEqual {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDMoreThanEqual", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDMoreThanEqual_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDMoreThanEqual_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDMoreThanEqual_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDMoreThanEqual_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDN {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDN", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDN_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDN_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDNotEqual {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDNotEqual", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDNotEqual_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDNotEqual_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDNotEqual_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDNotEqual_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDP {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDP", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDP_S {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDP_S", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDZEqual {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDZEqual", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDZEqual_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDZEqual_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDZEqual_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDZEqual_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDZEqual_S3 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDZEqual_S3", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDZLessThan {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDZLessThan", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDZLessThan_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDZLessThan_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDZLessThan_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDZLessThan_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDZLessThan_S3 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDZLessThan_S3", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDZLessThanEqual {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDZLessThanEqual", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDZLessThanEqual_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDZLessThanEqual_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDZLessThanEqual_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDZLessThanEqual_S2", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDZLessThanEqual_S3 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDZLessThanEqual_S3", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDZMoreThan {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDZMoreThan", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDZMoreThan_S1 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDZMoreThan_S1", resourceCulture);
            }
        }
        
        public static string PRG_API_CMNT_ANDZMoreThan_S2 {
            get {
                return ResourceManager.GetString("PRG_API_CMNT_ANDZMoreThan_S2", resourceCulture);
            }
        }
    }
}
