using System;
using System.Globalization;
using System.Linq;
using System.Net.NetworkInformation;
using EIPCommLib = Obledex.Communication.Protocol.EIPNET.EIPCommLib;

namespace SolsaVel.Common.Communication.Protocol.EIPNET
{
    /// <summary>
    /// The session and reply types of an EtherNet/IP exchange.
    /// </summary>
    public static class EIP
    {
        public class SessionInfo : Obledex.Communication.Protocol.EIPNET.EIP.SessionInfo
        {
        }

        /// <summary>
        /// A reply on the connection with its CIP general status.
        /// </summary>
        public class EncapsReply : Obledex.Communication.Protocol.EIPNET.EIP.EncapsReply
        {
            public byte CipStatus;
        }
    }

    /// <summary>
    /// The name and meaning of a CIP general status.
    /// </summary>
    public class EipErrorInfo
    {
        public EipErrorInfo(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; }

        public string Description { get; }
    }

    /// <summary>
    /// EtherNet/IP explicit messaging: the session and connection of EIPCommLib, and the requests
    /// to the identity, TCP/IP interface, Ethernet link and DLR objects and to a parameter's link
    /// path. A reply's data holds the items and the sequence count (22 bytes), the reply service,
    /// a reserved byte, the general status, the size of the extended status, then the value.
    /// </summary>
    public class EipCommunication : EIPCommLib
    {
        private const byte GetAttributesAll = 0x01;
        private const byte GetAttributeSingleService = 0x0E;
        private const byte SetAttributeSingleService = 0x10;
        private const byte ClearRapidFaultsService = 0x4C;
        private const byte ClassIdentity = 0x01;
        private const byte ClassDlr = 0x47;
        private const byte ClassTcpIp = 0xF5;
        private const byte ClassEthernetLink = 0xF6;

        public bool RegisterSession(ref EIP.SessionInfo si, string ip)
        {
            Obledex.Communication.Protocol.EIPNET.EIP.SessionInfo session = si;
            return RegisterSession(ref session, ip);
        }

        public bool ForwardOpen(ref EIP.SessionInfo si, uint toConnectionID)
        {
            Obledex.Communication.Protocol.EIPNET.EIP.SessionInfo session = si;
            return ForwardOpen(ref session, toConnectionID);
        }

        public void ForwardClose(ref EIP.SessionInfo si)
        {
            Obledex.Communication.Protocol.EIPNET.EIP.SessionInfo session = si;
            ForwardClose(ref session);
        }

        public void UnregisterSession(ref EIP.SessionInfo si)
        {
            Obledex.Communication.Protocol.EIPNET.EIP.SessionInfo session = si;
            UnregisterSession(ref session);
        }

        public EIP.EncapsReply GetIdentityObject(EIP.SessionInfo si, int seqCnt)
        {
            return Request(si, seqCnt, GetAttributesAll, Path(ClassIdentity, 1), new byte[0]);
        }

        public EIP.EncapsReply GetAttributeSingle(EIP.SessionInfo si, int seqCnt, string linkPath)
        {
            return Request(si, seqCnt, GetAttributeSingleService, ParseLinkPath(linkPath), new byte[0]);
        }

        public EIP.EncapsReply SetAttributeSingle(EIP.SessionInfo si, int seqCnt, string linkPath, byte[] data)
        {
            return Request(si, seqCnt, SetAttributeSingleService, ParseLinkPath(linkPath), data);
        }

        public EIP.EncapsReply GetDLRParam(EIP.SessionInfo si, int seqCnt)
        {
            return Request(si, seqCnt, GetAttributesAll, Path(ClassDlr, 1), new byte[0]);
        }

        /// <summary>Writes the ring supervisor configuration (attribute 4).</summary>
        public EIP.EncapsReply SetDLRParam(EIP.SessionInfo si, int seqCnt, byte[] data)
        {
            return Request(si, seqCnt, SetAttributeSingleService, Path(ClassDlr, 1, 4), data);
        }

        public EIP.EncapsReply ClearDLRRapidFault(EIP.SessionInfo si, int seqCnt)
        {
            return Request(si, seqCnt, ClearRapidFaultsService, Path(ClassDlr, 1), new byte[0]);
        }

        /// <summary>Sets the ring faults count (attribute 5) to 0.</summary>
        public EIP.EncapsReply ClearDLRCount(EIP.SessionInfo si, int seqCnt)
        {
            return Request(si, seqCnt, SetAttributeSingleService, Path(ClassDlr, 1, 5), new byte[2]);
        }

        public EIP.EncapsReply GetInterfaceSpeed(EIP.SessionInfo si, int seqCnt, int instId)
        {
            return Request(si, seqCnt, GetAttributeSingleService, Path(ClassEthernetLink, instId, 1), new byte[0]);
        }

