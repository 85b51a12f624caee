// Written from PdoInfo's calls (Distinct/Except of PDO entries): entries are the same when index and sub-index are.
using System.Collections.Generic;

namespace PelreLin.DranoVel.Network.EtherCAT.Pdo
{
    internal class EntryIndexSunindexComparer : IEqualityComparer<PdoEntryInfo>
    {
        public bool Equals(PdoEntryInfo x, PdoEntryInfo y)
        {
            if (ReferenceEquals(x, y)) return true;
            if (x == null || y == null) return false;
            return x.EqualIndexAndSubindex(y);
        }

        public int GetHashCode(PdoEntryInfo obj) => (obj.Index, obj.Subindex).GetHashCode();
    }
}
