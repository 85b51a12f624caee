using System;

namespace SolsaVel.Common.Communication.Connector
{
    /// <summary>One frame that a link sent or received, as the packet monitor shows it.</summary>
    public class CommunicationPacket
    {
        public CommunicationPacket(bool isSend, byte[] data)
        {
            IsSend = isSend;
            Data = data;
            Time = DateTime.Now;
        }

        public bool IsSend { get; }
        public byte[] Data { get; }
        public DateTime Time { get; }
    }

    public partial class COMMGR
    {
        /// <summary>Raised for every frame: (is sent, has data).</summary>
        public static event Action<bool, bool> PacketChangeNotify;
        public static event Action<CommunicationPacket> PacketChangeNotify_Detailed;

        private static void NotifyPacket(bool isSend, byte[] data)
        {
            PacketChangeNotify?.Invoke(isSend, data != null && data.Length > 0);
            PacketChangeNotify_Detailed?.Invoke(new CommunicationPacket(isSend, data));
        }
    }

    public partial class ModbusMaster
    {
        /// <summary>Raised for every frame: (is sent, has data).</summary>
        public static event Action<bool, bool> PacketChangeNotify;
        public static event Action<CommunicationPacket> PacketChangeNotify_Detailed;

        private static void NotifyPacket(bool isSend, byte[] data)
        {
            PacketChangeNotify?.Invoke(isSend, data != null && data.Length > 0);
            PacketChangeNotify_Detailed?.Invoke(new CommunicationPacket(isSend, data));
        }
    }
}
