/*
 * Ah10En and Ah15En differ only in the external tools they list: Ah10En offers the DOP100 and
 * PWCAT entries of ExternalExecute.Soft, and Ah15En offers only PWCAT. Both pass their constructor
 * arguments unchanged to AhXxEn.
 */
namespace SolsaVel.Network.DeviceBase
{
    using SolsaVel.Common.Utility;
    using SolsaVel.Common.Utility.Extension;
    using SolsaVel.Define.Enum;
    using SolsaVel.Define.Protocol.HWCONFIG;

    public class Ah10En : AhXxEn
    {
        public Ah10En(Ah10En hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        public Ah10En(int deviceId, bool isMainModule, bool isGroupMaster, SolsaVel.Define.Enum.RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        /// <summary>
        /// Each read allocates a new array, and each Builder pairs an ExternalExecute.Soft value
        /// with that value's display name.
        /// </summary>
        public override Builder[] SupportBuilder
        {
            get
            {
                return new Builder[]
                {
                    new Builder(ExternalExecute.Soft.DOP100, ExternalExecute.Soft.DOP100.GetDisplayName()),
                    new Builder(ExternalExecute.Soft.PWCAT, ExternalExecute.Soft.PWCAT.GetDisplayName())
                };
            }
        }
    }

    public class Ah15En : AhXxEn
    {
        public Ah15En(Ah15En hardwareConfiguration)
            : base(hardwareConfiguration)
        {
        }

        public Ah15En(int deviceId, bool isMainModule, bool isGroupMaster, SolsaVel.Define.Enum.RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        /// <summary>
        /// A new single-element array is built on every read.
        /// </summary>
        public override Builder[] SupportBuilder
        {
            get
            {
                return new Builder[]
                {
                    new Builder(ExternalExecute.Soft.PWCAT, ExternalExecute.Soft.PWCAT.GetDisplayName())
                };
            }
        }
    }
}
