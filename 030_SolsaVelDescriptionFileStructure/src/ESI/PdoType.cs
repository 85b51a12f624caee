/*
 * Models one ESI process data object: its mapping direction, sync manager and unit, oversampling
 * settings, safety data, index, localized names, excluded objects and sync managers, and its
 * entries. The direction is fixed at construction, while every other member can be set.
 */
namespace SolsaVel.DescriptionFile.Structure.ESI
{
    using SolsaVel.Common.Interface.DescriptionFile.ESI;
    using System;
    using System.Collections.Generic;

    public sealed class PdoType : IPdoType
    {
        /// <summary>
        /// Throws ArgumentException for 0 and None and accepts every other PdoMappingType value.
        /// Index and all four lists are created empty, so none of them is null after construction.
        /// </summary>
        public PdoType(PdoMappingType pdoType)
        {
            if (pdoType == 0 || pdoType == PdoMappingType.None)
            {
                throw new ArgumentException("Only support TxPdo and RxPdo");
            }

            this.Index = new IndexType();
            this.NameList = new List<INameType>();
            this.ExcludeList = new List<IIndexInfo>();
            this.Type = pdoType;
            this.EntryList = new List<IEntryType>();
            this.ExcludedSmList = new List<int>();
        }

        public PdoMappingType Type { get; }

        public bool? Fixed { get; set; }

        public bool? Mandatory { get; set; }

        public bool? Virtual { get; set; }

        public int? Sm { get; set; }

        public int? Su { get; set; }

        public int? OsFac { get; set; }

        public int? OsMin { get; set; }

        public int? OsMax { get; set; }

        public int? OsIndexInc { get; set; }

        public string SafetyPdoType { get; set; }

        public int? SafetyConnNumber { get; set; }

        public bool? OverwrittenByModule { get; set; }

        public IIndexInfo Index { get; set; }

        public IReadOnlyList<INameType> NameList { get; set; }

        /// <summary>
        /// Null when NameList is empty; otherwise the name is resolved as in GetDisplayName.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this.NameList.GetDisplayName();
            }
        }

        public IReadOnlyList<IIndexInfo> ExcludeList { get; set; }

        public IReadOnlyList<IEntryType> EntryList { get; set; }

        public IReadOnlyList<int> ExcludedSmList { get; set; }
    }
}
