/*
 * Describes one dictionary object. The constructor creates its index and empty name and comment
 * lists, and DisplayName and DisplayComment reduce those lists to one string on each read. Type,
 * Info and Flags stay null until assigned, and BitSize defaults to 0.
 */
#region Using Directives

using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

#endregion

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class ObjectType : IObjectType
    {
        public ObjectType()
        {
            Index = new ObjectTypeIndex();
			NameList = new List<INameType>();
			CommentList = new List<INameType>();
        }
        #region IObjectType member

        public IObjectTypeIndex Index { get; set; }
		public IReadOnlyList<INameType> NameList { get; set; }

		public string DisplayName { get { return NameList.GetDisplayName(); } }

		public IReadOnlyList<INameType> CommentList { get; set; }

		public string DisplayComment { get { return CommentList.GetDisplayName(); } }

		public IDataTypeType Type { get; set; }
        public int BitSize { get; set; }
        public IObjectInfoType Info { get; set; }

        public IFlagInfo Flags { get; set; }
        #endregion IObjectType member
    }
}
