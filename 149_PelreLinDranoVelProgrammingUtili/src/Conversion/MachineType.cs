namespace PelreLin.DranoVel.Programming.Utility.Conversion
{
    /// <summary>
    /// 機種TypeCode
    /// </summary>
    public enum MachineType
    {
        // Type 用於邏輯傳輸型態，會有新定義的機種，數值連續定義，適合陣列邏輯 0..1000

        /// <summary>
        /// DVP-EX Slim
        /// </summary>
        DVP_EX = 0x03,

        /// <summary>
        /// DVP-ES
        /// </summary>
        DVP_ES = 0x04,

        /// <summary>
        /// DVP-SS
        /// </summary>
        DVP_SS = 0x06,

        /// <summary>
        /// DVP-EC
        /// </summary>
        DVP_ESEC = 0x07,

        /// <summary>
        /// DVP-ES2
        /// </summary>
        DVP_ES2 = 0x08,

        /// <summary>
        /// DVP-EX2
        /// </summary>
        DVP_EX2 = 0x09,

        /// <summary>
        /// DVP-EP
        /// </summary>
        EP = 0x0A,

        /// <summary>
        /// DVP-EP Plus
        /// </summary>
        EPPLUS = 0x0B,

        /// <summary>
        /// DVP-SA
        /// </summary>
        DVP_SA = 0x0C,

        /// <summary>
        /// DVP-SA Plus
        /// </summary>
        SAPLUS = 0x0D,

        /// <summary>
        /// DVP-SX
        /// </summary>
        DVP_SX = 0x0E,

        /// <summary>
        /// DVP-SS2
        /// </summary>
        DVP_SS2 = 0x0F,

        /// <summary>
        /// DVP-SX2
        /// </summary>
        DVP_SX2 = 0x10,

        /// <summary>
        /// DVP-SA2
        /// </summary>
        DVP_SA2 = 0x11,

        /// <summary>
        /// DVP-MC
        /// </summary>
        DVP_MC = 0x12,

        /// <summary>
        /// DVP-SE
        /// </summary>
        DVP_SE = 0x13,

        /// <summary>
        /// DVP-EH
        /// </summary>
        DVP_EH = 0x14,

        /// <summary>
        /// DVP-EH2
        /// </summary>
        DVP_EH2 = 0x15,

        /// <summary>
        /// DVPSC
        /// </summary>
        SC = 0x16,

        /// <summary>
        /// DVP-SV
        /// </summary>
        DVP_SV = 0x17,
        
        /// <summary>
        /// DVP-EH2L
        /// </summary>
        DVP_EH2_L = 0x18,

        /// <summary>
        /// DVP-EH3
        /// </summary>
        DVP_EH3 = 0x19,

        /// <summary>
        /// DVP-SV2
        /// </summary>
        DVP_SV2 = 0x1A,

        /// <summary>
        /// DVP-EH3L
        /// </summary>
        DVP_EH3_L = 0x1B,

        /// <summary>
        /// DVPES2-E
        /// </summary>
        DVP_ES2_E = 0x1D,

        /// <summary>
        /// VFD-E-Type
        /// </summary>
        VFD__E__Type = 0x1E,

        /// <summary>
        /// VFDC2000-Family
        /// </summary>
        VFD_C2000__Family = 0x1F,

        /// <summary>
        /// VFDC200-Series
        /// </summary>
        VFD_C200__Series = 0x20,

        /// <summary>
        /// VFDCP2000-Series
        /// </summary>
        VFD_CP2000__Series = 0x21,

        /// <summary>
        /// VFDMS300-Series
        /// </summary>
        VFD_MS300__Series = 0x22,

        /// <summary>
        /// VFDMH300-Series
        /// </summary>
        VFD_MH300__Series = 0x23,

        /// <summary>
        /// TP04P
        /// </summary>
        TP04P = 0x67,

        /// <summary>
        /// TP70P
        /// </summary>
        TP70P = 0x68,

        /// <summary>
        /// TP70P_RM
        /// </summary>
        TP70P_RM = 0x69,

        /// <summary>
        /// Device_Type_PLC
        /// </summary>
        DELTA__PLC = 1,

        /// <summary>
        /// Device_Type_VFD
        /// </summary>
        DELTA__VFD = 2,

        // Run-Time Model
        AHCPU530_RS2 = 1000,
        /// <summary>
        /// Run-time models run sequentially from 1000. A new model must take an unused value,
        /// because values are persisted codes.
        /// </summary>
        AHCPU530_EN = 1001,
        AHCPU500_RS2 = 1002,
        AHCPU500_EN = 1003,
        AHCPU510_RS2 = 1004,
        AHCPU510_EN = 1005,
        AHCPU520_RS2 = 1006,
        AHCPU520_EN = 1007,
        AHCPU501_RS2 = 1008,
        AHCPU511_RS2 = 1009,
        AHCPU501_EN = 1010,
        AHCPU511_EN = 1011,
        AHCPU521_EN = 1012,
        AHCPU531_EN = 1013,
        AHCPU560_EN2 = 1014,
        AHCPU521_RS2 = 1015,
        AHCPU531_RS2 = 1016,
        /// <summary>
        /// AH5X1END sits one past the last AHCPU model above it (1016).
        /// </summary>
        AH5X1END = 1017,

        /// <summary>
        /// PLC_AH5X1END is 1018, one above AH5X1END, so the two end markers differ.
        /// </summary>
        PLC_AH5X1END = 1018,
        /// <summary>
        /// AS300 models are 3000 to 3005, and AS300_END (3006) is one past the last.
        /// </summary>
        AS332T_A = 3000,
        AS332P_A = 3001,
        AS324MT_A = 3002,
        AS320T_B = 3003,
        AS320P_B = 3004,
        AS300N_A = 3005,
        AS300_END = 3006,

        /// <summary>
        /// AS200 models are 3010 to 3015, and AS200_END (3016) is one past the last.
        /// </summary>
        AS228T_A = 3010,
        AS228P_A = 3011,
        AS228R_A = 3012,
        AS218TX_A = 3013,
        AS218PX_A = 3014,
        AS218RX_A = 3015,
        AS200_END = 3016,

        /// <summary>
        /// AS100 models are 3020 to 3031, and PLC_AS100_END (3032) is one past the last.
        /// </summary>
        PLC_AS132T = 3020,
        PLC_AS132P = 3021,
        PLC_AS132R = 3022,
        PLC_AS148T = 3023,
        PLC_AS148P = 3024,
        PLC_AS148R = 3025,
        PLC_AS164T = 3026,
        PLC_AS164P = 3027,
        PLC_AS164R = 3028,
        PLC_AS128TX = 3029,
        PLC_AS128PX = 3030,
        PLC_AS128RX = 3031,
        PLC_AS100_END = 3032,

        /// <summary>
        /// ASMC_END (3102) is one past AS508E_B.
        /// </summary>
        AS508E_A = 3100,
        AS508E_B = 3101,
        ASMC_END = 3102,

        /// <summary>
        /// This block has no end marker.
        /// </summary>
        PLC_AS524C_A = 3110,
        PLC_AS524C_B = 3111,
        PLC_AS532EST = 3112,
        PLC_AS564EST = 3113,

        AH10EMC = 3500,
        AH08EMC = 3501,
        AH20EMC = 3502,

        /// <summary>
        /// The MC block runs from 3700 to 3705.
        /// </summary>
        DVP_15MC = 3700,
        PLC_50MC = 3701,
        PLC_15MC_06 = 3702, 
        PLC_50MC_06 = 3703, 
        PLC_50MC_04S = 3704, 
        PLC_50MC_16S = 3705,
        /// <summary>
        /// PLC_DVPMCEND (3706) is one past the last MC model.
        /// </summary>
        PLC_DVPMCEND = 3706,

        PLC_ES3 = 3800,


        PLC_AS_CDA_J = 7000,

        /// <summary>
        /// These are paired aliases: AH5x1_SIM and PLC_AH5x1_SIM share 8001, and AS300_SIM and
        /// PLC_AS300_SIM share 8002. Switch statements cannot list both names of a pair as separate
        /// cases.
        /// </summary>
        AH5x1_SIM = 8001,
        AS300_SIM = 8002,
        PLC_AH5x1_SIM = 8001,
        PLC_AS300_SIM = 8002,

        PLC_AS200_SIM = 8003,
        PLC_DVPES3_SIM = 8004,

        /// <summary>
        /// The ODM values reuse DVP codes; for example, ODM_ELCB_PB equals DVP_ES (0x04). A value
        /// alone does not identify which family it came from.
        /// </summary>
        ODM_ELCB_PB = 0x04,
        ODM_ELC_PB = 0x06,
        ODM_ELCM_PH = 0x08,
        ODM_ELCM_PA = 0x09,
        ODM_ELC_PC = 0x0C,
        ODM_ELC_PA = 0x0E,
        ODM_ELC2_PB = 0x0F,
        ODM_ELC2_PA = 0x10,
        ODM_ELC2_PH = 0x11,
        ODM_ELC_PH = 0x16,
        ODM_ELC_PV = 0x17,

        /// <summary>
        /// PLC67-DVPES
        /// </summary>
        PLC67_ES = 0x00,
        /// <summary>
        /// PLC67-DVPEX
        /// </summary>
        PLC67_EX = 0x01,
        /// <summary>
        /// PLC67-DVPSS
        /// </summary>
        PLC67_SS = 0x02,
        PLC67_EC = 0x03,
        PLC67_EH = 0x04,
        PLC67_EP = 0x05,
        PLC67_SA = 0x06,
        PLC67_SC = 0x07,
        PLC67_SX = 0x08,
        PLC67_SV = 0x09,
        PLC67_EH2L = 0x0A,
        PLC67_EH2 = 0x0B,
        PLC67_ES2 = 0x0C,
        PLC67_EX2 = 0x0D,
        PLC67_SS2 = 0x0E,
        PLC67_SX2 = 0x0F,
        PLC67_SV2 = 0x10,
        PLC67_EH3L = 0x11,
        PLC67_EH3 = 0x12,
        PLC67_SA2 = 0x13,
        PLC67_MC = 0x14,
        PLC67_SE = 0x15,
        /// <summary>
        /// 0x16 is skipped in this numbering.
        /// </summary>
        PLC67_ES2_E = 0x17,

        /// <summary>
        /// The touch panel codes sit at 0x103 to 0x105, above the PLC67 model range.
        /// </summary>
        PLC67_TP04P = 0x103,
        PLC67_TP70P = 0x104,
        PLC67_TP70P_RM = 0x105,
        
        /// <summary>
        /// The PLC67 simulator codes are 0x50 to 0x54.
        /// </summary>
        PLC67_SIM = 0x50,
        PLC67_SIM_EH3 = 0x51,
        PLC67_SIM_ES2 = 0x52,
        PLC67_SIM_SE = 0x53,
        PLC67_SIM_SS2 = 0x54,

        /// <summary>
        /// The VFD67 codes 0x07 to 0x0C overlap the PLC67 codes; for example, VFD67_E equals
        /// PLC67_SC.
        /// </summary>
        VFD67_E       = 0x07,
        VFD67_C2000   = 0x08,
        VFD67_C200    = 0x09,
        VFD67_CP2000  = 0x0A,
        VFD67_MS300   = 0x0B,
        VFD67_MH300   = 0x0C,

        /// <summary>
        /// The ELC codes start at 0x8000, which keeps them clear of the small codes above. 32768 =
        /// 0x8000.
        /// </summary>
        ELC_PB = 32768,  // 0x00008000
        ELC_PC = 32769,  // 0x00008001
        ELC_PA = 32770,  // 0x00008002
        ELC_PH = 32771,  // 0x00008003
        ELC_SV = 32772,  // 0x00008004
        ELCB_PB = 32773, // 0x00008005

        /// <summary>
        /// The ELC2 codes start at 0x8010.
        /// </summary>
        ELC2_PB = 32784,  // 0x00008010
        ELC2_PH = 32785,  // 0x00008011
        ELC2_PA = 32786,  // 0x00008012
        ELC2_PE = 32787,  // 0x00008013

        ELCM_PH = 32789,  // 0x00008015
        ELCM_PA = 32790,  // 0x00008016

        /// <summary>
        /// 0x8050 = 32848.
        /// </summary>
        ELCM_SIM = 32848, // 0x00008050

        /// <summary>
        /// The CPLC67 codes start at 0xA001 = 40961 and continue in sequence up to 40965. The touch
        /// panel variant sits at 0xA101.
        /// </summary>
        CPLC67_ES2  = 40961,  //0xA001
        CPLC67_SE   = 40962,  //0xA002
        CPLC67_SA2  = 40963,
        CPLC67_EH3  = 40964,
        CPLC67_EH3L = 40965,
        CPLC67_TP04P = 0xA101
    }
}
