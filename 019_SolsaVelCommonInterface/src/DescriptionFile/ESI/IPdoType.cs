/*
 * Describes one process data object. It has its mapping kind, flags, sync manager and unit
 * numbers, and index, names and entries.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// Process Data Object Type
    /// </summary>
    public interface IPdoType
    {
        PdoMappingType Type { get; }

        bool? Fixed { get; }

        bool? Mandatory { get; }

        bool? Virtual { get; }

        int? Sm { get; }

        int? Su { get; }

        /// <summary>
        /// The Os values are nullable ints, so each may be absent.
        /// </summary>
        int? OsFac { get; }

        int? OsMin { get; }

        int? OsMax { get; }

        int? OsIndexInc { get; }

        string SafetyPdoType { get; }

        int? SafetyConnNumber { get; }

        bool? OverwrittenByModule { get; }

        IIndexInfo Index { get; }

        IReadOnlyList<INameType> NameList { get; }

        string DisplayName { get; }

        /// <summary>
        /// Other PDO indexes are listed here for exclusion.
        /// </summary>
        IReadOnlyList<IIndexInfo> ExcludeList { get; }

        IReadOnlyList<IEntryType> EntryList { get; }

        /// <summary>
        /// Sync manager numbers are held as plain ints.
        /// </summary>
        IReadOnlyList<int> ExcludedSmList { get; }
    }
}
