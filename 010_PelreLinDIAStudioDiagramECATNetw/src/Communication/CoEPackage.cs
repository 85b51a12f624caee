/*
 * Pairs a byte packet with an integer section begin address. Both are set once in the constructor,
 * and the array reference is kept as given.
 */
namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter.Communication
{
    public class CoEPackage
    {
        public CoEPackage(int sectionBeginAddr, byte[] packet)
        {
            SectionBeginAddr = sectionBeginAddr;
            Packet = packet;
        }

        public int SectionBeginAddr { get; }

        public byte[] Packet { get; }
    }
}