        public EIP.EncapsReply GetInterfaceFlag(EIP.SessionInfo si, int seqCnt, int instId)
        {
            return Request(si, seqCnt, GetAttributeSingleService, Path(ClassEthernetLink, instId, 2), new byte[0]);
        }

        public EIP.EncapsReply GetIPMode(EIP.SessionInfo si, int seqCnt, int instId)
        {
            return Request(si, seqCnt, GetAttributeSingleService, Path(ClassTcpIp, instId, 3), new byte[0]);
        }

        public EIP.EncapsReply GetInterfaceConfig(EIP.SessionInfo si, int seqCnt, int instId)
        {
            return Request(si, seqCnt, GetAttributeSingleService, Path(ClassTcpIp, instId, 5), new byte[0]);
        }

        public EIP.EncapsReply SetInterfaceConfig(EIP.SessionInfo si, int seqCnt, int instId, byte[] data)
        {
            return Request(si, seqCnt, SetAttributeSingleService, Path(ClassTcpIp, instId, 5), data);
        }

        public EIP.EncapsReply GetHostName(EIP.SessionInfo si, int seqCnt, int instId)
        {
            return Request(si, seqCnt, GetAttributeSingleService, Path(ClassTcpIp, instId, 6), new byte[0]);
        }

        public EIP.EncapsReply SetHostName(EIP.SessionInfo si, int seqCnt, int instId, byte[] data)
        {
            return Request(si, seqCnt, SetAttributeSingleService, Path(ClassTcpIp, instId, 6), data);
        }

        public EIP.EncapsReply SetIPMode(EIP.SessionInfo si, int seqCnt, int instId, byte[] data)
        {
            return Request(si, seqCnt, SetAttributeSingleService, Path(ClassTcpIp, instId, 3), data);
        }

        /// <summary>True when the address answers an echo request within timeout milliseconds.</summary>
        public static bool EIPPing(string ip, int timeout)
        {
            try
            {
                using (var ping = new Ping())
                    return ping.Send(ip, timeout).Status == IPStatus.Success;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The name and meaning of a CIP general status (0 is success).</summary>
        public static EipErrorInfo ReadStatus(ushort status)
        {
            switch (status)
            {
                case 0x00: return new EipErrorInfo("Success", "Service was successfully performed.");
                case 0x01: return new EipErrorInfo("Connection failure", "A connection related service failed.");
                case 0x02: return new EipErrorInfo("Resource unavailable", "Resources needed for the service were unavailable.");
                case 0x03: return new EipErrorInfo("Invalid parameter value", "The parameter value is invalid.");
                case 0x04: return new EipErrorInfo("Path segment error", "The path could not be parsed.");
                case 0x05: return new EipErrorInfo("Path destination unknown", "The path refers to an unknown class, instance or attribute.");
                case 0x08: return new EipErrorInfo("Service not supported", "The service is not supported by the object.");
                case 0x09: return new EipErrorInfo("Invalid attribute value", "Invalid attribute data was sent.");
                case 0x0C: return new EipErrorInfo("Object state conflict", "The object cannot perform the service in its current state.");
                case 0x0E: return new EipErrorInfo("Attribute not settable", "A request to modify a non-modifiable attribute was received.");
                case 0x0F: return new EipErrorInfo("Privilege violation", "A permission or privilege check failed.");
                case 0x13: return new EipErrorInfo("Not enough data", "The service did not supply enough data.");
                case 0x14: return new EipErrorInfo("Attribute not supported", "The attribute is not supported.");
                case 0x15: return new EipErrorInfo("Too much data", "The service supplied more data than expected.");
                default: return new EipErrorInfo("0x" + status.ToString("X2"), "General status 0x" + status.ToString("X2") + ".");
            }
        }

        private EIP.EncapsReply Request(EIP.SessionInfo si, int seqCnt, byte service, byte[] path, byte[] data)
        {
            var reply = SendConnected(si, seqCnt, service, path, data);
            return reply == null ? null : new EIP.EncapsReply { Command = reply.Command, Length = reply.Length, SessionHandle = reply.SessionHandle, Status = reply.Status, EncapsData = reply.EncapsData, CipStatus = reply.EncapsData[24] };
        }

        private static byte[] Path(byte classId, int instId, int attributeId = -1)
        {
            return attributeId < 0
                ? new byte[] { 0x20, classId, 0x24, (byte)instId }
                : new byte[] { 0x20, classId, 0x24, (byte)instId, 0x30, (byte)attributeId };
        }

        /// <summary>An EDS link path, hex bytes such as "20 0F 24 01 30 01".</summary>
        private static byte[] ParseLinkPath(string linkPath)
        {
            return linkPath.Split(new[] { ' ', ',', '-' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(x => byte.Parse(x, NumberStyles.HexNumber)).ToArray();
        }
    }
}
