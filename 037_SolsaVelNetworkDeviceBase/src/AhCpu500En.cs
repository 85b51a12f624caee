/*
 * Sets one CPU model's address limits as constants on top of AhCpu5x0Base and IDeviceRangeRule.
 * The D range ends at 0x4000 and X and Y end at 0x0040, while the write D range, the RTU D range
 * and the D size are all zero. Both constructors pass everything to the base class and keep no
 * state of their own.
 */
namespace SolsaVel.Network.DeviceBase
{
    using System;

    using SolsaVel.ProjectFile.V0008;
    using SolsaVel.Define.Enum;

    #region AhCpu500En
    public class AhCpu500En : AhCpu5x0Base, IDeviceRangeRule
    {
        /// <summary>
        /// Copy constructor; all copying is left to the base class.
        /// </summary>
        public AhCpu500En(AhCpu500En hardwareConfiguration)
            :
            base(hardwareConfiguration)
        {
        }

        public AhCpu500En(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : 
            base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        #region:: CPU Type Device Range ;D
        /// <summary>
        /// Each range is a start and end pair of getters that return constants, so every instance
        /// of this model reports the same limits.
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D { get { return 0x0000; } }
        public uint END_DEVICERANGE_CPU_TYPE_D { get { return 0x4000; } }
        #endregion

        #region:: CPU Type Device Range, Write ;D(WRITE)
        /// <summary>
        /// Start and end are both zero here, unlike the read D range above.
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE { get { return 0x0000; } }
        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE { get { return 0x0000; } }
        #endregion

        #region:: Type X Device Range ;X
        public uint START_DEVICERANGE_TYPE_X { get { return 0x0000; } }
        public uint END_DEVICERANGE_TYPE_X { get { return 0x0040; } } 
        #endregion

        #region:: Type Y Device Range ;Y
        public uint START_DEVICERANGE_TYPE_Y { get { return 0x0000; } }
        public uint END_DEVICERANGE_TYPE_Y { get { return 0x0040; } } 
        #endregion

        #region:: RTU Type Device Range ;D(RTU)
        public uint START_DEVICERANGE_RTU_TYPE_D { get { return 0x0000; } }
        public uint END_DEVICERANGE_RTU_TYPE_D { get { return 0x0000; } } 
        #endregion

        #region:: X/Y timer and counter device range
        /// <summary>
        /// 272 is the same count given by every model in these files.
        /// </summary>
        public uint TYPE_XADDY_DEVICERANGE_COUNT { get { return 272; } }
        #endregion

        #region:: D device range size
        public uint DEVICERANGE_D_SIZE { get { return 0x0; } }
        #endregion
    }     
    #endregion AhCpu500En
}
