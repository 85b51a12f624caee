/*
 * Represents one PDO overwrite with its direction, index and entry list. Clone produces a copy
 * whose entries are cloned one by one.
 */
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using System;
using System.Collections.Generic;

namespace SolsaVel.DescriptionFile.Structure.ObledexECAT
{
    public sealed class OverwritePdo : IOverwritePdo, ICloneable
    {
        public OverwritePdo(PdoMappingType pdoType)
        {
            // A single PDO is either receive or transmit. None and TxOrRxPdo are rejected.
            if (pdoType == PdoMappingType.None || pdoType == PdoMappingType.TxOrRxPdo)
            {
                throw new ArgumentException("Only support TxPdo and RxPdo");
            }
            Type = pdoType;
            // Starts with an empty entry list. List<OverwritePdoEntry> is accepted as
            // IReadOnlyList<IOverwritePdoEntry> through interface covariance.
            EntryList = new List<OverwritePdoEntry>();
        }

        /// <summary>
        /// Copies Type without the constructor's direction check and accepts whatever the source
        /// holds. Each entry is cloned and cast to IOverwritePdoEntry, so the two objects never
        /// share entries.
        /// </summary>
        public OverwritePdo(OverwritePdo pdo)
        {
            Type = pdo.Type;
            Index = pdo.Index;
            List<IOverwritePdoEntry> list = new List<IOverwritePdoEntry>();
            foreach (IOverwritePdoEntry item in pdo.EntryList)
            {
                list.Add((IOverwritePdoEntry)item.Clone());
            }
            EntryList = list;
        }

        public PdoMappingType Type { get; }

        public ulong Index { get; set; }

        public IReadOnlyList<IOverwritePdoEntry> EntryList { get; set; }

        public object Clone()
        {
            return new OverwritePdo(this);
        }
    }
}
