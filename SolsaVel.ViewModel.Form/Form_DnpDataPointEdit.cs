using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// A DNP3 data point section: the point type, its start address and its count.
    /// </summary>
    internal sealed class Form_DnpDataPointEdit : ParameterValuesForm
    {
        public Form_DnpDataPointEdit(ModuleBase moduleBase, IDdfParameterValue dataPoint, IDdfParameterValue address, IDdfParameterValue count, int index)
            : base(dataPoint, address, count)
        {
        }
    }
}
