/*
 * Defines the communication error, warning and info codes as string constants of the form
 * "group.number" ("0200" for errors, "0201" for warnings, "0202" for info). Each constant also
 * carries a Description attribute with the same text, so GetLanguageKey can find a constant's name
 * from its code by reflection. The two ConvertExceptionCodeToEcCommonCommErrorCode overloads map a
 * device exception number, given as a uint or as hex text, to one of these constants. Unknown
 * exception numbers fall back to the general controller communication failure code. Callers can
 * then pass the converted code to GetLanguageKey to get the name used as a language key.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace PelreLin.DranoVel.ErrorCodeDefinition
{
    /// <summary>
    /// 與共通通訊相關錯誤碼
    /// </summary>
    public class EC_CommonComm
    {

        #region error code

        /// <summary>
        /// Every error constant's Description text must equal its value, because GetLanguageKey
        /// matches on the Description argument, not on the field value; a mismatch would make that
        /// code resolve to the wrong name or to none.
        /// </summary>
        [Description("0200.0001")]
        public const string COM_E_COMMGR_NOT_START = "0200.0001";

        [Description("0200.0002")]
        public const string COM_E_COMMGR_INVALID_DRIVER_ID = "0200.0002";

        [Description("0200.0003")]
        public const string COM_E_CHECK_SUM_ERROR = "0200.0003";

        [Description("0200.0004")]
        public const string COM_E_CONTROLLER_ID_INCONSISTENT = "0200.0004";

        [Description("0200.0005")]
        public const string COM_E_CONTROLLER_PLC_ID_INCONSISTENT = "0200.0005";

        [Description("0200.0006")]
        public const string COM_E_CONTROLLER_PLC_PWD_INCONSISTENT = "0200.0006";

        /// <summary>
        /// This code is also the fallback that both converters below return for any exception
        /// number they do not list, so changing its value changes every unmapped result.
        /// </summary>
        [Description("0200.0007")]
        public const string COM_E_CONTROLLER_COMMUNICATION_FAIL = "0200.0007";

        [Description("0200.0008")]
        public const string COM_E_CONTROLLER_GET_ACCESS_CODE_FAIL = "0200.0008";

        [Description("0200.0009")]
        public const string COM_E_CONTROLLER_MEM_EXCEED = "0200.0009";

        [Description("0200.0010")]
        public const string COM_E_CONTROLLER_PRG_SYNTAX_ERROR = "0200.0010";

        [Description("0200.0011")]
        public const string COM_E_DEBUG_PLC_HAS_LOCKED = "0200.0011";

        [Description("0200.0012")]
        public const string COM_E_DEBUG_INVALID_RESPONSE = "0200.0012";

        [Description("0200.0013")]
        public const string COM_E_DEBUG_INVALID_ACCESS_CODE = "0200.0013";

        [Description("0200.0014")]
        public const string COM_E_DEBUG_INVALID_ACTION_TYPE = "0200.0014";

        [Description("0200.0015")]
        public const string COM_E_DEBUG_INVALID_SETP_NUM = "0200.0015";

        [Description("0200.0016")]
        public const string COM_E_DEBUG_EDIT_ERROR = "0200.0016";

        [Description("0200.0017")]
        public const string COM_E_MASTER_IN_SLAVE_MODE = "0200.0017";

        [Description("0200.0018")]
        public const string COM_E_UNKNOWN_ERROR = "0200.0018";

        [Description("0200.0019")]
        public const string COM_E_NO_RESPONSE = "0200.0019";

        [Description("0200.0020")]
        public const string COM_E_DESTINATION_NOT_EXIST = "0200.0020";

        [Description("0200.0021")]
        public const string COM_E_CANT_CLEAR_ERROR = "0200.0021";

        [Description("0200.0022")]
        public const string COM_E_CONTROLLER_PLC_POS_PWD_INCONSISTENT = "0200.0022";

        [Description("0200.0023")]
        public const string COM_E_NEED_COMPARE_PLCID = "0200.0023";

        [Description("0200.0024")]
        public const string COM_E_NEED_COMPARE_PLCPASSWORD = "0200.0024";

        [Description("0200.0025")]
        public const string COM_E_NOT_SUPPORT_PARAM_BACKUP = "0200.0025";

        [Description("0200.0026")]
        public const string COM_E_UNABLE_TRIGGER_PARAM_BACKUP = "0200.0026";

        [Description("0200.0027")]
        public const string COM_E_UNABLE_TRIGGER_PARAM_RESTORE = "0200.0027";

        [Description("0200.0028")]
        public const string COM_E_PARAM_BACKUP_FAILED = "0200.0028";

        [Description("0200.0029")]
        public const string COM_E_PARAM_RESTORE_ERROR = "0200.0029";

        [Description("0200.0030")]
        public const string COM_E_PARAM_COMPATIBILITY_FAILED = "0200.0030";

        [Description("0200.0031")]
        public const string COM_E_SDO_INVALID_DATA_LENGTH = "0200.0031";

        /// <summary>
        /// These four sit out of numeric order, between 0031 and the 0032 group; order in the
        /// source does not matter for lookup, only that each value is unique.
        /// </summary>
        [Description("0200.0080")]
        public const string COM_E_PARAM_RESTORE_WRITINGDATA_ERROR = "0200.0080";

        [Description("0200.0081")]
        public const string COM_E_PARAM_BACKUP_READINGDATA_ERROR = "0200.0081";

        [Description("0200.0082")]
        public const string COM_E_CONTROLLER_MEM_SOURCECODE_EXCEED = "0200.0082";

        [Description("0200.0083")]
        public const string COM_E_CONTROLLER_NOT_SUPPORT_CANOPEN_UPLOADING = "0200.0083";

        /// <summary>
        /// "0200.0093" is placed here although its neighbours run 0080 to 0083; across the whole
        /// error region the values cover 0001 to 0098 with each used exactly once.
        /// </summary>
        [Description("0200.0093")]
        public const string COM_E_NOT_SUPPORT_SIMUOATOR = "0200.0093";

        /// <summary>
        /// Despite the COM_I prefix in their names, the constants from here to 0079 use the "0200"
        /// error group; GetLanguageKey returns whatever the field is named, so renaming one changes
        /// its language key.
        /// </summary>
        [Description("0200.0032")]
        public const string COM_I_COMMUNICATION_ETHERCAT_K_DLL_API_FAIL = "0200.0032";

        [Description("0200.0033")]
        public const string COM_I_COMMUNICATION_ETHERCAT_K_INIT_ECAT_FAIL = "0200.0033";

        [Description("0200.0034")]
        public const string COM_I_COMMUNICATION_ETHERCAT_K_API_ERROR = "0200.0034";

        [Description("0200.0035")]
        public const string COM_I_COMMUNICATION_ETHERCAT_K_NETWORK_ERROR = "0200.0035";

        [Description("0200.0036")]
        public const string COM_I_COMMUNICATION_ETHERCAT_K_ENI_NOT_MATCH = "0200.0036";

        [Description("0200.0037")]
        public const string COM_I_COMMUNICATION_ETHERCAT_K_HARDWARE_INITIAL = "0200.0037";

        [Description("0200.0038")]
        public const string COM_I_COMMUNICATION_ETHERCAT_K_HARDWARE_INITIAL_TIMEOUT = "0200.0038";

        [Description("0200.0039")]
        public const string COM_I_COMMUNICATION_ETHERCAT_K_COMM_UNKNOW_DRIVER = "0200.0039";

        [Description("0200.0040")]
        public const string COM_I_COMMUNICATION_ETHERCAT_K_COMM_FORMAT_ERROR = "0200.0040";

        [Description("0200.0041")]
        public const string COM_I_COMMUNICATION_ETHERCAT_K_COMM_QUANTITY_ERR = "0200.0041";

        [Description("0200.0042")]
        public const string COM_I_COMMUNICATION_ETHERCAT_SEGMENTED_TRANSMISSION_PROBLEM = "0200.0042";

        [Description("0200.0043")]
        public const string COM_I_COMMUNICATION_ETHERCAT_SDO_TRANSMISSION_TIMEOUT = "0200.0043";

        [Description("0200.0044")]
        public const string COM_I_COMMUNICATION_ETHERCAT_INVALID_OR_UNKNOWN_COMMAND_CODE = "0200.0044";

        [Description("0200.0045")]
        public const string COM_I_COMMUNICATION_ETHERCAT_TRANSMISSION_BLOCK_SIZE_ERROR = "0200.0045";

        [Description("0200.0046")]
        public const string COM_I_COMMUNICATION_ETHERCAT_TRANSMISSION_SERIAL_NUMBER_ERROR = "0200.0046";

        [Description("0200.0047")]
        public const string COM_I_COMMUNICATION_ETHERCAT_CRC_CHECK_CODE_ERROR = "0200.0047";

        [Description("0200.0048")]
        public const string COM_I_COMMUNICATION_ETHERCAT_REGISTER_MEMORY_OVERFLOW = "0200.0048";

        [Description("0200.0049")]
        public const string COM_I_COMMUNICATION_ETHERCAT_DOES_NOT_SUPPORT_THE_OPERATION_OF_THIS_OBJECT = "0200.0049";

        [Description("0200.0050")]
        public const string COM_I_COMMUNICATION_ETHERCAT_ATTEMPT_TO_READ_A_WRITE_ONLY_OBJECT = "0200.0050";

        [Description("0200.0051")]
        public const string COM_I_COMMUNICATION_ETHERCAT_ATTEMPT_TO_WRITE_A_READ_ONLY_OBJECT = "0200.0051";

        [Description("0200.0052")]
        public const string COM_I_COMMUNICATION_ETHERCAT_THE_OBJECT_DOES_NOT_EXIST_IN_THE_OBJECT_DICTIONARY = "0200.0052";

        [Description("0200.0053")]
        public const string COM_I_COMMUNICATION_ETHERCAT_OBJECT_CANNOT_BE_MAPPED_TO_PDO = "0200.0053";

        [Description("0200.0054")]
        public const string COM_I_COMMUNICATION_ETHERCAT_THE_NUMBER_AND_LENGTH_OF_OBJECTS_EXCEED_THE_MAXIMIZE_OF_PDO_DATA_LENGTH = "0200.0054";

        [Description("0200.0055")]
        public const string COM_I_COMMUNICATION_ETHERCAT_GENERAL_PARAMETERS_ARE_NOT_COMPATIBLE = "0200.0055";

        [Description("0200.0056")]
        public const string COM_I_COMMUNICATION_ETHERCAT_THE_GENERAL_INTERNAL_VALUES_IN_THE_DEVICE_ARE_NOT_COMPATIBLE = "0200.0056";

        [Description("0200.0057")]
        public const string COM_I_COMMUNICATION_ETHERCAT_THE_OPERATION_FAILED_DUE_TO_A_HARDWARE_ERROR = "0200.0057";

        [Description("0200.0058")]
        public const string COM_I_COMMUNICATION_ETHERCAT_PDO_OR_SDO_PARAMETER_LENGTH_DOES_NOT_MATCH = "0200.0058";

        [Description("0200.0059")]
        public const string COM_I_COMMUNICATION_ETHERCAT_PDO_OR_SDO_PARAMETER_LENGTH_IS_TOO_LONG = "0200.0059";

        [Description("0200.0060")]
        public const string COM_I_COMMUNICATION_ETHERCAT_PDO_OR_SDO_PARAMETER_LENGTH_IS_TOO_SHORT = "0200.0060";

        [Description("0200.0061")]
        public const string COM_I_COMMUNICATION_ETHERCAT_SUBINDEX_KEY_DOES_NOT_EXIST = "0200.0061";

        [Description("0200.0062")]
        public const string COM_I_COMMUNICATION_ETHERCAT_THE_WRITTEN_DATA_VALUE_IS_OUT_OF_RANGE = "0200.0062";

        [Description("0200.0063")]
        public const string COM_I_COMMUNICATION_ETHERCAT_THE_VALUE_OF_THE_WRITTEN_DATA_IS_TOO_LARGE = "0200.0063";

        [Description("0200.0064")]
        public const string COM_I_COMMUNICATION_ETHERCAT_THE_VALUE_OF_THE_WRITTEN_DATA_IS_TOO_SMALL = "0200.0064";

        [Description("0200.0065")]
        public const string COM_I_COMMUNICATION_ETHERCAT_THE_MAXIMUM_VALUE_IS_LESS_THAN_THE_MINIMUM_VALUE = "0200.0065";

        [Description("0200.0066")]
        public const string COM_I_COMMUNICATION_ETHERCAT_GENERAL_ERROR = "0200.0066";

        [Description("0200.0067")]
        public const string COM_I_COMMUNICATION_ETHERCAT_DATA_CANNOT_BE_TRANSFERRED_OR_SAVED_TO_THE_APPLICATION = "0200.0067";

        [Description("0200.0068")]
        public const string COM_I_COMMUNICATION_ETHERCAT_THE_DATA_CANNOT_BE_TRANSFERRED_OR_SAVED_TO_THE_APPLICATION_DUE_TO_THE_OPERATION_OF_THE_LOCAL_TERMINAL = "0200.0068";

        [Description("0200.0069")]
        public const string COM_I_COMMUNICATION_ETHERCAT_DUE_TO_THE_CURRENT_DEVICE_STATUS_DATA_CANNOT_BE_TRANSFERRED_OR_SAVED_TO_THE_APPLICATION = "0200.0069";

        [Description("0200.0070")]
        public const string COM_I_COMMUNICATION_ETHERCAT_THE_OBJECT_DICTIONARY_IS_DYNAMICALLY_GENERATED_ERROR = "0200.0070";

        [Description("0200.0071")]
        public const string COM_I_COMMUNICATION_DOWNLOADING_OPEN_FILE_FAILED = "0200.0071";

        [Description("0200.0072")]
        public const string COM_I_COMMUNICATION_DOWNLOADING_NOT_SUPPORT_VERSION = "0200.0072";

        [Description("0200.0073")]
        public const string COM_I_COMMUNICATION_DOWNLOADING_WRONG_COMMAND = "0200.0073";

        [Description("0200.0074")]
        public const string COM_I_COMMUNICATION_DOWNLOADING_WRONG_FILE_COUNT = "0200.0074";

        [Description("0200.0075")]
        public const string COM_I_COMMUNICATION_DOWNLOADING_INVALID_FILE_INDEX = "0200.0075";

        [Description("0200.0076")]
        public const string COM_I_COMMUNICATION_DOWNLOADING_REQUIREMENT_NOT_EXIST = "0200.0076";

        [Description("0200.0077")]
        public const string COM_I_COMMUNICATION_DOWNLOADING_RECEIVED_COUNT_ERROR = "0200.0077";

        [Description("0200.0078")]
        public const string COM_I_COMMUNICATION_DOWNLOADING_OPEN_UPLOADFILE_FAILED = "0200.0078";

        [Description("0200.0079")]
        public const string COM_I_COMMUNICATION_DOWNLOADING_RESPONSE_TIMEOUT = "0200.0079";

        /// <summary>
        /// "0200.0080" to "0200.0083" are the values of the four constants just above the COM_I
        /// group, so 7401 to 7404 take the free codes "0200.0095" to "0200.0098".
        /// </summary>
        [Description("0200.0095")]
        public const string COM_E_PLC_COMMUNICATION_EXCEPTION_7401 = "0200.0095";

        /// <summary>
        /// Like 7401, this value is taken from the free range 0095 to 0098 rather than following
        /// the number in its name.
        /// </summary>
        [Description("0200.0096")]
        public const string COM_E_PLC_COMMUNICATION_EXCEPTION_7402 = "0200.0096";

        [Description("0200.0097")]
        public const string COM_E_PLC_COMMUNICATION_EXCEPTION_7403 = "0200.0097";

        [Description("0200.0098")]
        public const string COM_E_PLC_COMMUNICATION_EXCEPTION_7404 = "0200.0098";

        /// <summary>
        /// 7405 to 7407, then 8105, 8601 to 8603, 8611 and 8612 take "0200.0084" to "0200.0092" in
        /// that order; 740F, below, takes "0200.0094".
        /// </summary>
        [Description("0200.0084")]
        public const string COM_E_PLC_COMMUNICATION_EXCEPTION_7405 = "0200.0084";

        [Description("0200.0085")]
        public const string COM_E_PLC_COMMUNICATION_EXCEPTION_7406 = "0200.0085";

        [Description("0200.0086")]
        public const string COM_E_PLC_COMMUNICATION_EXCEPTION_7407 = "0200.0086";

        [Description("0200.0087")]
        public const string COM_E_PLC_COMMUNICATION_EXCEPTION_8105 = "0200.0087";

        [Description("0200.0088")]
        public const string COM_E_PLC_COMMUNICATION_EXCEPTION_8601 = "0200.0088";

        [Description("0200.0089")]
        public const string COM_E_PLC_COMMUNICATION_EXCEPTION_8602 = "0200.0089";

        [Description("0200.0090")]
        public const string COM_E_PLC_COMMUNICATION_EXCEPTION_8603 = "0200.0090";

        [Description("0200.0091")]
        public const string COM_E_PLC_COMMUNICATION_EXCEPTION_8611 = "0200.0091";

        [Description("0200.0092")]
        public const string COM_E_PLC_COMMUNICATION_EXCEPTION_8612 = "0200.0092";

        /// <summary>
        /// The 740F entry must stay in step with the 0x740F and "740F" cases in both converters, or
        /// that exception falls through to the generic failure code.
        /// </summary>
        [Description("0200.0094")]
        public const string COM_E_PLC_COMMUNICATION_EXCEPTION_740F = "0200.0094";
        #endregion

        #region warning code

        /// <summary>
        /// Warning codes use the "0201" group and are resolved by GetLanguageKey the same way as
        /// errors, since the lookup scans every member with a Description regardless of region.
        /// </summary>
        [Description("0201.0001")]
        public const string COM_W_ACCESS_CODE_NOT_RELEASE = "0201.0001";

        [Description("0201.0002")]
        public const string COM_W_FIRMWARE_IS_NOT_SUPPORT = "0201.0002";

        [Description("0201.0003")]
        public const string COM_W_PLC_IS_NOT_IN_STOP_STATUS = "0201.0003";

        [Description("0201.0004")]
        public const string COM_W_INITIAL_VALUE_CHECKSUM_IS_INCONSIST = "0201.0004";

        [Description("0201.0005")]
        public const string COM_W_PLC_LABEL_IS_INCONSIST = "0201.0005";

        #endregion

        #region info code

        /// <summary>
        /// Info codes use the "0202" group; their numbers restart at 0001, so the group prefix is
        /// what keeps them distinct from the error and warning codes of the same number.
        /// </summary>
        [Description("0202.0001")]
        public const string COM_I_COMMGR_NO_DRIVER = "0202.0001";

        [Description("0202.0002")]
        public const string COM_I_DOWNLOAD_PRG_FAIL = "0202.0002";

        [Description("0202.0003")]
        public const string COM_I_DOWNLOAD_PPT_FAIL = "0202.0003";

        [Description("0202.0004")]
        public const string COM_I_CONTROLLER_NO_PLC_ID = "0202.0004";

        [Description("0202.0005")]
        public const string COM_I_CONTROLLER_NO_PROGRAM_ID = "0202.0005";

        [Description("0202.0006")]
        public const string COM_I_DOWNLOAD_PRG_SUCCESS = "0202.0006";

        [Description("0202.0007")]
        public const string COM_I_DOWNLOAD_PPT_SUCCESS = "0202.0007";

        [Description("0202.0008")]
        public const string COM_I_UPLOAD_PRG_SUCCESS = "0202.0008";

        [Description("0202.0009")]
        public const string COM_I_UPLOAD_PPT_SUCCESS = "0202.0009";

        [Description("0202.0010")]
        public const string COM_I_DOWNLOAD_SUCCESS = "0202.0010";

        [Description("0202.0011")]
        public const string COM_I_UPLOAD_PRG_NO_SOURCE_CODE = "0202.0011";

        [Description("0202.0012")]
        public const string COM_I_PROGRAM_CHECKSUM_INCONSIST = "0202.0012";

        [Description("0202.0013")]
        public const string COM_I_INITIAL_VALUE_CHECKSUM_INCONSIST = "0202.0013";

        [Description("0202.0014")]
        public const string COM_I_FUNCTION_NOT_SUPPORT = "0202.0014";

        [Description("0202.0015")]
        public const string COM_I_COMMUNICATION_ABORT = "0202.0015";

        #endregion

        #region Error code translator

        /// <summary>
        /// Get the member name (language key) by error code
        /// </summary>
        /// <param name="code">Error code</param>
        /// <returns>Language key</returns>
        public static string GetLanguageKey(string code)
        {
            // Stays empty when no member's Description matches, so an unknown or null code returns
            // string.Empty rather than throwing.
            string key = string.Empty;

            // The instance serves only to reach the type for reflection; the class has no instance
            // state.
            var temp = new EC_CommonComm();

            // GetMembers returns public members, which include the public const fields; the filter
            // keeps only those marked with DescriptionAttribute, so the methods and constructor
            // are skipped.
            foreach (var objinfo in temp.GetType().GetMembers().Where(prop => prop.IsDefined(typeof(DescriptionAttribute), false)))
            {
                if (objinfo != null)
                {
                    if (objinfo.GetCustomAttributesData() != null)
                    {
                        // Takes the first attribute on the member, which is the Description
                        // because each constant carries only that one; adding another attribute
                        // ahead of it would make this read the wrong attribute's arguments.
                        var errCodeObj = objinfo.GetCustomAttributesData().FirstOrDefault();
                        if (errCodeObj != null)
                        {
                            // The Description's first constructor argument is the code text, for
                            // example "0200.0019" on COM_E_NO_RESPONSE, so looking up "0200.0019"
                            // yields the key "COM_E_NO_RESPONSE".
                            if (errCodeObj.ConstructorArguments != null)
                            {
                                // The first match wins, so each code must be held by one
                                // constant only.
                                if (code == errCodeObj.ConstructorArguments.FirstOrDefault().Value.ToString())
                                {
                                    // The comparison above is exact and case-sensitive, so
                                    // "0200.19" or a code with surrounding spaces finds nothing.
                                    key = objinfo.Name;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Returns the field name as the language key, or string.Empty when nothing matched.
            return key;
        }

        #endregion

        #region Exception code convert to error code

        /// <summary>
        /// Receives the exception number as an integer; the hex literals mean 0x7401 is the value
        /// 29697, not 7401, so a caller holding decimal 7401 would get the generic failure code.
        /// </summary>
        public static string ConvertExceptionCodeToEcCommonCommErrorCode(uint exceptionCode)
        {
            // Each listed exception number maps to its own constant, for example 0x7405 returns
            // "0200.0084" and 0x8612 returns "0200.0092".
            switch (exceptionCode)
            {
                case 0x7401:
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_7401;
                case 0x7402:
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_7402;
                case 0x7403:
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_7403;
                case 0x7404:
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_7404;
                case 0x7405:
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_7405;
                case 0x7406:
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_7406;
                case 0x7407:
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_7407;
                case 0x740F:
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_740F;
                case 0x8105:
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_8105;
                case 0x8601:
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_8601;
                case 0x8602:
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_8602;
                case 0x8603:
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_8603;
                case 0x8611:
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_8611;
                case 0x8612:
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_8612;
                default:
                    // Any other number, including 0, returns "0200.0007", the general controller
                    // communication failure.
                    return COM_E_CONTROLLER_COMMUNICATION_FAIL;
            }
        }

        /// <summary>
        /// Receives the exception number as hex text without a prefix and matches it exactly, so
        /// this list must cover the same numbers as the uint overload above.
        /// </summary>
        public static string ConvertExceptionCodeToEcCommonCommErrorCode(string exceptionCode)
        {
            // The switch compares case-sensitively, so "740f" or "0x7401" does not match and falls
            // to the default; a null argument also reaches the default.
            switch (exceptionCode)
            {
                case "7401":
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_7401;
                case "7402":
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_7402;
                case "7403":
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_7403;
                case "7404":
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_7404;
                case "7405":
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_7405;
                case "7406":
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_7406;
                case "7407":
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_7407;
                // Only the uppercase form "740F" matches this case; it returns "0200.0094".
                case "740F":
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_740F;
                case "8105":
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_8105;
                case "8601":
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_8601;
                case "8602":
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_8602;
                case "8603":
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_8603;
                case "8611":
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_8611;
                case "8612":
                    return COM_E_PLC_COMMUNICATION_EXCEPTION_8612;
                default:
                    // Unmatched text returns the same generic communication failure code as the
                    // uint overload, so both forms of an unknown exception give one result.
                    return COM_E_CONTROLLER_COMMUNICATION_FAIL;
            }
        }

        #endregion

    }
}
