/*
 * Bundles a device's state machine settings, its port information and the IdentificationReg134
 * flag, all null until set.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class InfoType : IInfoType
    {
        public InfoType()
        {
        }

        public IStateMachine StateMachine { get; set; }
        public IInfoPort InfoPorts { get; set; }
        public bool? IdentificationReg134 { get; set; }
    }
}
