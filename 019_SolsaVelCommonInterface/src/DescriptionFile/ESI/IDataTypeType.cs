/*
 * Describes an ESI data type: its optional index, name, base type, bit size, array bounds,
 * sub-items and enum entries.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IDataTypeType
    {
        uint? Index { get; }

        string Name { get; }

        string BaseType { get; }

        IReadOnlyList<INameType> CommentList { get; }

        string DisplayComment { get; }

        int BitSize { get; }

        IReadOnlyList<IArrayInfoType> ArrayInfoList { get; }

        IReadOnlyList<ISubItemType> SubItemList { get; }

        IReadOnlyList<IEnumInfoType> EnumInfoList { get; }

        /// <summary>
        /// Limits and default are held twice, first as text in the Data members.
        /// </summary>
        string DefaultString { get; }

        string MinData { get; }

        string MaxData { get; }

        string DefaultData { get; }

        /// <summary>
        /// They are held again as nullable ulong values, so each can be absent.
        /// </summary>
        ulong? MinValue { get; }

        ulong? MaxValue { get; }

        ulong? DefaultValue { get; }
    }
}
