using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// The RTU bit value range of a module: its start address and its length.
    /// </summary>
    internal sealed class Form_RtuBitValue : ParameterValuesForm
    {
        public Form_RtuBitValue(ModuleBase moduleBase, IDdfParameterValue bitAddress, IDdfParameterValue bitLength)
            : base(bitAddress, bitLength)
        {
        }
    }
}
