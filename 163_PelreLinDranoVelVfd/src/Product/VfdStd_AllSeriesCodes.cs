using System;
using System.ComponentModel;

namespace PelreLin.DranoVel.Vfd.Product
{
    /// <summary>
    /// NONE is 0xFF, outside the 0x00 to 0x0D range, so it cannot collide with a real capacity.
    /// </summary>
    public enum VfdCapacityCode : byte
    {
        NONE = 0xFF,
        HP_0_05 = 0x00,
        HP_0_13 = 0x01,
        HP_0_25 = 0x02,
        HP_0_5 = 0x03,
        HP_1 = 0x04,
        HP_2 = 0x05,
        HP_3 = 0x06,
        HP_5 = 0x07,
        HP_7_5 = 0x08,
        HP_10 = 0x09,
        HP_15 = 0x0A,
        HP_20 = 0x0B,
        HP_25 = 0x0C,
        HP_30 = 0x0D
    }
    /// <summary>
    /// Values are the series codes the drive reports; code 0x0018 is not defined, so it maps to no
    /// member.
    /// </summary>
    public enum VfdSeriesIdCode : ushort
    {
        M = 0x0000,
        S = 0x0001,
        B = 0x0002,
        L = 0x0003,
        V = 0x0004,
        F = 0x0005,
        E = 0x0006,
        E_C = 0x0007,
        [Description("VFD-EL")] EL = 0x0008,
        VL = 0x0009,
        VJ = 0x000A,
        AFE = 0x000B,  // Active Front End of Middle-High Voltage
        BLD_E1 = 0x000C, // This series is series of ASDA-Soft BLD
        DD = 0x000D,
        REG = 0x000E,
        APF2000 = 0x000F,
        IED = 0x0010,
        ED = 0x0011,
        IED_G = 0x0012,
        DD_New = 0x0013, // new age series of DD
        [Description("C2000")] C2000 = 0x0014,  //WP_C2000_Plus_V20170728
        [Description("CP2000")] CP2000 = 0x0015,
        [Description("CH2000")] CH2000 = 0x0016,
        C2000CABINET = 0x0017,  // C2000's cabinet
        C200 = 0x0019,  //080516
        SVG = 0x001A,
        BHVAC = 0x001B,  // BHVAC
        PJ116W_C_S = 0X001C, //110126  For railway series
        CH2000_H = 0x001D,  //120105 for large powered model CH2000, read model code by Modbus same as CH2000
        CT2000 = 0x001E,  //120103 for large powered model CT2000
        [Description("MH300")] MH300 = 0x001f,  // 120816 For MS300 , change to new address (base+100)
        [Description("MS300")] MS300 = 0x0020,  //120814 Add first supporting table for CoDeSys   
        [Description("ME300")] ME300 = 0x0021,  //120924
        TM = 0x0022,
        TM2 = 0x0023,
        IED_2 = 0x0024,
        HES = 0x0025,
        FORKLIFT = 0x0026,
        PP = 0x0027,
        AFE3000 = 0x0028,
        APF3000 = 0x0029,
        [Description("CFP2000")] CFP2000 = 0x002a,
        IMD = 0x002b,    // 新時代的剎車單元
        VHVAC = 0x002c, // 新時代的HVAC Drive, Based on C2000
        [Description("PA(STO)")] PA = 0x002d,
        CH_PD = 0x002e,
        M300_F = 0x02f,
        MH300_L = 0X030,
        [Description("C2000-HS")] C2000_HS = 0x031,
        [Description("MPD/MP300")] MPD = 0X032,
        [Description("MH300-HS")] MH300_HS = 0x033,
        [Description("MS300-HS")] MS300_HS = 0x034,
        EB3000 = 0x035,
        ME300_HS = 0x036,
        [Description("VFD-EL-C")] EL_C = 0x037,

        /// <summary>
        /// Codes from 0x00C8 and 0xF001 form separate ranges apart from the main list.
        /// </summary>
        DPD_T = 0x00C8,     // 第一代Hole Drive
        DPD_K = 0x00C9,     // 韓國版Hole Drive

        VP3000 = 0xF001,    //因為VFD requirement, for motor(VP3000) and drive:
        [Description("MX300-C (Standard Rectifier)")] MX300_C = 0xF004,
        [Description("MX300(Single drive module without PG)")] MX300_SDM = 0xF006,
        [Description("MX300(Dual drive modules without PG)")] MX300_DDM = 0xF007,
        [Description("MX300(Triple drive modules without PG)")] MX300_TDM = 0xF008,
        VH3000 = 0xF009,	// AH500 – Harmonic Filter AHF
        /// <summary>
        /// NULL is 0xFF, which lies between AFE3000-era codes and DPD_T, so code 0x00FF reads as no
        /// series.
        /// </summary>
        NULL = 0xFF
    }
}
