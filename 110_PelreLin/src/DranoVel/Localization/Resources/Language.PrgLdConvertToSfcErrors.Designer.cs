namespace PelreLin.DranoVel.Localization.Resources {
    public partial class Language {

        public static string PRG_E_LD_CONVERT_HWCONFIG_FUNC_CARD {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_HWCONFIG_FUNC_CARD", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_DVP_THIRD_REFERRING_HW_CONFIGURATION_WHEN_POWER_ON {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_DVP_THIRD_REFERRING_HW_CONFIGURATION_WHEN_POWER_ON", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_GET_INFORMATION_FROM_COMMUNICATION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_GET_INFORMATION_FROM_COMMUNICATION", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_MASTER_SR825_SLAVE_SR893 {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_MASTER_SR825_SLAVE_SR893", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFER_PLSR {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFER_PLSR", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFER_SPECIAL_RELAY_SM471 {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFER_SPECIAL_RELAY_SM471", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFER_TO_CARD_UTILITY_SR450_TO_SR453 {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFER_TO_CARD_UTILITY_SR450_TO_SR453", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFERRING_API {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFERRING_API", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFERRING_FILE_REGISTER {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFERRING_FILE_REGISTER", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFERRING_FILTER_SETTINGS_HW_CONFIGURATION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFERRING_FILTER_SETTINGS_HW_CONFIGURATION", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_API_DZRN {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_API_DZRN", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_BEGIN_D24000_TO_D24999 {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_BEGIN_D24000_TO_D24999", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_BEGIN_D25000_TO_D25999 {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_BEGIN_D25000_TO_D25999", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_BEGIN_D28000 {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_BEGIN_D28000", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_DATA_EXCHANGE {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_DATA_EXCHANGE", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_ONLY_COM {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_ONLY_COM", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_SET_ERROR_MESSAGES {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_SET_ERROR_MESSAGES", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_SET_FUNCTION_CARD {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_SET_FUNCTION_CARD", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_SET_TRIGGERING_CONDITION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_SET_TRIGGERING_CONDITION", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_SUPPORT_ANALOGY_CARD {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_SUPPORT_ANALOGY_CARD", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_WHEN_POWER_ON {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_WHEN_POWER_ON", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFERRING_SPECIAL_REGISTER {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFERRING_SPECIAL_REGISTER", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFERRING_SPECIAL_REGISTER_FROM_POSITION_PLANNING_TABLE {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFERRING_SPECIAL_REGISTER_FROM_POSITION_PLANNING_TABLE", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_REFERRING_SPECIAL_RELAY {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_REFERRING_SPECIAL_RELAY", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_MANUALLY_USING_HW_CONFIGURATION_SUPPORT_COMMUNICATION_CARD {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_MANUALLY_USING_HW_CONFIGURATION_SUPPORT_COMMUNICATION_CARD", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_NODE_FAILING_EDGE_TRIGGER_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_NODE_FAILING_EDGE_TRIGGER_ERROR", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_NODE_RISING_EDGE_TRIGGER_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_NODE_RISING_EDGE_TRIGGER_ERROR", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_NOT_SUPPORTED_API_DCLLM {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_NOT_SUPPORTED_API_DCLLM", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_NOT_SUPPORTED_API_DSPD {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_NOT_SUPPORTED_API_DSPD", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_NOT_SUPPORTED_DEBUG_ONLY {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_NOT_SUPPORTED_DEBUG_ONLY", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_NOT_SUPPORTED_DVP_THIRD_API_DCLLM {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_NOT_SUPPORTED_DVP_THIRD_API_DCLLM", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_NOT_SUPPORTED_DVP_THIRD_API_DSPD {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_NOT_SUPPORTED_DVP_THIRD_API_DSPD", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_NOT_SUPPORTED_DVP_THIRD_HAS_BULIT_COM {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_NOT_SUPPORTED_DVP_THIRD_HAS_BULIT_COM", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_NOT_SUPPORTED_DVP_THIRD_INSTEAD_E_DEVICE {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_NOT_SUPPORTED_DVP_THIRD_INSTEAD_E_DEVICE", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_NOT_SUPPORTED_DVP_THIRD_LEFT_SIDE_MODULE {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_NOT_SUPPORTED_DVP_THIRD_LEFT_SIDE_MODULE", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_NOT_SUPPORTED_DVP_THIRD_LEFT_SIDE_MODULE_SM {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_NOT_SUPPORTED_DVP_THIRD_LEFT_SIDE_MODULE_SM", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_NOT_SUPPORTED_INSTEAD_E_DEVICE {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_NOT_SUPPORTED_INSTEAD_E_DEVICE", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_NOT_SUPPORTED_RIGHT_SIDE_MODULE {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_NOT_SUPPORTED_RIGHT_SIDE_MODULE", resourceCulture);
            }
        }

        public static string PRG_E_LD_CONVERT_SFC_LANGUAGE_SUGGESTION {
            get {
                return ResourceManager.GetString("PRG_E_LD_CONVERT_SFC_LANGUAGE_SUGGESTION", resourceCulture);
            }
        }

        public static string PRG_E_LD_DVP_BASIC_INST_E_Qualifier_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LD_DVP_BASIC_INST_E_Qualifier_ERROR", resourceCulture);
            }
        }

        public static string PRG_E_LD_DVP_MPS_LEVEL_LIMIT_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LD_DVP_MPS_LEVEL_LIMIT_ERROR", resourceCulture);
            }
        }

        public static string PRG_E_LD_FBNP_FBPN_EN_MUST_EXIST {
            get {
                return ResourceManager.GetString("PRG_E_LD_FBNP_FBPN_EN_MUST_EXIST", resourceCulture);
            }
        }

        public static string PRG_E_LD_FUNCTION_WITH_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LD_FUNCTION_WITH_ERROR", resourceCulture);
            }
        }

        public static string PRG_E_LD_INLINE_ST_BLOCK_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LD_INLINE_ST_BLOCK_ERROR", resourceCulture);
            }
        }

        public static string PRG_E_LD_INPUT_DEVICE_MUST_BIT {
            get {
                return ResourceManager.GetString("PRG_E_LD_INPUT_DEVICE_MUST_BIT", resourceCulture);
            }
        }

        public static string PRG_E_LD_INPUT_TYPE_MUST_BOOLEAN {
            get {
                return ResourceManager.GetString("PRG_E_LD_INPUT_TYPE_MUST_BOOLEAN", resourceCulture);
            }
        }

        public static string PRG_E_LD_INV_LOCATION_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LD_INV_LOCATION_ERROR", resourceCulture);
            }
        }

        public static string PRG_E_LD_MACRO_EN_MUST_EXIST {
            get {
                return ResourceManager.GetString("PRG_E_LD_MACRO_EN_MUST_EXIST", resourceCulture);
            }
        }

        public static string PRG_E_LD_MC_MCR_MUST_BE_PAIRED {
            get {
                return ResourceManager.GetString("PRG_E_LD_MC_MCR_MUST_BE_PAIRED", resourceCulture);
            }
        }

        public static string PRG_E_LD_MC_MCR_MUST_BE_PAIRED_WITH_SAME_N {
            get {
                return ResourceManager.GetString("PRG_E_LD_MC_MCR_MUST_BE_PAIRED_WITH_SAME_N", resourceCulture);
            }
        }

        public static string PRG_E_LD_MC_MCR_PARAMETER_MUST_BE_N {
            get {
                return ResourceManager.GetString("PRG_E_LD_MC_MCR_PARAMETER_MUST_BE_N", resourceCulture);
            }
        }

        public static string PRG_E_LD_MPS_EN_MUST_EXIST {
            get {
                return ResourceManager.GetString("PRG_E_LD_MPS_EN_MUST_EXIST", resourceCulture);
            }
        }

        public static string PRG_E_LD_MPS_STRUCTURE_INVALID {
            get {
                return ResourceManager.GetString("PRG_E_LD_MPS_STRUCTURE_INVALID", resourceCulture);
            }
        }

        public static string PRG_E_LD_NO_AND_OR_OPERATION_WITH_INV {
            get {
                return ResourceManager.GetString("PRG_E_LD_NO_AND_OR_OPERATION_WITH_INV", resourceCulture);
            }
        }

        public static string PRG_E_LD_NO_LABEL_IN_First_NETWORK_FB {
            get {
                return ResourceManager.GetString("PRG_E_LD_NO_LABEL_IN_First_NETWORK_FB", resourceCulture);
            }
        }

        public static string PRG_E_LD_NO_LABEL_IN_MCR {
            get {
                return ResourceManager.GetString("PRG_E_LD_NO_LABEL_IN_MCR", resourceCulture);
            }
        }

        public static string PRG_E_LD_NOT_SUPPORTED_REFERRING_HW_CONFIGURATION {
            get {
                return ResourceManager.GetString("PRG_E_LD_NOT_SUPPORTED_REFERRING_HW_CONFIGURATION", resourceCulture);
            }
        }

        public static string PRG_E_LD_NP_PN_EN_MUST_EXIST {
            get {
                return ResourceManager.GetString("PRG_E_LD_NP_PN_EN_MUST_EXIST", resourceCulture);
            }
        }

        public static string PRG_E_LD_ONLY_ONE_API_IN_NETWORK {
            get {
                return ResourceManager.GetString("PRG_E_LD_ONLY_ONE_API_IN_NETWORK", resourceCulture);
            }
        }

        public static string PRG_E_LD_ONLY_ONE_DI_IN_NETWORK {
            get {
                return ResourceManager.GetString("PRG_E_LD_ONLY_ONE_DI_IN_NETWORK", resourceCulture);
            }
        }

        public static string PRG_E_LD_ONLY_ONE_EI_IN_NETWORK {
            get {
                return ResourceManager.GetString("PRG_E_LD_ONLY_ONE_EI_IN_NETWORK", resourceCulture);
            }
        }

        public static string PRG_E_LD_ONLY_ONE_FOR_IN_NETWORK {
            get {
                return ResourceManager.GetString("PRG_E_LD_ONLY_ONE_FOR_IN_NETWORK", resourceCulture);
            }
        }

        public static string PRG_E_LD_ONLY_ONE_MCR_IN_NETWORK {
            get {
                return ResourceManager.GetString("PRG_E_LD_ONLY_ONE_MCR_IN_NETWORK", resourceCulture);
            }
        }

        public static string PRG_E_LD_ONLY_ONE_NEXT_IN_NETWORK {
            get {
                return ResourceManager.GetString("PRG_E_LD_ONLY_ONE_NEXT_IN_NETWORK", resourceCulture);
            }
        }

        public static string PRG_E_LD_ONLY_ONE_RET_IN_NETWORK {
            get {
                return ResourceManager.GetString("PRG_E_LD_ONLY_ONE_RET_IN_NETWORK", resourceCulture);
            }
        }

        public static string PRG_E_LD_ONLY_ONE_RET_IN_POU {
            get {
                return ResourceManager.GetString("PRG_E_LD_ONLY_ONE_RET_IN_POU", resourceCulture);
            }
        }

        public static string PRG_E_LD_ONLY_ONE_STL_IN_NETWORK {
            get {
                return ResourceManager.GetString("PRG_E_LD_ONLY_ONE_STL_IN_NETWORK", resourceCulture);
            }
        }

        public static string PRG_E_LD_OUTPUT_DEVICE_MUST_BIT {
            get {
                return ResourceManager.GetString("PRG_E_LD_OUTPUT_DEVICE_MUST_BIT", resourceCulture);
            }
        }

        public static string PRG_E_LD_OUTPUT_TYPE_MUST_BOOLEAN {
            get {
                return ResourceManager.GetString("PRG_E_LD_OUTPUT_TYPE_MUST_BOOLEAN", resourceCulture);
            }
        }

        public static string PRG_E_LD_P_LABEL_REPEAT_USAGE {
            get {
                return ResourceManager.GetString("PRG_E_LD_P_LABEL_REPEAT_USAGE", resourceCulture);
            }
        }

        public static string PRG_E_LD_POU_MUST_BE_END_WITH_RET {
            get {
                return ResourceManager.GetString("PRG_E_LD_POU_MUST_BE_END_WITH_RET", resourceCulture);
            }
        }

        public static string PRG_E_LD_RET_MUST_BE_USED_IN_LAST_NETWORK {
            get {
                return ResourceManager.GetString("PRG_E_LD_RET_MUST_BE_USED_IN_LAST_NETWORK", resourceCulture);
            }
        }

        public static string PRG_E_LD_RET_MUST_BE_USED_WITH_STL_EXIST {
            get {
                return ResourceManager.GetString("PRG_E_LD_RET_MUST_BE_USED_WITH_STL_EXIST", resourceCulture);
            }
        }

        public static string PRG_E_LD_SFCRUN_POUNAME_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LD_SFCRUN_POUNAME_ERROR", resourceCulture);
            }
        }

        public static string PRG_E_LD_SFCRUN_STEPNAME_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LD_SFCRUN_STEPNAME_ERROR", resourceCulture);
            }
        }

        public static string PRG_E_LD_STL_PARAMETER_MUST_BE_S {
            get {
                return ResourceManager.GetString("PRG_E_LD_STL_PARAMETER_MUST_BE_S", resourceCulture);
            }
        }

        public static string PRG_E_LIBRARY_NOT_SUPPORT_HAS_BEEN_DELETED {
            get {
                return ResourceManager.GetString("PRG_E_LIBRARY_NOT_SUPPORT_HAS_BEEN_DELETED", resourceCulture);
            }
        }

        public static string PRG_E_LINK_COMMAND_TEST_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LINK_COMMAND_TEST_ERROR", resourceCulture);
            }
        }

        public static string PRG_E_LINK_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LINK_ERROR", resourceCulture);
            }
        }

        public static string PRG_E_LINK_GRAMMAR_CHECK_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_LINK_GRAMMAR_CHECK_ERROR", resourceCulture);
            }
        }

        public static string PRG_E_LINK_PROGRAM_MEMORY_SIZE_FULL {
            get {
                return ResourceManager.GetString("PRG_E_LINK_PROGRAM_MEMORY_SIZE_FULL", resourceCulture);
            }
        }

        public static string PRG_E_LINK_PROGRAM_NEED_CYCLIC_POU {
            get {
                return ResourceManager.GetString("PRG_E_LINK_PROGRAM_NEED_CYCLIC_POU", resourceCulture);
            }
        }

        public static string PRG_E_LINK_STL_OVER16000STEP {
            get {
                return ResourceManager.GetString("PRG_E_LINK_STL_OVER16000STEP", resourceCulture);
            }
        }

        public static string PRG_E_MAIN_TASK_EMPTY {
            get {
                return ResourceManager.GetString("PRG_E_MAIN_TASK_EMPTY", resourceCulture);
            }
        }

        public static string PRG_E_MEM_ACTION_DEVICE_NOT_ENOUGH {
            get {
                return ResourceManager.GetString("PRG_E_MEM_ACTION_DEVICE_NOT_ENOUGH", resourceCulture);
            }
        }

        public static string PRG_E_MEM_BIT_DEVICE_NOT_ENOUGH {
            get {
                return ResourceManager.GetString("PRG_E_MEM_BIT_DEVICE_NOT_ENOUGH", resourceCulture);
            }
        }

        public static string PRG_E_MEM_BYTE_DEVICE_NOT_ENOUGH {
            get {
                return ResourceManager.GetString("PRG_E_MEM_BYTE_DEVICE_NOT_ENOUGH", resourceCulture);
            }
        }

        public static string PRG_E_MEM_COUNTER_DEVICE_NOT_ENOUGH {
            get {
                return ResourceManager.GetString("PRG_E_MEM_COUNTER_DEVICE_NOT_ENOUGH", resourceCulture);
            }
        }

        public static string PRG_E_MEM_CPOINTER_DEVICE_NOT_ENOUGH {
            get {
                return ResourceManager.GetString("PRG_E_MEM_CPOINTER_DEVICE_NOT_ENOUGH", resourceCulture);
            }
        }

        public static string PRG_E_MEM_FB_DEVICE_NOT_ENOUGH {
            get {
                return ResourceManager.GetString("PRG_E_MEM_FB_DEVICE_NOT_ENOUGH", resourceCulture);
            }
        }

        public static string PRG_E_MEM_FB_SFC_DEVICE_NOT_ENOUGH {
            get {
                return ResourceManager.GetString("PRG_E_MEM_FB_SFC_DEVICE_NOT_ENOUGH", resourceCulture);
            }
        }

        public static string PRG_E_MEM_HCPOINTER_DEVICE_NOT_ENOUGH {
            get {
                return ResourceManager.GetString("PRG_E_MEM_HCPOINTER_DEVICE_NOT_ENOUGH", resourceCulture);
            }
        }

        public static string PRG_E_MEM_LABEL_DEVICE_NOT_ENOUGH {
            get {
                return ResourceManager.GetString("PRG_E_MEM_LABEL_DEVICE_NOT_ENOUGH", resourceCulture);
            }
        }

        public static string PRG_E_MEM_POINTER_DEVICE_NOT_ENOUGH {
            get {
                return ResourceManager.GetString("PRG_E_MEM_POINTER_DEVICE_NOT_ENOUGH", resourceCulture);
            }
        }

        public static string PRG_E_MEM_PROGRAM_DEVICE_NOT_ENOUGH {
            get {
                return ResourceManager.GetString("PRG_E_MEM_PROGRAM_DEVICE_NOT_ENOUGH", resourceCulture);
            }
        }

        public static string PRG_E_MEM_PROGRAM_RETAINED_DEVICE_NOT_ENOUGH {
            get {
                return ResourceManager.GetString("PRG_E_MEM_PROGRAM_RETAINED_DEVICE_NOT_ENOUGH", resourceCulture);
            }
        }

        public static string PRG_E_MEM_SFC_DEVICE_NOT_ENOUGH {
            get {
                return ResourceManager.GetString("PRG_E_MEM_SFC_DEVICE_NOT_ENOUGH", resourceCulture);
            }
        }

        public static string PRG_E_MEM_STEP_DEVICE_NOT_ENOUGH {
            get {
                return ResourceManager.GetString("PRG_E_MEM_STEP_DEVICE_NOT_ENOUGH", resourceCulture);
            }
        }

        public static string PRG_E_MEM_TIMER_DEVICE_NOT_ENOUGH {
            get {
                return ResourceManager.GetString("PRG_E_MEM_TIMER_DEVICE_NOT_ENOUGH", resourceCulture);
            }
        }

        public static string PRG_E_MEM_TPOINTER_DEVICE_NOT_ENOUGH {
            get {
                return ResourceManager.GetString("PRG_E_MEM_TPOINTER_DEVICE_NOT_ENOUGH", resourceCulture);
            }
        }

        public static string PRG_E_MEM_WORD_DEVICE_NOT_ENOUGH {
            get {
                return ResourceManager.GetString("PRG_E_MEM_WORD_DEVICE_NOT_ENOUGH", resourceCulture);
            }
        }

        public static string PRG_E_NETWORK_NOT_COMPLETE {
            get {
                return ResourceManager.GetString("PRG_E_NETWORK_NOT_COMPLETE", resourceCulture);
            }
        }

        public static string PRG_E_ObjectRecursion {
            get {
                return ResourceManager.GetString("PRG_E_ObjectRecursion", resourceCulture);
            }
        }

        public static string PRG_E_PIN_HAS_BEEN_DELETED {
            get {
                return ResourceManager.GetString("PRG_E_PIN_HAS_BEEN_DELETED", resourceCulture);
            }
        }

        public static string PRG_E_SFC_ACT_HAS_DUPLICATE {
            get {
                return ResourceManager.GetString("PRG_E_SFC_ACT_HAS_DUPLICATE", resourceCulture);
            }
        }

        public static string PRG_E_SFC_ACT_OR_TRANS_NOT_EXIST {
            get {
                return ResourceManager.GetString("PRG_E_SFC_ACT_OR_TRANS_NOT_EXIST", resourceCulture);
            }
        }

        public static string PRG_E_SFC_ACT_RESET_WITH_P0_P1 {
            get {
                return ResourceManager.GetString("PRG_E_SFC_ACT_RESET_WITH_P0_P1", resourceCulture);
            }
        }

        public static string PRG_E_SFC_ACT_TIME_OUT_RANGE {
            get {
                return ResourceManager.GetString("PRG_E_SFC_ACT_TIME_OUT_RANGE", resourceCulture);
            }
        }

        public static string PRG_E_SFC_ACT_WRONG_QUALIFIER {
            get {
                return ResourceManager.GetString("PRG_E_SFC_ACT_WRONG_QUALIFIER", resourceCulture);
            }
        }

        public static string PRG_E_SFC_ACTION_NO_CODE {
            get {
                return ResourceManager.GetString("PRG_E_SFC_ACTION_NO_CODE", resourceCulture);
            }
        }

        public static string PRG_E_SFC_ACTION_NOT_EXIST {
            get {
                return ResourceManager.GetString("PRG_E_SFC_ACTION_NOT_EXIST", resourceCulture);
            }
        }

        public static string PRG_E_SFC_BRANCH_UNBALANCE {
            get {
                return ResourceManager.GetString("PRG_E_SFC_BRANCH_UNBALANCE", resourceCulture);
            }
        }

        public static string PRG_E_SFC_Compiler_Error_Occure_Infinite_Loop {
            get {
                return ResourceManager.GetString("PRG_E_SFC_Compiler_Error_Occure_Infinite_Loop", resourceCulture);
            }
        }

        public static string PRG_E_SFC_COMPILER_PARSER_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_SFC_COMPILER_PARSER_ERROR", resourceCulture);
            }
        }

        public static string PRG_E_SFC_COMPILER_PARSER_ERROR_1 {
            get {
                return ResourceManager.GetString("PRG_E_SFC_COMPILER_PARSER_ERROR_1", resourceCulture);
            }
        }

        public static string PRG_E_SFC_COMPILER_PARSER_ERROR_2 {
            get {
                return ResourceManager.GetString("PRG_E_SFC_COMPILER_PARSER_ERROR_2", resourceCulture);
            }
        }

        public static string PRG_E_SFC_NO_INITIAL_NODE {
            get {
                return ResourceManager.GetString("PRG_E_SFC_NO_INITIAL_NODE", resourceCulture);
            }
        }

        public static string PRG_E_SFC_P0P1ACT_HAS_OUT {
            get {
                return ResourceManager.GetString("PRG_E_SFC_P0P1ACT_HAS_OUT", resourceCulture);
            }
        }

        public static string PRG_E_SFC_PROCESS_NOT_ONLY {
            get {
                return ResourceManager.GetString("PRG_E_SFC_PROCESS_NOT_ONLY", resourceCulture);
            }
        }

        public static string PRG_E_SFC_STEP_NAME_NOT_EXIST {
            get {
                return ResourceManager.GetString("PRG_E_SFC_STEP_NAME_NOT_EXIST", resourceCulture);
            }
        }

        public static string PRG_E_SFC_STEP_NAME_REPEAT {
            get {
                return ResourceManager.GetString("PRG_E_SFC_STEP_NAME_REPEAT", resourceCulture);
            }
        }

        public static string PRG_E_SFC_STEP_TYPE_NOT_MATCH {
            get {
                return ResourceManager.GetString("PRG_E_SFC_STEP_TYPE_NOT_MATCH", resourceCulture);
            }
        }

        public static string PRG_E_SFC_TRANSITION_EMPTY {
            get {
                return ResourceManager.GetString("PRG_E_SFC_TRANSITION_EMPTY", resourceCulture);
            }
        }
    }
}
