using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Schema;

namespace EcEniEngine.Xml.Esi
{
	/// <summary>
	/// Represent an ENI device.
	/// </summary>
	public class EcEsiConfigDevice
	{
		internal EcEsiEngineApp EsiEngine { get; private set; }

        /// <summary>
        /// The source network address for EoE bridging.
        /// </summary>
        public byte[] SourceMacAddress { get; set; }

        /// <summary>
        /// List of available slaves.
        /// </summary>
        public List<EcEsiConfigSlave> Slaves { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="EcEsiConfigDevice"/> class.
		/// </summary>
		/// <param name="esiEngine">The esi engine instance which keeps this device.</param>
		/// <exception cref="ArgumentNullException"><paramref name="esiEngine"/> is null.</exception>
		public EcEsiConfigDevice(EcEsiEngineApp esiEngine)
		{
			// The assertion logs first, then the constructor throws, so no device exists without
			// an engine.
			if (DraneZa.Logger.InternalError.AssertArgument(esiEngine != null, "EcEsiConfigDevice: esiEngine is null.")) throw new ArgumentNullException("esiEngine");

			EsiEngine = esiEngine;
			Slaves = new List<EcEsiConfigSlave>();
		}
	}
}
