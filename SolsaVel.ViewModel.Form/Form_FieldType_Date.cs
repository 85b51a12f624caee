using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;

namespace SolsaVel.ViewModel.Form
{
    /// <summary>
    /// A date (month and day) parameter and its index parameter.
    /// </summary>
    internal sealed class Form_FieldType_Date : ParameterValuesForm
    {
        public Form_FieldType_Date(IDdfParameterValue sender, IDdfParameterValue index)
            : base(sender, index)
        {
        }
    }
}
