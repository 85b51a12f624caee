/*
 * A hardware configuration with no members of its own beyond two constructors that pass straight
 * to HardwareConfigurationImp, so all of its behaviour is inherited from that base.
 */
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.Network.DeviceBase
{
    public class AhRtuEthn : HardwareConfigurationImp
    {
        public AhRtuEthn(AhRtuEthn hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        public AhRtuEthn(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) :
            base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }
    }
}
