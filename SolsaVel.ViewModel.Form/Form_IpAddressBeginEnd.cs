using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// An IP address range: its begin and end addresses.
    /// </summary>
    internal sealed class Form_IpAddressBeginEnd : ParameterValuesForm
    {
        public Form_IpAddressBeginEnd(IDdfParameterValue sourceIp, IDdfParameterValue targetIp)
            : base(sourceIp, targetIp)
        {
        }
    }
}
