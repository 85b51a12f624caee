using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// A long text parameter.
    /// </summary>
    internal sealed class Form_MemoValue : ParameterValuesForm
    {
        public Form_MemoValue(IDdfParameterValue value)
            : base(value)
        {
        }
    }
}
