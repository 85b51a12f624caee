/*
 * Describes an ESI device profile: its profile number, channel count and channels, object
 * dictionary and diagnostics, with a check for the CiA 402 profile.
 */
namespace SolsaVel.DescriptionFile.Structure.ESI
{
    using System.Collections.Generic;
    using System.Linq;
    using SolsaVel.Common.Interface.DescriptionFile.ESI;

    public sealed class ProfileType : IProfileType
    {
        public ProfileType()
        {
            this.ChannelInfoList = new List<IChannelInfoType>();
        }


        public int? ProfileNo { get; set; }

        public int? AddInfo { get; set; }

        public int? ChannelCount { get; set; }

        public IReadOnlyList<IChannelInfoType> ChannelInfoList { get; set; }

        public IDictionaryType Dictionary { get; set; }

        public IDiagnosticsType DiagnosticsType { get; set; }

        /// <summary>
        /// True when ProfileNo is 402 or when any channel reports profile 402. For example,
        /// ProfileNo 5001 with one channel of profile 402 still gives true, while an unset
        /// ProfileNo with no channels gives false.
        /// </summary>
        public bool IsCiA402
        {
            get
            {
                if (this.ProfileNo.HasValue
                    && this.ProfileNo.Value == 402)
                {
                    return true;
                }

                if (this.ChannelInfoList.Any(x => x.IsCiA402))
                {
                    return true;
                }

                return false;
            }
        }

    }
}
