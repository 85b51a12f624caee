using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;

namespace SolsaVel.ViewModel.Form
{
    /// <summary>
    /// A D register address (field type 100) and its index parameter.
    /// </summary>
    internal sealed class Form_FieldType_100 : ParameterValuesForm
    {
        public Form_FieldType_100(NodeInfoShell nodeInfoShell, ModuleBase moduleBase, IDdfParameterValue sender, IDdfParameterValue index)
            : base(sender, index)
        {
        }
    }
}
