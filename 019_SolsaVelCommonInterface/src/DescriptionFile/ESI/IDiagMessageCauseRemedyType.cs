/*
 * One cause and remedy pair of a diagnostic message. Each side is a list of localized names with
 * one display string.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// 草稿 診斷訊息原因/解決辦法 清單，可複數
    /// </summary>
    public interface IDiagMessageCauseRemedyType
    {
        string Idx { get; }

        IReadOnlyList<INameType> CauseList { get; }

        string DisplayCause { get; }

        IReadOnlyList<INameType> RemedyList { get; }

        string DisplayRemedy { get; }
    }
}
