/*
 * Groups the four port descriptions A to D; each stays null until a reader assigns it.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class InfoPort : IInfoPort
    {
        public InfoPort()
        {
        }

        public IInfoPortItem PortA { get; set; }
        public IInfoPortItem PortB { get; set; }
        public IInfoPortItem PortC { get; set; }
        public IInfoPortItem PortD { get; set; }
    }
}
