/*
 * Builds the EoE init commands for one slave's virtual port and writes them under an EoE element.
 * Update clears EoEInitCommands and, when the virtual switch port is enabled and an IP address is
 * assigned or timestamps are supported, first adds a generated set-IP-parameter command. It then
 * appends the port's configured commands in order. GenerateXml writes the list as it stands, so
 * Update must run first.
 */
using System.Linq;
using System.Collections.Generic;
using System.Net;
using System.IO;

namespace EcEniEngine
{
	internal class EcDependencyMailboxEoE
	{
		const uint SetIpParameterRequestType = 2U;

		/// <summary>
		/// Presence bits written into the set-IP request; ETimestamp sits apart from the address
		/// bits, at bit 16.
		/// </summary>
		[System.Flags]
		public enum EoePresentFlag {
			EMacAddress = 0x0001,
			EIpAddress = 0x0002,
			ESubnetMask = 0x0004,
			EDefaultGateway = 0x0008,
			EDnsServerIpAddress = 0x0010,
			EDnsName = 0x0020,
			ETimestamp = 0x10000,
		};

		public EcInfoMailboxEoE Information { get; set; }

		public List<EcDependencyEoEInitCommand> EoEInitCommands { get; set; }

		public EcDependencyMailboxEoE(EcInfoMailboxEoE info)
		{
			Information = info;
			EoEInitCommands = new List<EcDependencyEoEInitCommand>();
		}

		private void WriteIpAddress(BinaryWriter writer, IPAddress ipAddress)
        {
			if(ipAddress == null)
            {
				writer.Write(new byte[4]);
				return;
			}
			byte[] ipArr = ipAddress.GetAddressBytes();			
			System.Array.Reverse(ipArr);
			writer.Write(ipArr);			
		}

		private void GenerateSetIpParameterInitCmd()
		{
			EcInfoEoEInitCommand initCmd = new EcInfoEoEInitCommand
			{
				Fixed = true,
				Comment = "eoe init",
				Transition = new List<EcTransitionType> {
					EcTransitionType.EIp
				},
			};

			// generate the data configured for the virtual port
			using (BinaryWriter memoryWriter = new BinaryWriter(new MemoryStream()))
			{
				// The MAC flag is always set; each address and name flag is set only when
				// EoESetIpRequest is on and its value is non-null.
				EoePresentFlag flags = EoePresentFlag.EMacAddress;
				if(Information.TimeStampSupported)
                {
					flags |= EoePresentFlag.ETimestamp;
				}
				if (Information.EoESetIpRequest)
				{
					if (Information.IpAddress != null)
					{
						flags |= EoePresentFlag.EIpAddress;
					}
					if (Information.SubnetMask != null)
					{
						flags |= EoePresentFlag.ESubnetMask;
					}
					if (Information.DefaultGateway != null)
					{
						flags |= EoePresentFlag.EDefaultGateway;
					}
					if (Information.DnsServerIpAddress != null)
					{
						flags |= EoePresentFlag.EDnsServerIpAddress;
					}
					if (Information.DnsName != null)
					{
						flags |= EoePresentFlag.EDnsName;
					}
				}


				// write request type
				memoryWriter.Write(SetIpParameterRequestType);
				// write presence flags
				memoryWriter.Write((uint)flags);

				// write macAddress
				memoryWriter.Write(Information.MacAddress);

				// write ip address
				WriteIpAddress(memoryWriter, Information.IpAddress);
				// write subnet mask
				WriteIpAddress(memoryWriter, Information.SubnetMask);
				// write default gateway
				WriteIpAddress(memoryWriter, Information.DefaultGateway);
				// write dns server address
				WriteIpAddress(memoryWriter, Information.DnsServerIpAddress);
				// write dns name
				if (Information.DnsName != null)
				{
					// The name is ASCII-encoded into a fixed 32-byte field, cut at 32 bytes or
					// padded with zeros.
					var nameArr = new byte[32];
					var srcArr = new System.Text.ASCIIEncoding().GetBytes(Information.DnsName);
					System.Array.Copy(srcArr, nameArr, System.Math.Min(32, srcArr.Length));
					memoryWriter.Write(nameArr);
				}
				else
				{
					memoryWriter.Write(new byte[32]);
				}

				// Data holds the request type 2 and the flags as little-endian 32-bit values, then
				// the MAC address, four 4-byte addresses and the 32-byte name; each field is
				// written whether or not its flag is set.
				initCmd.Data = ((MemoryStream)memoryWriter.BaseStream).ToArray();
			}

			// add eoe init command
			EcDependencyEoEInitCommand initCmdEx = new EcDependencyEoEInitCommand(initCmd);
			EoEInitCommands.Add(initCmdEx);
		}

		public void Update()
		{
			// clear init commands
			EoEInitCommands.Clear();

			if (Information.VirtualSwitchPortEnabled)
			{
				if (Information.IpAddressAssigned || Information.TimeStampSupported)
				{
					GenerateSetIpParameterInitCmd();
				}
			}

			// add eoe init commands configured in the virtual port
			foreach (var initCmd in Information.EoEInitCommands)
			{
				EcDependencyEoEInitCommand initCmdEx = new EcDependencyEoEInitCommand(initCmd);
				EoEInitCommands.Add(initCmdEx);
			}
		}

		public void GenerateXml(System.Xml.XmlWriter writer)
		{
			// An empty list writes no EoE element at all.
			if ((EoEInitCommands == null) || (EoEInitCommands.Count == 0))
				return;

			writer.WriteStartElement("EoE");


			if (EoEInitCommands != null)
			{
				if (EoEInitCommands.Count > 0)
					writer.WriteStartElement("InitCmds");

				foreach (var initCmd in EoEInitCommands)
				{
					initCmd.GenerateXml(writer);
				}

				if (EoEInitCommands.Count > 0)
					writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}
	}
}
