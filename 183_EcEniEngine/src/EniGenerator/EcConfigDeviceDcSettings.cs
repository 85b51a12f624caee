namespace EcEniEngine.EniGenerator
{
	using System;

	#region EC-Engineer Compatibility

	/// <summary>
	/// Datatype for containing the EC-Engineer Master and distributed clock settings
	/// </summary>
	internal class EcConfigDeviceDcSettings
	{
		/// <summary>
		/// Distributed Clock mode constant value for no distributed clock mode selected
		/// </summary>
		public enum EDcMode
		{
			/// <summary>
			/// Distributed Clock mode constant value for no distributed clock mode selected
			/// </summary>
			EDcModeUndef = 0,

			/// <summary>
			/// Distributed Clock mode constant value for synchronistion in MasterShift mode. 
			/// This mode synchronises the distributed clock to the master clock
			/// </summary>
			EDcModeMasterShift = 1,

			/// <summary>
			/// Distributed Clock mode constant value for synchronistion in BusShift mode. 
			/// This mode synchronises the distributed clock to an ethercat bus device
			/// </summary>
			EDcModeBusShift = 2,

			/// <summary>
			/// Distributed Clock mode constant value for synchronistion in ExternalSync mode. 
			/// This mode synchronises the distributed clock to a nominated clock device
			/// </summary>
			EDcModeExternalSync = 3
		}

		/// <summary>
		/// Class used for providing a number of static functions for datatype conversions
		/// </summary>
		public static class EcDcModeHelper
		{
			/// <summary>
			/// Static function for returning the EDcMode value as string
			/// </summary>
			/// <param name="input">EDcMode value which should be returned as string</param>
			/// <returns>EDcMode as string</returns>
			public static string GetName(EDcMode input)
			{
				// EDcModeUndef and any value outside the enum fall to the default branch and yield
				// "??", which Parse does not map back, so the name does not round-trip.
				switch (input) 
				{
					case EDcMode.EDcModeMasterShift:
						return "MasterShift";
					case EDcMode.EDcModeBusShift:
						return "BusShift";
					case EDcMode.EDcModeExternalSync:
						return "ExternalSync";
					default:
						return "??";
				}
			}

			/// <summary>
			/// Static function for parsing the EDcMode value from a string value
			/// </summary>
			/// <param name="input">Current EDcMode value; not used for parsing</param>
			/// <param name="value">String input value</param>
			/// <returns>EDcMode value, EDcModeUndef if parsing fails</returns>
			public static EDcMode Parse(EDcMode input, string value) 
			{
				// Matching is exact and case-sensitive; a null, empty or differently cased string
				// yields EDcModeUndef rather than an exception. The input parameter is ignored.
				switch (value) 
				{
					case "MasterShift":
						return EDcMode.EDcModeMasterShift;
					case "BusShift":
						return EDcMode.EDcModeBusShift;
					case "ExternalSync":
						return EDcMode.EDcModeExternalSync;
					default:
						return EDcMode.EDcModeUndef;
				}
			}
		} // public static class EcDcModeHelper

		/// <summary>
		/// Master and distributed clock configuration provided by EC-Engineer
		/// </summary>
		public EcConfigDeviceDcSettings()
		{
			// A fresh settings object starts in BusShift with DC enabled, so a device with no
			// stored settings is treated as DC capable rather than Undef.
			DcMode = EDcMode.EDcModeBusShift;
			// Sync window monitoring, 64bit system time and the external sync address are left at
			// their defaults of false and zero.
			ContinuousRunTimeMeasuring = false;
			DcSupported = true;
		}

		/// <summary>
		/// Master and distributed clock mode
		/// </summary>
		public EDcMode DcMode
		{
			get;
			set;
		}

		/// <summary>
		/// Flag for cyclic synchronising of DC during run time
		/// </summary>
		public bool ContinuousRunTimeMeasuring
		{
			get;
			set;
		}

		/// <summary>
		/// Flag for enabling DC sync window monitoring
		/// </summary>
		public bool SyncWindowMonitoring
		{
			get;
			set;
		}

		/// <summary>
		/// Flag for 64bit systemtime usage instead of 32bit
		/// </summary>
		public bool SystemTime64Bit
		{
			get;
			set;
		}

		/// <summary>
		/// Flag for enabling distributed clock
		/// </summary>
		public bool DcSupported
		{
			get;
			set;
		}

		/// <summary>
		/// Target address for DcModeExternalSync
		/// </summary>
		public uint ExternalSyncSlaveAddress
		{
			// Only read meaningfully when DcMode is EDcModeExternalSync; zero is the default
			// value.
			get;
			set;
		}

	} // public class EcConfigDeviceDcSettings

	#endregion EC-Engineer Compatibility
}
