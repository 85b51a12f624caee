/*
 * Describes one channel of an ESI profile: its profile number, optional extra data and localized
 * display names, plus a flag worked out from the profile number.
 */
namespace SolsaVel.DescriptionFile.Structure.ESI
{
    using System.Collections.Generic;
    using SolsaVel.Common.Interface.DescriptionFile.ESI;

    public sealed class ChannelInfoType : IChannelInfoType
    {
        public ChannelInfoType()
        {
            this.DisplayNameList = new List<INameType>();
        }

        public int ProfileNo { get; set; }

        public int? AddInfo { get; set; }

        public IReadOnlyList<INameType> DisplayNameList { get; set; }

        /// <summary>
        /// Resolves a name through GetDisplayName and gives null while DisplayNameList is empty.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return this.DisplayNameList.GetDisplayName();
            }
        }

        public bool? OverwrittenByModule { get; set; }

        public int? ChannelGroup { get; set; }

        /// <summary>
        /// True only when ProfileNo is 402; an unset ProfileNo is 0, so it yields false.
        /// </summary>
        public bool IsCiA402
        {
            get
            {
                return this.ProfileNo == 402;
            }
        }
    }
}
