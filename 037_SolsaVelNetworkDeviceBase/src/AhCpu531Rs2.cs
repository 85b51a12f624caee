using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// CPU 531Rs2 的 Factory.
    /// </summary>
    public class AhCpu531Rs2 : AhCpu5x1Base
    {
        #region Constructor

        /// <summary>
        /// 專供 TableAdapter 使用.
        /// </summary>
        /// <param name="hardwareConfiguration">已 Clone 之 AhCpu531Rs2.</param>
        public AhCpu531Rs2(AhCpu531Rs2 hardwareConfiguration) : base(hardwareConfiguration)
        {
        }

        /// <summary>
        /// Ah 模組建構子.
        /// </summary>
        /// <param name="deviceId">各裝置唯一 ID.</param>
        /// <param name="isMainModule">是否為本體.</param>
        /// <param name="isGroupMaster">是否為本機群組主機.</param>
        /// <param name="hostDevice">所屬型群.</param>
        public AhCpu531Rs2(int deviceId, bool isMainModule, bool isGroupMaster, RoughProductSeries hostDevice)
            : base(deviceId, isMainModule, isGroupMaster, hostDevice)
        {
        }

        #endregion

        #region Public Property

        /// <summary>
        /// CPU 型號 D 區起始範圍.
        /// </summary>
        public override uint START_DEVICERANGE_CPU_TYPE_D => 0;

        /// <summary>
        /// CPU 型號 D 區結束範圍.
        /// </summary>
        public override uint END_DEVICERANGE_CPU_TYPE_D => 0x20000;

        /// <summary>
        /// Type X 起始範圍.
        /// </summary>
        public override uint START_DEVICERANGE_TYPE_X => 0x0;

        /// <summary>
        /// Type X 結束範圍.
        /// </summary>
        public override uint END_DEVICERANGE_TYPE_X => 0x400;

        /// <summary>
        /// Type Y 起始範圍.
        /// </summary>
        public override uint START_DEVICERANGE_TYPE_Y => 0x0;

        /// <summary>
        /// Type Y 結束範圍.
        /// </summary>
        public override uint END_DEVICERANGE_TYPE_Y => 0x400;

        /// <summary>
        /// Type XaddY 範圍.
        /// </summary>
        public override uint TYPE_XADDY_DEVICERANGE_COUNT => 0x110;

        /// <summary>
        /// 群組捷徑支援的軟體.
        /// </summary>
        public override Builder[] SupportBuilder => new Builder[] { FIRMWARE_UPDATE_TOOL };

        /// <summary>
        /// 目前專案支援的軟體.
        /// </summary>
        public override Builder[] CurrentSupportBuilder => this.SupportBuilder;
        #endregion
    }
}
