namespace EcEniEngine.EniGenerator
{
	using System.Collections.Generic;

	/// <summary>
	/// EtherCAT Cyclic Task Reference Container
	/// </summary>
	internal class EcDependencyCyclicTask
	{
		/// <summary>
		/// EtherCAT Cyclic Task Settings
		/// </summary>
		public EcConfigDeviceCyclicTask Settings { get; private set; }

		/// <summary>
		/// Callback to the appropriate Ethercat Device Configuration
		/// </summary>
		public EcConfigDevice DeviceConfig { get; set; }

		/// <summary>
		/// Reference List EtherCAT Frames
		/// </summary>
		public List<EcDependencyFrame> Frames { get; set; }

		/// <summary>
		/// Return the expected ethernet frame size for this cyclic task
		/// </summary>
		public uint EthernetSize
		{
			get
			{
				uint nEthernetSize = 0;
				// Frames must not be null when this is read; the constructor sets an empty list
				// but the setter allows null.
				foreach (EcDependencyFrame frame in Frames)
				{
					foreach (EcDependencyCommand command in frame.Commands)
					{
						// Each command adds 12 bytes of overhead around its data, a 10 byte header
						// and a 2 byte trailer; a command with 4 data bytes adds 16.
						nEthernetSize += 10 + command.DataLength + 2;
					}
				}
				// The 2 and 14 bytes are added once per task, not per frame, so several frames
				// still count them only once; an empty Frames list gives 16.
				nEthernetSize += 2;
				nEthernetSize += 14;
				return nEthernetSize;
			}
		}
	
		/// <summary>
		/// Constructor for this class
		/// </summary>
		/// <param name="deviceCfg"></param>
		/// <param name="settings"></param>
		public EcDependencyCyclicTask(EcConfigDevice deviceCfg, EcConfigDeviceCyclicTask settings)
		{
			this.DeviceConfig = deviceCfg;
			this.Settings = settings;
			this.Frames = new List<EcDependencyFrame>();
		}

	} // public class EcDependencyCyclicTask
}
