/*
 * Fixed key strings for a project settings format, grouped by the comments into project data,
 * communication manager, hardware and network configuration, connection, protocol and module
 * entries. As const values they are copied into calling code at compile time, so changing one
 * needs those callers rebuilt.
 */
namespace PelreLin.DranoVel.Plc.Function.HWConfig.ThirdParty
{
    public class ISPINIFormat
    {
		public const string PROJECT_DATA = "PRJ_DATA";
		//com manager
		public const string COM_MAN = "COM_MAN";
		//Hadrwar configuration
		public const string HW_CFG = "HW_CFG";
		//Network configuration
		public const string NW_CFG = "NW_CFG";
		public const string CONNECT_TO = "CONNECT_TO";
		//slot number
		public const string SLOT = "SLOT";
		//sync data;
		public const string SYNC = "SYNC";
		//language ID
		public const string LANG = "LANG";
		//CPU NAME
		public const string CPU = "CPU";
		//PLC device type
		public const string DEVICE_TYPE = "DEVICE_TYPE";
		public const string DEVICE_LABEL = "DEVICE_LABEL";
		/// <summary>
		/// Same string as SYNC_ID below, so either name produces the same key.
		/// </summary>
		public const string SYNCH_ID = "SYNCH_ID";
		public const string PRI_PATH = "PRI_PATH";
		public const string DRIVER_ID = "DRIVER_ID";
		public const string DRIVER_NAME = "DRIVER_NAME";
		public const string LOCAL_IP = "LOCAL_IP";
		public const string TARGET_IP = "TARGET_IP";
		public const string TARGET_PORT = "TARGET_PORT";
		public const string TARGET_STATION = "TARGET_STATION";
		public const string IS_NNU = "IS_NNU";
		public const string COM_NUM = "COM_NUM";
		public const string CON_INTERFACE = "CON_INTERFACE";
		public const string FIRST_STATION = "FIRST_STATION";
		public const string ETH_CARD_NAME = "ETH_CARD_NAME";
		public const string ETH_CARD_MAC_ADDR = "ETH_CARD_MAC_ADDR";
		//MC protocol tag
		public const string AH_MC_CONNECT_TYPE = "AH_MC_CONNECT_TYPE";
		public const string AH_CONNECT_RACK = "AH_CONNECT_RACK";
		public const string AH_CONNECT_SLOT = "AH_CONNECT_SLOT";
		// AHxx protocol usable tag
		public const string MC_CONNECT_RACK = "MC_CONNECT_RACK";
		public const string MC_CONNECT_SLOT = "MC_CONNECT_SLOT";

		//Module
		public const string MODULE_ID = "MODULE_ID";
		public const string SYNC_ID = "SYNCH_ID";
		/// <summary>
		/// These four keep mixed case in their values, so a case-sensitive lookup must match that
		/// spelling exactly.
		/// </summary>
		public const string InputAddr = "InputAddr";
		public const string InputCount = "InputCount";
		public const string OutputAddr = "OutputAddr";
		public const string OutputCount = "OutputCount";
		/// <summary>
		/// Short generic keys COUNT and ID; despite the SYNC prefix they differ from SYNCH_ID.
		/// </summary>
		public const string SYNC_COUNT = "COUNT";
		public const string SYNC_Total_ID = "ID";
	}
}
