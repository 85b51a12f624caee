/*
 * Describes one PDO with its index, name, entries, excluded index values, SM number and flag
 * values. A PdoType must be passed to the constructor, which also creates empty Excludes and
 * PdoEntries lists and sets OverwrittenByModule to 0. Sm and both slot dependencies stay null
 * until set.
 */
using System.Collections.Generic;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [System.Serializable]
    public class PdoInfo
    {
        public PdoInfo(PdoType type)
        {
            Type = type;
            Excludes = new List<uint>();
            PdoEntries = new List<PdoEntryInfo>();
            OverwrittenByModule = 0;
        }

        public uint Index { get; set; }
        public string Name { get; set; }
        public List<uint> Excludes { get; set; }
        public List<PdoEntryInfo> PdoEntries { get; set; }

        // 非ESI檔本身會有資訊, 而是此物件自行判定記錄的
        public PdoType Type { get; set; }

        // 有SM代表
        // Number的值
        public uint? Sm { get; set; }

        /// <summary>
        /// Mandatory and Fixed are stored as uint numbers that start at 0, not as bools.
        /// </summary>
        public uint Mandatory { get; set; }
        public uint Fixed { get; set; }

        // 此模組物件被其他模組物件參照
        public uint OverwrittenByModule { get; set; }

        // 與SPDOASsign一樣 存不存在指定的SLOT上
        public uint? DependOnSlot { get; set; }
        public uint? DependOnSlotGroup { get; set; }
    }
}
