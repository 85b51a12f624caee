using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    ///   草稿 EnumInfo 就像 C 的 enum，有多個 </Text>
    /// </summary>
    public interface IEnumInfoType
    {
        IReadOnlyList<INameType> TextList { get; }

        string DisplayText { get; }
        
        /// <summary>
        /// The enumerated value, kept as text.
        /// </summary>
        string Enum { get; }

        IReadOnlyList<INameType> CommentList { get; }

        string DisplayComment { get; }
    }
}
