/*
 * Lists series names with implicit codes. Most members hold a Description string, but the last
 * eight members have none.
 */
using System.ComponentModel;

namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData
{
    /// <summary>
    /// No member has an explicit value, so SOLRADEX_A2 is 0 and each later one adds 1. Inserting a
    /// member renumbers every member after it.
    /// </summary>
    public enum ASDASeriesName
    {
        [Description("SOLRADEX-A2")]
        SOLRADEX_A2,

        [Description("SOLRADEX-B2-B")]
        SOLRADEX_B2_B,

        [Description("SOLRADEX-A3-M")]
        SOLRADEX_A3_M,

        [Description("SOLRADEX-B3-M")]
        SOLRADEX_B3_M,

        [Description("SOLRADEX-B2")]
        SOLRADEX_B2,

        [Description("SOLRADEX-B3")]
        SOLRADEX_B3,

        [Description("SOLRADEX-A3")]
        SOLRADEX_A3,

        [Description("SOLRADEX-A2-M")]
        SOLRADEX_A2_M,
        // used by the network topology (094)
        [Description("AS300")]
        AS300,
        [Description("Subseries2")]
        Subseries2,
        /// <summary>
        /// ASDA_S and ASDA_A carry Description text that differs from their member names.
        /// </summary>
        [Description("SOLRADEX-S")]
        ASDA_S,
        [Description("SOLRADEX-A")]
        ASDA_A,
        // used by the network topology designer (093)
        ASDA_A3_SERIES_Code, B2B, ADC, ASDA2, ASDB2, AC_A2, SOLRADEX_A2A2M, AC500M
    }

    
}
