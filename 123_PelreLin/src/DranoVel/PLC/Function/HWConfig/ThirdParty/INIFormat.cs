/*
 * Defines string constants for the section and key names of an INI-format project and hardware
 * configuration, plus integer parameter addresses for two function cards; these values only take
 * effect where other code uses them.
 */
namespace PelreLin.DranoVel.Plc.Function.HWConfig.ThirdParty
{
    #region system
    public class INIFormat
    {
        #region constant

        // INI file category
        public const string PROJECT_DATA = "PRJ_DATA";
        /// <summary>
        /// Keys from here to COMMUNCATION_INTERFACE are grouped under the PROJECT_DATA category
        /// above.
        /// </summary>
        public const string PROJECT_NAME = "PROJECT_NAME";
        public const string COMMGR = "COM_MAN";
        public const string DRIVER_ID = "DRIVER_ID";
        public const string DRIVER_NAME = "DRIVER_NAME";
        public const string PLC_IP = "TARGET_IP";
        public const string PLC_PORT = "TARGET_PORT";
        public const string PLC_STATION = "TARGET_STATION";
        public const string COM_PORT_NUM = "COM_NUM";
        public const string COMMUNCATION_INTERFACE = "CON_INTERFACE";

        /// <summary>
        /// Second category; the keys that follow are grouped under it.
        /// </summary>
        public const string HWCONFIG = "HW_CFG";
        public const string RACK_ID = "RACK_ID1";
        public const string USED_SYNC_ID = "USED_SYNC_ID";
        public const string SLOT = "SLOT";
        public const string MODULE_ID = "MODULE_ID";
        public const string UNIQUE_ID = "UNIQE_ID";
        /// <summary>
        /// Constant names differ from their key text (SYNC_ID is "SYNCH_ID"), so changing a value
        /// changes the key written or matched.
        /// </summary>
        public const string SYNC_ID = "SYNCH_ID";
        public const string COM1_PROTOCOL = "PROTOCOL1";
        public const string COM2_PROTOCOL = "PROTOCOL2";
        public const string FW_VERSION = "CURRENT_FW_VERSION";
        public const string COM1_IN_ADDR = "EXT1_INPUT_ADDR";
        public const string COM1_OUT_ADDR = "EXT1_OUTPUT_ADDR";
        public const string COM2_IN_ADDR = "EXT2_INPUT_ADDR";
        public const string COM2_OUT_ADDR = "EXT2_OUTPUT_ADDR";
        #endregion
    }
    #endregion

    #region class
    public class ParameterAddress
    {
        #region constant

        /// <summary>
        /// Card 2 sits 20 above card 1: base 0 becomes 20, and protocol address 1 becomes 21.
        /// </summary>
        public const int FUNCTION_CARD1_ADDRESS = 0;
        public const int FUNCTION_CARD2_ADDRESS = 20;

        /// <summary>
        /// Each card's protocol address is its base plus one.
        /// </summary>
        public const int CARD1_PROTOCOL_ADDRESS = 1;
        public const int CARD2_PROTOCOL_ADDRESS = 21;
        #endregion
    }
    #endregion
}
