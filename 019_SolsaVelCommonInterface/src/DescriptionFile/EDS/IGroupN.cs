/*
 * Describes one numbered parameter group: its name as a single string, a member count and the
 * members as a read-only list.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IGroupN
    {
        uint Number { get; }

        /// <summary>
        ///   修正 280 解析 GroupName][|] 資料變成 GroupNameString，沒有變成字串陣列
        /// </summary>
        string GroupNameString { get; }

        /// <summary>
        /// This count is stored apart from the list below, so it may differ from the list's Count.
        /// </summary>
        uint NumberOfMembers { get; }

        IReadOnlyList<IParameterProxyParameterOrVariant> ParameterProxyParameterOrVariantList { get; }
    }
}
