using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;

namespace SolsaVel.ViewModel
{
    /// <summary>
    /// The remote run range: its first and its last remote master.
    /// </summary>
    internal sealed class Form_FieldType_RemoteRun : ParameterValuesForm
    {
        public Form_FieldType_RemoteRun(IDdfParameterValue sourceRemoteMaster, IDdfParameterValue targetRemoteMaster)
            : base(sourceRemoteMaster, targetRemoteMaster)
        {
        }
    }
}
