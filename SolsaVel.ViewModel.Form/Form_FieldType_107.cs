using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;

namespace SolsaVel.ViewModel.Form
{
    /// <summary>
    /// The setting of field type 107: the parameter and its two companions.
    /// </summary>
    internal sealed class Form_FieldType_107 : ParameterValuesForm
    {
        public Form_FieldType_107(NodeInfoShell nodeInfoShell, ModuleBase moduleBase, IDdfParameterValue sender, IDdfParameterValue param1, IDdfParameterValue param2)
            : base(sender, param1, param2)
        {
        }
    }
}
