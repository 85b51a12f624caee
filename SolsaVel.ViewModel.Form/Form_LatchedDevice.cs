using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;

namespace SolsaVel.ViewModel.Form
{
    /// <summary>
    /// The latched device start address and its index parameter.
    /// </summary>
    internal sealed class Form_LatchedDevice : ParameterValuesForm
    {
        public Form_LatchedDevice(IDdfParameterValue sender, IDdfParameterValue index)
            : base(sender, index)
        {
        }
    }
}
