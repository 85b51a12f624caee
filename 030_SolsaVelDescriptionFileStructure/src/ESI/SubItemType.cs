/*
 * Describes one sub item of an object: its name, data type, bit size and offset, flags, and
 * default and limit values. DisplayName and DisplayComment reduce their lists to one string on
 * each read. MinValue, MaxValue and DefaultValue are null until set, which keeps an absent value
 * apart from 0.
 */
#region Using Directives

using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

#endregion

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class SubItemType : ISubItemType
    {
        public SubItemType()
        {
            // The lists are created as List<NameType> yet stored in IReadOnlyList<INameType>
            // properties. This works because IReadOnlyList is covariant in its element type.
            DisplayNameList = new List<NameType>();
            CommentList = new List<NameType>();
        }
        #region ISubItemType member

        public uint? SubIdx { get; set; }

        public string Name { get; set; }

	    public IReadOnlyList<INameType> DisplayNameList { get; set; }
	    public string DisplayName { get { return DisplayNameList.GetDisplayName(); } }

		public IDataTypeType Type { get; set; }

		public IReadOnlyList<INameType> CommentList { get; set; }

		public string DisplayComment { get { return CommentList.GetDisplayName(); } }

		public int BitSize { get; set; }
        public int BitOffs { get; set; }

        public IFlagInfo Flags { get; set; }
        public string DefaultString { get; set; }
        public string DefaultData { get; set; }

        public int? MinValue { get; set; }
        public int? MaxValue { get; set; }
        public int? DefaultValue { get; set; }
        #endregion ISubItemType member
    }
}
