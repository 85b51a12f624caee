/*
 * Holds series names as const strings, so callers can use them in switch case labels and attribute
 * arguments instead of repeating literals. Being const, the values are compiled into each caller,
 * so changing one needs callers rebuilt. Identifiers are the text uppercased with spaces and
 * hyphens turned into underscores: "C2000 Plus" becomes C2000_PLUS and "Industry-specific" becomes
 * INDUSTRY_SPECIFIC. The values keep their exact case and punctuation, so an == comparison must
 * match that text exactly.
 */
namespace PelreLin.DranoVel.Product.Device.Options
{
    public static class SeriesNames
    {
        public const string AFE_FAMILY = "AFE Family";

        public const string AS = "AS";

        public const string AS00SCM_A = "AS00SCM-A";

        public const string AS100 = "AS100";

        public const string AS200 = "AS200";

        public const string AS300 = "AS300";

        public const string SOLRADEX_A2 = "SOLRADEX-A2";

        public const string SOLRADEX_A3 = "SOLRADEX-A3";

        public const string SOLRADEX_B2 = "SOLRADEX-B2";

        public const string SOLRADEX_B3 = "SOLRADEX-B3";

        public const string SOLRADEX_QUAMEVIK = "SOLRADEX-QUAMEVIK";

        public const string C2000_HS = "C2000-HS";

        public const string C2000 = "C2000";

        public const string C2000_FAMILY = "C2000 Family";

        public const string C2000_PLUS = "C2000 Plus";

        public const string CFP2000 = "CFP2000";

        public const string CH2000 = "CH2000";

        public const string CP2000 = "CP2000";

        public const string DTC = "DTC";

        public const string DVP = "DVP";

        public const string DVP_E = "DVP-E";

        public const string DVP_ES3 = "DVP-ES3";

        /// <summary>
        /// The parentheses in the value are dropped from the identifier rather than replaced.
        /// </summary>
        public const string DVP_ES3_TEC = "DVP-ES3(TEC)";

        public const string DVP_EX3 = "DVP-EX3";

        public const string DVP_S = "DVP-S";

        public const string DVP_SV3 = "DVP-SV3";

        public const string DVP_SX3 = "DVP-SX3";

        public const string INDUSTRY_SPECIFIC = "Industry-specific";

        public const string M300_FAMILY = "M300 Family";

        public const string MCS_MK = "MCS-MK";

        public const string MH300_HS = "MH300-HS";

        public const string MH300 = "MH300";

        /// <summary>
        /// The slash in the value becomes an underscore in the identifier.
        /// </summary>
        public const string MPD_MP300 = "MPD/MP300";

        public const string MS300_HS = "MS300-HS";

        public const string MS300 = "MS300";

        public const string NON_STANDARD_DRIVE = "Non-standard drive";

        public const string V3000_FAMILY = "V3000 Family";

        public const string VFD_EL_FAMILY = "VFD-EL Family";

        public const string VH3000 = "VH3000";

        public const string VP3000 = "VP3000";
    }
}
