using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// A word trigger: the word address, the trigger state and the value.
    /// </summary>
    internal sealed class Form_WordValue : ParameterValuesForm
    {
        public Form_WordValue(ModuleBase moduleBase, IDdfParameterValue wordAddress, IDdfParameterValue triggerState, IDdfParameterValue wordValue)
            : base(wordAddress, triggerState, wordValue)
        {
        }
    }
}
