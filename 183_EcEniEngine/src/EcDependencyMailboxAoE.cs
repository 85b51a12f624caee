/*
 * Keeps one slave's AoE mailbox data and writes it as an AoE element. Update rebuilds the
 * init-command list from the info object. When the info asks for its own NetId and the user has
 * not set one, Update also derives the NetId from the slave's physical address. GenerateXml then
 * writes the InitCmds and NetId children.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace EcEniEngine
{
    class EcDependencyMailboxAoE
    {
        [Flags]
        public enum AoePresentFlag
        {
            EMacAddress = 0x00000001,
            EIpAddress = 0x00000002,
            ESubnetMask = 0x00000004,
            EDefaultGateway = 0x00000008,
            EDnsServerIpAddress = 0x00000010,
            EDnsName = 0x00000020,
            ETimestamp = 0x00010000
        };

		public EcInfoMailboxAoE Information { get; set; }
		public List<EcDependencyAoEInitCommand> AoEInitCommands { get; set; }
		public byte[] NetId { get; set; }
		public bool UserdefinedNetId { get; set; }

		public EcDependencyMailboxAoE(EcInfoMailboxAoE info)
		{
			this.Information = info;
			this.AoEInitCommands = new List<EcDependencyAoEInitCommand>();
		}

		public void Update()
		{
			this.AoEInitCommands.Clear();

			// A user-set NetId is never overwritten. Without GenerateOwnNetId, the current NetId
			// is left as it is.
			if (Information.GenerateOwnNetId && !UserdefinedNetId)
				this.NetId = EcAoEHelper.GenerateDefaultNetId(this.Information.Configuration.Settings.PhysAddr);

			foreach (var e in Information.AoEInitCommands)
			{
				var d = new EcDependencyAoEInitCommand(e);
				this.AoEInitCommands.Add(d);
			}
		}
		
		public void GenerateXml(XmlWriter writer)
		{
			// Nothing is written when there is neither a NetId nor an init command, or when
			// DisableAoeInEni is set.
			if (this.NetId == null &&
				(this.AoEInitCommands == null || this.AoEInitCommands.Count == 0))
			{
				return;
			}

			if (EcEniEngineDefaults.DisableAoeInEni)
				return;

			writer.WriteStartElement("AoE");

			if (this.AoEInitCommands != null)
			{
				// The InitCmds wrapper appears only when there is at least one command.
				if (this.AoEInitCommands.Count != 0)
					writer.WriteStartElement("InitCmds");

				foreach (var e in this.AoEInitCommands)
					e.GenerateXml(writer);

				if (this.AoEInitCommands.Count != 0)
					writer.WriteEndElement();
			}

			if (this.NetId != null)
			{
				writer.WriteStartElement("NetId");
				// Writes the bytes in decimal, joined by dots. For example, {10,0,0,5,1,1} becomes
				// "10.0.0.5.1.1".
				string netId = "";
				foreach (byte e in this.NetId)
				{
					if (netId.Length != 0)
						netId += ".";
					netId += e;
				}

				writer.WriteString(netId);

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
	};
}
