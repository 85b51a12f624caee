/*
 * Turns numeric error codes from online EIP, CANopen, Modbus and Modbus TCP data-exchange
 * connections into localized message text. Each of the four static methods takes an int code and
 * uses a switch to pick a resource key. It fetches the text through
 * UIFrameworkManager.LanguageManager.GetString and hands it back through an out parameter, while
 * the bool result reports whether the code matched a listed case. The methods share no state and
 * can be called in any order. They differ in which codes they know and in how an unmatched code is
 * handled: the EIP, Modbus and Modbus TCP methods return false with a shared fallback message,
 * while the CANopen method returns true and leaves the text empty.
 */
using System.Text;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    /// <summary>
    /// Stateless holder of static lookups with no fields, so each call depends only on its code
    /// argument and on whatever GetString returns for the chosen key.
    /// </summary>
    public class ErrorCode
    {
        /// <summary>
        /// 获取错误码描述
        /// </summary>
        /// <param name="curErrorCode">错误码</param>
        /// <param name="errMsg">错误描述</param>
        public static bool GetEIPOnlineErrorDescription(int curErrorCode, out string errMsg)
        {
            // Starts as true and is cleared only in the default branch, so a true result means the
            // code matched one of the explicit cases below.
            bool isExist = true;
            // An out parameter must be assigned on every path before return; every branch of this
            // switch assigns it, so this empty starting value is always overwritten here.
            errMsg = string.Empty;
            // Cases are not in numeric order. C# rejects duplicate case labels, so each code maps
            // to exactly one key wherever it sits, and a new code can be added anywhere in the
            // list.
            switch (curErrorCode)
            {
                // Code 5 is the only listed value below 0x100. Every other EIP code lies in
                // 0x100–0x139, 0x203–0x207, 0x301–0x31F, 0x800–0x814 or 0xFFEA–0xFFFF.
                case 5:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_TARGET_REPLY_UNKNOW_ERROR_CODE");
                    break;
                // 0x0103 and 0x11C both resolve to the TRANSPORT_CLASS_NOT_SUPPORTED key, so two
                // different codes yield identical text; a caller that must tell them apart has to
                // keep the code itself.
                case 0x0103:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_TRANSPORT_CLASS_NOT_SUPPORTED");
                    break;
                case 0x0114:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_VENDOR_ID_OR_PRODUCT_CODE_MISMATCH");
                    break;
                case 0x0115:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_DEVICE_TYPE_MISMATCH");
                    break;
                case 0x0116:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_REVISION_MISMATCH");
                    break;
                case 0x011E:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_DIRECTION_NOT_SUPPORTED");
                    break;
                // Digit case and leading zeros in hex literals do not affect matching: 0x011f,
                // 0x11F and 0x011F are all 287.
                case 0x011f:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_NETWORK_CONNECTION_FIXED_VARIABLE_FLAG");
                    break;
                // From 0x11F to 0x124 the keys alternate between the two directions, for example
                // 0x121 gives the O_T priority key and 0x122 the T_O priority key.
                case 0x0120:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_NETWORK_CONNECTION_FIXED_VARIABLE_FLAG");
                    break;
                case 0x0121:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_NETWORK_CONNECTION_PRIORITY");
                    break;
                case 0x0122:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_NETWORK_CONNECTION_PRIORITY");
                    break;
                case 0x0123:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_NETWORK_CONNECTION_TYPE");
                    break;
                case 0x0124:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_NETWORK_CONNECTION_TYPE");
                    break;
                case 0x0125:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_NETWORK_CONNECTION_REDUNDANT_OWNER");
                    break;
                case 0x0126:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_CONFIGURATION_SIZE");
                    break;
                case 0x0129:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_CONFIGURATION_APPLICATION_PATH");
                    break;
                // 0x0132 is the same value as 0x132 (306); the four-digit spelling in the first
                // group of cases is only formatting.
                case 0x0132:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NULL_FORWARD_OPEN_FUNCTION_NOT_SUPPORTED");
                    break;
                case 0x106:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_OWNERSHIP_CONFLICT");
                    break;
                case 0x113:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_OUT_OF_CONNECTIONS");
                    break;
                case 0x302:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NETWORK_BANDWIDTH_PPS_NOT_AVAILABLE_FOR_DATA");
                    break;
                case 0x111:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_RPI_NOT_SUPPORTED");
                    break;
                case 0x100:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_CONNECTION_IN_USE_OR_DUPLICATE_FORWARD_OPEN");
                    break;
                case 0x110:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_TARGET_FOR_CONNECTION_NOT_CONFIGURED");
                    break;
                case 0x119:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NON_LISTEN_ONLY_CONNECTION_NOT_OPENED");
                    break;
                case 0x204:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_UNCONNECTED_REQUEST_TIMED_OUT");
                    break;
                // 0x128 is listed before 0x127, which has no effect on matching; 0x127 gives the
                // O_T target-size key and 0x128 the T_O one.
                case 0x128:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_TARGET_SIZE");
                    break;
                case 0x127:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_TARGET_SIZE");
                    break;
                case 0x12D:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_CONSUMING_SYMBOL_DOES_NOT_EXIST");
                    break;
                case 0x12E:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_PRODUCING_SYMBOL_DOES_NOT_EXIST");
                    break;
                case 0x315:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_SEGMENT_IN_CONNECTION_PATH");
                    break;
                case 0x203:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_THE_CONNECTION_TIMEOUT");
                    break;
                case 0x319:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_SECONDARY_RESOURCES_UNAVAILABLE");
                    break;
                // Here the lower code, 0x12A, gives the T_O path key and 0x12B the O_T one, the
                // reverse of the 0x127/0x128 pair above, so check the key rather than assume a
                // pattern when adding entries.
                case 0x12A:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVAILD_T_O_PATH");
                    break;
                case 0x12B:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVAILD_O_T_PATH");
                    break;
                case 0x107:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_TARGET_CONNECTION_NOT_FOUND");
                    break;
                case 0x108:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_NETWROK_CONNECTION_PARAMETER");
                    break;
                case 0x109:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_CONNECTION_SIZE");
                    break;
                case 0x112:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_RPI_VALUE_NOT_ACCEPTABLE");
                    break;
                case 0x117:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_PRODUCED_OR_CONSUMED_APPLICATION_PATH");
                    break;
                case 0x118:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_OR_INCONSISTENT_CONFIGURATION_APPLICATION_PATH");
                    break;
                case 0x11a:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_TARGET_OBJECCT_OUT_OF_CONNECTIONS");
                    break;
                case 0x11b:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_THE_PRODUCTION_INHIBIT_TIME_IS_GREATER_THAN_THE_TARGET_TO_ORIGINATOR_RPI");
                    break;
                // Second code mapped to the TRANSPORT_CLASS_NOT_SUPPORTED key, alongside 0x0103.
                case 0x11c:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_TRANSPORT_CLASS_NOT_SUPPORTED");
                    break;
                case 0x11d:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_T_O_PRODUCTION_TRIGGER_NOT_SUPPORTED");
                    break;
                case 0x12C:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_CONFIGRATION_SYMBOL_DOES_NOT_EXIST");
                    break;
                case 0x12F:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INCONSISTENT_APPLICATION_PATH_COMBINATION");
                    break;
                case 0x130:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INCONSISTENT_CONSUME_DATA_FORMAT");
                    break;
                case 0x131:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INCONSISTENT_PRODUCE_DATA_FORMAT");
                    break;
                // 0x133 has no case between 0x132 and 0x134, so it falls to the default branch and
                // returns false with the generic text.
                case 0x134:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_NETWORK_CONECTION_SIZE");
                    break;
                case 0x135:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_NETWORK_CONNECTION_FIXED_VARIABLE_BIT");
                    break;
                case 0x136:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_NETWORK_CONECTION_PRIORITY");
                    break;
                case 0x137:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_TRANSPORT_CLASS");
                    break;
                case 0x138:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_PRODUCTION_TRIGGER");
                    break;
                case 0x139:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_MISMATCHED_T_O_PRODUCTION_INHIBIT_TIME_SEGMENT");
                    break;
                case 0x205:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_PARAMETER_ERROR_IN_UNCONNECTED_REQUEST_SERVICE");
                    break;
                case 0x206:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_MESSAGE_TOO_LARGE_FOR_UNCONNECTED_SEND_SERVICE");
                    break;
                case 0x207:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_UNCONNECTED_ACKNOWLEDGE_WITHOUT_REPLY");
                    break;
                // Within the 0x3xx group, 0x307 through 0x310 and 0x313 through 0x314 have no case
                // and reach the default branch.
                case 0x301:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NO_BUFFER_MEMORY_AVAILABLE");
                    break;
                case 0x303:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NO_CONSUMED_CONNECTION_ID_FILTER_AVAILABLE");
                    break;
                case 0x304:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NOT_CONFIGURED_TO_SEND_SCHEDULED_PRIORITY_DATA");
                    break;
                case 0x305:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_SCHEDULE_SIGNATURE_MISMATCH");
                    break;
                case 0x306:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_SCHEDULE_SIGNATURE_VAILDATION_NOT_POSSIBLE");
                    break;
                case 0x311:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_PORT_NOT_AVAILABLE");
                    break;
                case 0x312:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_LINK_ADDRESS_NOT_VALID");
                    break;
                case 0x316:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_FORWARD_CLOSE_SERVICE_CONNECTION_PATH_MISMATCH");
                    break;
                case 0x317:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_SCHEDULE_NOT_SPECIFIED");
                    break;
                case 0x318:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_LINK_ADDRESS_TO_SELF_INVALID");
                    break;
                case 0x31A:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_RACK_CONNECTION_ALREADY_ESTABLISHED");
                    break;
                case 0x31B:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_MODULE_CONNECTION_ALREADY_ESTABLISHED");
                    break;
                case 0x31C:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_MISCELLANEOUS");
                    break;
                case 0x31D:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_REDUNDANT_CONNECTION_MISMATCH");
                    break;
                case 0x31E:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NO_MORE_USER_CONFIGURABLE_LINK_CONSUMER_RESOURCES_A_VAILABLE_IN_THE_PRODUCING_MODULE");
                    break;
                case 0x31F:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVAILD_O_T_PATHNO_USER_CONFIGURABLE_LINK_CONSUMER_RESOURCES_CONFIGURED_IN_THE_PRODUCING_MODULE");
                    break;
                case 0x800:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NETWORK_LINK_OFFLINE");
                    break;
                // 0x801 through 0x80F are absent, so in this group only 0x800 and 0x810 through
                // 0x814 return true.
                case 0x810:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NO_TARGET_APPLICATION_DATA_AVALIABLE");
                    break;
                case 0x811:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NO_ORIGINATOR_APPLICATION_DATA_AVALIABLE");
                    break;
                case 0x812:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NODE_ADDRESS_HAS_CHANGED_SINCE_THE_NETWORK_WAS_SCHEDULED");
                    break;
                case 0x813:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_NO_CONFIGURED_FOR_OFF_SUBNET_MULTICAST");
                    break;
                case 0x814:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_PRODUCE_CONSUME_DATA_FORMAT");
                    break;
                // Codes from 0xFFEA upward are compared as positive int values, e.g. 0xFFEA is
                // 65514. A 16-bit code widened with sign extension would arrive as -22 instead and
                // land in the default branch.
                case 0xFFEA:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_DATA_ADDRESS");
                    break;
                case 0xFFEB:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_RPI");
                    break;
                case 0xFFF3:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_T_DATA_ADDRESS");
                    break;
                case 0xFFF4:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_O_RPI");
                    break;
                case 0xFFFA:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_IO_CONNECTION_HEADER_NOT_VAILD");
                    break;
                case 0xFFFC:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_UNCONNECTED_SEND_SERVICE_IS_BUSY");
                    break;
                case 0xFFFD:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_INVALID_T_O_CONNECTION_PARAMETER");
                    break;
                case 0xFFFE:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_ORIGINATOR_CIP_OUT_OF_OCNNECTIONS");
                    break;
                // 0xFFFF matches only the int value 65535; -1, the sign-extended form of the same
                // 16 bits, does not match this case.
                case 0xFFFF:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_ORIGINATOR_TCP_OUT_OF_CONNECTIONS");
                    break;
                // Any unlisted code, including 0 and negative values, gets the generic
                // OTHER_EXCEPTION text, so this method does not hand back the empty starting value
                // for an unknown code.
                default:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_OTHER_EXCEPTION");
                    // Clearing the flag is the only way a caller can tell this fallback text apart
                    // from a matched message, since both arrive through errMsg.
                    isExist = false;
                    break;
            }

            // True for each explicit case, false only after the default branch.
            return isExist;

        }

        /// <summary>
        /// CANopen错误码描述
        /// </summary>
        /// <param name="curErrorCode">错误码</param>
        /// <param name="errMsg">错误描述</param>
        public static bool GetCANopenOnlineErrorDescription(int curErrorCode, out string errMsg)
        {
            // Unlike the other three methods, nothing below sets this to false, so the method
            // returns true for every input, including codes it has no text for.
            bool isExist = true;
            // This starting value matters here: code 0x00 and every unlisted code leave the switch
            // without assigning errMsg, so they come back as an empty string.
            errMsg = string.Empty;
            // Only 0x00 and 0xE0 through 0xE8 (224–232) have cases. For example 0xE9 matches
            // nothing, drops out of the switch and returns true with an empty message.
            switch (curErrorCode)
            {
                // Keys for this protocol are built from the code's own hex digits, one key for
                // each value from E0 to E8.
                case 0xE0:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_CAN_ONLINE_MSG_E0");
                    break;
                case 0xE1:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_CAN_ONLINE_MSG_E1");
                    break;
                case 0xE2:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_CAN_ONLINE_MSG_E2");
                    break;
                case 0xE3:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_CAN_ONLINE_MSG_E3");
                    break;
                case 0xE4:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_CAN_ONLINE_MSG_E4");
                    break;
                case 0xE5:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_CAN_ONLINE_MSG_E5");
                    break;
                case 0xE6:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_CAN_ONLINE_MSG_E6");
                    break;
                case 0xE7:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_CAN_ONLINE_MSG_E7");
                    break;
                case 0xE8:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_CAN_ONLINE_MSG_E8");
                    break;
                // The explicit case does nothing, so code 0 ends the same way as an unlisted code:
                // true and an empty errMsg.
                case 0x00: // 正常
                    break;
            }
            // The return value cannot flag an unknown code here; only an empty errMsg separates 0
            // and unlisted codes from described ones.
            return isExist;
        }

        /// <summary>
        /// Maps codes 0x01 through 0x0B to localized text; any other value, including 0, returns
        /// false with the fallback message.
        /// </summary>
        public static bool GetModbusOnlineErrorDescription(int curErrorCode, out string errMsg)
        {
            // Cleared only in the default branch, so true means one of the eleven listed codes
            // matched.
            bool isExist = true;
            // Always overwritten below because the switch has a default branch that also assigns
            // errMsg.
            errMsg = string.Empty;
            switch (curErrorCode)
            {
                // These MODBUS keys are repeated verbatim in the Modbus TCP method, so renaming a
                // key here needs the same change there to keep both giving the same text.
                case 0x01:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_ILLEGAL_FUNCTION");
                    break;
                case 0x02:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_ILLEGAL_DATA_ADDRESS");
                    break;
                case 0x03:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_ILLEGAL_DATA_VALUE");
                    break;
                case 0x04:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_SLAVE_DEVICE_FAILURE");
                    break;
                case 0x05:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_ACKNOWLEDGE");
                    break;
                case 0x06:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_SLAVE_DEVICE_BUSY");
                    break;
                case 0x07:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_CHECKSUM_ERROR_OR_DATA_FORMAT_ERROR");
                    break;
                case 0x08:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_MEMORY_PARITY_ERROR");
                    break;
                case 0x09:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_COMMUNICATION_TIMEOUT");
                    break;
                case 0x0A:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_GATEWAY_PATH_UNAVAILABLE");
                    break;
                case 0x0B:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_GATEWAY_TARGET_DEVICE_FAILED_TO_RESPOND");
                    break;
                // The fallback reuses the EIP OTHER_EXCEPTION key, so an unknown Modbus code shows
                // the same generic text as an unknown EIP code.
                default:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_OTHER_EXCEPTION");
                    isExist = false;
                    break;
            }
            // For example, code 0x0C gets the fallback text and false, while 0x0B gets its own key
            // and true.
            return isExist;
        }

        /// <summary>
        /// Recognizes the same 0x01 through 0x0B codes with the same keys as the Modbus method,
        /// plus five codes in the 0xF000 range that use MODBUSTCP keys.
        /// </summary>
        public static bool GetModbusTcpOnlineErrorDescription(int curErrorCode, out string errMsg)
        {
            // Cleared only in the default branch, as in the other methods that have one.
            bool isExist = true;
            // Always overwritten below because every path through the switch assigns errMsg.
            errMsg = string.Empty;
            switch (curErrorCode)
            {
                // This block repeats the Modbus method case for case; an edit to one list must be
                // copied to the other to keep the two methods returning the same text for these
                // codes.
                case 0x01:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_ILLEGAL_FUNCTION");
                    break;
                case 0x02:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_ILLEGAL_DATA_ADDRESS");
                    break;
                case 0x03:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_ILLEGAL_DATA_VALUE");
                    break;
                case 0x04:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_SLAVE_DEVICE_FAILURE");
                    break;
                case 0x05:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_ACKNOWLEDGE");
                    break;
                case 0x06:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_SLAVE_DEVICE_BUSY");
                    break;
                case 0x07:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_CHECKSUM_ERROR_OR_DATA_FORMAT_ERROR");
                    break;
                case 0x08:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_MEMORY_PARITY_ERROR");
                    break;
                case 0x09:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_COMMUNICATION_TIMEOUT");
                    break;
                case 0x0A:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_GATEWAY_PATH_UNAVAILABLE");
                    break;
                case 0x0B:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUS_ONLINE_MSG_GATEWAY_TARGET_DEVICE_FAILED_TO_RESPOND");
                    break;

                // The 0xF0xx codes are not contiguous: 0xF002, 0xF004 through 0xF006 and 0xF008
                // have no case and fall to the default branch, returning false.
                case 0xF000:    // 61440
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUSTCP_ONLINE_MSG_ETHERNET_IS_NOT_CONNECTED");
                    break;

                case 0xF001:    // 61441
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUSTCP_ONLINE_MSG_THERE_IS_NO_RESPONSE_FROM_REMOTE_DEVICE");
                    break;

                case 0xF003:    // 61443
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUSTCP_ONLINE_MSG_TCP_CONNECTION_IS_COMMUNICATION_TIMEOUT");
                    break;

                case 0xF007:    // 61447
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUSTCP_ONLINE_MSG_DEVICE_RESPONDS_COMMAND_ERROR");
                    break;

                case 0xF009:    // 61449
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MODBUSTCP_ONLINE_MSG_THE_REMOTE_DEVICE_DISCONNECTED");
                    break;

                // Shares the EIP OTHER_EXCEPTION fallback key with the other methods, so unknown
                // codes from any of these protocols read the same.
                default:
                    errMsg = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_ONLINE_MSG_OTHER_EXCEPTION");
                    // Marks the message as fallback text; codes 0x0C through 0xEFFF, for instance,
                    // all end here.
                    isExist = false;
                    break;
            }
            // True only for the sixteen listed codes, false otherwise.
            return isExist;
        }
    }
}
