using System;
using System.Collections.Generic;
using System.Resources;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    /// <summary>
    /// PDO 覆寫資訊
    /// </summary>
    public interface IOverwritePdo : ICloneable
    {
        /// <summary>
        /// PDO 類型
        /// </summary>
        PdoMappingType Type { get; }


        /// <summary>
        /// Pdo 唯一 Index
        /// </summary>
        ulong Index { get; set; }


        /// <summary>
        /// Pdo Entry 條目
        /// 若為 AtPlus: Pdo Entry 若有 abort, exit，則需為PdoEntry集合的頭尾兩個
        /// </summary>
        IReadOnlyList<IOverwritePdoEntry> EntryList { get; set; }
    }
}
