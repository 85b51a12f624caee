/*
 * Describes one diagnostic message by text id. Message text, description, info, hint and URL are
 * each kept as a localized list and as one display string. Flags and a list of cause and remedy
 * pairs sit beside them.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// 草稿 診斷訊息
    /// </summary>
    public interface IDiagMessageType
    {
        string TextId { get; }

        IReadOnlyList<INameType> MessageTextList { get; }

        string DisplayMessageText { get; }

        IReadOnlyList<INameType> DescriptionList { get; }

        string DisplayDescription { get; }

        /// <summary>
        /// Optional codes; each may be absent.
        /// </summary>
        IDiagMessageFlagsType Flags { get; }

        IReadOnlyList<IDiagMessageCauseRemedyType> CauseRemedyList { get; }

        IReadOnlyList<INameType> InfoList { get; }

        string DisplayInfo { get; }

        IReadOnlyList<INameType> HintList { get; }

        string DisplayHint { get; }

        IReadOnlyList<INameType> UrlList { get; }

        string DisplayUrl { get; }
    }
}
