/*
 * Describes one data type entry: its name, base type, bit size, optional index, and lists of array
 * dimensions, sub-items and enum values. All of these lists start empty, so callers can enumerate
 * them without null checks. Limits and defaults are kept twice, as raw strings and as nullable
 * unsigned numbers.
 */
using System;
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class DataTypeType : IDataTypeType
    {
        public DataTypeType()
        {
            CommentList = new List<INameType>();
            ArrayInfoList = new List<IArrayInfoType>();
            SubItemList = new List<ISubItemType>();
            EnumInfoList = new List<IEnumInfoType>();
        }

        public uint? Index { get; set; }
        public string Name { get; set; }
        public string BaseType { get; set; }
        public IReadOnlyList<INameType> CommentList { get; set; }
        /// <summary>
        /// Recomputed on each read from whatever CommentList holds at that moment.
        /// </summary>
        public string DisplayComment => NameTypeExtend.GetDisplayName(CommentList);
        public int BitSize { get; set; }
        public IReadOnlyList<IArrayInfoType> ArrayInfoList { get; set; }
        public IReadOnlyList<ISubItemType> SubItemList { get; set; }
        public IReadOnlyList<IEnumInfoType> EnumInfoList { get; set; }
        public string DefaultString { get; set; }
        public string MinData { get; set; }
        public string MaxData { get; set; }
        public string DefaultData { get; set; }
        public ulong? MinValue { get; set; }
        public ulong? MaxValue { get; set; }
        public ulong? DefaultValue { get; set; }
    }
}
