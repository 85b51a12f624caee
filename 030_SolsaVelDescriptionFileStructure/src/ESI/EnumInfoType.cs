/*
 * Describes one enum entry, with its value held as text in Enum. The text and comment lists start
 * empty, and the Display properties reduce each to one string on every read.
 */
#region Using Directives

using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

#endregion

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class EnumInfoType : IEnumInfoType
    {
        public EnumInfoType()
        {
            TextList = new List<INameType>();
            CommentList = new List<INameType>();
        }
        #region IEnumInfoType member

        public IReadOnlyList<INameType> TextList { get; set; }

        public string DisplayText => TextList.GetDisplayName();

        public string Enum { get; set; }

        public IReadOnlyList<INameType> CommentList { get; set; }

        public string DisplayComment => CommentList.GetDisplayName();
        #endregion IEnumInfoType member
    }
}
