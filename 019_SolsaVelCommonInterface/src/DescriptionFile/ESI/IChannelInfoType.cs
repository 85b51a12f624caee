/*
 * Describes one channel of a profile: its profile number, optional extra info and localized
 * display names.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IChannelInfoType
    {
        int ProfileNo { get; }

        int? AddInfo { get; }

        IReadOnlyList<INameType> DisplayNameList { get; }

        string DisplayName { get; }

        bool? OverwrittenByModule { get; }

        int? ChannelGroup { get; }

        /// <summary>
        /// 這是 ChannelInfoType.Profile 的額外解讀1
        /// </summary>
        bool IsCiA402 { get; }
    }
}
