using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.DescriptionFile.Manager;
using System;
using System.Collections.Generic;
using System.Linq;


namespace PelreLin.DranoVel.Network.EtherCAT.Pdo
{
    /// <summary>
    /// What changed in the device's PDO lists.
    /// </summary>
    public class WhatHappenToPdo
    {
        /// <summary>
        /// What happened in the PDO list.
        /// </summary>
        public enum WhatHappen
        {
            /// <summary>
            /// Nothing happened.
            /// </summary>
            Nothing,
            /// <summary>
            /// A PDO was added.
            /// </summary>
            PdoAdded,
            /// <summary>
            /// A PDO was renamed.
            /// </summary>
            PdoRenamed,
            /// <summary>
            /// A PDO was deleted.
            /// </summary>
            PdoRemoved,
            /// <summary>
            /// A PDO's assigned status was changed.
            /// </summary>
            PdoAssignedStateChanged,
            /// <summary>
            /// PDO entries were added.
            /// </summary>
            PdoEntriesAdded,
            /// <summary>
            /// PDO entries were edited.
            /// </summary>
            PdoEntriesEdited,
            /// <summary>
            /// PDO entries were removed.
            /// </summary>
            PdoEntriesRemoved,
            /// <summary>
            /// All PDO lists were reset.
            /// </summary>
            [Obsolete]
            PdoListReset,
            /// <summary>
            /// A PDO was updated and all of its entries were included.
            /// </summary>
            /// <remarks>
            /// This is used when a single PDO's entries were updated and the original PDO entries are supplied in
            /// <see cref="WhatHappenToPdo.OldEntries"/>.
            /// </remarks>
            PdoUpdatedAllEntries,
            /// <summary>
            /// A PDO was reset (including its entry configuration) to its original state.
            /// </summary>
            /// <remarks>
            /// See also: <seealso cref="PdoUpdatedAllEntries"/>.
            /// </remarks>
            PdoReset
        }


        /// <summary>
        /// Constructor. Used when many PDOs are affected by the change.
        /// </summary>
        /// <param name="type">The PDO type that was updated.</param>
        /// <param name="whatHappen">What happened to PDO list.</param>
        /// <param name="pdoInfos">Which PDOs were affected.</param>
        private WhatHappenToPdo(PdoMappingType type, WhatHappen whatHappen, IEnumerable<PdoInfo> pdoInfos)
        {
            Type = type;
            Action = whatHappen;
            // Materialized once so a lazy query, such as the IsAssigned filter in GetPdoAdded, is
            // evaluated a single time and later changes to the source sequence do not alter this
            // record; a null sequence throws here.
            AffectedPdos = pdoInfos.ToList();
            // AffectedPdo stays null whenever several PDOs are reported, so consumers must read
            // AffectedPdos for the group actions.
            AffectedPdo = null;
        }

        /// <summary>
        /// Constructor. Used when a single PDOs is affected by the change.
        /// </summary>
        /// <param name="type">The PDO type that was updated.</param>
        /// <param name="whatHappen">What happened to PDO list.</param>
        /// <param name="pdoInfo">Which PDOs was affected.</param>
        private WhatHappenToPdo(PdoMappingType type, WhatHappen whatHappen, PdoInfo pdoInfo)
        {
            Type = type;
            Action = whatHappen;
            // A single PDO is still exposed through AffectedPdos as a one-item list, so code that
            // only walks AffectedPdos handles both shapes.
            AffectedPdos = new List<PdoInfo> { pdoInfo };
            AffectedPdo = pdoInfo;
        }

        /// <summary>
        /// Constructor. Used when a single PDOs is affected by the change and there are <see cref="PdoEntryInfo"/>
        /// instances involved.
        /// </summary>
        /// <param name="type">The PDO type that was updated.</param>
        /// <param name="whatHappen">What happened to PDO list.</param>
        /// <param name="pdoInfo">Which PDO was affected.</param>
        /// <param name="oldEntries">The old state of the changed PDO's entries.</param>
        /// <param name="newEntries">The new state of teh changed PDO's entries.</param>
        private WhatHappenToPdo(PdoMappingType type, WhatHappen whatHappen, PdoInfo pdoInfo,
            IEnumerable<PdoEntryInfo> oldEntries, IEnumerable<PdoEntryInfo> newEntries) : this(type, whatHappen, pdoInfo)
        {
            // OldEntries and NewEntries are set only by this constructor; for every other action
            // they stay null, not empty.
            OldEntries = oldEntries.ToList();
            NewEntries = newEntries.ToList();
        }


