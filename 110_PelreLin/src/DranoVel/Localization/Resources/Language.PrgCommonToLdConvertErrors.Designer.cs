namespace PelreLin.DranoVel.Localization.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Language {
        
        public static string PRG_E_COMMON_FUNCTION_BLOCK_CALL_LIMIT_AS300 {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_FUNCTION_BLOCK_CALL_LIMIT_AS300", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_FUNCTION_BLOCK_INS_NOT_EXIST {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_FUNCTION_BLOCK_INS_NOT_EXIST", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_FUNCTION_BLOCK_NOT_EXIST {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_FUNCTION_BLOCK_NOT_EXIST", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_FUNCTION_BLOCK_NOT_INCONSISTENT {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_FUNCTION_BLOCK_NOT_INCONSISTENT", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_FUNCTION_BLOCK_NOT_SUPPORT_INST {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_FUNCTION_BLOCK_NOT_SUPPORT_INST", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_FUNCTION_BLOCK_POSITION {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_FUNCTION_BLOCK_POSITION", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_FUNCTION_BLOCK_RECURSIVE {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_FUNCTION_BLOCK_RECURSIVE", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_FUNCTION_NOT_EXIST {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_FUNCTION_NOT_EXIST", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_LABEL_POSITION {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_LABEL_POSITION", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_MC_MCR_NEED_PAIRED {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_MC_MCR_NEED_PAIRED", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_NETWORK_MUST_HAS_ONE_OUTPUT {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_NETWORK_MUST_HAS_ONE_OUTPUT", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_NO_ACTIVE_POU {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_NO_ACTIVE_POU", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_NO_FUNCTION_BLOCK_IN_TRANSITION {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_NO_FUNCTION_BLOCK_IN_TRANSITION", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_NO_FUNCTION_IN_TRANSITION {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_NO_FUNCTION_IN_TRANSITION", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_NO_LABEL_IN_TRANSITION {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_NO_LABEL_IN_TRANSITION", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_NO_OUTPUT_FOR_FUNCTION_BLOCK {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_NO_OUTPUT_FOR_FUNCTION_BLOCK", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_NO_OUTPUT_IN_TRANSITION {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_NO_OUTPUT_IN_TRANSITION", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_NOT_ALLOW_BOOLType {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_NOT_ALLOW_BOOLType", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_NOT_SUPPORT_INLINE_ST {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_NOT_SUPPORT_INLINE_ST", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_ONLY_ALLOW_DEVICE_D_M {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_ONLY_ALLOW_DEVICE_D_M", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_ONLY_ONE_NETWORK_IN_TRANSITION {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_ONLY_ONE_NETWORK_IN_TRANSITION", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_POINTER_TYPE_INOUTPIN_DEVICE_EMPTY {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_POINTER_TYPE_INOUTPIN_DEVICE_EMPTY", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_PROGRAM_NOT_SUPPORT_INST {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_PROGRAM_NOT_SUPPORT_INST", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_VARIABLE_NOT_EXIST {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_VARIABLE_NOT_EXIST", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_VARIABLE_NOT_WRITABLE {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_VARIABLE_NOT_WRITABLE", resourceCulture);
            }
        }
        
        public static string PRG_E_COMMON_WRONG_LABEL_DECLARATION {
            get {
                return ResourceManager.GetString("PRG_E_COMMON_WRONG_LABEL_DECLARATION", resourceCulture);
            }
        }
        
        public static string PRG_E_DATE_TYPE_NOT_MATCH {
            get {
                return ResourceManager.GetString("PRG_E_DATE_TYPE_NOT_MATCH", resourceCulture);
            }
        }
        
        public static string PRG_E_DUT_ArrayDeclareError {
            get {
                return ResourceManager.GetString("PRG_E_DUT_ArrayDeclareError", resourceCulture);
            }
        }
        
        public static string PRG_E_DUT_Begin {
            get {
                return ResourceManager.GetString("PRG_E_DUT_Begin", resourceCulture);
            }
        }
        
        public static string PRG_E_DUT_CannotRecognizeTokens {
            get {
                return ResourceManager.GetString("PRG_E_DUT_CannotRecognizeTokens", resourceCulture);
            }
        }
        
        public static string PRG_E_DUT_DeclareRangeError {
            get {
                return ResourceManager.GetString("PRG_E_DUT_DeclareRangeError", resourceCulture);
            }
        }
        
        public static string PRG_E_DUT_DeclareRecursiveRefError {
            get {
                return ResourceManager.GetString("PRG_E_DUT_DeclareRecursiveRefError", resourceCulture);
            }
        }
        
        public static string PRG_E_DUT_DuplicateError {
            get {
                return ResourceManager.GetString("PRG_E_DUT_DuplicateError", resourceCulture);
            }
        }
        
        public static string PRG_E_DUT_DuplicateMember {
            get {
                return ResourceManager.GetString("PRG_E_DUT_DuplicateMember", resourceCulture);
            }
        }
        
        public static string PRG_E_DUT_DutNodeNameSyncError {
            get {
                return ResourceManager.GetString("PRG_E_DUT_DutNodeNameSyncError", resourceCulture);
            }
        }
        
        public static string PRG_E_DUT_End {
            get {
                return ResourceManager.GetString("PRG_E_DUT_End", resourceCulture);
            }
        }
        
        public static string PRG_E_DUT_EnumMemberValueRangeError {
            get {
                return ResourceManager.GetString("PRG_E_DUT_EnumMemberValueRangeError", resourceCulture);
            }
        }
        
        public static string PRG_E_DUT_IsNotInteger {
            get {
                return ResourceManager.GetString("PRG_E_DUT_IsNotInteger", resourceCulture);
            }
        }
        
        public static string PRG_E_DUT_LostCommentEndTag {
            get {
                return ResourceManager.GetString("PRG_E_DUT_LostCommentEndTag", resourceCulture);
            }
        }
        
        public static string PRG_E_DUT_MissingSpecificName {
            get {
                return ResourceManager.GetString("PRG_E_DUT_MissingSpecificName", resourceCulture);
            }
        }
        
        public static string PRG_E_DUT_MissingTokens {
            get {
                return ResourceManager.GetString("PRG_E_DUT_MissingTokens", resourceCulture);
            }
        }
        
        public static string PRG_E_DUT_NeedMoreTokens {
            get {
                return ResourceManager.GetString("PRG_E_DUT_NeedMoreTokens", resourceCulture);
            }
        }
        
        public static string PRG_E_DUT_NotLegalNaming {
            get {
                return ResourceManager.GetString("PRG_E_DUT_NotLegalNaming", resourceCulture);
            }
        }
        
        public static string PRG_E_DUT_NotValidFormat {
            get {
                return ResourceManager.GetString("PRG_E_DUT_NotValidFormat", resourceCulture);
            }
        }
        
        public static string PRG_E_DUT_SyntaxError {
            get {
                return ResourceManager.GetString("PRG_E_DUT_SyntaxError", resourceCulture);
            }
        }
        
        public static string PRG_E_EnumTypeNotAllowed {
            get {
                return ResourceManager.GetString("PRG_E_EnumTypeNotAllowed", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_FUNCTION_BLOCK_INPUT_TYPE_MUST_BOOLEAN {
            get {
                return ResourceManager.GetString("PRG_E_FBD_FUNCTION_BLOCK_INPUT_TYPE_MUST_BOOLEAN", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_FUNCTION_BLOCK_OUTPUT_TYPE_MUST_BOOLEAN {
            get {
                return ResourceManager.GetString("PRG_E_FBD_FUNCTION_BLOCK_OUTPUT_TYPE_MUST_BOOLEAN", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_FUNCTION_INPUT_NO_NEGATION {
            get {
                return ResourceManager.GetString("PRG_E_FBD_FUNCTION_INPUT_NO_NEGATION", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_FUNCTION_INPUT_NO_PULSE {
            get {
                return ResourceManager.GetString("PRG_E_FBD_FUNCTION_INPUT_NO_PULSE", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_FUNCTION_INPUT_NO_SET_RESET {
            get {
                return ResourceManager.GetString("PRG_E_FBD_FUNCTION_INPUT_NO_SET_RESET", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_FUNCTION_OUTPUT_NO_NEGATION {
            get {
                return ResourceManager.GetString("PRG_E_FBD_FUNCTION_OUTPUT_NO_NEGATION", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_INPUT_DEVICE_MUST_BIT {
            get {
                return ResourceManager.GetString("PRG_E_FBD_INPUT_DEVICE_MUST_BIT", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_INPUT_TOO_COMPLEX {
            get {
                return ResourceManager.GetString("PRG_E_FBD_INPUT_TOO_COMPLEX", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_INPUT_TYPE_MUST_BOOLEAN {
            get {
                return ResourceManager.GetString("PRG_E_FBD_INPUT_TYPE_MUST_BOOLEAN", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_MC_MCR_MUST_BE_PAIRED {
            get {
                return ResourceManager.GetString("PRG_E_FBD_MC_MCR_MUST_BE_PAIRED", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_MC_MCR_MUST_BE_PAIRED_WITH_SAME_N {
            get {
                return ResourceManager.GetString("PRG_E_FBD_MC_MCR_MUST_BE_PAIRED_WITH_SAME_N", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_MC_MCR_PARAMETER_MUST_BE_N {
            get {
                return ResourceManager.GetString("PRG_E_FBD_MC_MCR_PARAMETER_MUST_BE_N", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_NO_AND_OR_OPERATION_WITH_INV {
            get {
                return ResourceManager.GetString("PRG_E_FBD_NO_AND_OR_OPERATION_WITH_INV", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_NO_BOOL_ASSIGN_WITH_INV {
            get {
                return ResourceManager.GetString("PRG_E_FBD_NO_BOOL_ASSIGN_WITH_INV", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_NO_BOOL_ASSIGN_WITH_SET {
            get {
                return ResourceManager.GetString("PRG_E_FBD_NO_BOOL_ASSIGN_WITH_SET", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_NO_BOOL_WORD_ASSIGN_WITH_RST {
            get {
                return ResourceManager.GetString("PRG_E_FBD_NO_BOOL_WORD_ASSIGN_WITH_RST", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_ONLY_ONE_DI_IN_NETWORK {
            get {
                return ResourceManager.GetString("PRG_E_FBD_ONLY_ONE_DI_IN_NETWORK", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_ONLY_ONE_EI_IN_NETWORK {
            get {
                return ResourceManager.GetString("PRG_E_FBD_ONLY_ONE_EI_IN_NETWORK", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_ONLY_ONE_MCR_IN_NETWORK {
            get {
                return ResourceManager.GetString("PRG_E_FBD_ONLY_ONE_MCR_IN_NETWORK", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_OUTPUT_DEVICE_MUST_BIT {
            get {
                return ResourceManager.GetString("PRG_E_FBD_OUTPUT_DEVICE_MUST_BIT", resourceCulture);
            }
        }
        
        public static string PRG_E_FBD_OUTPUT_TYPE_MUST_BOOLEAN {
            get {
                return ResourceManager.GetString("PRG_E_FBD_OUTPUT_TYPE_MUST_BOOLEAN", resourceCulture);
            }
        }
        
        public static string PRG_E_GNU_C_ALLOCATE_MEMORY_FAILURE {
            get {
                return ResourceManager.GetString("PRG_E_GNU_C_ALLOCATE_MEMORY_FAILURE", resourceCulture);
            }
        }
        
        public static string PRG_E_GNU_C_CAN_NOT_DOWNLOAD_TO_SIMULATOR {
            get {
                return ResourceManager.GetString("PRG_E_GNU_C_CAN_NOT_DOWNLOAD_TO_SIMULATOR", resourceCulture);
            }
        }
        
        public static string PRG_E_GNU_C_CANNOT_FIND_FUNCTION_ADDRESS {
            get {
                return ResourceManager.GetString("PRG_E_GNU_C_CANNOT_FIND_FUNCTION_ADDRESS", resourceCulture);
            }
        }
        
        public static string PRG_E_GNU_C_CANNOT_SUPPORTED_IN_THIS_FIRMWARE_VER {
            get {
                return ResourceManager.GetString("PRG_E_GNU_C_CANNOT_SUPPORTED_IN_THIS_FIRMWARE_VER", resourceCulture);
            }
        }
        
        public static string PRG_E_GNU_C_CANT_CREATE_CFB_INSTANCE {
            get {
                return ResourceManager.GetString("PRG_E_GNU_C_CANT_CREATE_CFB_INSTANCE", resourceCulture);
            }
        }
        
        public static string PRG_E_GNU_C_CANT_SAVE_MAP_TO_POU {
            get {
                return ResourceManager.GetString("PRG_E_GNU_C_CANT_SAVE_MAP_TO_POU", resourceCulture);
            }
        }
        
        public static string PRG_E_GNU_C_COMPILE_FAILURE {
            get {
                return ResourceManager.GetString("PRG_E_GNU_C_COMPILE_FAILURE", resourceCulture);
            }
        }
        
        public static string PRG_E_GNU_C_COPY_FILE_FAILURE {
            get {
                return ResourceManager.GetString("PRG_E_GNU_C_COPY_FILE_FAILURE", resourceCulture);
            }
        }
        
        public static string PRG_E_GNU_C_CREATE_C_OUTPUT_FILE_PATH_FAILURE {
            get {
                return ResourceManager.GetString("PRG_E_GNU_C_CREATE_C_OUTPUT_FILE_PATH_FAILURE", resourceCulture);
            }
        }
        
        public static string PRG_E_GNU_C_CREATE_C_SIMULATOR_FILE_FAILURE {
            get {
                return ResourceManager.GetString("PRG_E_GNU_C_CREATE_C_SIMULATOR_FILE_FAILURE", resourceCulture);
            }
        }
        
        public static string PRG_E_GNU_C_CREATE_C_SOURCE_FILE_PATH_FAILURE {
            get {
                return ResourceManager.GetString("PRG_E_GNU_C_CREATE_C_SOURCE_FILE_PATH_FAILURE", resourceCulture);
            }
        }
        
        public static string PRG_E_GNU_C_DOES_NOT_SUPPORT_IN_SIMULATOR {
            get {
                return ResourceManager.GetString("PRG_E_GNU_C_DOES_NOT_SUPPORT_IN_SIMULATOR", resourceCulture);
            }
        }
        
        public static string PRG_E_GNU_C_FILE_NAME_CONFLICT {
            get {
                return ResourceManager.GetString("PRG_E_GNU_C_FILE_NAME_CONFLICT", resourceCulture);
            }
        }
        
        public static string PRG_E_GNU_C_REACH_EXCHANGE_AREA_LIMIT {
            get {
                return ResourceManager.GetString("PRG_E_GNU_C_REACH_EXCHANGE_AREA_LIMIT", resourceCulture);
            }
        }
        
        public static string PRG_E_GNU_C_REACH_RAM_LIMIT {
            get {
                return ResourceManager.GetString("PRG_E_GNU_C_REACH_RAM_LIMIT", resourceCulture);
            }
        }
        
        public static string PRG_E_GNU_C_REACH_ROM_LIMIT {
            get {
                return ResourceManager.GetString("PRG_E_GNU_C_REACH_ROM_LIMIT", resourceCulture);
            }
        }
        
        public static string PRG_E_GNU_C_SIMULATOR_COMPILE_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_GNU_C_SIMULATOR_COMPILE_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_IdentifierTooLong {
            get {
                return ResourceManager.GetString("PRG_E_IdentifierTooLong", resourceCulture);
            }
        }
        
        public static string PRG_E_IdentifierWithMultipleUnderscoresIsNotAllowed {
            get {
                return ResourceManager.GetString("PRG_E_IdentifierWithMultipleUnderscoresIsNotAllowed", resourceCulture);
            }
        }
        
        public static string PRG_E_IdentifierWithTrailingUnderscoreIsNotAllowed {
            get {
                return ResourceManager.GetString("PRG_E_IdentifierWithTrailingUnderscoreIsNotAllowed", resourceCulture);
            }
        }
        
        public static string PRG_E_IEC_API_PIN_CHK_INPUT_LARGER_THAN_OUTPUT {
            get {
                return ResourceManager.GetString("PRG_E_IEC_API_PIN_CHK_INPUT_LARGER_THAN_OUTPUT", resourceCulture);
            }
        }
        
        public static string PRG_E_IEC_API_PIN_CHK_INPUT_OUTPUT_TYPE_NOT_MATCH {
            get {
                return ResourceManager.GetString("PRG_E_IEC_API_PIN_CHK_INPUT_OUTPUT_TYPE_NOT_MATCH", resourceCulture);
            }
        }
        
        public static string PRG_E_IL_FUNCTION_BLOCK_DECLARE_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_IL_FUNCTION_BLOCK_DECLARE_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_IL_FUNCTION_DECLARE_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_IL_FUNCTION_DECLARE_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_IL_INCONSISTENT_PARA_AMOUNT {
            get {
                return ResourceManager.GetString("PRG_E_IL_INCONSISTENT_PARA_AMOUNT", resourceCulture);
            }
        }
        
        public static string PRG_E_IL_INCORRECT_TRANS_PARA {
            get {
                return ResourceManager.GetString("PRG_E_IL_INCORRECT_TRANS_PARA", resourceCulture);
            }
        }
        
        public static string PRG_E_IL_INPUT_DEVICE_MUST_BIT {
            get {
                return ResourceManager.GetString("PRG_E_IL_INPUT_DEVICE_MUST_BIT", resourceCulture);
            }
        }
        
        public static string PRG_E_IL_INPUT_TYPE_MUST_BOOLEAN {
            get {
                return ResourceManager.GetString("PRG_E_IL_INPUT_TYPE_MUST_BOOLEAN", resourceCulture);
            }
        }
        
        public static string PRG_E_IL_MULTIPLE_TRANS {
            get {
                return ResourceManager.GetString("PRG_E_IL_MULTIPLE_TRANS", resourceCulture);
            }
        }
        
        public static string PRG_E_IL_NO_TRANS {
            get {
                return ResourceManager.GetString("PRG_E_IL_NO_TRANS", resourceCulture);
            }
        }
        
        public static string PRG_E_IL_OUTPUT_DEVICE_MUST_BIT {
            get {
                return ResourceManager.GetString("PRG_E_IL_OUTPUT_DEVICE_MUST_BIT", resourceCulture);
            }
        }
        
        public static string PRG_E_IL_OUTPUT_TYPE_MUST_BOOLEAN {
            get {
                return ResourceManager.GetString("PRG_E_IL_OUTPUT_TYPE_MUST_BOOLEAN", resourceCulture);
            }
        }
        
        public static string PRG_E_IL_UNKNOWN_INSTRUCTION {
            get {
                return ResourceManager.GetString("PRG_E_IL_UNKNOWN_INSTRUCTION", resourceCulture);
            }
        }
        
        public static string PRG_E_INPUT_SIZE_LARGER_THAN_OUTPUT_SIZE {
            get {
                return ResourceManager.GetString("PRG_E_INPUT_SIZE_LARGER_THAN_OUTPUT_SIZE", resourceCulture);
            }
        }
        
        public static string PRG_E_KeyWordIsNotAllowed {
            get {
                return ResourceManager.GetString("PRG_E_KeyWordIsNotAllowed", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_AH_MPS_LEVEL_LIMIT_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LD_AH_MPS_LEVEL_LIMIT_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_API_Insert_Position {
            get {
                return ResourceManager.GetString("PRG_E_LD_API_Insert_Position", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_ATMR_LOCATION_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LD_ATMR_LOCATION_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_CMPT_SUGGESTION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_CMPT_SUGGESTION", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_COMRS_SUGGESTION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_COMRS_SUGGESTION", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_DATA_EXCHANGE_SUGGESTION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_DATA_EXCHANGE_SUGGESTION", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_DEVIC_HC_SUGGESTION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_DEVIC_HC_SUGGESTION", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_DEVICE_NUMBER_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_DEVICE_NUMBER_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_DFLT_SUGGESTION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_DFLT_SUGGESTION", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_DIFFERENT_PARAMETERS {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_DIFFERENT_PARAMETERS", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_DMOV_SUGGESTION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_DMOV_SUGGESTION", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_DMOVP_SUGGESTION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_DMOVP_SUGGESTION", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_DPIDE_SUGGESTION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_DPIDE_SUGGESTION", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_DSPD_SUGGESTION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_DSPD_SUGGESTION", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_FIRST_DEVIC_FR_SUGGESTION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_FIRST_DEVIC_FR_SUGGESTION", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_FLT_SUGGESTION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_FLT_SUGGESTION", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_MANUAL_TRANSFER {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_MANUAL_TRANSFER", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_MODRW_SUGGESTION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_MODRW_SUGGESTION", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_MOV_DECORATED_VAR_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_MOV_DECORATED_VAR_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_OUTPUT_DIFFERENT_DATA_TYPE {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_OUTPUT_DIFFERENT_DATA_TYPE", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_OUTPUT_EXPRESSION_CHANGED {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_OUTPUT_EXPRESSION_CHANGED", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_RFFF_SUGGESTION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_RFFF_SUGGESTION", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_SECOND_DEVIC_FR_SUGGESTION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_SECOND_DEVIC_FR_SUGGESTION", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_VAR_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_VAR_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_API_VFDRW_SUGGESTION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_API_VFDRW_SUGGESTION", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_CARD_UTILITY_SUGGESTION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_CARD_UTILITY_SUGGESTION", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_FB_NODE_INPUT_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_FB_NODE_INPUT_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_FB_NODE_NP_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_FB_NODE_NP_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_FB_NODE_OUTPUT_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_FB_NODE_OUTPUT_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_FB_NODE_PN_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_FB_NODE_PN_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_FB_NODE_PULSE_API_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_FB_NODE_PULSE_API_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_HW_CONFIGURATION_COMMUNICATION_INFORMATION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_HW_CONFIGURATION_COMMUNICATION_INFORMATION", resourceCulture);
            }
        }
        
        public static string PRG_E_LD_CONVERT_HW_CONFIGURATION_SCANNING_INFORMATION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_HW_CONFIGURATION_SCANNING_INFORMATION", resourceCulture);
            }
        }
    }
}
