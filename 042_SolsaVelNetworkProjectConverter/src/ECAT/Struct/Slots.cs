using System;
using System.Collections.Generic;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct
{
    /// <summary>
    /// 一個Slot集合
    /// 代表一個Module可支援的Slot數量
    /// </summary>
    [Serializable]
    public class Slots
    {
        /// <summary>
        /// Slot limits and increments are nullable, so null means the ESI did not give the value.
        /// </summary>
        public Slots()
        {
            this.SlotList = new List<SlotInfo>();
        }

        /// <summary>
        /// 最大可插入Slot數量
        /// </summary>
        public uint? MaxSlotCount { get; set; }

        /// <summary>
        /// 最大可插入Slot群組數量
        /// </summary>
        public uint? MaxSlotGroupCount { get; set; }

        /// <summary>
        /// 表示一個Slot電子檔所佔用的PDODdress位址順延
        /// </summary>
        public uint? SlotPdoIncrement { get; set; }

        /// <summary>
        /// 表示一個Slot群組所佔用的PDODdress位址順延
        /// </summary>
        public uint? SlotGroupPdoIncrement { get; set; }

        /// <summary>
        ///  表示一個Slot電子檔所佔用的Device address順延
        /// </summary>
        public uint? SlotIndexIncrement { get; set; }

        /// <summary>
        ///  表示一個Slot群組所佔用的Device address順延
        /// </summary>
        public uint? SlotGroupIndexIncrement { get; set; }

        /// <summary>
        /// 所有可插入之Slot資訊列表
        /// </summary>
        public List<SlotInfo> SlotList { get; set; }
    }
}
