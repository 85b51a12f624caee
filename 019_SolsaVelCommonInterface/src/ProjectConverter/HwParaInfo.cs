using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.ProjectConverter
{
	/// <summary>
	/// Parameter block layout. Each byte array has a stored length beside it; the constructor sets
	/// fixed default lengths for every section except the data exchange section, which stays zero.
	/// </summary>
	public sealed class HwParaInfo
	{
		public HwParaInfo()
		{
			// These defaults are sized for the fixed layout sections and must match the byte
			// arrays that get serialized; change them only together with the format.
			ReservedLength = 248;
			PlcSetupLength = 172;
			ComPort1Length = 12;
			ComPort2Length = 12;
			EthernetBasicLength = 16;
			EthernetAdvanceLength = 2396;
			// Version starts at zero, so callers set it before writing the block.
			Version = 0;
		}

		/// <summary>
		/// Device Type
		/// </summary>
		public DeviceType DeviceType { get; set; }

		#region Base information block: HWPara
		/// <summary>
		/// Version
		/// </summary>
		public uint Version { get; set; }

		#region Parameters of length definition
		/// <summary>
		/// Length of reserved parameters
		/// </summary>
		public uint ReservedLength { get; set; }

		/// <summary>
		/// Length of system parameters
		/// </summary>
		public uint PlcSetupLength { get; set; }

		/// <summary>
		/// Com port 1 (USB / Serial Port) Length
		/// </summary>
		public uint ComPort1Length { get; set; }

		/// <summary>
		/// Com port length (RS/485/422)
		/// </summary>
		public uint ComPort2Length { get; set; }

		/// <summary>
		/// Base parameter length of EtherNet
		/// </summary>
		public uint EthernetBasicLength { get; set; }

		/// <summary>
		/// EtherNet advanced parameter length
		/// </summary>
		public uint EthernetAdvanceLength { get; set; }

		/// <summary>
		/// Ethernet data exchange parameter length
		/// </summary>
		public uint EthernetDataExchangeLength { get; set; }
		#endregion

		#region Serial position or starting number of parameters
		/// <summary>
		/// The serial number of the system parameter starts
		/// </summary>
		public uint PlcSetupStartNumber { get; set; }

		/// <summary>
		/// Com port 1 (USB / Serial Port) serial number starts
		/// </summary>
		public uint ComPort1StartNumber { get; set; }

		/// <summary>
		/// Com port 2 (RS/485/422) serial number starts
		/// </summary>
		public uint ComPort2StartNumber { get; set; }

		/// <summary>
		/// EtherNet basic parameters start serial number
		/// </summary>
		public uint EthernetBasicStartNumber { get; set; }

		/// <summary>
		/// EtherNet advanced parameters start serial number
		/// </summary>
		public uint EthernetAdvanceStartNumber { get; set; }

		/// <summary>
		/// Ethernet data exchange parameters starting serial number
		/// </summary>
		public uint EthernetDataExchangeStartNumber { get; set; }
		#endregion

		#region Byte Array
		/// <summary>
		/// Reserved parameters
		/// </summary>
		public byte[] Reserved { get; set; }

		/// <summary>
		/// Base parameter item of PLC, STD_SETUP structure
		/// </summary>
		public byte[] PlcSetup { get; set; }

		/// <summary>
		/// Base parameter item of Com Port 1
		/// </summary>
		public byte[] ComPort1 { get; set; }

		/// <summary>
		/// Com port 2 base parameter item
		/// </summary>
		public byte[] ComPort2 { get; set; }

		/// <summary>
		/// Ethernet basic parameter item
		/// </summary>
		public byte[] EthernetBasic { get; set; }

		/// <summary>
		/// EtherNet advanced parameter item
		/// </summary>
		public byte[] EthernetAdvance { get; set; }

		/// <summary>
		/// Ethernet data exchange parameter item
		/// </summary>
		public byte[] EthernetDataExchange { get; set; }
		#endregion
		#endregion
	}
}
