namespace PelreLin.DranoVel.PLC.Product
{
    /// <summary>
    /// PLC 裝置型號代碼。
    /// 為維持版本間的相容性, 不變更enum名稱, 也不改變其指定值。
    /// </summary>
    public enum PlcDeviceTypeCode : short
    {
        /// <summary>
        /// These explicit values are kept so that stored codes still map to the same members. Never
        /// renumber a member or reuse a value.
        /// </summary>
        DVP = 0,
        DVP_ES3 = 1,
        DVP_PM = 2,
        DVP_10MC = 3,
        DVP_15MC = 4,

        AS = 5,
        AH500 = 6,
        AH_PM = 7,
        AH_MC = 8,
        AH_EMC = 9,

        AS_MODULE = 10,
        AH_MODULE = 11,

        // The DVP-ES1 (its system information shows no logs).
        DVP_ES1 = 12,

        // An IS controller (subroutine passwords instead of project passwords).
        IS = 13,

        /// <summary>
        /// -1 marks an unidentified model. It stays apart from the non-negative codes, and the
        /// short base type allows it.
        /// </summary>
        PLC_Unknown = -1,     // 未確認型號
    }
}
