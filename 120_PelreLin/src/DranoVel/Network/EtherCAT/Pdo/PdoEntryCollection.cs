// 120's version of 038's PdoEntryCollection, on 120's own types.
using SolsaVel.Common.Utility;
using System;

namespace PelreLin.DranoVel.Network.EtherCAT.Pdo
{
    /// <summary>
    /// Entries of one PDO; PdoId ties the list back to the PdoInfo that owns it.
    /// </summary>
    public class PdoEntryCollection : ObservableCollectionEx<PdoEntryInfo>
    {
        internal PdoEntryCollection(Guid pdoId)
        {
            this.PdoId = pdoId;
        }

        public Guid PdoId { get; }
    }
}
