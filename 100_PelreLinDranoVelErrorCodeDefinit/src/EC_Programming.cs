/*
 * Defines the error entries of the compiler's message catalogue as public string constants on the
 * partial class EC_Programming; its warning entries are declared in the second part of the same
 * class. Every constant holds a value of the form series.sequence, here always "0500.nnnn", and
 * carries an ErrorCodeDefinitionStructure attribute. The attribute's three arguments are a code
 * string (a number, "Undefined" or empty), a severity word ("Error" or "Warning") and a
 * ChildClassification member. The file holds no logic, only the values and their attribute data.
 * Because the fields are const, each referencing assembly embeds the literal at compile time, so a
 * changed value takes effect in callers only after they are rebuilt.
 */
using System.Threading.Tasks;

namespace PelreLin.DranoVel.ErrorCodeDefinition
{
    /// <summary>
    ///     編譯器錯誤訊息
    /// 
    ///     前言
    ///     =================================================================
    ///     錯誤等級   錯誤編號
    ///     -----------------------------------------------------------------
    ///     Error      修改為 str_0500.0000[1..Max] 
    ///     Warning    修改為 str_0501.0000[1..Max]
    ///     -----------------------------------------------------------------
    /// 
    /// </summary>
    public partial class EC_Programming
    {
        /// <summary>
        /// The first three entries pass "Undefined" as the code string and
        /// ChildClassification.Undefined, so they have no numeric code. Their values 0001 to 0003
        /// open the 0500 series. Sequences follow declaration order only in stretches, never across
        /// the whole file.
        /// </summary>
        [ErrorCodeDefinitionStructure("Undefined", "Error", ChildClassification.Undefined)]
        public const string PRG_E_DATE_TYPE_NOT_MATCH = "0500.0001";

        [ErrorCodeDefinitionStructure("Undefined", "Error", ChildClassification.Undefined)]
        public const string PRG_E_NETWORK_NOT_COMPLETE = "0500.0002";

        [ErrorCodeDefinitionStructure("Undefined", "Error", ChildClassification.Undefined)]
        public const string PRG_E_MAIN_TASK_EMPTY = "0500.0003";

        /// <summary>
        /// This entry sits beside the other Undefined entries but holds sequence 0325, far from its
        /// neighbours. Sequence numbers are not tied to position, so a new constant needs a
        /// sequence not yet used anywhere in the file, and reading the line above it won't show
        /// which one that is.
        /// </summary>
        [ErrorCodeDefinitionStructure("Undefined", "Error", ChildClassification.Undefined)]
        public const string PRG_E_STEP_VARIABLE_USE_RETAIN = "0500.0325";

        /// <summary>
        /// For codes 101 to 114, the value's sequence equals the code minus 97: code "101" gives
        /// 0500.0004 and code "110" gives 0500.0013. Code and sequence are separate keys. Code 101
        /// is this entry, while sequence 0101 belongs to the LD entry with code 3007.
        /// </summary>
        [ErrorCodeDefinitionStructure("101", "Error", ChildClassification.Undefined)]
        public const string PRG_E_COMMON_WRONG_LABEL_DECLARATION = "0500.0004";

        [ErrorCodeDefinitionStructure("102", "Error", ChildClassification.Undefined)]
        public const string PRG_E_COMMON_VARIABLE_NOT_EXIST = "0500.0005";

        [ErrorCodeDefinitionStructure("103", "Error", ChildClassification.Undefined)]
        public const string PRG_E_COMMON_VARIABLE_NOT_WRITABLE = "0500.0006";

        [ErrorCodeDefinitionStructure("104", "Error", ChildClassification.Undefined)]
        public const string PRG_E_COMMON_FUNCTION_BLOCK_NOT_EXIST = "0500.0007";

        [ErrorCodeDefinitionStructure("105", "Error", ChildClassification.Undefined)]
        public const string PRG_E_COMMON_FUNCTION_BLOCK_INS_NOT_EXIST = "0500.0008";

        [ErrorCodeDefinitionStructure("106", "Error", ChildClassification.Undefined)]
        public const string PRG_E_COMMON_FUNCTION_NOT_EXIST = "0500.0009";

        [ErrorCodeDefinitionStructure("107", "Error", ChildClassification.Undefined)]
        public const string PRG_E_COMMON_FUNCTION_BLOCK_POSITION = "0500.0010";

        [ErrorCodeDefinitionStructure("108", "Error", ChildClassification.Undefined)]
        public const string PRG_E_COMMON_FUNCTION_BLOCK_NOT_INCONSISTENT = "0500.0011";

        /// <summary>
        /// Codes 109 and 112 share a name stem and differ by the AS300 suffix. They are distinct
        /// entries with values 0500.0012 and 0500.0015.
        /// </summary>
        [ErrorCodeDefinitionStructure("109", "Error", ChildClassification.Undefined)]
        public const string PRG_E_COMMON_FUNCTION_BLOCK_CALL_LIMIT = "0500.0012";

        /// <summary>
        /// Values keep the four-digit, zero-padded form. As strings, "0500.0013" and "0500.13"
        /// differ, and an ordinal sort puts 0500.0100 after 0500.0099 only because of the padding.
        /// </summary>
        [ErrorCodeDefinitionStructure("110", "Error", ChildClassification.Undefined)]
        public const string PRG_E_COMMON_DATA_TYPE_NOT_MATCH = "0500.0013";

        [ErrorCodeDefinitionStructure("111", "Error", ChildClassification.Undefined)]
        public const string PRG_E_COMMON_DEVICE_TYPE_NOT_MATCH = "0500.0014";

        [ErrorCodeDefinitionStructure("112", "Error", ChildClassification.Undefined)]
        public const string PRG_E_COMMON_FUNCTION_BLOCK_CALL_LIMIT_AS300 = "0500.0015";

        [ErrorCodeDefinitionStructure("113", "Error", ChildClassification.Undefined)]
        public const string PRG_E_COMMON_ADDRESS_EMPTY = "0500.0016";

        /// <summary>
        /// Code 114 is where the classification moves from Undefined to Variable. The
        /// classification is a separate argument, so neighbouring codes can fall into different
        /// child classes, as 113 and 114 do.
        /// </summary>
        [ErrorCodeDefinitionStructure("114", "Error", ChildClassification.Variable)]
        public const string PRG_E_COMMON_DATATYPE_OUT_OF_RANGE = "0500.0017";

        /// <summary>
        /// Code 119 does not follow the code-minus-97 rule of the entries above. That rule would
        /// give 0020, which is already held by code 202. Its value is 0500.0097 instead.
        /// </summary>
        [ErrorCodeDefinitionStructure("119", "Error", ChildClassification.Variable)]
        public const string PRG_E_COMMON_POINTER_TYPE_INOUTPIN_DEVICE_EMPTY = "0500.0097";

        /// <summary>
        /// Code 131 takes sequence 0343, just above the 0342 of code 3982 at the end of the class.
        /// Codes 115 to 128 of the same hundred-range are declared further down, among other
        /// Variable entries.
        /// </summary>
        [ErrorCodeDefinitionStructure("131", "Error", ChildClassification.Variable)]
        public const string PRG_E_COMMON_LABEL_POSITION = "0500.0343";

