/*
 * A hardware configuration that adds a single external builder entry to the behaviour it inherits
 * from HardwareConfigurationImp, with both constructors passing straight to the base and the copy
 * constructor taking another AhDnet.
 */
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.DeviceBase
{
    public class AhDnet : HardwareConfigurationImp, IExternalBuilderSupport
    {
        public AhDnet(AhDnet hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        public AhDnet(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice) :
            base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        public Builder[] SupportBuilder
        {
            get
            {
                // Each read builds a fresh one-element array, so a caller that changes it doesn't
                // affect later reads; CurrentSupportBuilder returns this same single
                // DEVICENET_BUILDER entry.
                return new Builder[]
                {
                    new Builder(ExternalExecute.Soft.DEVICENET_BUILDER, ExternalExecute.Soft.DEVICENET_BUILDER.GetDisplayName())
                };
            }
        }

        public Builder[] CurrentSupportBuilder => this.SupportBuilder;
    }
}
