/*
 * Holds the enums used by the PLC parameter settings: a time-zone list whose members carry
 * language keys, a two-state password request, and download type and content choices nested in a
 * static class. Every member except DvpAioModule and Download_DVP_AIO_ModeSettingParameters takes
 * its value from its position, so declaration order defines the numbers. Those two set 0
 * explicitly.
 */
using System;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    /// <summary>
    /// PLC 時區
    /// </summary>
    internal enum PlcTimeZone
    {
        /// <summary>
        /// Values run from 0 here to 73 at GMTPlus13 in declaration order, 74 members in all, so
        /// inserting or moving a member changes the number of every member after it. Each
        /// LanguageKey attribute gives the globalization key for its member rather than the enum
        /// name.
        /// </summary>
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS12")]
        GMTMinus12,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS11")]
        GMTMinus11,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS10")]
        GMTMinus10,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS9")]
        GMTMinus9,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS8")]
        GMTMinus8,
        /// <summary>
        /// GMTMinus7_1 is 5 and GMTMinus7_2 is 6. Members that share the offset in their name
        /// differ only by suffix and by their own language key.
        /// </summary>
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS7_1")]
        GMTMinus7_1,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS7_2")]
        GMTMinus7_2,
        /// <summary>
        /// The four GMTMinus6 entries take the values 7 through 10.
        /// </summary>
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS6_1")]
        GMTMinus6_1,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS6_2")]
        GMTMinus6_2,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS6_3")]
        GMTMinus6_3,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS6_4")]
        GMTMinus6_4,
        /// <summary>
        /// GMTMinus5_1 through GMTMinus5_3 are 11 to 13, and the GMTMinus4 entries follow at 14 to
        /// 16.
        /// </summary>
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS5_1")]
        GMTMinus5_1,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS5_2")]
        GMTMinus5_2,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS5_3")]
        GMTMinus5_3,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS4_1")]
        GMTMinus4_1,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS4_2")]
        GMTMinus4_2,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS4_3")]
        GMTMinus4_3,
        /// <summary>
        /// GMTMinus3_1 to GMTMinus3_4 hold 17 to 20, and GMTMinus2 is the single entry at 21.
        /// </summary>
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS3_1")]
        GMTMinus3_1,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS3_2")]
        GMTMinus3_2,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS3_3")]
        GMTMinus3_3,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS3_4")]
        GMTMinus3_4,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS2")]
        GMTMinus2,
        /// <summary>
        /// GMTMinus1_1 is 22 and GMTMinus1_2 is 23.
        /// </summary>
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS1_1")]
        GMTMinus1_1,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTMINUS1_2")]
        GMTMinus1_2,
        /// <summary>
        /// The zero-offset members are spelled Zero in the enum but 0 in their keys, so a search
        /// for GMT0 finds the keys and not these names. They are 24 and 25.
        /// </summary>
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMT0_1")]
        GMTZero_1,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMT0_2")]
        GMTZero_2,
        /// <summary>
        /// The five GMTPlus1 entries are 26 to 30.
        /// </summary>
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS1_1")]
        GMTPlus1_1,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS1_2")]
        GMTPlus1_2,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS1_3")]
        GMTPlus1_3,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS1_4")]
        GMTPlus1_4,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS1_5")]
        GMTPlus1_5,
        /// <summary>
        /// GMTPlus2 is the largest group, with six entries from 31 to 36.
        /// </summary>
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS2_1")]
        GMTPlus2_1,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS2_2")]
        GMTPlus2_2,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS2_3")]
        GMTPlus2_3,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS2_4")]
        GMTPlus2_4,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS2_5")]
        GMTPlus2_5,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS2_6")]
        GMTPlus2_6, 
        /// <summary>
        /// GMTPlus3_1 to GMTPlus3_5 are 37 to 41.
        /// </summary>
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS3_1")]
        GMTPlus3_1,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS3_2")]
        GMTPlus3_2,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS3_3")]
        GMTPlus3_3,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS3_4")]
        GMTPlus3_4,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS3_5")]
        GMTPlus3_5,
        /// <summary>
        /// The GMTPlus4 entries take 42 to 44, and the GMTPlus5 entries take 45 to 48.
        /// </summary>
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS4_1")]
        GMTPlus4_1,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS4_2")]
        GMTPlus4_2,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS4_3")]
        GMTPlus4_3,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS5_1")]
        GMTPlus5_1,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS5_2")]
        GMTPlus5_2,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS5_3")]
        GMTPlus5_3,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS5_4")]
        GMTPlus5_4,
        /// <summary>
        /// GMTPlus6_1 to GMTPlus6_4 are 49 to 52; GMTPlus7_1 and GMTPlus7_2 are 53 and 54.
        /// </summary>
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS6_1")]
        GMTPlus6_1,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS6_2")]
        GMTPlus6_2,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS6_3")]
        GMTPlus6_3,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS6_4")]
        GMTPlus6_4,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS7_1")]
        GMTPlus7_1,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS7_2")]
        GMTPlus7_2,
        /// <summary>
        /// The GMTPlus8 entries run from 55 to 59.
        /// </summary>
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS8_1")]
        GMTPlus8_1,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS8_2")]
        GMTPlus8_2,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS8_3")]
        GMTPlus8_3,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS8_4")]
        GMTPlus8_4,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS8_5")]
        GMTPlus8_5,
        /// <summary>
        /// The GMTPlus9 entries are 60 to 64, and the GMTPlus10 entries are 65 to 69.
        /// </summary>
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS9_1")]
        GMTPlus9_1,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS9_2")]
        GMTPlus9_2,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS9_3")]
        GMTPlus9_3,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS9_4")]
        GMTPlus9_4,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS9_5")]
        GMTPlus9_5,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS10_1")]
        GMTPlus10_1,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS10_2")]
        GMTPlus10_2,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS10_3")]
        GMTPlus10_3,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS10_4")]
        GMTPlus10_4,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS10_5")]
        GMTPlus10_5,
        /// <summary>
        /// GMTPlus11 is 70, and the GMTPlus12 pair is 71 and 72.
        /// </summary>
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS11")]
        GMTPlus11,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS12_1")]
        GMTPlus12_1,
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS12_2")]
        GMTPlus12_2,
        /// <summary>
        /// GMTPlus13 is the last member at 73, the highest value this enum defines; any larger
        /// number matches no member.
        /// </summary>
        [PelreLin.DranoVel.UIFramework.Globalization.LanguageKey("CMS_PAR_TZ_GMTPLUS13")]
        GMTPlus13,
    }

    /// <summary>
    /// PasswordRequest has two implicit values, Ask as 0 and Change as 1, so reordering them swaps
    /// their numbers.
    /// </summary>
    public enum PasswordRequest
    {
        Ask,
        Change,
    }

    /// <summary>
    /// Static class that holds nothing but the two nested download enums, so callers reach them as
    /// ParameterDownloadEnum.DownloadType and ParameterDownloadEnum.DownloadContent.
    /// </summary>
    public static class ParameterDownloadEnum
    {
        /// <summary> Download Type.
        /// </summary>
        public enum DownloadType
        {
            /// <summary>
            /// DvpAioModule is the only download type and is pinned to 0 explicitly.
            /// </summary>
            DvpAioModule = 0 //SourceID:216346,dvpaio
        }

        /// <summary> Download Which Content.
        /// </summary>
        public enum DownloadContent
        {
            /// <summary>
            /// Mode-setting parameters are 0, and the None variant follows implicitly as 1, so the
            /// pair acts as a two-way choice of download content.
            /// </summary>
            Download_DVP_AIO_ModeSettingParameters = 0,
            Download_DVP_AIO_None_ModeSettingParameters
        }
    }
}
