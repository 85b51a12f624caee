/*
 * Gives one AhCpu5x1Base model its limits by overriding base getters with constants: D ends at
 * 0x6000, X and Y end at 0x0080, and the timer and counter count is 272. It also lists the
 * builders the model supports, which is only the firmware update tool. Unlike the 5x0 models, it
 * declares no write, RTU or D size members.
 */
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
namespace SolsaVel.Network.DeviceBase
{
    using System;

    using SolsaVel.Common.Utility;
    using SolsaVel.ProjectFile.V0008;

    #region AhCpu501Rs2
    public class AhCpu501Rs2 : AhCpu5x1Base
    {
        public AhCpu501Rs2(AhCpu501Rs2 hardwareConfiguration)
            :
            base(hardwareConfiguration)
        {
        }

        public AhCpu501Rs2(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            :
            base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        #region:: CPU Type Device Range ;D
        public override uint START_DEVICERANGE_CPU_TYPE_D { get { return 0x0000; } }
        public override uint END_DEVICERANGE_CPU_TYPE_D { get { return 0x6000; } }
        #endregion

        #region:: Type X Device Range ;X
        public override uint START_DEVICERANGE_TYPE_X { get { return 0x0000; } }
        public override uint END_DEVICERANGE_TYPE_X { get { return 0x0080; } } 
        #endregion

        #region:: Type Y Device Range ;Y
        public override uint START_DEVICERANGE_TYPE_Y { get { return 0x0000; } }
        public override uint END_DEVICERANGE_TYPE_Y { get { return 0x0080; } } 
        #endregion

        #region:: X/Y timer and counter device range
        public override uint TYPE_XADDY_DEVICERANGE_COUNT { get { return 272; } }
        #endregion

        #region | Support Builder |
        /// <summary>
        /// A new array is built on each read, so a caller that changes its copy affects no other
        /// caller.
        /// </summary>
        public override Builder[] SupportBuilder { get { return new Builder[] { FIRMWARE_UPDATE_TOOL }; } } 
        #endregion

        #region | Current Support Builder |
        /// <summary>
        /// Returns SupportBuilder, so each read also gets a fresh one-element array.
        /// </summary>
        public override Builder[] CurrentSupportBuilder { get { return SupportBuilder; } }
        #endregion
    }     
    #endregion AhCpu501Rs2
}
