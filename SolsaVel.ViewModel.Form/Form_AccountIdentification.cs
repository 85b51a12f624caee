using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// An account of the device: the user name and the password beside it.
    /// </summary>
    internal sealed class Form_AccountIdentification : ParameterValuesForm
    {
        public Form_AccountIdentification(ModuleBase moduleBase, IDdfParameterValue userName, IDdfParameterValue password)
            : base(userName, password)
        {
        }
    }
}
