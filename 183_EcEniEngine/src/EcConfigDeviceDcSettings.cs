/*
 * Holds a device's distributed-clock options, with defaults of bus-shift mode, DC supported and
 * continuous run-time measuring off. The nested helper converts the mode enum to and from its text
 * name.
 */
using System;

namespace EcEniEngine
{
	class EcConfigDeviceDcSettings
	{
		public enum EDcMode
		{
			EDcModeUndef,
			EDcModeMasterShift,
			EDcModeBusShift,
			EDcModeExternalSync
		};

		public EDcMode DcMode { get; set; }
		public bool ContinuousRunTimeMeasuring { get; set; }
		public bool SyncWindowMonitoring { get; set; }
		public bool SystemTime64Bit { get; set; }
		public bool DcSupported { get; set; }
		public UInt32 ExternalSyncSlaveAddress { get; set; }

		public EcConfigDeviceDcSettings()
		{
			DcMode = EDcMode.EDcModeBusShift;
			ContinuousRunTimeMeasuring = false;
			DcSupported = true;
		}

		public static class EcDcModeHelper
		{
			public static string GetName(EDcMode input)
			{
				switch (input)
				{
					case EDcMode.EDcModeMasterShift: return "MasterShift";
					case EDcMode.EDcModeBusShift: return "BusShift";
					case EDcMode.EDcModeExternalSync: return "ExternalSync";
					default: return "??";
				}
			}

			/// <summary>
			/// Matching is exact and case-sensitive. Any other string, null included, yields
			/// EDcModeUndef, which GetName turns into "??".
			/// </summary>
			public static EDcMode Parse(EDcMode input, string value)
			{
				switch(value)
				{
					case "MasterShift": return EDcMode.EDcModeMasterShift;
					case "BusShift": return EDcMode.EDcModeBusShift;
					case "ExternalSync": return EDcMode.EDcModeExternalSync;
					default: return EDcMode.EDcModeUndef;
				}
			}
		}
	}
}
