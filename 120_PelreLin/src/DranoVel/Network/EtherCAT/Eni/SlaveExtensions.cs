// The ENI builder's input model is 038's Structure.Slave; it reads a slave's options through 038's ISlaveOptions,
// which 120's SlaveOptionsImpl also implements.
using SolsaVel.Network.EtherCAT.Structure;
using PelreLin.DranoVel.Network.EtherCAT.SlaveOptions;

namespace PelreLin.DranoVel.Network.EtherCAT.Eni
{
    internal static class SlaveExtensions
    {
        public static void WriteSettings(this Slave slave, ISlaveOptions options, ulong? hcIdentificationOffset)
        {
            slave.WriteSettings(options as SolsaVel.Network.EtherCAT.SlaveOptions.ISlaveOptions, hcIdentificationOffset);
        }
    }
}
