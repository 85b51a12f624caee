/*
 * Describes one change to a PDO list: the mapping type, the kind of change, the PDOs it touched
 * and, for entry changes, the entries involved. PdoInfo builds these for its ChangedCallback and
 * passes null entries for assignment and rename changes.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using System.Collections.Generic;

namespace SolsaVel.Network.EtherCAT.Pdo
{
    public class WhatHappenToPdo
    {
        public enum WhatHappen
        {
            PdoAdded,
            PdoRenamed,
            PdoRemoved,
            PdoAssignedStateChanged,
            PdoEntryAdded,
            PdoEntryEdited,
            PdoEntryRemoved,
            PdoListReset,
        }

        internal WhatHappenToPdo(PdoMappingType type, WhatHappen what, IEnumerable<PdoInfo> pdo, IEnumerable<PdoEntryInfo> entry)
        {
            this.Type = type;
            this.Action = what;
            this.AffectedPdo = pdo;
            this.AffectedEntry = entry;
        }

        public PdoMappingType Type { get; }

        public WhatHappen Action { get; }

        public IEnumerable<PdoInfo> AffectedPdo { get; }

        public IEnumerable<PdoEntryInfo> AffectedEntry { get; }
    }
}
