/*
 * Defines network-configuration error codes as public string constants and maps a code back to the
 * name of the constant that holds it. The constants fall into EIP, Modbus and Modbus TCP groups
 * that share one ascending 0300.xxxx sequence. Each constant carries a Description attribute whose
 * text equals its own value. GetLanguageKey finds a match through reflection over those attributes
 * rather than by comparing the constant values. No state is shared and no call order is needed;
 * each lookup builds a throwaway instance and rescans all public members.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace PelreLin.DranoVel.ErrorCodeDefinition
{
    /// <summary>
    /// Declares no fields besides constants, so an instance carries no state; constants are read
    /// through the type name, as C# requires for const members.
    /// </summary>
    public class EC_NWConfig
    {
        #region EIP
        /// <summary>
        /// Each entry pairs the attribute text with an identical constant value, and the lookup
        /// reads only the attribute. If the two ever differ, a code passed in matches the attribute
        /// text, not the constant's value. Example: the attribute here is 0300.0001, so
        /// GetLanguageKey("0300.0001") returns
        /// NWC_DATAEX_EIP_ONLINE_MSG_TARGET_REPLY_UNKNOW_ERROR_CODE.
        /// </summary>
        [Description("0300.0001")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_TARGET_REPLY_UNKNOW_ERROR_CODE = "0300.0001";
        [Description("0300.0003")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_VENDOR_ID_OR_PRODUCT_CODE_MISMATCH = "0300.0003";
        [Description("0300.0004")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_DEVICE_TYPE_MISMATCH = "0300.0004";
        [Description("0300.0005")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_REVISION_MISMATCH = "0300.0005";
        [Description("0300.0006")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_DIRECTION_NOT_SUPPORTED = "0300.0006";
        [Description("0300.0007")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_NETWORK_CONNECTION_FIXED_VARIABLE_FLAG = "0300.0007";
        [Description("0300.0008")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_NETWORK_CONNECTION_FIXED_VARIABLE_FLAG = "0300.0008";
        [Description("0300.0009")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_NETWORK_CONNECTION_PRIORITY = "0300.0009";
        [Description("0300.0010")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_NETWORK_CONNECTION_PRIORITY = "0300.0010";
        [Description("0300.0011")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_NETWORK_CONNECTION_TYPE = "0300.0011";
        [Description("0300.0012")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_NETWORK_CONNECTION_TYPE = "0300.0012";
        [Description("0300.0013")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_NETWORK_CONNECTION_REDUNDANT_OWNER = "0300.0013";
        [Description("0300.0014")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_CONFIGURATION_SIZE = "0300.0014";
        [Description("0300.0015")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_CONFIGURATION_APPLICATION_PATH = "0300.0015";
        [Description("0300.0016")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_NULL_FORWARD_OPEN_FUNCTION_NOT_SUPPORTED = "0300.0016";
        [Description("0300.0017")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_OWNERSHIP_CONFLICT = "0300.0017";
        [Description("0300.0018")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_OUT_OF_CONNECTIONS = "0300.0018";
        [Description("0300.0019")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_NETWORK_BANDWIDTH_PPS_NOT_AVAILABLE_FOR_DATA = "0300.0019";
        [Description("0300.0020")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_RPI_NOT_SUPPORTED = "0300.0020";
        [Description("0300.0021")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_CONNECTION_IN_USE_OR_DUPLICATE_FORWARD_OPEN = "0300.0021";
        [Description("0300.0022")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_TARGET_FOR_CONNECTION_NOT_CONFIGURED = "0300.0022";
        [Description("0300.0023")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_NON_LISTEN_ONLY_CONNECTION_NOT_OPENED = "0300.0023";
        [Description("0300.0024")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_UNCONNECTED_REQUEST_TIMED_OUT = "0300.0024";
        [Description("0300.0025")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_TARGET_SIZE = "0300.0025";
        [Description("0300.0026")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_TARGET_SIZE = "0300.0026";
        [Description("0300.0027")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_CONSUMING_SYMBOL_DOES_NOT_EXIST = "0300.0027";
        [Description("0300.0028")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_PRODUCING_SYMBOL_DOES_NOT_EXIST = "0300.0028";
        [Description("0300.0029")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_SEGMENT_IN_CONNECTION_PATH = "0300.0029";
        [Description("0300.0030")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_THE_CONNECTION_TIMEOUT = "0300.0030";
        [Description("0300.0031")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_SECONDARY_RESOURCES_UNAVAILABLE = "0300.0031";
        [Description("0300.0032")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVAILD_T_O_PATH = "0300.0032";
        [Description("0300.0033")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVAILD_O_T_PATH = "0300.0033";
        [Description("0300.0034")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_TARGET_CONNECTION_NOT_FOUND = "0300.0034";
        [Description("0300.0035")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_NETWROK_CONNECTION_PARAMETER = "0300.0035";
        [Description("0300.0036")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_CONNECTION_SIZE = "0300.0036";
        [Description("0300.0037")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_RPI_VALUE_NOT_ACCEPTABLE = "0300.0037";
        [Description("0300.0038")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_PRODUCED_OR_CONSUMED_APPLICATION_PATH = "0300.0038";
        [Description("0300.0039")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_OR_INCONSISTENT_CONFIGURATION_APPLICATION_PATH = "0300.0039";
        [Description("0300.0040")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_TARGET_OBJECCT_OUT_OF_CONNECTIONS = "0300.0040";
        [Description("0300.0041")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_THE_PRODUCTION_INHIBIT_TIME_IS_GREATER_THAN_THE_TARGET_TO_ORIGINATOR_RPI = "0300.0041";
        [Description("0300.0042")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_TRANSPORT_CLASS_NOT_SUPPORTED = "0300.0042";
        [Description("0300.0043")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_T_O_PRODUCTION_TRIGGER_NOT_SUPPORTED = "0300.0043";
        [Description("0300.0044")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_CONFIGRATION_SYMBOL_DOES_NOT_EXIST = "0300.0044";
        [Description("0300.0045")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INCONSISTENT_APPLICATION_PATH_COMBINATION = "0300.0045";
        [Description("0300.0046")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INCONSISTENT_CONSUME_DATA_FORMAT = "0300.0046";
        [Description("0300.0047")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INCONSISTENT_PRODUCE_DATA_FORMAT = "0300.0047";
        [Description("0300.0048")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_NETWORK_CONECTION_SIZE = "0300.0048";
        [Description("0300.0049")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_NETWORK_CONNECTION_FIXED_VARIABLE_BIT = "0300.0049";
        [Description("0300.0050")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_NETWORK_CONECTION_PRIORITY = "0300.0050";
        [Description("0300.0051")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_TRANSPORT_CLASS = "0300.0051";
        [Description("0300.0052")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_PRODUCTION_TRIGGER = "0300.0052";
        [Description("0300.0053")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_PRODUCTION_INHIBIT_TIME_SEGMENT = "0300.0053";
        [Description("0300.0054")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_PARAMETER_ERROR_IN_UNCONNECTED_REQUEST_SERVICE = "0300.0054";
        [Description("0300.0055")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_MESSAGE_TOO_LARGE_FOR_UNCONNECTED_SEND_SERVICE = "0300.0055";
        [Description("0300.0056")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_UNCONNECTED_ACKNOWLEDGE_WITHOUT_REPLY = "0300.0056";
        [Description("0300.0057")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_NO_BUFFER_MEMORY_AVAILABLE = "0300.0057";
        [Description("0300.0058")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_NO_CONSUMED_CONNECTION_ID_FILTER_AVAILABLE = "0300.0058";
        [Description("0300.0059")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_NOT_CONFIGURED_TO_SEND_SCHEDULED_PRIORITY_DATA = "0300.0059";
        [Description("0300.0060")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_SCHEDULE_SIGNATURE_MISMATCH = "0300.0060";
        [Description("0300.0061")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_SCHEDULE_SIGNATURE_VAILDATION_NOT_POSSIBLE = "0300.0061";
        [Description("0300.0062")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_PORT_NOT_AVAILABLE = "0300.0062";
        [Description("0300.0063")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_LINK_ADDRESS_NOT_VALID = "0300.0063";
        [Description("0300.0064")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_FORWARD_CLOSE_SERVICE_CONNECTION_PATH_MISMATCH = "0300.0064";
        [Description("0300.0065")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_SCHEDULE_NOT_SPECIFIED = "0300.0065";
        [Description("0300.0066")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_LINK_ADDRESS_TO_SELF_INVALID = "0300.0066";
        [Description("0300.0067")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_RACK_CONNECTION_ALREADY_ESTABLISHED = "0300.0067";
        [Description("0300.0068")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_MODULE_CONNECTION_ALREADY_ESTABLISHED = "0300.0068";
        [Description("0300.0069")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_MISCELLANEOUS = "0300.0069";
        [Description("0300.0070")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_REDUNDANT_CONNECTION_MISMATCH = "0300.0070";
        [Description("0300.0071")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_NO_MORE_USER_CONFIGURABLE_LINK_CONSUMER_RESOURCES_A_VAILABLE_IN_THE_PRODUCING_MODULE = "0300.0071";
        [Description("0300.0072")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVAILD_O_T_PATHNO_USER_CONFIGURABLE_LINK_CONSUMER_RESOURCES_CONFIGURED_IN_THE_PRODUCING_MODULE = "0300.0072";
        [Description("0300.0073")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_NETWORK_LINK_OFFLINE = "0300.0073";
        [Description("0300.0074")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_NO_TARGET_APPLICATION_DATA_AVALIABLE = "0300.0074";
        [Description("0300.0075")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_NO_ORIGINATOR_APPLICATION_DATA_AVALIABLE = "0300.0075";
        [Description("0300.0076")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_NODE_ADDRESS_HAS_CHANGED_SINCE_THE_NETWORK_WAS_SCHEDULED = "0300.0076";
        [Description("0300.0077")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_NO_CONFIGURED_FOR_OFF_SUBNET_MULTICAST = "0300.0077";
        [Description("0300.0078")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_PRODUCE_CONSUME_DATA_FORMAT = "0300.0078";
        [Description("0300.0079")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_DATA_ADDRESS = "0300.0079";
        [Description("0300.0080")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_RPI = "0300.0080";
        [Description("0300.0081")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_DATA_ADDRESS = "0300.0081";
        [Description("0300.0082")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_RPI = "0300.0082";
        [Description("0300.0083")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_IO_CONNECTION_HEADER_NOT_VAILD = "0300.0083";
        [Description("0300.0084")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_UNCONNECTED_SEND_SERVICE_IS_BUSY = "0300.0084";
        [Description("0300.0085")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_CONNECTION_PARAMETER = "0300.0085";
        [Description("0300.0086")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_ORIGINATOR_CIP_OUT_OF_OCNNECTIONS = "0300.0086";
        [Description("0300.0087")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_ORIGINATOR_TCP_OUT_OF_CONNECTIONS = "0300.0087";
        /// <summary>
        /// Last code of the EIP group. The Modbus group picks up at 0300.0089, so a new EIP code
        /// cannot take the next number without colliding with an existing Modbus code.
        /// </summary>
        [Description("0300.0088")]
        public const string NWC_DATAEX_EIP_ONLINE_MSG_OTHER_EXCEPTION = "0300.0088";

        #endregion

        #region modbus

        /// <summary>
        /// Modbus codes run 0300.0089 to 0300.0099 and follow the same attribute-equals-value
        /// pattern; for example, GetLanguageKey("0300.0090") resolves to
        /// NWC_DATAEX_MODBUS_ONLINE_MSG_ILLEGAL_DATA_ADDRESS.
        /// </summary>
        [Description("0300.0089")]
        public const string NWC_DATAEX_MODBUS_ONLINE_MSG_ILLEGAL_FUNCTION = "0300.0089";
        [Description("0300.0090")]
        public const string NWC_DATAEX_MODBUS_ONLINE_MSG_ILLEGAL_DATA_ADDRESS = "0300.0090";
        [Description("0300.0091")]
        public const string NWC_DATAEX_MODBUS_ONLINE_MSG_ILLEGAL_DATA_VALUE = "0300.0091";
        [Description("0300.0092")]
        public const string NWC_DATAEX_MODBUS_ONLINE_MSG_SLAVE_DEVICE_FAILURE = "0300.0092";
        [Description("0300.0093")]
        public const string NWC_DATAEX_MODBUS_ONLINE_MSG_ACKNOWLEDGE = "0300.0093";
        [Description("0300.0094")]
        public const string NWC_DATAEX_MODBUS_ONLINE_MSG_SLAVE_DEVICE_BUSY = "0300.0094";
        [Description("0300.0095")]
        public const string NWC_DATAEX_MODBUS_ONLINE_MSG_CHECKSUM_ERROR_OR_DATA_FORMAT_ERROR = "0300.0095";
        [Description("0300.0096")]
        public const string NWC_DATAEX_MODBUS_ONLINE_MSG_MEMORY_PARITY_ERROR = "0300.0096";
        [Description("0300.0097")]
        public const string NWC_DATAEX_MODBUS_ONLINE_MSG_COMMUNICATION_TIMEOUT = "0300.0097";
        [Description("0300.0098")]
        public const string NWC_DATAEX_MODBUS_ONLINE_MSG_GATEWAY_PATH_UNAVAILABLE = "0300.0098";
        [Description("0300.0099")]
        public const string NWC_DATAEX_MODBUS_ONLINE_MSG_GATEWAY_TARGET_DEVICE_FAILED_TO_RESPOND = "0300.0099";
        #endregion

        #region modbus tcp
        /// <summary>
        /// Modbus TCP codes 0300.0100 to 0300.0104 close the sequence. Any code appended after them
        /// needs a Description text no other member uses, since the lookup returns the first member
        /// whose attribute matches.
        /// </summary>
        [Description("0300.0100")]
        public const string NWC_DATAEX_MODBUSTCP_ONLINE_MSG_ETHERNET_IS_NOT_CONNECTED = "0300.0100";
        [Description("0300.0101")]
        public const string NWC_DATAEX_MODBUSTCP_ONLINE_MSG_THERE_IS_NO_RESPONSE_FROM_REMOTE_DEVICE = "0300.0101";
        [Description("0300.0102")]
        public const string NWC_DATAEX_MODBUSTCP_ONLINE_MSG_TCP_CONNECTION_IS_COMMUNICATION_TIMEOUT = "0300.0102";
        [Description("0300.0103")]
        public const string NWC_DATAEX_MODBUSTCP_ONLINE_MSG_DEVICE_RESPONDS_COMMAND_ERROR = "0300.0103";
        [Description("0300.0104")]
        public const string NWC_DATAEX_MODBUSTCP_ONLINE_MSG_THE_REMOTE_DEVICE_DISCONNECTED = "0300.0104";
        #endregion

        /// <summary>
        /// Returns the name of the member whose Description text equals code, or an empty string
        /// when none matches. A null or empty code also yields an empty string, because no
        /// attribute text here equals either. Example: "0300.0102" yields
        /// NWC_DATAEX_MODBUSTCP_ONLINE_MSG_TCP_CONNECTION_IS_COMMUNICATION_TIMEOUT, while
        /// "9999.9999" yields an empty string. The scan is linear over all public members and
        /// repeats the reflection on every call.
        /// </summary>
        public static string GetLanguageKey(string code)
        {
            // The empty string is the no-match result; it is replaced only when a matching member
            // is found.
            string strKey = string.Empty;
            // The instance exists only to reach the runtime type for reflection. The class has no
            // fields other than constants, so constructing it has no side effects.
            EC_NWConfig tmpEC = new EC_NWConfig();

            // GetMembers without binding flags returns public members, including static ones. That
            // covers the public const fields along with inherited public methods such as ToString.
            // The filter keeps only members that declare a DescriptionAttribute directly (inherit
            // is false), which here are just the constants.
            IEnumerable<MemberInfo> members = tmpEC.GetType().GetMembers().Where(
                 prop =>
                    prop.IsDefined(typeof(DescriptionAttribute), false)
            );
            // The Where query is deferred, so the reflection filter and attribute check run as
            // this loop enumerates. The break below stops the loop at the first match, so later
            // members are never examined.
            foreach (var info in members)
            {
                // The first attribute data entry is taken to be the Description. That holds
                // because each constant here carries exactly one attribute; adding a second
                // attribute ahead of Description on a constant would change which entry is read.
                if (info != null && info.GetCustomAttributesData() != null
                    && info.GetCustomAttributesData().FirstOrDefault() != null
                    && info.GetCustomAttributesData().FirstOrDefault().ConstructorArguments != null)
                {
                    // Compares against the attribute's first constructor argument, the text passed
                    // to Description, converted with ToString. String equality is ordinal and
                    // case-sensitive, so a code with a leading space, such as " 0300.0001", or
                    // with a different separator does not match.
                    if (code == info.GetCustomAttributesData().FirstOrDefault().ConstructorArguments.FirstOrDefault().Value.ToString())
                    {
                        // The result is the member's declared name, not its value, so renaming a
                        // constant changes what this method returns for its code.
                        strKey = info.Name;
                        // If two members ever shared a Description text, which one wins would
                        // depend on the order in which reflection returns them, not on declaration
                        // order here.
                        break;
                    }
                }
            }

            // The result is either the matched member name or the empty string set at the start;
            // the method never returns null.
            return strKey;
        }
    }
}
