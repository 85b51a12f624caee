/*
 * Overrides the AhCpu5x1Base range getters for one more CPU model: D ends at 0xC000 and X and Y
 * end at 0x0100, while the timer and counter count stays at 272 like its siblings. Its supported
 * builders are just the firmware update tool, built as a fresh array on each read.
 */
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
namespace SolsaVel.Network.DeviceBase
{
    using System;

    using SolsaVel.Common.Utility;
    using SolsaVel.ProjectFile.V0008;

    #region AhCpu511Rs2
    public class AhCpu511Rs2 : AhCpu5x1Base
    {
        public AhCpu511Rs2(AhCpu511Rs2 hardwareConfiguration)
            :
            base(hardwareConfiguration)
        {
        }

        /// <summary>
        /// Forwards the id, both flags and the host series to the base class without change.
        /// </summary>
        public AhCpu511Rs2(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : 
            base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        #region:: CPU Type Device Range ;D
        public override uint START_DEVICERANGE_CPU_TYPE_D { get { return 0x0000; } }
        public override uint END_DEVICERANGE_CPU_TYPE_D { get { return 0xC000; } }
        #endregion

        #region:: Type X Device Range ;X
        public override uint START_DEVICERANGE_TYPE_X { get { return 0x0000; } }
        public override uint END_DEVICERANGE_TYPE_X { get { return 0x0100; } } 
        #endregion

        #region:: Type Y Device Range
        /// <summary>
        /// X and Y share the same end, 0x0100, which is four times the 0x0040 of AhCpu500En.
        /// </summary>
        public override uint START_DEVICERANGE_TYPE_Y { get { return 0x0000; } }
        public override uint END_DEVICERANGE_TYPE_Y { get { return 0x0100; } } 
        #endregion

        #region:: X/Y type device range
        public override uint TYPE_XADDY_DEVICERANGE_COUNT { get { return 272; } }
        #endregion

        #region | Support Builder |
        public override Builder[] SupportBuilder { get { return new Builder[] { FIRMWARE_UPDATE_TOOL }; } } 
        #endregion

        #region | Current Support Builder |
        public override Builder[] CurrentSupportBuilder { get { return SupportBuilder; } }
        #endregion
    }     
    #endregion AhCpu511Rs2
}
