/*
 * Groups the settings of one extended-monitor request: start address, mode, sampling scheme,
 * sampling time (default 8) and the monitored devices.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor
{
	public class ExtMonitorData
	{
		#region Private Fields

		private List<ExtMonDevice> devices = new List<ExtMonDevice>();

		#endregion Private Fields

		#region Public Properties

		public ushort StartAddr { get; set; }

		public ExtMonMode Mode { get; set; }

		public ExtMonSampMode SampMode { get; set; }

		public ushort SampTime { get; set; } = 8;

		public List<ExtMonDevice> Devices
		{
			get { return devices; }

			// The setter stores the given list by reference and accepts null.
			set
			{
				if (devices != value)
				{
					devices = value;
				}
			}
		}

		#endregion Public Properties
	}
}
