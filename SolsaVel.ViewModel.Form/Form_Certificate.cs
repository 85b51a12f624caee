using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;

namespace SolsaVel.ViewModel.Form
{
    /// <summary>
    /// A certificate parameter of the MQTT client.
    /// </summary>
    internal sealed class Form_Certificate : ParameterValuesForm
    {
        public Form_Certificate(ClientCertification clientCertification, IDdfParameterValue certificate)
            : base(certificate)
        {
        }
    }
}
