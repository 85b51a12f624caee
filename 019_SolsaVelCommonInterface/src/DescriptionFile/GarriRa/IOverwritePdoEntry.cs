using System;

namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    /// <summary>
    /// Pdo Entry 覆寫資訊
    /// </summary>
    public interface IOverwritePdoEntry : ICloneable
    {
        /// <summary>
        /// 名稱
        /// </summary>
        string Name { get; set; }


        /// <summary>
        /// Pdo Index
        /// </summary>
        ulong Index { get; set; }


        /// <summary>
        /// Slot索引的值，完整索引為:BaseIndex + (GroupIndex * GroupIncrement) + ((Index>>8) * BaseIncrement)
        /// null：不需要計算索引增量(非Slot PDO或由Delta_ECAT.exe進行增量)
        /// </summary>
        uint? SlotIndexIncrement { get; set; }


        /// <summary>
        /// Slot Group索引的值，完整索引為:BaseIndex + (GroupIndex * GroupIncrement) + ((Index>>8) * BaseIncrement)
        /// null：不需要計算索引增量(非Slot PDO或由Delta_ECAT.exe進行增量)
        /// </summary>
        uint? SlotGroupIndexIncrement { get; set; }


        /// <summary>
        /// SubIndex 單位最小為 Bit
        /// </summary>
        uint SubIndex { get; set; }
        /// <summary>
        /// Length of the mapped entry in bits.
        /// </summary>
        ushort BitLen { get; set; }
        string Comment { get; set; }


        /// <summary>
        /// 資料型態
        /// </summary>
        string DataType { get; set; }
    }
}
