using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// EoE dependency
    /// </summary>
    internal class EcDependencyMailboxEoe
    {
        /// <summary>
        /// Request type of the set ip parameter request.
        /// </summary>
        private const uint SetIpParameterRequestType = 2u;

        /// <summary>
        /// Valid Eoe set IP request flag.
        /// </summary>
        [Flags]
        public enum EoePresentFlag : int
        {
            /// <summary>
            /// Bit values of the present-flags field in the set IP request.
            /// </summary>
            EMacAddress = 1, 
            EIpAddress = 2,
            ESubnetMask = 4,
            EDefaultGateway = 8,
            EDnsServerIpAddress = 16,
            EDnsName = 32,
            ETimestamp = 0x10000,
        }

        /// <summary>
        /// Gets and sets the associated enihancement data.
        /// </summary>
        public EcInfoMailboxEoe Information { get; set; }

        /// <summary>
        /// Gets and sets the EoE init commands.
        /// </summary>
        public List<EcDependencyEoeInitCommand> EoEInitCommands { get; set; }

        public EcDependencyMailboxEoe(EcInfoMailboxEoe info)
        {
            Information = info;
            EoEInitCommands = new List<EcDependencyEoeInitCommand>();
        }

        private void WriteIpAddress(BinaryWriter writer, IPAddress ipAddress)
        {
            if (ipAddress == null)
            {
                writer.Write(new byte[4]);
            }
            else
            {
                var bytes = ipAddress.GetAddressBytes();
                Array.Reverse(bytes);
                writer.Write(bytes);
            }
        }

        private void GenerateSetIpParameterInitCmd()
        {
            EcInfoEoeInitCommand eoeInitCmd = new EcInfoEoeInitCommand()
            {
                Fixed = true,
                Comment = "eoe init",
                Transition = new List<EcTransitionType>() { EcTransitionType.EIp },
            };

            using (BinaryWriter bw = new BinaryWriter(new MemoryStream()))
            {
                // The MAC address is always flagged present. The other fields are flagged only for
                // a set IP request with a non-null value, but all fields are always written.
                EoePresentFlag presentFlags = EoePresentFlag.EMacAddress;

                if (Information.TimeStampSupported)
                    presentFlags |= EoePresentFlag.ETimestamp;

                if (Information.EoESetIpRequest)
                {
                    if (Information.IpAddress != null)
                        presentFlags |= EoePresentFlag.EIpAddress;

                    if (Information.SubnetMask != null)
                        presentFlags |= EoePresentFlag.ESubnetMask;

                    if (Information.DefaultGateway != null)
                        presentFlags |= EoePresentFlag.EDefaultGateway;

                    if (Information.DnsServerIpAddress != null)
                        presentFlags |= EoePresentFlag.EDnsServerIpAddress;

                    if (Information.DnsName != null)
                        presentFlags |= EoePresentFlag.EDnsName;
                }

                // request type
                bw.Write(SetIpParameterRequestType);

                // present flag
                bw.Write((uint)presentFlags);

                // 6 byte mac address
                bw.Write(Information.MacAddress);

                WriteIpAddress(bw, Information.IpAddress);
                WriteIpAddress(bw, Information.SubnetMask);
                WriteIpAddress(bw, Information.DefaultGateway);
                WriteIpAddress(bw, Information.DnsServerIpAddress);

                if (Information.DnsName != null)
                {
                    // padded 32 byte ascii dns string
                    byte[] dnsNameBytes = new byte[32];
                    byte[] asciiDnsName = new ASCIIEncoding().GetBytes(Information.DnsName);
                    // Names longer than 32 bytes are cut off, and shorter names are zero-padded. A
                    // 32-byte name has no terminating zero.
                    Array.Copy(asciiDnsName, dnsNameBytes, Math.Min(32, asciiDnsName.Length));
                    bw.Write(dnsNameBytes);
                }
                else
                {
                    bw.Write(new byte[32]);   
                }
                
                eoeInitCmd.Data = ((MemoryStream)bw.BaseStream).ToArray();
            }

            // No timeout is set, so it stays 0.
            var eoeInitDependency = new EcDependencyEoeInitCommand(eoeInitCmd);
            EoEInitCommands.Add(eoeInitDependency);
        }

        public void Update()
        {
            EoEInitCommands.Clear();

            // do we need a set ip request? Only in case AL control port doesn't have an ip.
            // We currently don't have the al control port information, but using overlapping
            // ip addresses can lead to unexpected behavior. Therefore always send the mac 
            // address of the virtual port.
            // Additionally add a set ip address if the timestamp should be sent.
            if (Information.VirtualSwitchPortEnabled && 
                (Information.IpAddressAssigned || Information.TimeStampSupported) )
            {
                GenerateSetIpParameterInitCmd();
            }

            // add fixed commands
            foreach (var eoeInitCmd in Information.EoEInitCommands)
            {
                var eoeInitDependency = new EcDependencyEoeInitCommand(eoeInitCmd);
                EoEInitCommands.Add(eoeInitDependency);
            }
        }
    }
}
