/*
 * Adds the warning constants to the same partial class EC_Programming, with values in the 0501
 * series and "Warning" as every attribute's severity argument. Both parts compile into one class,
 * so a constant name must be unique across the two files.
 */
namespace PelreLin.DranoVel.ErrorCodeDefinition
{
    public partial class EC_Programming
    {
        /// <summary>
        /// The first two entries pass "Undefined" as the code, so only their names and values
        /// (0501.0001, 0501.0002) tell them apart.
        /// </summary>
        [ErrorCodeDefinitionStructure("Undefined", "Warning", ChildClassification.WrongMessage)]
        public const string PRG_W_VAR_DECLARE_NOT_USE = "0501.0001";

        [ErrorCodeDefinitionStructure("Undefined", "Warning", ChildClassification.WrongMessage)]
        public const string PRG_W_FB_DECLARE_NOT_USE = "0501.0002";

        [ErrorCodeDefinitionStructure("3802", "Warning", ChildClassification.WrongMessage)]
        public const string PRG_W_LD_CONVERT_AUTOMATICALLY = "0501.0003";

        /// <summary>
        /// Codes 4001 to 4005 map to 0501.0004 to 0501.0008 (code minus 3997). Code 3802, declared
        /// above them, takes 0003.
        /// </summary>
        [ErrorCodeDefinitionStructure("4001", "Warning", ChildClassification.WrongMessage)]
        public const string PRG_W_DECLARE_NOT_USE = "0501.0004";

        [ErrorCodeDefinitionStructure("4002", "Warning", ChildClassification.WrongMessage)]
        public const string PRG_W_ACT_DECLARE_NOT_USE = "0501.0005";

        [ErrorCodeDefinitionStructure("4003", "Warning", ChildClassification.WrongMessage)]
        public const string PRG_W_TRAN_DECLARE_NOT_USE = "0501.0006";

        [ErrorCodeDefinitionStructure("4004", "Warning", ChildClassification.WrongMessage)]
        public const string PRG_W_LD_INV_LOCATION_ERROR = "0501.0007";

        [ErrorCodeDefinitionStructure("4005", "Warning", ChildClassification.WrongMessage)]
        public const string PRG_W_FW_VERSION_ERROR = "0501.0008";

        [ErrorCodeDefinitionStructure("100", "Warning", ChildClassification.WrongMessage)]
        public const string PRG_W_COMMON_INPUT_SIZE_LARGER_THAN_OUTPUT_SIZE = "0501.0009";

        /// <summary>
        /// Sequence 0011 is used here and 0010 further down by code 129, so declaration order does
        /// not follow sequence order in this part either.
        /// </summary>
        [ErrorCodeDefinitionStructure("Undefined", "Warning", ChildClassification.Compiler)]
        public const string PRG_W_NEED_ONE_POU_TO_COMPILE = "0501.0011";

        [ErrorCodeDefinitionStructure("122", "Warning", ChildClassification.Variable)]
        public const string PRG_W_COMMON_VAR_SIZE_SMALLER_THAN_PIN = "0501.0012";

        [ErrorCodeDefinitionStructure("603", "Warning", ChildClassification.Variable)]
        public const string PRG_W_IEC_API_PIN_CHK_DATA_LOSS_CONVERSION = "0501.0013";
      
        [ErrorCodeDefinitionStructure("4007", "Warning", ChildClassification.FunctionBlock)]
        public const string PRG_W_FB_INSTANCE_REUSED = "0501.0014";
      
        [ErrorCodeDefinitionStructure("4008", "Warning", ChildClassification.Variable)]
        public const string PRG_W_INPUT_TYPE_IS_FLOAT_AND_SIZE_NOT_LESS_THAN_DEFINITION = "0501.0015";

        [ErrorCodeDefinitionStructure("126", "Warning", ChildClassification.Variable)]
        public const string PRG_W_COMMON_STRING_SIZE_LARGER_THAN_PIN = "0501.0016";

        [ErrorCodeDefinitionStructure("3039", "Warning", ChildClassification.Variable)]
        public const string PRG_W_LD_ONLY_ONE_API_IN_NETWORK = "0501.0017";

        [ErrorCodeDefinitionStructure("Undefined", "Warning", ChildClassification.DataType)]
        public const string PRG_W_UNION_MEMBER_INIT_VALUE_OVERLAP = "0501.0018";

        /// <summary>
        /// Codes 129 and 130 take 0010 and 0019. Sequence 0010 fills the gap between code 100's
        /// 0009 and the 0011 above, while 0019 follows the 0018 of the union entry.
        /// </summary>
        [ErrorCodeDefinitionStructure("129", "Warning", ChildClassification.Variable)]
        public const string PRG_W_COMMON_INPUT_OUTPUT_TYPE_INCONSISTENT = "0501.0010";

        [ErrorCodeDefinitionStructure("130", "Warning", ChildClassification.Variable)]
        public const string PRG_W_COMMON_INPUT_OUTPUT_LENGTH_INCONSISTENT = "0501.0019";
    }
}