        /// <summary>
        /// What PDO type (RxPDO or TxPDO) was affected.
        /// </summary>
        public PdoMappingType Type { get; }
        /// <summary>
        /// What happened in the PDO list.
        /// </summary>
        public WhatHappen Action { get; }
        /// <summary>
        /// Which PDOs were affected.
        /// </summary>
        public IEnumerable<PdoInfo> AffectedPdos { get; }
        /// <summary>
        /// Which PDO was updated. Useful when <see cref="Action"/> is one of <see cref="WhatHappen.PdoEntriesAdded"/>,
        /// <see cref="WhatHappen.PdoEntriesRemoved"/> and <see cref="WhatHappen.PdoEntriesEdited"/>.
        /// </summary>
        public PdoInfo AffectedPdo { get; }
        /// <summary>
        /// The original/old value of the PDO entries if applicatble. Otherwise, <c>null</c>.
        /// </summary>
        public IEnumerable<PdoEntryInfo> OldEntries { get; }
        /// <summary>
        /// The new value of the PDO entries if applicatble. Otherwise, <c>null</c>.
        /// </summary>
        public IEnumerable<PdoEntryInfo> NewEntries { get; }


        /// <summary>
        /// A factory method that indicates a group of PDOs of a given type were added.
        /// </summary>
        /// <param name="type">The PDO type that was updated.</param>
        /// <param name="addedPdoInfo">The added PDOs.</param>
        /// <returns></returns>
        public static WhatHappenToPdo GetPdoAdded(PdoMappingType type, IEnumerable<PdoInfo> addedPdoInfo)
        {
            // Only assigned PDOs are reported here, so adding unassigned PDOs yields an event with
            // an empty AffectedPdos list rather than no event.
            return new WhatHappenToPdo(type, WhatHappen.PdoAdded, addedPdoInfo.Where(x => x.IsAssigned));
        }
        /// <summary>
        /// A factory method that indicates a single PDO of a given type was added.
        /// </summary>
        /// <param name="type">The PDO type that was updated.</param>
        /// <param name="addedPdoInfo">The added PDO.</param>
        /// <returns></returns>
        public static WhatHappenToPdo GetPdoAdded(PdoMappingType type, PdoInfo addedPdoInfo)
        {
            // The single-PDO overload applies no IsAssigned filter, unlike the group overload
            // above.
            return new WhatHappenToPdo(type, WhatHappen.PdoAdded, addedPdoInfo);
        }
        /// <summary>
        /// A factory method that indicates a group of PDOs of a given type were renamed.
        /// </summary>
        /// <param name="type">The PDO type that was updated.</param>
        /// <param name="renamedPdoInfo">The renamed PDOs.</param>
        /// <returns></returns>
        public static WhatHappenToPdo GetPdoRenamed(PdoMappingType type, IEnumerable<PdoInfo> renamedPdoInfo)
        {
            return new WhatHappenToPdo(type, WhatHappen.PdoRenamed, renamedPdoInfo);
        }
        /// <summary>
        /// A factory method that indicates a group of PDOs were removed.
        /// </summary>
        /// <param name="type">The PDO type that was updated.</param>
        /// <param name="removedPdoInfo">The removed PDOs.</param>
        /// <returns></returns>
        public static WhatHappenToPdo GetPdoRemoved(PdoMappingType type, IEnumerable<PdoInfo> removedPdoInfo)
        {
            return new WhatHappenToPdo(type, WhatHappen.PdoRemoved, removedPdoInfo);
        }
        /// <summary>
        /// A facotyr method that indicates the assigned status of a given PDO was changed.
        /// </summary>
        /// <param name="type">The PDO type that was updated.</param>
        /// <param name="assignedStateChangedPdoInfo">The PDO whose state was changed.</param>
        /// <returns></returns>
        public static WhatHappenToPdo GetPdoAssignedStateChanged(PdoMappingType type, PdoInfo assignedStateChangedPdoInfo)
        {
            return new WhatHappenToPdo(type, WhatHappen.PdoAssignedStateChanged, assignedStateChangedPdoInfo);
        }
        /// <summary>
        /// A factory method that indicates PDO entries were added to a given PDO.
        /// </summary>
        /// <param name="type">The PDO type that was updated.</param>
        /// <param name="pdoInfo">The PDO whose entry configuration was changed.</param>
        /// <param name="addedEntries">The newly added PDO entries.</param>
        /// <returns></returns>
        public static WhatHappenToPdo GetPdoEntriesAdded(PdoMappingType type, PdoInfo pdoInfo,
            IEnumerable<PdoEntryInfo> addedEntries)
        {
            // OldEntries is empty rather than null, so consumers can enumerate it without a null
            // check for entry actions.
            return new WhatHappenToPdo(type, WhatHappen.PdoEntriesAdded, pdoInfo, Enumerable.Empty<PdoEntryInfo>(),
                addedEntries);
        }
        /// <summary>
        /// A factory method that indicates PDO entries of a given PDO were edited.
        /// </summary>
        /// <param name="type">The PDO type that was updated.</param>
        /// <param name="pdoInfo">The PDO whose entry configuration was changed.</param>
        /// <param name="editedEntries">The edited PDO entries.</param>
        /// <returns></returns>
        public static WhatHappenToPdo GetPdoEntriesEdited(PdoMappingType type, PdoInfo pdoInfo,
            IEnumerable<PdoEntryInfo> editedEntries)
        {
            // Do not pass the edited entries in OldEntries because the VM may have stored a reference to the original
            // collection and it will wrecklessly update the STORED COLLECTION ITSELF instead of the PdoInfo in the project file.
            return new WhatHappenToPdo(type, WhatHappen.PdoEntriesEdited, pdoInfo,
                Enumerable.Empty<PdoEntryInfo>(), editedEntries);
        }
        /// <summary>
        /// A factory method that indicates PDO entries were removed from a given PDO.
        /// </summary>
        /// <param name="type">The PDO type that was updated.</param>
        /// <param name="pdoInfo">The PDO whose entry configuration was changed.</param>
        /// <param name="removedEntries">The removed PDO entries.</param>
        /// <returns></returns>
        public static WhatHappenToPdo GetPdoEntriesRemoved(PdoMappingType type, PdoInfo pdoInfo,
            IEnumerable<PdoEntryInfo> removedEntries)
        {
            // The removed entries travel in NewEntries, not OldEntries; consumers must read
            // NewEntries for all three entry actions.
            return new WhatHappenToPdo(type, WhatHappen.PdoEntriesRemoved, pdoInfo, Enumerable.Empty<PdoEntryInfo>(),
                removedEntries);
        }
        /// <summary>
        /// A factory method that indicates a single PDO was reset; its current entries are supplied as the new entries.
        /// </summary>
        /// <param name="type">The PDO type that was updated.</param>
        /// <param name="pdoInfo">The Affected PDO.</param>
        /// <returns></returns>
        public static WhatHappenToPdo GetPdoReset(PdoMappingType type, PdoInfo pdoInfo)
        {
            // The entries are copied before the event is built, so the event holds the reset state
            // even if the PDO's entry list changes afterwards.
            return new WhatHappenToPdo(type, WhatHappen.PdoReset, pdoInfo, Enumerable.Empty<PdoEntryInfo>(), pdoInfo.PdoEntries.ToList());
        }
        /// <summary>
        /// A factory method that indicates a single PDO was updated and all of its entries should be updated.
        /// </summary>
        /// <param name="type">The PDO type that was updated.</param>
        /// <param name="pdoInfo">The updated PDO.</param>
        /// <param name="oldEntries">The previous PDO entry configuration.</param>
        /// <param name="newEntries">The new PDO entry configuration.</param>
        /// <returns></returns>
        public static WhatHappenToPdo GetPdoPdoUpdatedAllEntries(PdoMappingType type, PdoInfo pdoInfo,
            IEnumerable<PdoEntryInfo> oldEntries, IEnumerable<PdoEntryInfo> newEntries)
        {
            // This is the only factory that fills OldEntries, so only PdoUpdatedAllEntries lets a
            // consumer compare before and after states.
            return new WhatHappenToPdo(type, WhatHappen.PdoUpdatedAllEntries, pdoInfo, oldEntries, newEntries);
        }
    }
}
