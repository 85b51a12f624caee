namespace PelreLin.DranoVel.Configuration.CommonModel
{
    /// <summary>
    /// 遠端裝置的類型代碼
    /// </summary>
    public enum RemoteDevTypeCode
    {
        /// <summary>
        /// Zero is the fallback code for any remote device that matches none of the listed
        /// families; the explicit values must stay fixed because they are codes, not positions.
        /// </summary>
        UNKNOWN_DEVICE = 0,

        /// <summary>
        /// Each family code is a fixed number, so new members must take new values rather than
        /// reuse or renumber these.
        /// </summary>
        DVP_ES2_EX2_SA2_SX2 = 1,

        DVP_EH3_SV2_SE = 2,

        DVP_SS2_EC38K = 3,

        AH_SERIES = 4,

        AS_SERIES = 5,

        DVP_MC_SERIES = 6,

        DVP_ES3_SERIES = 7,

        AH500_SERIES_CPU500 = 8,

        AH500_SERIES_CPU510 = 9,

        AH500_SERIES_CPU520 = 10,

        AH500_SERIES_CPU530 = 11,

        AH500_SERIES_CPU501 = 12,

        AH500_SERIES_CPU511 = 13,

        AH500_SERIES_CPU521 = 14,

        AH500_SERIES_CPU531 = 15,

        AH500_SERIES_CPU560 = 16,

        AH_MOTION = 17,

        DELTAROBOT_GENERAL = 18,

        // used by the data exchange tables (084): the remote device types of the Modbus data exchange codes
        DVPESAS2SASEXEXXSeries, DVPMC100Series, AS100, DVPPM2000MH10, ASDAM, RMCSeries, DRV_HMI_9AJ, TP04S, C2000,
        DVPMC50, FLUID, MH3G15, DVPMH2, Others, MS500, DVPDRVSeries,
    }
}
