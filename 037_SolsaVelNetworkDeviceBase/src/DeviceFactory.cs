using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// CPU 530EN 的 Factory.
    /// </summary>
    public class AhCpu530En : AhCpu5x0Base, IDeviceRangeRule
    {
        #region Constructor

        /// <summary>
        /// 專供 TableAdapter 使用.
        /// </summary>
        /// <param name="hardwareConfiguration">已 Clone 之 AhCpu530En.</param>
        public AhCpu530En(AhCpu530En hardwareConfiguration) : base(hardwareConfiguration)
        {
        }

        /// <summary>
        /// Ah 模組建構子.
        /// </summary>
        /// <param name="deviceId">各裝置唯一 ID.</param>
        /// <param name="isMainModule">是否為本體.</param>
        /// <param name="isGroupMaster">是否為本機群組主機.</param>
        /// <param name="hostDevice">所屬型群.</param>
        public AhCpu530En(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        #endregion

        #region Public Property

        /// <summary>
        /// CPU 型號 D 區起始範圍
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D => 0;

        /// <summary>
        /// CPU 型號 D 區結束範圍
        /// </summary>
        public uint END_DEVICERANGE_CPU_TYPE_D => 0x10000;

        /// <summary>
        /// CPU 型號 D 區起始範圍 ( CPU 寫入使用 )
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE => 0;

        /// <summary>
        /// CPU 型號 D 區結束範圍 ( CPU 寫入使用 )
        /// </summary>
        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE => 0;

        /// <summary>
        /// Type X 起始範圍
        /// </summary>
        public uint START_DEVICERANGE_TYPE_X => 0x0;

        /// <summary>
        /// Type X 結束範圍
        /// </summary>
        public uint END_DEVICERANGE_TYPE_X => 0x200;

        /// <summary>
        /// Type Y 起始範圍
        /// </summary>
        public uint START_DEVICERANGE_TYPE_Y => 0x0;

        /// <summary>
        /// Type Y 結束範圍
        /// </summary>
        public uint END_DEVICERANGE_TYPE_Y => 0x200;

        /// <summary>
        /// RTU Type D 起始範圍
        /// </summary>
        public uint START_DEVICERANGE_RTU_TYPE_D => 0;

        /// <summary>
        /// RTU Type D 結束範圍
        /// </summary>
        public uint END_DEVICERANGE_RTU_TYPE_D => 0;

        /// <summary>
        /// Type XaddY 範圍
        /// </summary>
        public uint TYPE_XADDY_DEVICERANGE_COUNT => 0x110;

        /// <summary>
        /// D size
        /// </summary>
        public uint DEVICERANGE_D_SIZE => 0;

        #endregion
    }

    /// <summary>
    /// CPU 530RS2 的 Factory.
    /// </summary>
    public class AhCpu530Rs2 : AhCpu5x0Base, IDeviceRangeRule
    {
        #region Constructor

        /// <summary>
        /// 專供 TableAdapter 使用.
        /// </summary>
        /// <param name="hardwareConfiguration">已 Clone 之 AhCpu530Rs2.</param>
        public AhCpu530Rs2(AhCpu530Rs2 hardwareConfiguration) : base(hardwareConfiguration)
        {
        }

        /// <summary>
        /// Ah 模組建構子.
        /// </summary>
        /// <param name="deviceId">各裝置唯一 ID.</param>
        /// <param name="isMainModule">是否為本體.</param>
        /// <param name="isGroupMaster">是否為本機群組主機.</param>
        /// <param name="hostDevice">所屬型群.</param>
        public AhCpu530Rs2(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        #endregion

        #region Public Property

        /// <summary>
        /// CPU 型號 D 區起始範圍
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D => 0;

        /// <summary>
        /// CPU 型號 D 區結束範圍
        /// </summary>
        public uint END_DEVICERANGE_CPU_TYPE_D => 0x10000;

        /// <summary>
        /// CPU 型號 D 區起始範圍 ( CPU 寫入使用 )
        /// </summary>
        public uint START_DEVICERANGE_CPU_TYPE_D_WRITE => 0;

        /// <summary>
        /// CPU 型號 D 區結束範圍 ( CPU 寫入使用 )
        /// </summary>
        public uint END_DEVICERANGE_CPU_TYPE_D_WRITE => 0;

        /// <summary>
        /// Type X 起始範圍
        /// </summary>
        public uint START_DEVICERANGE_TYPE_X => 0x0;

        /// <summary>
        /// Type X 結束範圍
        /// </summary>
        public uint END_DEVICERANGE_TYPE_X => 0x200;

        /// <summary>
        /// Type Y 起始範圍
        /// </summary>
        public uint START_DEVICERANGE_TYPE_Y => 0x0;

        /// <summary>
        /// Type Y 結束範圍
        /// </summary>
        public uint END_DEVICERANGE_TYPE_Y => 0x200;

        /// <summary>
        /// RTU Type D 起始範圍
        /// </summary>
        public uint START_DEVICERANGE_RTU_TYPE_D => 0;

        /// <summary>
        /// RTU Type D 結束範圍
        /// </summary>
        public uint END_DEVICERANGE_RTU_TYPE_D => 0;

        /// <summary>
        /// Type XaddY 範圍
        /// </summary>
        public uint TYPE_XADDY_DEVICERANGE_COUNT => 0x110;

        /// <summary>
        /// D size
        /// </summary>
        public uint DEVICERANGE_D_SIZE => 0;

        #endregion
    }
}
