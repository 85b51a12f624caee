/*
 * Shares the D end of 0x18000 with AhCpu521En but halves the X and Y end to 0x0200, and lists only
 * the firmware update tool as a supported builder. Like the other 5x1 models, it overrides base
 * getters with constants and forwards both constructors to AhCpu5x1Base.
 */
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
namespace SolsaVel.Network.DeviceBase
{
    using System;

    using SolsaVel.Common.Utility;
    using SolsaVel.ProjectFile.V0008;

    #region AhCpu521Rs2
    public class AhCpu521Rs2 : AhCpu5x1Base
    {
        /// <summary>
        /// Copy constructor; all copying happens in the base class.
        /// </summary>
        public AhCpu521Rs2(AhCpu521Rs2 hardwareConfiguration)
            :
            base(hardwareConfiguration)
        {
        }

        public AhCpu521Rs2(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            :
            base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        #region:: CPU Type Device Range ;D
        public override uint START_DEVICERANGE_CPU_TYPE_D { get { return 0x0000; } }
        public override uint END_DEVICERANGE_CPU_TYPE_D { get { return 0x18000; } }
        #endregion

        #region:: Type X Device Range ;X
        /// <summary>
        /// X and Y are kept equal, as in every model here.
        /// </summary>
        public override uint START_DEVICERANGE_TYPE_X { get { return 0x0000; } }
        public override uint END_DEVICERANGE_TYPE_X { get { return 0x0200; } } 
        #endregion

        #region:: Type Y Device Range ;Y
        public override uint START_DEVICERANGE_TYPE_Y { get { return 0x0000; } }
        public override uint END_DEVICERANGE_TYPE_Y { get { return 0x0200; } }
        #endregion

        #region:: X/Y timer and counter device range
        public override uint TYPE_XADDY_DEVICERANGE_COUNT { get { return 272; } }
        #endregion

        #region | Support Builder |
        /// <summary>
        /// Returns a new one-element array on each read, so callers cannot change what later reads
        /// see.
        /// </summary>
        public override Builder[] SupportBuilder { get { return new Builder[] { FIRMWARE_UPDATE_TOOL }; } } 
        #endregion

        #region | Current Support Builder |
        public override Builder[] CurrentSupportBuilder { get { return SupportBuilder; } }
        #endregion
    }     
    #endregion AhCpu521Rs2
}
