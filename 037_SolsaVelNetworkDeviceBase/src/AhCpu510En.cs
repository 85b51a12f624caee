/*
 * Sets the address limits of another AhCpu5x0Base model as constants: D ends at 0x8000, twice the
 * 0x4000 of AhCpu500En, and X and Y end at 0x0080. The write and RTU D ranges and the D size stay
 * zero, and both constructors only forward to the base class.
 */
namespace SolsaVel.Network.DeviceBase
{
    using System;

    using SolsaVel.ProjectFile.V0008;
    using SolsaVel.Define.Enum;
    using SolsaVel.Common.Utility;

    #region AhCpu510En
    public class AhCpu510En : AhCpu5x0Base, IDeviceRangeRule
    {
        public AhCpu510En(AhCpu510En hardwareConfiguration)
            :
            base(hardwareConfiguration)
        {
        }

        /// <summary>
        /// Forwards the device id, the two role flags and the host product series unchanged to the
        /// base class.
        /// </summary>
        public AhCpu510En(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            :
            base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        #region:: CPU Type Device Range ;D
        /// <summary>
        /// None of these getters is marked override, so they are members of this class itself
        /// rather than replacements of base getters.
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D { get { return 0x0000; } }
        public uint END_DEVICERANGE_CPU_TYPE_D { get { return 0x8000; } }
        #endregion

        #region:: CPU Type Device Range, Write ;D(WRITE)
        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE { get { return 0x0000; } }
        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE { get { return 0x0000; } }
        #endregion

        #region:: Type X Device Range ;X
        public uint START_DEVICERANGE_TYPE_X { get { return 0x0000; } }
        public uint END_DEVICERANGE_TYPE_X { get { return 0x0080; } } 
        #endregion

        #region:: Type Y Device Range ;Y
        public uint START_DEVICERANGE_TYPE_Y { get { return 0x0000; } }
        public uint END_DEVICERANGE_TYPE_Y { get { return 0x0080; } } 
        #endregion

        #region:: RTU Type Device Range ;D(RTU)
        public uint START_DEVICERANGE_RTU_TYPE_D { get { return 0x0000; } }
        public uint END_DEVICERANGE_RTU_TYPE_D { get { return 0x0000; } } 
        #endregion

        #region:: X/Y timer and counter device range
        public uint TYPE_XADDY_DEVICERANGE_COUNT { get { return 272; } }

        /// <summary>
        /// Zero here, as in the other 5x0 models.
        /// </summary>
        public uint DEVICERANGE_D_SIZE { get { return 0x0; } }
        #endregion
    }       
    #endregion AhCpu510En
}
