/*
 * A dictionary object with its index, localized names and info, built on the shared object
 * members.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IObjectType : IObjectBaseType
    {
        IObjectTypeIndex Index { get; }

        IReadOnlyList<INameType> NameList { get; }

        IObjectInfoType Info { get; }
    }
}
