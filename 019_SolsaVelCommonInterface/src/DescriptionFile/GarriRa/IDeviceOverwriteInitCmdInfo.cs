using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    /// <summary>
    /// 裝置初始化指令覆寫資訊_定義
    /// </summary>
    public interface IDeviceOverwriteInitCmdInfo : IDeviceInitCmdInfo
    {
        /// <summary>
        /// Slot 索引增量
        /// </summary>
        uint? SlotIndexIncrement { get; set; }


        /// <summary>
        /// Slot Group 索引增量
        /// </summary>
        uint? SlotGroupIndexIncrement { get; set; }


        /// <summary>
        /// 是否可以修改參數資訊
        /// </summary>
        ModifiableLevel Writable { get; }


        /// <summary>
        /// 是否可以刪除參數資訊
        /// </summary>
        ModifiableLevel Deletable { get; }
    }
}
