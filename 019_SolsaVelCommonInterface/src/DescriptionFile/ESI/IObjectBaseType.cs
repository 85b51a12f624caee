/*
 * Members shared by dictionary objects: display name, data type, comments, bit size and access
 * flags.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IObjectBaseType
    {
        string DisplayName { get; }

        IDataTypeType Type { get; }

        IReadOnlyList<INameType> CommentList { get; }

        string DisplayComment { get; }

        int BitSize { get; }

        IFlagInfo Flags { get; }
    }
}
