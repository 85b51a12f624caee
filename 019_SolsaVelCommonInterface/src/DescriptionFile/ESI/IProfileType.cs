/*
 * A device or module profile: its number, channel data, object dictionary and diagnostics.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IProfileType
    {
        int? ProfileNo { get; }

        int? AddInfo { get; }

        int? ChannelCount { get; }

        IReadOnlyList<IChannelInfoType> ChannelInfoList { get; }

        IDictionaryType Dictionary { get; }

        IDiagnosticsType DiagnosticsType { get; }
        
        /// <summary>
        /// A plain bool, unlike the nullable profile values above.
        /// </summary>
        bool IsCiA402 { get; }
    }
}
