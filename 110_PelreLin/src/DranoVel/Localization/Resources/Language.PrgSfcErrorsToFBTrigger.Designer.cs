namespace PelreLin.DranoVel.Localization.Resources {
    public partial class Language {
        
        public static string PRG_E_SFC_TRANSITION_NOT_EXIST {
            get {
                return ResourceManager.GetString("PRG_E_SFC_TRANSITION_NOT_EXIST", resourceCulture);
            }
        }
        
        public static string PRG_E_SFC_UNIT_AT_WRONG_POSITION {
            get {
                return ResourceManager.GetString("PRG_E_SFC_UNIT_AT_WRONG_POSITION", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_BASE_CON_OUT_RANGE_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_BASE_CON_OUT_RANGE_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_DATATYPE_OPERAND_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_DATATYPE_OPERAND_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_DATATYPE_OPERATOR_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_DATATYPE_OPERATOR_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_DEVICE_CAN_NOT_USE_HERE_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_DEVICE_CAN_NOT_USE_HERE_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_DIVIDE_BY_ZERO_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_DIVIDE_BY_ZERO_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_EXIT_OUTSIDE_LOOP_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_EXIT_OUTSIDE_LOOP_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_FB_PARA_NOT_MATCH_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_FB_PARA_NOT_MATCH_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_INCONSISTENT_PARA_AMOUNT {
            get {
                return ResourceManager.GetString("PRG_E_ST_INCONSISTENT_PARA_AMOUNT", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_INVAILD_API_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_INVAILD_API_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_INVALID_CASE_PARA_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_INVALID_CASE_PARA_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_INVALID_EXPRESSION_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_INVALID_EXPRESSION_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_INVALID_FOR_PARA_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_INVALID_FOR_PARA_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_INVALID_IF_PARA_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_INVALID_IF_PARA_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_INVALID_LITERAL_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_INVALID_LITERAL_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_INVALID_REPEAT_PARA_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_INVALID_REPEAT_PARA_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_INVALID_STATEMENT_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_INVALID_STATEMENT_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_INVALID_WHILE_PARA_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_INVALID_WHILE_PARA_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_LOOP_LEVEL_LIMIT_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_LOOP_LEVEL_LIMIT_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_LOWER_BIG_THEN_UPPER_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_LOWER_BIG_THEN_UPPER_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_MISSING_ASS_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_MISSING_ASS_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_MISSING_COLON_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_MISSING_COLON_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_MISSING_DO_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_MISSING_DO_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_MISSING_ENDCASE_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_MISSING_ENDCASE_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_MISSING_ENDFOR_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_MISSING_ENDFOR_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_MISSING_ENDIF_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_MISSING_ENDIF_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_MISSING_ENDREP_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_MISSING_ENDREP_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_MISSING_ENDWHILE_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_MISSING_ENDWHILE_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_MISSING_OF_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_MISSING_OF_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_MISSING_RIGHT_PARENTHESES_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_MISSING_RIGHT_PARENTHESES_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_MISSING_SEMICO_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_MISSING_SEMICO_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_MISSING_THEN_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_MISSING_THEN_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_MISSING_TO_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_MISSING_TO_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_MISSING_UNTIL_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_MISSING_UNTIL_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_NO_COMMENT_END_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_NO_COMMENT_END_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_NO_NEED_END_SYMBOL_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_NO_NEED_END_SYMBOL_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_NO_VALID_CODE_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_NO_VALID_CODE_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_RETURN_IN_PROGRAM_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_RETURN_IN_PROGRAM_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_TYPE_VALUE_OUT_RANGE_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_TYPE_VALUE_OUT_RANGE_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_UNDEFINED_ID_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_UNDEFINED_ID_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_UNEXPECT_SYNTAX_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_UNEXPECT_SYNTAX_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_UNKNOWN_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_UNKNOWN_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_ST_UNSUPPORT_KEYWORD_ERROR {
            get {
                return ResourceManager.GetString("PRG_E_ST_UNSUPPORT_KEYWORD_ERROR", resourceCulture);
            }
        }
        
        public static string PRG_E_STEP_To_S_NOT_SUPPORTED {
            get {
                return ResourceManager.GetString("PRG_E_STEP_To_S_NOT_SUPPORTED", resourceCulture);
            }
        }
        
        public static string PRG_E_STEP_VARIABLE_USE_RETAIN {
            get {
                return ResourceManager.GetString("PRG_E_STEP_VARIABLE_USE_RETAIN", resourceCulture);
            }
        }
        
        public static string PRG_E_SYS_PGID_NOT_ENOUGH {
            get {
                return ResourceManager.GetString("PRG_E_SYS_PGID_NOT_ENOUGH", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I001 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I001", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I00X {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I00X", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I010 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I010", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I020 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I020", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I030 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I030", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I040 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I040", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I050 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I050", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I060 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I060", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I070 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I070", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I080 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I080", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I101 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I101", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I10X {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I10X", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I110 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I110", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I120 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I120", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I130 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I130", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I140 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I140", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I140_1 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I140_1", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I150 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I150", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I150_1 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I150_1", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I151 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I151", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I153 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I153", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I160 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I160", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I160_1 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I160_1", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I161 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I161", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I163 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I163", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I170 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I170", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I180 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I180", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I201 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I201", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I20X {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I20X", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I301 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I301", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I30X {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I30X", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I401 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I401", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I40X {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I40X", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I501 {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I501", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I50X {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I50X", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I60X {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I60X", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I6XX {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I6XX", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I70X {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I70X", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I7XX {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I7XX", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I8XX {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I8XX", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I90X {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I90X", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I91X {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I91X", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I92X {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I92X", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I93X {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I93X", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I94X {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I94X", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I95X {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I95X", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I96X {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I96X", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_EXTERNAL_I97X {
            get {
                return ResourceManager.GetString("PRG_E_TASK_EXTERNAL_I97X", resourceCulture);
            }
        }
        
        public static string PRG_E_Task_NoPouInCyclicTask {
            get {
                return ResourceManager.GetString("PRG_E_Task_NoPouInCyclicTask", resourceCulture);
            }
        }
        
        public static string PRG_E_Task_RedundantMode_POUS_INSIDE {
            get {
                return ResourceManager.GetString("PRG_E_Task_RedundantMode_POUS_INSIDE", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_REFERRING_COMMUNICATION_INTERRUPTION {
            get {
                return ResourceManager.GetString("PRG_E_TASK_REFERRING_COMMUNICATION_INTERRUPTION", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_REFERRING_EXTERNAL_INPUT_INTERRUPTION {
            get {
                return ResourceManager.GetString("PRG_E_TASK_REFERRING_EXTERNAL_INPUT_INTERRUPTION", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_REFERRING_EXTERNAL_INTERRUPTION {
            get {
                return ResourceManager.GetString("PRG_E_TASK_REFERRING_EXTERNAL_INTERRUPTION", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_REFERRING_HIGH_SPEED_COUNTER_INTERRUPTION {
            get {
                return ResourceManager.GetString("PRG_E_TASK_REFERRING_HIGH_SPEED_COUNTER_INTERRUPTION", resourceCulture);
            }
        }
        
        public static string PRG_E_TASK_REFERRING_TIMED_INTERRUPTION {
            get {
                return ResourceManager.GetString("PRG_E_TASK_REFERRING_TIMED_INTERRUPTION", resourceCulture);
            }
        }
        
        public static string PRG_E_Var_AddressIsNotValid {
            get {
                return ResourceManager.GetString("PRG_E_Var_AddressIsNotValid", resourceCulture);
            }
        }
        
        public static string PRG_E_Var_AddressNotMatchedWithType {
            get {
                return ResourceManager.GetString("PRG_E_Var_AddressNotMatchedWithType", resourceCulture);
            }
        }
        
        public static string PRG_E_Var_ArrayIndexMustStartFromZero {
            get {
                return ResourceManager.GetString("PRG_E_Var_ArrayIndexMustStartFromZero", resourceCulture);
            }
        }
        
        public static string PRG_E_Var_CantAssignAddress {
            get {
                return ResourceManager.GetString("PRG_E_Var_CantAssignAddress", resourceCulture);
            }
        }
        
        public static string PRG_E_Var_ExceedArrayRangeBound {
            get {
                return ResourceManager.GetString("PRG_E_Var_ExceedArrayRangeBound", resourceCulture);
            }
        }
        
        public static string PRG_E_Var_ExceedEipTagCountLimit {
            get {
                return ResourceManager.GetString("PRG_E_Var_ExceedEipTagCountLimit", resourceCulture);
            }
        }
        
        public static string PRG_E_Var_ExceedOpcuaTagCountLimit {
            get {
                return ResourceManager.GetString("PRG_E_Var_ExceedOpcuaTagCountLimit", resourceCulture);
            }
        }
        
        public static string PRG_E_Var_InitialValueIsNotValid {
            get {
                return ResourceManager.GetString("PRG_E_Var_InitialValueIsNotValid", resourceCulture);
            }
        }
        
        public static string PRG_E_Var_InitialValueNotMatchedWithType {
            get {
                return ResourceManager.GetString("PRG_E_Var_InitialValueNotMatchedWithType", resourceCulture);
            }
        }
        
        public static string PRG_E_Var_LessThanArrayLowerBound {
            get {
                return ResourceManager.GetString("PRG_E_Var_LessThanArrayLowerBound", resourceCulture);
            }
        }
        
        public static string PRG_E_Var_MaxArrayDimensionIsThree {
            get {
                return ResourceManager.GetString("PRG_E_Var_MaxArrayDimensionIsThree", resourceCulture);
            }
        }
        
        public static string PRG_E_Var_MustAssignAddress {
            get {
                return ResourceManager.GetString("PRG_E_Var_MustAssignAddress", resourceCulture);
            }
        }
        
        public static string PRG_E_Var_RetainedAddressIsNotValid {
            get {
                return ResourceManager.GetString("PRG_E_Var_RetainedAddressIsNotValid", resourceCulture);
            }
        }
        
        public static string PRG_E_Var_StringTypeInitialValueWithoutDoubleQuotes {
            get {
                return ResourceManager.GetString("PRG_E_Var_StringTypeInitialValueWithoutDoubleQuotes", resourceCulture);
            }
        }
        
        public static string PRG_E_Var_TypeIsNotDefined {
            get {
                return ResourceManager.GetString("PRG_E_Var_TypeIsNotDefined", resourceCulture);
            }
        }
        
        public static string PRG_E_Var_TypeIsNotSupported {
            get {
                return ResourceManager.GetString("PRG_E_Var_TypeIsNotSupported", resourceCulture);
            }
        }
        
        public static string PRG_E_WAS_APPLIED_ON_TASK {
            get {
                return ResourceManager.GetString("PRG_E_WAS_APPLIED_ON_TASK", resourceCulture);
            }
        }
        
        public static string PRG_ECATVar {
            get {
                return ResourceManager.GetString("PRG_ECATVar", resourceCulture);
            }
        }
        
        public static string PRG_EDIT_ITEM {
            get {
                return ResourceManager.GetString("PRG_EDIT_ITEM", resourceCulture);
            }
        }
        
        public static string PRG_EditMode_Insertion {
            get {
                return ResourceManager.GetString("PRG_EditMode_Insertion", resourceCulture);
            }
        }
        
        public static string PRG_EditMode_Overwrite {
            get {
                return ResourceManager.GetString("PRG_EditMode_Overwrite", resourceCulture);
            }
        }
        
        public static string PRG_EIPVar {
            get {
                return ResourceManager.GetString("PRG_EIPVar", resourceCulture);
            }
        }
        
        public static string PRG_ENABLE_DATA_TYPE_INCONSISTENCY_CHECK {
            get {
                return ResourceManager.GetString("PRG_ENABLE_DATA_TYPE_INCONSISTENCY_CHECK", resourceCulture);
            }
        }
        
        public static string PRG_ENABLE_ST_ASSIGNMENT_COPY_ALL_ARRAY_ELEMENTS {
            get {
                return ResourceManager.GetString("PRG_ENABLE_ST_ASSIGNMENT_COPY_ALL_ARRAY_ELEMENTS", resourceCulture);
            }
        }
        
        public static string PRG_EnableAllNetworks {
            get {
                return ResourceManager.GetString("PRG_EnableAllNetworks", resourceCulture);
            }
        }
        
        public static string PRG_EnableDisableNetworks {
            get {
                return ResourceManager.GetString("PRG_EnableDisableNetworks", resourceCulture);
            }
        }
        
        public static string PRG_Encoding {
            get {
                return ResourceManager.GetString("PRG_Encoding", resourceCulture);
            }
        }
        
        public static string PRG_EnEno {
            get {
                return ResourceManager.GetString("PRG_EnEno", resourceCulture);
            }
        }
        
        public static string PRG_Equal {
            get {
                return ResourceManager.GetString("PRG_Equal", resourceCulture);
            }
        }
        
        public static string PRG_ERROR_DUT_NAME_EXIST {
            get {
                return ResourceManager.GetString("PRG_ERROR_DUT_NAME_EXIST", resourceCulture);
            }
        }
        
        public static string PRG_ERROR_DUT_NAME_NULL {
            get {
                return ResourceManager.GetString("PRG_ERROR_DUT_NAME_NULL", resourceCulture);
            }
        }
        
        public static string PRG_ERROR_GLOBAL_VAR_TABLE_NAME_EXIST {
            get {
                return ResourceManager.GetString("PRG_ERROR_GLOBAL_VAR_TABLE_NAME_EXIST", resourceCulture);
            }
        }
        
        public static string PRG_ERROR_GLOBAL_VAR_TABLE_NULL {
            get {
                return ResourceManager.GetString("PRG_ERROR_GLOBAL_VAR_TABLE_NULL", resourceCulture);
            }
        }
        
        public static string PRG_ERROR_INCORRECT_RANGE {
            get {
                return ResourceManager.GetString("PRG_ERROR_INCORRECT_RANGE", resourceCulture);
            }
        }
        
        public static string PRG_ERROR_POU_NAME_EXIST {
            get {
                return ResourceManager.GetString("PRG_ERROR_POU_NAME_EXIST", resourceCulture);
            }
        }
        
        public static string PRG_ERROR_POU_NAME_NULL {
            get {
                return ResourceManager.GetString("PRG_ERROR_POU_NAME_NULL", resourceCulture);
            }
        }
        
        public static string PRG_ErrorAddressSpecification {
            get {
                return ResourceManager.GetString("PRG_ErrorAddressSpecification", resourceCulture);
            }
        }
        
        public static string PRG_Ethernet {
            get {
                return ResourceManager.GetString("PRG_Ethernet", resourceCulture);
            }
        }
        
        public static string PRG_ExpandAllNetworks {
            get {
                return ResourceManager.GetString("PRG_ExpandAllNetworks", resourceCulture);
            }
        }
        
        public static string PRG_ExpandedAction {
            get {
                return ResourceManager.GetString("PRG_ExpandedAction", resourceCulture);
            }
        }
        
        public static string PRG_EXPORT_POUS {
            get {
                return ResourceManager.GetString("PRG_EXPORT_POUS", resourceCulture);
            }
        }
        
        public static string PRG_ExportCsv {
            get {
                return ResourceManager.GetString("PRG_ExportCsv", resourceCulture);
            }
        }
        
        public static string PRG_ExportCurScreenCsv {
            get {
                return ResourceManager.GetString("PRG_ExportCurScreenCsv", resourceCulture);
            }
        }
        
        public static string PRG_Extends {
            get {
                return ResourceManager.GetString("PRG_Extends", resourceCulture);
            }
        }
        
        public static string PRG_EXTERNAL_IMPLEMENT {
            get {
                return ResourceManager.GetString("PRG_EXTERNAL_IMPLEMENT", resourceCulture);
            }
        }
        
        public static string PRG_F_EQUAL {
            get {
                return ResourceManager.GetString("PRG_F_EQUAL", resourceCulture);
            }
        }
        
        public static string PRG_F_LESS_THAN {
            get {
                return ResourceManager.GetString("PRG_F_LESS_THAN", resourceCulture);
            }
        }
        
        public static string PRG_F_LESS_THAN_OR_EQUAL {
            get {
                return ResourceManager.GetString("PRG_F_LESS_THAN_OR_EQUAL", resourceCulture);
            }
        }
        
        public static string PRG_F_MORE_THAN {
            get {
                return ResourceManager.GetString("PRG_F_MORE_THAN", resourceCulture);
            }
        }
        
        public static string PRG_F_MORE_THAN_OR_EQUAL {
            get {
                return ResourceManager.GetString("PRG_F_MORE_THAN_OR_EQUAL", resourceCulture);
            }
        }
        
        public static string PRG_F_NOT_EQUAL {
            get {
                return ResourceManager.GetString("PRG_F_NOT_EQUAL", resourceCulture);
            }
        }
        
        public static string PRG_FallingTriggerRegister {
            get {
                return ResourceManager.GetString("PRG_FallingTriggerRegister", resourceCulture);
            }
        }
        
        public static string PRG_FBD {
            get {
                return ResourceManager.GetString("PRG_FBD", resourceCulture);
            }
        }
        
        public static string PRG_FBD_ADD_PIN {
            get {
                return ResourceManager.GetString("PRG_FBD_ADD_PIN", resourceCulture);
            }
        }
        
        public static string PRG_FBD_AND {
            get {
                return ResourceManager.GetString("PRG_FBD_AND", resourceCulture);
            }
        }
        
        public static string PRG_FBD_DELETE_PIN {
            get {
                return ResourceManager.GetString("PRG_FBD_DELETE_PIN", resourceCulture);
            }
        }
        
        public static string PRG_FBD_OR {
            get {
                return ResourceManager.GetString("PRG_FBD_OR", resourceCulture);
            }
        }
        
        public static string PRG_FBTrigger {
            get {
                return ResourceManager.GetString("PRG_FBTrigger", resourceCulture);
            }
        }
        
        public static string PRG_FBTriggerNormallyTransitionNegative {
            get {
                return ResourceManager.GetString("PRG_FBTriggerNormallyTransitionNegative", resourceCulture);
            }
        }
        
        public static string PRG_FBTriggerNormallyTransitionPositive {
            get {
                return ResourceManager.GetString("PRG_FBTriggerNormallyTransitionPositive", resourceCulture);
            }
        }
    }
}
