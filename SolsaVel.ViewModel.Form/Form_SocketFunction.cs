using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// The socket function area of a module: its start address and its length.
    /// </summary>
    internal sealed class Form_SocketFunction : ParameterValuesForm
    {
        public Form_SocketFunction(ModuleBase moduleBase, IDdfParameterValue socketAddress, IDdfParameterValue socketLength)
            : base(socketAddress, socketLength)
        {
        }
    }
}
