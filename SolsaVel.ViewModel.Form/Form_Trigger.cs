using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// A trigger (mail) configuration parameter.
    /// </summary>
    internal sealed class Form_Trigger : ParameterValuesForm
    {
        public Form_Trigger(ModuleBase moduleBase, IDdfParameterValue trigger)
            : base(trigger)
        {
        }
    }
}