        /// <summary>
        /// Codes 200 to 208 map to sequences 0018 to 0026 in order (code minus 182), so code 207
        /// gives 0500.0025. This continues straight on from code 114's 0017.
        /// </summary>
        [ErrorCodeDefinitionStructure("200", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_VAR_TYPE_NOT_EXIST = "0500.0018";

        [ErrorCodeDefinitionStructure("201", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_VAR_TYPE_NOT_MATCH_BOOLEAN = "0500.0019";

        [ErrorCodeDefinitionStructure("202", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_VAR_TYPE_NOT_MATCH_WORD = "0500.0020";

        [ErrorCodeDefinitionStructure("203", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_VAR_TYPE_NOT_MATCH_DWORD = "0500.0021";

        [ErrorCodeDefinitionStructure("204", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_VAR_TYPE_NOT_MATCH_LWORD = "0500.0022";

        [ErrorCodeDefinitionStructure("205", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_VAR_TYPE_NOT_MATCH_TIMER = "0500.0023";

        [ErrorCodeDefinitionStructure("206", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_VAR_TYPE_NOT_MATCH_COUNTER = "0500.0024";

        [ErrorCodeDefinitionStructure("207", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_VAR_TYPE_OUT_OF_RANGE = "0500.0025";

        /// <summary>
        /// Code 208 switches the classification to RegisterResource while staying in the 200 block,
        /// so the code range does not decide the child class.
        /// </summary>
        [ErrorCodeDefinitionStructure("208", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_CHK_VAR_RTN_NO_ADDRESS = "0500.0026";

        /// <summary>
        /// From 220 the codes become sparse (220, 221, 230, 240, 241, 242), but the sequences stay
        /// consecutive, 0027 through 0032. No single rule converts these codes to values, so each
        /// pair must be read from its own declaration.
        /// </summary>
        [ErrorCodeDefinitionStructure("220", "Error", ChildClassification.FunctionBlock)]
        public const string PRG_E_CHK_FUNCTION_BLOCK_NO_DEVICE = "0500.0027";

        [ErrorCodeDefinitionStructure("221", "Error", ChildClassification.FunctionBlock)]
        public const string PRG_E_CHK_FUNCTION_BLOCK_NO_INITIAL = "0500.0028";

        [ErrorCodeDefinitionStructure("230", "Error", ChildClassification.FunctionBlock)]
        public const string PRG_E_CHK_FUNCTION_BLOCK_INPUT_OUTPUT_NO_DEVICE = "0500.0029";

        [ErrorCodeDefinitionStructure("240", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_UNKNOWN_VARIABLE = "0500.0030";

        [ErrorCodeDefinitionStructure("241", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_CHK_OUT_OF_DEVICE_RANGE = "0500.0031";

        [ErrorCodeDefinitionStructure("242", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_CHK_DEVICE_IN_SYSTEM_VARIABLE = "0500.0032";

        /// <summary>
        /// The first thirteen ..._DECLARE_n constants (n from 1 to 13) pair suffix n with code 249
        /// + n and sequence 0032 + n. For example, suffix 5 gives code 254 and 0500.0037. From code
        /// 250 to 268, every sequence is the code minus 217.
        /// </summary>
        [ErrorCodeDefinitionStructure("250", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_1 = "0500.0033";

        [ErrorCodeDefinitionStructure("251", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_2 = "0500.0034";

        [ErrorCodeDefinitionStructure("252", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_3 = "0500.0035";

        /// <summary>
        /// Codes 253 and 259 (suffixes 4 and 10) are the only entries in the 250–268 stretch that
        /// pass ChildClassification.Undefined. All others in that stretch pass Variable.
        /// </summary>
        [ErrorCodeDefinitionStructure("253", "Error", ChildClassification.Undefined)]
        public const string PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_4 = "0500.0036";

        [ErrorCodeDefinitionStructure("254", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_5 = "0500.0037";

        [ErrorCodeDefinitionStructure("255", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_6 = "0500.0038";

        [ErrorCodeDefinitionStructure("256", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_7 = "0500.0039";

        [ErrorCodeDefinitionStructure("257", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_8 = "0500.0040";

        [ErrorCodeDefinitionStructure("258", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_9 = "0500.0041";

        [ErrorCodeDefinitionStructure("259", "Error", ChildClassification.Undefined)]
        public const string PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_10 = "0500.0042";

        [ErrorCodeDefinitionStructure("260", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_11 = "0500.0043";

        [ErrorCodeDefinitionStructure("261", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_12 = "0500.0044";

        [ErrorCodeDefinitionStructure("262", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_13 = "0500.0045";

        [ErrorCodeDefinitionStructure("263", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_ADDR_ALREADY_DECLARE = "0500.0046";

        [ErrorCodeDefinitionStructure("264", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_ADDR_TYPE_NOT_MATCH = "0500.0047";

        [ErrorCodeDefinitionStructure("265", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_Ini_TYPE_NOT_MATCH = "0500.0048";

        [ErrorCodeDefinitionStructure("266", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_ADDR_DUPLICATE = "0500.0049";

        /// <summary>
        /// Suffixes 14 and 15 come after the address entries (263–266), so they get codes 267 and
        /// 268. The suffix no longer predicts the code from here on, although the code-minus-217
        /// sequence rule still holds (267 → 0050).
        /// </summary>
        [ErrorCodeDefinitionStructure("267", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_14 = "0500.0050";

        [ErrorCodeDefinitionStructure("268", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_IDENTIFIER_DECLARE_15 = "0500.0051";

        /// <summary>
        /// Codes 300 to 315 run to sequences 0052 through 0067 (code minus 248), so code 300 →
        /// 0500.0052. The first five entries pass SFCtransition_LD. After them, FunctionBlock,
        /// Function, LD and Task follow one another within the same run.
        /// </summary>
        [ErrorCodeDefinitionStructure("300", "Error", ChildClassification.SFCtransition_LD)]
        public const string PRG_E_COMMON_ONLY_ONE_NETWORK_IN_TRANSITION = "0500.0052";

        [ErrorCodeDefinitionStructure("301", "Error", ChildClassification.SFCtransition_LD)]
        public const string PRG_E_COMMON_NO_LABEL_IN_TRANSITION = "0500.0053";

        [ErrorCodeDefinitionStructure("302", "Error", ChildClassification.SFCtransition_LD)]
        public const string PRG_E_COMMON_NO_FUNCTION_BLOCK_IN_TRANSITION = "0500.0054";

        [ErrorCodeDefinitionStructure("303", "Error", ChildClassification.SFCtransition_LD)]
        public const string PRG_E_COMMON_NO_FUNCTION_IN_TRANSITION = "0500.0055";

        [ErrorCodeDefinitionStructure("304", "Error", ChildClassification.SFCtransition_LD)]
        public const string PRG_E_COMMON_NO_OUTPUT_IN_TRANSITION = "0500.0056";

        [ErrorCodeDefinitionStructure("305", "Error", ChildClassification.FunctionBlock)]
        public const string PRG_E_COMMON_NO_OUTPUT_FOR_FUNCTION_BLOCK = "0500.0057";

        [ErrorCodeDefinitionStructure("306", "Error", ChildClassification.FunctionBlock)]
        public const string PRG_E_COMMON_FUNCTION_BLOCK_RECURSIVE = "0500.0058";

        [ErrorCodeDefinitionStructure("307", "Error", ChildClassification.FunctionBlock)]
        public const string PRG_E_COMMON_FUNCTION_BLOCK_NOT_SUPPORT_INST = "0500.0059";

        [ErrorCodeDefinitionStructure("308", "Error", ChildClassification.Function)]
        public const string PRG_E_COMMON_PROGRAM_NOT_SUPPORT_INST = "0500.0060";

        /// <summary>
        /// From code 309 the classification is LD through 314. Code 315 is the one Task entry of
        /// the 300 block, and 316 returns to LD.
        /// </summary>
        [ErrorCodeDefinitionStructure("309", "Error", ChildClassification.LD)]
        public const string PRG_E_COMMON_NETWORK_MUST_HAS_ONE_OUTPUT = "0500.0061";

        [ErrorCodeDefinitionStructure("310", "Error", ChildClassification.LD)]
        public const string PRG_E_COMMON_FOR_NEXT_NEED_PAIRED = "0500.0062";

        [ErrorCodeDefinitionStructure("311", "Error", ChildClassification.LD)]
        public const string PRG_E_COMMON_EI_DI_NEED_PAIRED = "0500.0063";

        [ErrorCodeDefinitionStructure("312", "Error", ChildClassification.LD)]
        public const string PRG_E_COMMON_ASC_COMMAND_PARAMETER_ERROR = "0500.0064";

        [ErrorCodeDefinitionStructure("313", "Error", ChildClassification.LD)]
        public const string PRG_E_COMMON_MC_MCR_NEED_PAIRED = "0500.0065";

        [ErrorCodeDefinitionStructure("314", "Error", ChildClassification.LD)]
        public const string PRG_E_COMMON_DVP_FB_NO_CODE = "0500.0066";

        [ErrorCodeDefinitionStructure("315", "Error", ChildClassification.Task)]
        public const string PRG_E_COMMON_NO_ACTIVE_POU = "0500.0067";

        /// <summary>
        /// Code 316 leaves the code-minus-248 run, which would give 0068, the value held by code
        /// 400. It carries 0500.0334 instead.
        /// </summary>
        [ErrorCodeDefinitionStructure("316", "Error", ChildClassification.LD)]
        public const string PRG_E_COMMON_NOT_SUPPORT_INLINE_ST = "0500.0334";

        /// <summary>
        /// Codes 400 to 416 map to 0068 to 0084 by subtracting 332, so 409 → 0500.0077. All of them
        /// pass RegisterResource except code 415, which passes Undefined.
        /// </summary>
        [ErrorCodeDefinitionStructure("400", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_MEM_BIT_DEVICE_NOT_ENOUGH = "0500.0068";

        [ErrorCodeDefinitionStructure("401", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_MEM_WORD_DEVICE_NOT_ENOUGH = "0500.0069";

        [ErrorCodeDefinitionStructure("402", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_MEM_TIMER_DEVICE_NOT_ENOUGH = "0500.0070";

        [ErrorCodeDefinitionStructure("403", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_MEM_COUNTER_DEVICE_NOT_ENOUGH = "0500.0071";

        [ErrorCodeDefinitionStructure("404", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_MEM_STEP_DEVICE_NOT_ENOUGH = "0500.0072";

        [ErrorCodeDefinitionStructure("405", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_MEM_LABEL_DEVICE_NOT_ENOUGH = "0500.0073";

        [ErrorCodeDefinitionStructure("406", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_MEM_POINTER_DEVICE_NOT_ENOUGH = "0500.0074";

        [ErrorCodeDefinitionStructure("407", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_MEM_PROGRAM_DEVICE_NOT_ENOUGH = "0500.0075";

        [ErrorCodeDefinitionStructure("408", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_MEM_PROGRAM_RETAINED_DEVICE_NOT_ENOUGH = "0500.0076";

        [ErrorCodeDefinitionStructure("409", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_MEM_FB_SFC_DEVICE_NOT_ENOUGH = "0500.0077";

        [ErrorCodeDefinitionStructure("410", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_MEM_FB_DEVICE_NOT_ENOUGH = "0500.0078";

        [ErrorCodeDefinitionStructure("411", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_MEM_SFC_DEVICE_NOT_ENOUGH = "0500.0079";

        [ErrorCodeDefinitionStructure("412", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_MEM_ACTION_DEVICE_NOT_ENOUGH = "0500.0080";

        [ErrorCodeDefinitionStructure("413", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_MEM_TPOINTER_DEVICE_NOT_ENOUGH = "0500.0081";

        [ErrorCodeDefinitionStructure("414", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_MEM_CPOINTER_DEVICE_NOT_ENOUGH = "0500.0082";

        [ErrorCodeDefinitionStructure("415", "Error", ChildClassification.Undefined)]
        public const string PRG_E_MEM_HCPOINTER_DEVICE_NOT_ENOUGH = "0500.0083";

        [ErrorCodeDefinitionStructure("416", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_MEM_BYTE_DEVICE_NOT_ENOUGH = "0500.0084";

        /// <summary>
        /// Codes 500, 501, 600 and 601 take sequences 0085 to 0088 in declaration order. Together
        /// with the entries that follow, the sequence runs without a gap from 0018 through 0096,
        /// even though the codes jump by hundreds.
        /// </summary>
        [ErrorCodeDefinitionStructure("500", "Error", ChildClassification.Compiler)]
        public const string PRG_E_15MC_CODE_CONVERTER_ERROR = "0500.0085";

        [ErrorCodeDefinitionStructure("501", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_SYS_PGID_NOT_ENOUGH = "0500.0086";

        [ErrorCodeDefinitionStructure("600", "Error", ChildClassification.Function)]
        public const string PRG_E_IEC_API_PIN_CHK_INPUT_LARGER_THAN_OUTPUT = "0500.0087";

        [ErrorCodeDefinitionStructure("601", "Error", ChildClassification.Function)]
        public const string PRG_E_IEC_API_PIN_CHK_INPUT_OUTPUT_TYPE_NOT_MATCH = "0500.0088";

        /// <summary>
        /// Codes 1000 to 1005 map to 0089 to 0094 (code minus 911). Task, Compiler and
        /// RegisterResource alternate here: code 1002 is a RegisterResource entry between two
        /// Compiler entries.
        /// </summary>
        [ErrorCodeDefinitionStructure("1000", "Error", ChildClassification.Task)]
        public const string PRG_E_LINK_PROGRAM_NEED_CYCLIC_POU = "0500.0089";

        [ErrorCodeDefinitionStructure("1001", "Error", ChildClassification.Compiler)]
        public const string PRG_E_LINK_ERROR = "0500.0090";

        [ErrorCodeDefinitionStructure("1002", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_LINK_PROGRAM_MEMORY_SIZE_FULL = "0500.0091";

        [ErrorCodeDefinitionStructure("1003", "Error", ChildClassification.Compiler)]
        public const string PRG_E_LINK_COMMAND_TEST_ERROR = "0500.0092";

        [ErrorCodeDefinitionStructure("1004", "Error", ChildClassification.Compiler)]
        public const string PRG_E_LINK_GRAMMAR_CHECK_ERROR = "0500.0093";

        [ErrorCodeDefinitionStructure("1005", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_LINK_STL_OVER16000STEP = "0500.0094";

        /// <summary>
        /// These two close the unbroken stretch at 0095 and 0096 but have no numeric code. They
        /// pass "Undefined" together with Variable, unlike the first entries of the file, which
        /// pass Undefined for both arguments.
        /// </summary>
        [ErrorCodeDefinitionStructure("Undefined", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_OUT_OF_RETAIN_DEVICE_RANGE = "0500.0095";

        [ErrorCodeDefinitionStructure("Undefined", "Error", ChildClassification.Variable)]
        public const string PRG_E_Var_RetainedAddressIsNotValid = "0500.0096";

        /// <summary>
        /// Codes 3001 to 3003 take 0230 to 0232, out of step with the rest of the 3000 block
        /// declared below them.
        /// </summary>
        [ErrorCodeDefinitionStructure("3001", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_INPUT_TYPE_MUST_BOOLEAN = "0500.0230";

        [ErrorCodeDefinitionStructure("3002", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_INPUT_DEVICE_MUST_BIT = "0500.0231";

        [ErrorCodeDefinitionStructure("3003", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_OUTPUT_TYPE_MUST_BOOLEAN = "0500.0232";

        /// <summary>
        /// Code 3004 starts a consecutive run at 0098, directly after the 0097 of code 119. Every
        /// entry up to 3036 keeps the offset of code minus 2906, so 3020 → 0114 and 3036 →
        /// 0500.0130.
        /// </summary>
        [ErrorCodeDefinitionStructure("3004", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_OUTPUT_DEVICE_MUST_BIT = "0500.0098";

        [ErrorCodeDefinitionStructure("3005", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_ONLY_ONE_FOR_IN_NETWORK = "0500.0099";

        [ErrorCodeDefinitionStructure("3006", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_ONLY_ONE_NEXT_IN_NETWORK = "0500.0100";

        [ErrorCodeDefinitionStructure("3007", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_ONLY_ONE_EI_IN_NETWORK = "0500.0101";

        [ErrorCodeDefinitionStructure("3008", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_ONLY_ONE_DI_IN_NETWORK = "0500.0102";

        [ErrorCodeDefinitionStructure("3009", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_FUNCTION_WITH_ERROR = "0500.0103";

        [ErrorCodeDefinitionStructure("3010", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_ONLY_ONE_MCR_IN_NETWORK = "0500.0104";

        [ErrorCodeDefinitionStructure("3011", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_MC_MCR_MUST_BE_PAIRED = "0500.0105";

        [ErrorCodeDefinitionStructure("3012", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_MC_MCR_MUST_BE_PAIRED_WITH_SAME_N = "0500.0106";

        [ErrorCodeDefinitionStructure("3013", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_MC_MCR_PARAMETER_MUST_BE_N = "0500.0107";

        [ErrorCodeDefinitionStructure("3014", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_ONLY_ONE_STL_IN_NETWORK = "0500.0108";

        [ErrorCodeDefinitionStructure("3015", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_ONLY_ONE_RET_IN_NETWORK = "0500.0109";

        [ErrorCodeDefinitionStructure("3016", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_STL_PARAMETER_MUST_BE_S = "0500.0110";

        [ErrorCodeDefinitionStructure("3017", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_ONLY_ONE_RET_IN_POU = "0500.0111";

        [ErrorCodeDefinitionStructure("3018", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_RET_MUST_BE_USED_IN_LAST_NETWORK = "0500.0112";

        [ErrorCodeDefinitionStructure("3019", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_RET_MUST_BE_USED_WITH_STL_EXIST = "0500.0113";

        [ErrorCodeDefinitionStructure("3020", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_POU_MUST_BE_END_WITH_RET = "0500.0114";

        [ErrorCodeDefinitionStructure("3021", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_NO_AND_OR_OPERATION_WITH_INV = "0500.0115";

        [ErrorCodeDefinitionStructure("3022", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_P_LABEL_REPEAT_USAGE = "0500.0116";

        [ErrorCodeDefinitionStructure("3023", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_ONLY_ONE_API_IN_NETWORK = "0500.0117";

        [ErrorCodeDefinitionStructure("3024", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_INV_LOCATION_ERROR = "0500.0118";

        [ErrorCodeDefinitionStructure("3025", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_MACRO_EN_MUST_EXIST = "0500.0119";

        [ErrorCodeDefinitionStructure("3026", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_AH_MPS_LEVEL_LIMIT_ERROR = "0500.0120";

        [ErrorCodeDefinitionStructure("3027", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_DVP_MPS_LEVEL_LIMIT_ERROR = "0500.0121";

        /// <summary>
        /// Codes 3028 and 3031 are the only entries between 3001 and 3038 that pass
        /// ChildClassification.Undefined. Their neighbours pass LD.
        /// </summary>
        [ErrorCodeDefinitionStructure("3028", "Error", ChildClassification.Undefined)]
        public const string PRG_E_LD_DVP_BASIC_INST_E_Qualifier_ERROR = "0500.0122";

        [ErrorCodeDefinitionStructure("3029", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_ATMR_LOCATION_ERROR = "0500.0123";

        [ErrorCodeDefinitionStructure("3030", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_SFCRUN_POUNAME_ERROR = "0500.0124";

        [ErrorCodeDefinitionStructure("3031", "Error", ChildClassification.Undefined)]
        public const string PRG_E_LD_SFCRUN_STEPNAME_ERROR = "0500.0125";

        [ErrorCodeDefinitionStructure("3032", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_MPS_EN_MUST_EXIST = "0500.0126";

        [ErrorCodeDefinitionStructure("3033", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_NO_LABEL_IN_MCR = "0500.0127";

        [ErrorCodeDefinitionStructure("3034", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_NP_PN_EN_MUST_EXIST = "0500.0128";

        [ErrorCodeDefinitionStructure("3035", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_FBNP_FBPN_EN_MUST_EXIST = "0500.0129";

        [ErrorCodeDefinitionStructure("3036", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_NO_LABEL_IN_First_NETWORK_FB = "0500.0130";

        /// <summary>
        /// Codes 3037 and 3038 break the code-minus-2906 run, which would give 0131 and 0132, the
        /// values of codes 3803 and 3819. They hold 0229 and 0257 instead.
        /// </summary>
        [ErrorCodeDefinitionStructure("3037", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_MPS_STRUCTURE_INVALID = "0500.0229";

        [ErrorCodeDefinitionStructure("3038", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_INLINE_ST_BLOCK_ERROR = "0500.0257";

        /// <summary>
        /// The 38xx codes declared here (3803, 3819–3825, 3856, 3857) continue the sequence from
        /// 0131 to 0140. The other 38xx and 39xx codes sit in the region at the end of the class,
        /// so finding a 38xx code in the source means searching both places.
        /// </summary>
        [ErrorCodeDefinitionStructure("3803", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_HWCONFIG_FUNC_CARD = "0500.0131";

        /// <summary>
        /// Codes 3819 to 3825 follow the rule code minus 3687, so 3822 → 0500.0135.
        /// </summary>
        [ErrorCodeDefinitionStructure("3819", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_VAR_ERROR = "0500.0132";

        [ErrorCodeDefinitionStructure("3820", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_NODE_RISING_EDGE_TRIGGER_ERROR = "0500.0133";

        [ErrorCodeDefinitionStructure("3821", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_NODE_FAILING_EDGE_TRIGGER_ERROR = "0500.0134";

        [ErrorCodeDefinitionStructure("3822", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_FB_NODE_PN_ERROR = "0500.0135";

        [ErrorCodeDefinitionStructure("3823", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_FB_NODE_NP_ERROR = "0500.0136";

        [ErrorCodeDefinitionStructure("3824", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_FB_NODE_PULSE_API_ERROR = "0500.0137";

        [ErrorCodeDefinitionStructure("3825", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_MOV_DECORATED_VAR_ERROR = "0500.0138";

        /// <summary>
        /// Codes 3856 and 3857 skip over code numbers 3826–3855, yet their sequences 0139 and 0140
        /// follow directly from 3825's 0138. Code 3855 itself is declared near the end of the class
        /// with sequence 0273.
        /// </summary>
        [ErrorCodeDefinitionStructure("3856", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_FB_NODE_INPUT_ERROR = "0500.0139";

        [ErrorCodeDefinitionStructure("3857", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_FB_NODE_OUTPUT_ERROR = "0500.0140";

        #region 5000 to 5999
        /// <summary>
        /// Each FBD entry in this region maps code 5001–5021 to sequence 0141–0161 by subtracting
        /// 4860, so 5012 → 0500.0152. The region's name refers to the code argument, not to the
        /// value.
        /// </summary>
        [ErrorCodeDefinitionStructure("5001", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_INPUT_TYPE_MUST_BOOLEAN = "0500.0141";

        [ErrorCodeDefinitionStructure("5002", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_INPUT_DEVICE_MUST_BIT = "0500.0142";

        [ErrorCodeDefinitionStructure("5003", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_OUTPUT_TYPE_MUST_BOOLEAN = "0500.0143";

        [ErrorCodeDefinitionStructure("5004", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_OUTPUT_DEVICE_MUST_BIT = "0500.0144";

        [ErrorCodeDefinitionStructure("5005", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_FUNCTION_BLOCK_INPUT_TYPE_MUST_BOOLEAN = "0500.0145";

        [ErrorCodeDefinitionStructure("5006", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_FUNCTION_BLOCK_OUTPUT_TYPE_MUST_BOOLEAN = "0500.0146";

        [ErrorCodeDefinitionStructure("5007", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_INPUT_TOO_COMPLEX = "0500.0147";

        [ErrorCodeDefinitionStructure("5008", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_FUNCTION_INPUT_NO_NEGATION = "0500.0148";

        [ErrorCodeDefinitionStructure("5009", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_FUNCTION_INPUT_NO_PULSE = "0500.0149";

        [ErrorCodeDefinitionStructure("5010", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_FUNCTION_OUTPUT_NO_NEGATION = "0500.0150";

        [ErrorCodeDefinitionStructure("5011", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_FUNCTION_INPUT_NO_SET_RESET = "0500.0151";

        /// <summary>
        /// Codes 5012 to 5015 use the same name stems as LD codes 3010 to 3013, which cover MC/MCR
        /// pairing. The two sets have their own codes and sequences.
        /// </summary>
        [ErrorCodeDefinitionStructure("5012", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_MC_MCR_MUST_BE_PAIRED_WITH_SAME_N = "0500.0152";

        [ErrorCodeDefinitionStructure("5013", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_MC_MCR_PARAMETER_MUST_BE_N = "0500.0153";

        [ErrorCodeDefinitionStructure("5014", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_ONLY_ONE_MCR_IN_NETWORK = "0500.0154";

        [ErrorCodeDefinitionStructure("5015", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_MC_MCR_MUST_BE_PAIRED = "0500.0155";

        /// <summary>
        /// Codes 5016 and 5017 share their name stems with LD codes 3007 and 3008. The values
        /// differ (0500.0156 against 0500.0101), so the two constants are not interchangeable
        /// wherever values are compared.
        /// </summary>
        [ErrorCodeDefinitionStructure("5016", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_ONLY_ONE_EI_IN_NETWORK = "0500.0156";

        [ErrorCodeDefinitionStructure("5017", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_ONLY_ONE_DI_IN_NETWORK = "0500.0157";

        [ErrorCodeDefinitionStructure("5018", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_NO_BOOL_ASSIGN_WITH_INV = "0500.0158";

        [ErrorCodeDefinitionStructure("5019", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_NO_BOOL_ASSIGN_WITH_SET = "0500.0159";

        [ErrorCodeDefinitionStructure("5020", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_NO_BOOL_WORD_ASSIGN_WITH_RST = "0500.0160";

        /// <summary>
        /// Code 5021 closes the FBD run at 0161. The next sequence, 0162, begins the ST region
        /// below.
        /// </summary>
        [ErrorCodeDefinitionStructure("5021", "Error", ChildClassification.FBD)]
        public const string PRG_E_FBD_NO_AND_OR_OPERATION_WITH_INV = "0500.0161";

        #endregion 5000 to 5999

        #region 6000 to 6999
        /// <summary>
        /// ST codes 6001 to 6042 map to 0162 to 0203 (code minus 5839), so 6016 → 0500.0177. Every
        /// entry in this region passes ChildClassification.ST.
        /// </summary>
        [ErrorCodeDefinitionStructure("6001", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_NO_VALID_CODE_ERROR = "0500.0162";

        [ErrorCodeDefinitionStructure("6002", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_NO_COMMENT_END_ERROR = "0500.0163";

        [ErrorCodeDefinitionStructure("6003", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_NO_NEED_END_SYMBOL_ERROR = "0500.0164";

        [ErrorCodeDefinitionStructure("6004", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_INVALID_LITERAL_ERROR = "0500.0165";

        [ErrorCodeDefinitionStructure("6005", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_INVALID_STATEMENT_ERROR = "0500.0166";

        [ErrorCodeDefinitionStructure("6006", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_INVALID_EXPRESSION_ERROR = "0500.0167";

        [ErrorCodeDefinitionStructure("6007", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_INVALID_IF_PARA_ERROR = "0500.0168";

        [ErrorCodeDefinitionStructure("6008", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_INVALID_CASE_PARA_ERROR = "0500.0169";

        [ErrorCodeDefinitionStructure("6009", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_INVALID_FOR_PARA_ERROR = "0500.0170";

        [ErrorCodeDefinitionStructure("6010", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_INVALID_WHILE_PARA_ERROR = "0500.0171";

        [ErrorCodeDefinitionStructure("6011", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_INVALID_REPEAT_PARA_ERROR = "0500.0172";

        [ErrorCodeDefinitionStructure("6012", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_UNDEFINED_ID_ERROR = "0500.0173";

        [ErrorCodeDefinitionStructure("6013", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_UNEXPECT_SYNTAX_ERROR = "0500.0174";

        [ErrorCodeDefinitionStructure("6014", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_DATATYPE_OPERAND_ERROR = "0500.0175";

        [ErrorCodeDefinitionStructure("6015", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_DATATYPE_OPERATOR_ERROR = "0500.0176";

        [ErrorCodeDefinitionStructure("6016", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_DIVIDE_BY_ZERO_ERROR = "0500.0177";

        [ErrorCodeDefinitionStructure("6017", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_UNSUPPORT_KEYWORD_ERROR = "0500.0178";

        [ErrorCodeDefinitionStructure("6018", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_MISSING_RIGHT_PARENTHESES_ERROR = "0500.0179";

        [ErrorCodeDefinitionStructure("6019", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_MISSING_ASS_ERROR = "0500.0180";

        [ErrorCodeDefinitionStructure("6020", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_MISSING_THEN_ERROR = "0500.0181";

        [ErrorCodeDefinitionStructure("6021", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_MISSING_ENDIF_ERROR = "0500.0182";

        [ErrorCodeDefinitionStructure("6022", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_MISSING_OF_ERROR = "0500.0183";

        [ErrorCodeDefinitionStructure("6023", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_MISSING_ENDCASE_ERROR = "0500.0184";

        [ErrorCodeDefinitionStructure("6024", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_MISSING_TO_ERROR = "0500.0185";

        [ErrorCodeDefinitionStructure("6025", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_MISSING_DO_ERROR = "0500.0186";

        [ErrorCodeDefinitionStructure("6026", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_MISSING_ENDFOR_ERROR = "0500.0187";

        [ErrorCodeDefinitionStructure("6027", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_MISSING_ENDWHILE_ERROR = "0500.0188";

        [ErrorCodeDefinitionStructure("6028", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_MISSING_ENDREP_ERROR = "0500.0189";

        [ErrorCodeDefinitionStructure("6029", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_MISSING_UNTIL_ERROR = "0500.0190";

        /// <summary>
        /// The MISSING_ entries run from code 6018 to 6031 without a gap, with sequences 0179 to
        /// 0192.
        /// </summary>
        [ErrorCodeDefinitionStructure("6030", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_MISSING_SEMICO_ERROR = "0500.0191";

        [ErrorCodeDefinitionStructure("6031", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_MISSING_COLON_ERROR = "0500.0192";

        [ErrorCodeDefinitionStructure("6032", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_FB_PARA_NOT_MATCH_ERROR = "0500.0193";

        [ErrorCodeDefinitionStructure("6033", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_BASE_CON_OUT_RANGE_ERROR = "0500.0194";

        [ErrorCodeDefinitionStructure("6034", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_TYPE_VALUE_OUT_RANGE_ERROR = "0500.0195";

        [ErrorCodeDefinitionStructure("6035", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_EXIT_OUTSIDE_LOOP_ERROR = "0500.0196";

        [ErrorCodeDefinitionStructure("6036", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_LOWER_BIG_THEN_UPPER_ERROR = "0500.0197";

        [ErrorCodeDefinitionStructure("6037", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_LOOP_LEVEL_LIMIT_ERROR = "0500.0198";

        [ErrorCodeDefinitionStructure("6038", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_INCONSISTENT_PARA_AMOUNT = "0500.0199";

        [ErrorCodeDefinitionStructure("6039", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_RETURN_IN_PROGRAM_ERROR = "0500.0200";

        [ErrorCodeDefinitionStructure("6040", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_INVAILD_API_ERROR = "0500.0201";

        [ErrorCodeDefinitionStructure("6041", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_DEVICE_CAN_NOT_USE_HERE_ERROR = "0500.0202";

        /// <summary>
        /// Code 6042 ends the consecutive ST run at 0203, and the IL region below starts at 0204.
        /// </summary>
        [ErrorCodeDefinitionStructure("6042", "Error", ChildClassification.ST)]
        public const string PRG_E_ST_UNKNOWN_ERROR = "0500.0203";

        /// <summary>
        /// The name of code 6043 starts with PRG_W, but its attribute passes "Error" and its value
        /// is in the 0500 series like every other entry in this file. Its sequence, 0333, lies
        /// outside the ST run.
        /// </summary>
        [ErrorCodeDefinitionStructure("6043", "Error", ChildClassification.ST)]
        public const string PRG_W_ST_SYMBOL_EXCEEDS_UPPER_LIMIT_CANNOT_BE_SHIFT = "0500.0333";
        #endregion 6000 to 6999

        #region 7000 to 7999
        /// <summary>
        /// IL codes 7001 to 7011 map to 0204 to 0214 (code minus 6797), so 7009 → 0500.0212. All of
        /// them pass ChildClassification.IL.
        /// </summary>
        [ErrorCodeDefinitionStructure("7001", "Error", ChildClassification.IL)]
        public const string PRG_E_IL_FUNCTION_DECLARE_ERROR = "0500.0204";

        [ErrorCodeDefinitionStructure("7002", "Error", ChildClassification.IL)]
        public const string PRG_E_IL_FUNCTION_BLOCK_DECLARE_ERROR = "0500.0205";

        [ErrorCodeDefinitionStructure("7003", "Error", ChildClassification.IL)]
        public const string PRG_E_IL_UNKNOWN_INSTRUCTION = "0500.0206";

        [ErrorCodeDefinitionStructure("7004", "Error", ChildClassification.IL)]
        public const string PRG_E_IL_INPUT_TYPE_MUST_BOOLEAN = "0500.0207";

        [ErrorCodeDefinitionStructure("7005", "Error", ChildClassification.IL)]
        public const string PRG_E_IL_INPUT_DEVICE_MUST_BIT = "0500.0208";

        [ErrorCodeDefinitionStructure("7006", "Error", ChildClassification.IL)]
        public const string PRG_E_IL_OUTPUT_TYPE_MUST_BOOLEAN = "0500.0209";

        [ErrorCodeDefinitionStructure("7007", "Error", ChildClassification.IL)]
        public const string PRG_E_IL_OUTPUT_DEVICE_MUST_BIT = "0500.0210";

        [ErrorCodeDefinitionStructure("7008", "Error", ChildClassification.IL)]
        public const string PRG_E_IL_INCONSISTENT_PARA_AMOUNT = "0500.0211";

        [ErrorCodeDefinitionStructure("7009", "Error", ChildClassification.IL)]
        public const string PRG_E_IL_NO_TRANS = "0500.0212";

        [ErrorCodeDefinitionStructure("7010", "Error", ChildClassification.IL)]
        public const string PRG_E_IL_MULTIPLE_TRANS = "0500.0213";

        [ErrorCodeDefinitionStructure("7011", "Error", ChildClassification.IL)]
        public const string PRG_E_IL_INCORRECT_TRANS_PARA = "0500.0214";
        #endregion 7000 to 7999

        #region 9000 to 9999
        /// <summary>
        /// SFC codes 9001 to 9014 map to 0215 to 0228 (code minus 8786), so 9010 → 0500.0224.
        /// </summary>
        [ErrorCodeDefinitionStructure("9001", "Error", ChildClassification.SFC)]
        public const string PRG_E_SFC_STEP_NAME_REPEAT = "0500.0215";

        [ErrorCodeDefinitionStructure("9002", "Error", ChildClassification.SFC)]
        public const string PRG_E_SFC_STEP_NAME_NOT_EXIST = "0500.0216";

        [ErrorCodeDefinitionStructure("9003", "Error", ChildClassification.SFC)]
        public const string PRG_E_SFC_STEP_TYPE_NOT_MATCH = "0500.0217";

        [ErrorCodeDefinitionStructure("9004", "Error", ChildClassification.SFC)]
        public const string PRG_E_SFC_ACTION_NOT_EXIST = "0500.0218";

        [ErrorCodeDefinitionStructure("9005", "Error", ChildClassification.SFC)]
        public const string PRG_E_SFC_TRANSITION_NOT_EXIST = "0500.0219";

        [ErrorCodeDefinitionStructure("9006", "Error", ChildClassification.SFC)]
        public const string PRG_E_SFC_UNIT_AT_WRONG_POSITION = "0500.0220";

        [ErrorCodeDefinitionStructure("9007", "Error", ChildClassification.SFC)]
        public const string PRG_E_SFC_TRANSITION_EMPTY = "0500.0221";

        [ErrorCodeDefinitionStructure("9008", "Error", ChildClassification.SFC)]
        public const string PRG_E_SFC_ACTION_NO_CODE = "0500.0222";

        [ErrorCodeDefinitionStructure("9009", "Error", ChildClassification.SFC)]
        public const string PRG_E_SFC_ACT_OR_TRANS_NOT_EXIST = "0500.0223";

        [ErrorCodeDefinitionStructure("9010", "Error", ChildClassification.SFC)]
        public const string PRG_E_SFC_ACT_WRONG_QUALIFIER = "0500.0224";

        [ErrorCodeDefinitionStructure("9011", "Error", ChildClassification.SFC)]
        public const string PRG_E_SFC_NO_INITIAL_NODE = "0500.0225";

        [ErrorCodeDefinitionStructure("9012", "Error", ChildClassification.SFC)]
        public const string PRG_E_SFC_P0P1ACT_HAS_OUT = "0500.0226";

        [ErrorCodeDefinitionStructure("9013", "Error", ChildClassification.SFC)]
        public const string PRG_E_SFC_ACT_HAS_DUPLICATE = "0500.0227";

        [ErrorCodeDefinitionStructure("9014", "Error", ChildClassification.SFC)]
        public const string PRG_E_SFC_ACT_RESET_WITH_P0_P1 = "0500.0228";

        /// <summary>
        /// Under the code-minus-8786 rule, code 9015 would get 0229, a sequence already held by
        /// code 3037. It uses 0500.0341 instead.
        /// </summary>
        [ErrorCodeDefinitionStructure("9015", "Error", ChildClassification.SFC)]
        public const string PRG_E_SFC_ACT_TIME_OUT_RANGE = "0500.0341";
        #endregion 9000 to 9999

        /// <summary>
        /// Code 10013 (sequence 0241) passes Undefined. The four entries after it pass DataType
        /// with an empty code string, so those four have no code to identify them, only their
        /// values 0242 to 0245.
        /// </summary>
        [ErrorCodeDefinitionStructure("10013", "Error", ChildClassification.Undefined)]
        public const string PRG_E_DUT_DutNodeNameSyncError = "0500.0241";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.DataType)]
        public const string PRG_E_DUT_SyntaxError = "0500.0242";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.DataType)]
        public const string PRG_E_DUT_EnumMemberValueRangeError = "0500.0243";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.DataType)]
        public const string PRG_E_DUT_DuplicateMember = "0500.0244";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.DataType)]
        public const string PRG_E_DUT_NotValidFormat = "0500.0245";

        /// <summary>
        /// Codes 115 to 128, with 269 and 273 among them, take sequences 0246 to 0256 in
        /// declaration order. The only skip is 0250, which belongs to code 3973.
        /// </summary>
        [ErrorCodeDefinitionStructure("115", "Error", ChildClassification.Variable)]
        public const string PRG_E_COMMON_ARRAY_INDEX_IS_INVALID = "0500.0246";

        [ErrorCodeDefinitionStructure("118", "Error", ChildClassification.Variable)]
        public const string PRG_E_COMMON_NOT_ALLOW_BOOLType = "0500.0247";

        [ErrorCodeDefinitionStructure("120", "Error", ChildClassification.Variable)]
        public const string PRG_E_COMMON_ONLY_ALLOW_DEVICE_D_M = "0500.0248";

        /// <summary>
        /// Codes 269 and 273 extend the 250–268 stretch but take sequences 0249 and 0251. The
        /// code-minus-217 rule would give 0052 and 0056, which codes 300 and 304 hold.
        /// </summary>
        [ErrorCodeDefinitionStructure("269", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_ADDR_NOT_ALIGNED = "0500.0249";

        [ErrorCodeDefinitionStructure("273", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_VARTABLE_OUT_OF_MAX = "0500.0251";

        [ErrorCodeDefinitionStructure("123", "Error", ChildClassification.Variable)]
        public const string PRG_E_COMMON_CANNOT_TRANSFER_VAR_IN_OUT = "0500.0252";

        [ErrorCodeDefinitionStructure("124", "Error", ChildClassification.Variable)]
        public const string PRG_E_COMMON_CANNOT_ACCESS_VAR_IN_OUT = "0500.0253";

        [ErrorCodeDefinitionStructure("125", "Error", ChildClassification.Variable)]
        public const string PRG_E_COMMON_CANNOT_WRITE_VAR_OUTPUT = "0500.0254";

        [ErrorCodeDefinitionStructure("127", "Error", ChildClassification.Variable)]
        public const string PRG_E_COMMON_API_PIN_CANNOT_SHIFT_DEVICE = "0500.0255";

        [ErrorCodeDefinitionStructure("128", "Error", ChildClassification.Variable)]
        public const string PRG_E_COMMON_API_PIN_NOT_SUPPORT_VAR_ARRAY_INDEX = "0500.0256";

        /// <summary>
        /// Sequence 0233 sits between 0232 (code 3003) and 0234 (code 3800). This entry passes an
        /// empty code string with DataType.
        /// </summary>
        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.DataType)]
        public const string PRG_E_EnumTypeNotAllowed = "0500.0233";

        #region "New Publication rules"

        /// <summary>
        /// Most entries in this region pass an empty code string and use sequences from 1000
        /// upward, starting at 0500.1000. Those values stay clear of the sub-1000 sequences used
        /// above. The exceptions are noted on their own lines.
        /// </summary>
        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Variable)]
        public const string PRG_E_Var_ArrayIndexMustStartFromZero = "0500.1000";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Variable)]
        public const string PRG_E_Var_TypeIsNotSupported = "0500.1001";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Variable)]
        public const string PRG_E_Var_TypeIsNotDefined = "0500.1002";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Variable)]
        public const string PRG_E_Var_ExceedArrayRangeBound = "0500.1003";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Variable)]
        public const string PRG_E_Var_MaxArrayDimensionIsThree = "0500.1004";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Variable)]
        public const string PRG_E_Var_CantAssignAddress = "0500.1005";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Variable)]
        public const string PRG_E_Var_MustAssignAddress = "0500.1006";

        /// <summary>
        /// Sequence 0332 interrupts the 1000-series run. The entries before and after it hold 1006
        /// and 1007.
        /// </summary>
        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Variable)]
        public const string PRG_E_Var_AddressIsNotValid = "0500.0332";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Variable)]
        public const string PRG_E_Var_AddressNotMatchedWithType = "0500.1007";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Variable)]
        public const string PRG_E_Var_InitialValueNotMatchedWithType = "0500.1008";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Variable)]
        public const string PRG_E_Var_InitialValueIsNotValid = "0500.1009";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Variable)]
        public const string PRG_E_Var_ExceedEipTagCountLimit = "0500.1010";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Variable)]
        public const string PRG_E_Var_LessThanArrayLowerBound = "0500.1011";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Variable)]
        public const string PRG_E_Var_ExceedOpcuaTagCountLimit = "0500.1012";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_VAR_TYPE_ARYOFBOOL_WORD_UNIT = "0500.1013";

        /// <summary>
        /// Code 272 is the only non-empty code in the 1000–1015 run and takes 1014. Code 269,
        /// declared earlier with the same name minus the _16 suffix, holds 0249.
        /// </summary>
        [ErrorCodeDefinitionStructure("272", "Error", ChildClassification.Variable)]
        public const string PRG_E_CHK_WRONG_ADDR_NOT_ALIGNED_16 = "0500.1014";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Variable)]
        public const string PRG_E_Var_StringTypeInitialValueWithoutDoubleQuotes = "0500.1015";

        /// <summary>
        /// These four Common entries use 0328 to 0331. That range is consecutive within itself and
        /// ends just below the 0332 used a few lines up, instead of joining the 1000 series around
        /// it.
        /// </summary>
        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Common)]
        public const string PRG_E_IdentifierWithTrailingUnderscoreIsNotAllowed = "0500.0328";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Common)]
        public const string PRG_E_IdentifierWithMultipleUnderscoresIsNotAllowed = "0500.0329";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Common)]
        public const string PRG_E_IdentifierTooLong = "0500.0330";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Common)]
        public const string PRG_E_KeyWordIsNotAllowed = "0500.0331";

        /// <summary>
        /// Sequence 1101 stands apart from the 1000–1015 run. Nothing in the 0500 series in this
        /// file uses 1016 to 1100.
        /// </summary>
        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Common)]
        public const string PRG_E_ObjectRecursion = "0500.1101";

        /// <summary>
        /// The two Task entries hold 0300 and 0301. The first passes "Undefined" as its code and
        /// the second an empty string, so both forms of an absent code occur in this class.
        /// </summary>
        [ErrorCodeDefinitionStructure("Undefined", "Error", ChildClassification.Task)]
        public const string PRG_E_Task_RedundantMode_POUS_INSIDE = "0500.0300";

        [ErrorCodeDefinitionStructure("", "Error", ChildClassification.Task)]
        public const string PRG_E_Task_NoPouInCyclicTask = "0500.0301";

        #endregion "New Publication rules"

        #region 10500 to 10999
        /// <summary>
        /// Codes 10501 to 10515 map to 0310 to 0324 (code minus 10191), so 10510 → 0500.0319. The
        /// first four pass RegisterResource, 10505 passes DataType, and 10506 onward pass
        /// ChildClassification.C.
        /// </summary>
        [ErrorCodeDefinitionStructure("10501", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_GNU_C_ALLOCATE_MEMORY_FAILURE = "0500.0310";

        [ErrorCodeDefinitionStructure("10502", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_GNU_C_REACH_RAM_LIMIT = "0500.0311";

        [ErrorCodeDefinitionStructure("10503", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_GNU_C_REACH_ROM_LIMIT = "0500.0312";

        [ErrorCodeDefinitionStructure("10504", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_GNU_C_REACH_EXCHANGE_AREA_LIMIT = "0500.0313";

        [ErrorCodeDefinitionStructure("10505", "Error", ChildClassification.DataType)]
        public const string PRG_E_GNU_C_CANT_CREATE_CFB_INSTANCE = "0500.0314";

        [ErrorCodeDefinitionStructure("10506", "Error", ChildClassification.C)]
        public const string PRG_E_GNU_C_FILE_NAME_CONFLICT = "0500.0315";

        [ErrorCodeDefinitionStructure("10507", "Error", ChildClassification.C)]
        public const string PRG_E_GNU_C_CREATE_C_SOURCE_FILE_PATH_FAILURE = "0500.0316";

        [ErrorCodeDefinitionStructure("10508", "Error", ChildClassification.C)]
        public const string PRG_E_GNU_C_CREATE_C_OUTPUT_FILE_PATH_FAILURE = "0500.0317";

        [ErrorCodeDefinitionStructure("10509", "Error", ChildClassification.C)]
        public const string PRG_E_GNU_C_CANT_SAVE_MAP_TO_POU = "0500.0318";

        [ErrorCodeDefinitionStructure("10510", "Error", ChildClassification.C)]
        public const string PRG_E_GNU_C_COMPILE_FAILURE = "0500.0319";

        [ErrorCodeDefinitionStructure("10511", "Error", ChildClassification.C)]
        public const string PRG_E_GNU_C_CANNOT_FIND_FUNCTION_ADDRESS = "0500.0320";

        [ErrorCodeDefinitionStructure("10512", "Error", ChildClassification.C)]
        public const string PRG_E_GNU_C_CANNOT_SUPPORTED_IN_THIS_FIRMWARE_VER = "0500.0321";

        [ErrorCodeDefinitionStructure("10513", "Error", ChildClassification.C)]
        public const string PRG_E_GNU_C_DOES_NOT_SUPPORT_IN_SIMULATOR = "0500.0322";

        [ErrorCodeDefinitionStructure("10514", "Error", ChildClassification.C)]
        public const string PRG_E_GNU_C_CREATE_C_SIMULATOR_FILE_FAILURE = "0500.0323";

        /// <summary>
        /// Code 10515 ends this run at 0324. The next sequence, 0325, is the one declared near the
        /// top of the class beside the other Undefined entries.
        /// </summary>
        [ErrorCodeDefinitionStructure("10515", "Error", ChildClassification.C)]
        public const string PRG_E_GNU_C_COPY_FILE_FAILURE = "0500.0324";
        #endregion 10500 to 10999

        #region 20000~20999

        /// <summary>
        /// Codes 20001 to 20003 take 0401 to 0403 (code minus 19600), a hundred-block of their own
        /// in the sequence. All three pass RegisterResource.
        /// </summary>
        [ErrorCodeDefinitionStructure("20001", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_CFC_UNLINK_API_CONNECT_TO_OTHER_CMD = "0500.0401";

        [ErrorCodeDefinitionStructure("20002", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_CFC_DATATYPE_NOT_SUPPORT_NEGATE_CMD = "0500.0402";

        [ErrorCodeDefinitionStructure("20003", "Error", ChildClassification.RegisterResource)]
        public const string PRG_E_CFC_DATATYPE_NOT_SUPPORT_SETRESET_CMD = "0500.0403";

        #endregion 20000~20999

        #region 3800 to 3999
        /// <summary>
        /// This region gathers most 38xx and 39xx codes, and their sequences are scattered: 3800 →
        /// 0234, 3801 → 0258, and then 3804 to 3816 → 0259 to 0271 (code minus 3545).
        /// </summary>
        [ErrorCodeDefinitionStructure("3800", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_NOT_SUPPORTED = "0500.0234";

        [ErrorCodeDefinitionStructure("3801", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_CMPT_SUGGESTION = "0500.0258";

        [ErrorCodeDefinitionStructure("3804", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_RFFF_SUGGESTION = "0500.0259";

        [ErrorCodeDefinitionStructure("3805", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_DEVICE_NUMBER_NOT_SUPPORTED = "0500.0260";

        [ErrorCodeDefinitionStructure("3806", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_DSPD_SUGGESTION = "0500.0261";

        [ErrorCodeDefinitionStructure("3807", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_DIFFERENT_PARAMETERS = "0500.0262";

        [ErrorCodeDefinitionStructure("3808", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_COMRS_SUGGESTION = "0500.0263";

        [ErrorCodeDefinitionStructure("3809", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_DPIDE_SUGGESTION = "0500.0264";

        [ErrorCodeDefinitionStructure("3810", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_DEVIC_HC_SUGGESTION = "0500.0265";

        [ErrorCodeDefinitionStructure("3811", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_MODRW_SUGGESTION = "0500.0266";

        [ErrorCodeDefinitionStructure("3812", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_VFDRW_SUGGESTION = "0500.0267";

        [ErrorCodeDefinitionStructure("3813", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_DATA_EXCHANGE_SUGGESTION = "0500.0268";

        [ErrorCodeDefinitionStructure("3814", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_FIRST_DEVIC_FR_SUGGESTION = "0500.0269";

        [ErrorCodeDefinitionStructure("3815", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_SECOND_DEVIC_FR_SUGGESTION = "0500.0270";

        [ErrorCodeDefinitionStructure("3816", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_MANUAL_TRANSFER = "0500.0271";

        /// <summary>
        /// Code 3818 continues from 3816's 0271 with 0272. Code 3802 is declared in the warning
        /// part and 3803 among the LD entries above.
        /// </summary>
        [ErrorCodeDefinitionStructure("3818", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_OUTPUT_EXPRESSION_CHANGED = "0500.0272";

        /// <summary>
        /// Codes 3855, 3950, 3951 and 3953 pass "Warning" as the severity argument while keeping
        /// PRG_E names and 0500 values. Code 3954, right after them, passes "Error" again. Their
        /// sequences 0273 to 0277 are consecutive regardless of the severity argument.
        /// </summary>
        [ErrorCodeDefinitionStructure("3855", "Warning", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_OUTPUT_DIFFERENT_DATA_TYPE = "0500.0273";

        [ErrorCodeDefinitionStructure("3950", "Warning", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_FLT_SUGGESTION = "0500.0274";

        [ErrorCodeDefinitionStructure("3951", "Warning", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_DFLT_SUGGESTION = "0500.0275";

        [ErrorCodeDefinitionStructure("3953", "Warning", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_DMOV_SUGGESTION = "0500.0276";

        [ErrorCodeDefinitionStructure("3954", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_API_DMOVP_SUGGESTION = "0500.0277";

        /// <summary>
        /// Codes 3870 to 3891 map to 0278 to 0299 (code minus 3592), so 3880 → 0500.0288.
        /// </summary>
        [ErrorCodeDefinitionStructure("3870", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFERRING_API = "0500.0278";

        [ErrorCodeDefinitionStructure("3871", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFERRING_SPECIAL_REGISTER = "0500.0279";

        [ErrorCodeDefinitionStructure("3872", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFERRING_SPECIAL_RELAY = "0500.0280";

        [ErrorCodeDefinitionStructure("3873", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION = "0500.0281";

        [ErrorCodeDefinitionStructure("3874", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_GET_INFORMATION_FROM_COMMUNICATION = "0500.0282";

        [ErrorCodeDefinitionStructure("3875", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFERRING_FILTER_SETTINGS_HW_CONFIGURATION = "0500.0283";

        [ErrorCodeDefinitionStructure("3876", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_WHEN_POWER_ON = "0500.0284";

        [ErrorCodeDefinitionStructure("3877", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_SET_ERROR_MESSAGES = "0500.0285";

        [ErrorCodeDefinitionStructure("3878", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_DATA_EXCHANGE = "0500.0286";

        [ErrorCodeDefinitionStructure("3879", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_SUPPORT_ANALOGY_CARD = "0500.0287";

        [ErrorCodeDefinitionStructure("3880", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_ONLY_COM = "0500.0288";

        [ErrorCodeDefinitionStructure("3881", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_NOT_SUPPORTED_REFERRING_HW_CONFIGURATION = "0500.0289";

        [ErrorCodeDefinitionStructure("3882", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_SET_FUNCTION_CARD = "0500.0290";

        [ErrorCodeDefinitionStructure("3883", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_HW_CONFIGURATION_SCANNING_INFORMATION = "0500.0291";

        [ErrorCodeDefinitionStructure("3884", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_HW_CONFIGURATION_COMMUNICATION_INFORMATION = "0500.0292";

        [ErrorCodeDefinitionStructure("3885", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_SFC_LANGUAGE_SUGGESTION = "0500.0293";

        [ErrorCodeDefinitionStructure("3886", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_CARD_UTILITY_SUGGESTION = "0500.0294";

        [ErrorCodeDefinitionStructure("3887", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFER_PLSR = "0500.0295";

        [ErrorCodeDefinitionStructure("3888", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_NOT_SUPPORTED_DEBUG_ONLY = "0500.0296";

        [ErrorCodeDefinitionStructure("3889", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_NOT_SUPPORTED_INSTEAD_E_DEVICE = "0500.0297";

        [ErrorCodeDefinitionStructure("3890", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_NOT_SUPPORTED_API_DCLLM = "0500.0298";

        [ErrorCodeDefinitionStructure("3891", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_API_DZRN = "0500.0299";

        /// <summary>
        /// Codes 3892 and 3893 break the code-minus-3592 rule, which would give 0300 and 0301, the
        /// sequences of the two Task entries in the new-rules region. They take 0235 and 0236
        /// instead.
        /// </summary>
        [ErrorCodeDefinitionStructure("3892", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_NOT_SUPPORTED_RIGHT_SIDE_MODULE = "0500.0235";

        [ErrorCodeDefinitionStructure("3893", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFERRING_SPECIAL_REGISTER_FROM_POSITION_PLANNING_TABLE = "0500.0236";

        /// <summary>
        /// At 3894 → 0302 the code-minus-3592 rule resumes and runs to 3901 → 0309, stopping just
        /// before 10501's 0310.
        /// </summary>
        [ErrorCodeDefinitionStructure("3894", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_BEGIN_D28000 = "0500.0302";

        [ErrorCodeDefinitionStructure("3895", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_BEGIN_D24000_TO_D24999 = "0500.0303";

        [ErrorCodeDefinitionStructure("3896", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_BEGIN_D25000_TO_D25999 = "0500.0304";

        [ErrorCodeDefinitionStructure("3897", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_MASTER_SR825_SLAVE_SR893 = "0500.0305";

        [ErrorCodeDefinitionStructure("3898", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFER_TO_CARD_UTILITY_SR450_TO_SR453 = "0500.0306";

        [ErrorCodeDefinitionStructure("3899", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_NOT_SUPPORTED_API_DSPD = "0500.0307";

        [ErrorCodeDefinitionStructure("3900", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFER_SPECIAL_RELAY_SM471 = "0500.0308";

        [ErrorCodeDefinitionStructure("3901", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_USING_HW_CONFIGURATION_SUPPORT_COMMUNICATION_CARD = "0500.0309";

        /// <summary>
        /// Codes 3902, 3970, 3971 and 3972 take 0237 to 0240. These fill the sequences between 0236
        /// (code 3893) and 0241 (code 10013).
        /// </summary>
        [ErrorCodeDefinitionStructure("3902", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFERRING_HW_CONFIGURATION_SET_TRIGGERING_CONDITION = "0500.0237";

        /// <summary>
        /// Only codes 3970 and 3971 in this region pass ChildClassification.Task. Codes 3972 to
        /// 3974 keep TASK in their names but pass LD.
        /// </summary>
        [ErrorCodeDefinitionStructure("3970", "Error", ChildClassification.Task)]
        public const string PRG_E_TASK_REFERRING_EXTERNAL_INPUT_INTERRUPTION = "0500.0238";

        [ErrorCodeDefinitionStructure("3971", "Error", ChildClassification.Task)]
        public const string PRG_E_TASK_REFERRING_TIMED_INTERRUPTION = "0500.0239";

        [ErrorCodeDefinitionStructure("3972", "Error", ChildClassification.LD)]
        public const string PRG_E_TASK_REFERRING_HIGH_SPEED_COUNTER_INTERRUPTION = "0500.0240";

        /// <summary>
        /// Code 3973 holds 0250, the gap between codes 269 (0249) and 273 (0251). Codes 3974 and
        /// 3975 take 0326 and 0327, right after the 0325 near the top of the class.
        /// </summary>
        [ErrorCodeDefinitionStructure("3973", "Error", ChildClassification.LD)]
        public const string PRG_E_TASK_REFERRING_COMMUNICATION_INTERRUPTION = "0500.0250";

        [ErrorCodeDefinitionStructure("3974", "Error", ChildClassification.LD)]
        public const string PRG_E_TASK_REFERRING_EXTERNAL_INTERRUPTION = "0500.0326";

        [ErrorCodeDefinitionStructure("3975", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_REFERRING_FILE_REGISTER = "0500.0327";

        /// <summary>
        /// Codes 3976 to 3981 map to 0335 to 0340 (code minus 3641). Sequence 0341 belongs to SFC
        /// code 9015 and 0343 to code 131, so the 0335–0343 block mixes entries declared in three
        /// places in the class.
        /// </summary>
        [ErrorCodeDefinitionStructure("3976", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_NOT_SUPPORTED_DVP_THIRD_HAS_BULIT_COM = "0500.0335";

        [ErrorCodeDefinitionStructure("3977", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_MANUALLY_DVP_THIRD_REFERRING_HW_CONFIGURATION_WHEN_POWER_ON = "0500.0336";

        [ErrorCodeDefinitionStructure("3978", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_NOT_SUPPORTED_DVP_THIRD_API_DCLLM = "0500.0337";

        [ErrorCodeDefinitionStructure("3979", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_NOT_SUPPORTED_DVP_THIRD_API_DSPD = "0500.0338";

        [ErrorCodeDefinitionStructure("3980", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_NOT_SUPPORTED_DVP_THIRD_INSTEAD_E_DEVICE = "0500.0339";

        [ErrorCodeDefinitionStructure("3981", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_NOT_SUPPORTED_DVP_THIRD_LEFT_SIDE_MODULE = "0500.0340";

        /// <summary>
        /// Code 3982 takes 0342, skipping the 0341 held by code 9015.
        /// </summary>
        [ErrorCodeDefinitionStructure("3982", "Error", ChildClassification.LD)]
        public const string PRG_E_LD_CONVERT_NOT_SUPPORTED_DVP_THIRD_LEFT_SIDE_MODULE_SM = "0500.0342";
        #endregion 3800 to 3999
    }
}
