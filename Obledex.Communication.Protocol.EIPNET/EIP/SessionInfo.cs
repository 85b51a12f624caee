using System.Net.Sockets;

namespace Obledex.Communication.Protocol.EIPNET.EIP
{
    /// <summary>
    /// One EtherNet/IP session with a device: the TCP connection, the session handle that
    /// RegisterSession returns, and the explicit connection that ForwardOpen opens in it.
    /// </summary>
    public class SessionInfo
    {
        public string IPAddress;
        public TcpClient Client;
        public uint SessionHandle;
        /// <summary>Connection ID that the device gives for requests sent to it.</summary>
        public uint OTConnectionID;
        /// <summary>Connection ID proposed for replies sent by the device.</summary>
        public uint TOConnectionID;
        public ushort ConnectionSerialNumber;
        public ushort VendorID;
        public uint OriginatorSerialNumber;
        public bool Connected;
    }
}
