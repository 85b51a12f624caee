/*
 * Carries one redundancy notification: the kind of change, one of three PacketType values, and a
 * boolean Status, both settable after construction.
 */
namespace SolsaVel.Network.DeviceBase
{
    public sealed class AhRedundantPacket
    {
        public AhRedundantPacket()
        {

        }

        public enum RedundantPacketType
        {
            RedundantModeChanged,
            ConnectedMasterStatusChanged,
            FiberOpticCableStatusChanged
        }

        public RedundantPacketType PacketType { get; set; }

        public bool Status { get; set; }
    }
}
