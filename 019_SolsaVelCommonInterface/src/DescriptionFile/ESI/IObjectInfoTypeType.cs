/*
 * Value data of an object. Limits and default are given both as byte arrays and as strings, with
 * sub-items below.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IObjectInfoTypeType
    {
        ObjectInfoType ObjectInfoType { get; }

        string DefaultString { get; }

        byte[] MinData { get; }

        byte[] MaxData { get; }

        byte[] DefaultData { get; }

        string MinValue { get; }

        string MaxValue { get; }

        string DefaultValue { get; }

        IReadOnlyList<IObjectInfoTypeSubItem> SubItemList { get; }
    }
}
