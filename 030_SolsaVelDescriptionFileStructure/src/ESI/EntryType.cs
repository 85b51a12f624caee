/*
 * Describes one PDO entry: its object index and optional subindex, bit length, localized names,
 * comment and data type.
 */
namespace SolsaVel.DescriptionFile.Structure.ESI
{
    using System.Collections.Generic;
    using SolsaVel.Common.Interface.DescriptionFile.ESI;

    public sealed class EntryType : IEntryType
    {
        /// <summary>
        /// Index starts as an empty IndexType and NameList as an empty list; Datatype, Subindex and
        /// the other nullable members stay null until assigned.
        /// </summary>
        public EntryType()
        {
            this.Index = new IndexType();
            this.NameList = new List<INameType>();
        }

        public bool? Fixed { get; set; }

        public int? SafetyConnNumber { get; set; }

        public IIndexInfo Index { get; set; }

        public uint? Subindex { get; set; }

        public int BitLen { get; set; }

        public IReadOnlyList<INameType> NameList { get; set; }


        public string DisplayName
        {
            get
            {
                return this.NameList.GetDisplayName();
            }
        }

        public string Comment { get; set; }

        public IEntryTypeDataType Datatype { get; set; }
    }
}
