/*
 * Fixes the address limits of a further AhCpu5x0Base model: D ends at 0x10000 and X and Y end at
 * 0x0100. The write and RTU D ranges and the D size remain zero. All values are constants, and the
 * constructors keep no state of their own.
 */
namespace SolsaVel.Network.DeviceBase
{
    using System;

    using SolsaVel.ProjectFile.V0008;
    using SolsaVel.Define.Enum;

    #region AhCpu520En
    public class AhCpu520En : AhCpu5x0Base, IDeviceRangeRule
    {
        public AhCpu520En(AhCpu520En hardwareConfiguration)
            :
            base(hardwareConfiguration)
        {
        }

        public AhCpu520En(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : 
            base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        #region:: CPU Type Device Range ;D
        public uint START_DEVICERANGE_CPU_TYPE_D { get { return 0x0000; } }
        /// <summary>
        /// 0x10000 is 65536, one past the largest 16-bit value, so this end depends on the uint
        /// type and would not fit in a ushort.
        /// </summary>
        public uint END_DEVICERANGE_CPU_TYPE_D { get { return 0x10000; } }
        #endregion

        #region:: CPU Type Device Range, Write ;D(WRITE)
        /// <summary>
        /// Both ends are zero, so start equals end for the write range.
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE { get { return 0x0000; } }
        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE { get { return 0x0000; } }
        #endregion

        #region:: Type X Device Range ;X
        public uint START_DEVICERANGE_TYPE_X { get { return 0x0000; } }
        public uint END_DEVICERANGE_TYPE_X { get { return 0x0100; } } 
        #endregion

        #region:: Type Y Device Range ;Y
        public uint START_DEVICERANGE_TYPE_Y { get { return 0x0000; } }
        public uint END_DEVICERANGE_TYPE_Y { get { return 0x0100; } } 
        #endregion

        #region:: RTU Type Device Range ;D(RTU)
        public uint START_DEVICERANGE_RTU_TYPE_D { get { return 0x0000; } }
        public uint END_DEVICERANGE_RTU_TYPE_D { get { return 0x0000; } } 
        #endregion

        #region:: X/Y timer and counter device range
        /// <summary>
        /// Same 272 as every other model here.
        /// </summary>
        public uint TYPE_XADDY_DEVICERANGE_COUNT { get { return 272; } }

        public uint DEVICERANGE_D_SIZE { get { return 0x0; } }
        #endregion
    }     
    #endregion AhCpu520En
}
