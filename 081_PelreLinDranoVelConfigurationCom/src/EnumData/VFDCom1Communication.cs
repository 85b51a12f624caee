/*
 * Gives each communication format a fixed code from 0 to 19 and, for most, a LanguageKey for its
 * localized text.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData
{
    /// <summary>
    /// VFD-C2000, VFD-F, VFD-CP2000 使用此 .
    /// </summary>
    public enum VFDCom1Communication
    {
        /// <summary>
        /// Here Unknown is 0, so default(VFDCom1Communication) is Unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The same key maps to different codes across enums. ASCII_7_None_2 is 1 here, 0 in
        /// ASDACommunication and 0 in VFDELCommunication, so converting by integer cast picks the
        /// wrong format.
        /// </summary>
        [LanguageKey("NWC_MODBUSCom_A7N2")]
        ASCII_7_None_2 = 1,

        [LanguageKey("NWC_MODBUSCom_A7E1")]
        ASCII_7_Even_1 = 2,

        [LanguageKey("NWC_MODBUSCom_A7O1")]
        ASCII_7_Odd_1 = 3,

        [LanguageKey("NWC_MODBUSCom_A7E2")]
        ASCII_7_Even_2 = 4,

        [LanguageKey("NWC_MODBUSCom_A7O2")]
        ASCII_7_Odd_2 = 5,

        [LanguageKey("NWC_MODBUSCom_A8N1")]
        ASCII_8_None_1 = 6,

        [LanguageKey("NWC_MODBUSCom_A8N2")]
        ASCII_8_None_2 = 7,

        [LanguageKey("NWC_MODBUSCom_A8E1")]
        ASCII_8_Even_1 = 8,

        [LanguageKey("NWC_MODBUSCom_A8O1")]
        ASCII_8_Odd_1 = 9,

        [LanguageKey("NWC_MODBUSCom_A8E2")]
        ASCII_8_Even_2 = 10,

        [LanguageKey("NWC_MODBUSCom_A8O2")]
        ASCII_8_Odd_2 = 11,

        [LanguageKey("NWC_MODBUSCom_R8N1")]
        RTU_8_None_1 = 12,

        [LanguageKey("NWC_MODBUSCom_R8N2")]
        RTU_8_None_2 = 13,

        [LanguageKey("NWC_MODBUSCom_R8E1")]
        RTU_8_Even_1 = 14,

        [LanguageKey("NWC_MODBUSCom_R8O1")]
        RTU_8_Odd_1 = 15,

        [LanguageKey("NWC_MODBUSCom_R8E2")]
        RTU_8_Even_2 = 16,

        [LanguageKey("NWC_MODBUSCom_R8O2")]
        RTU_8_Odd_2 = 17,
        // used by the network topology (094)
        __NoValue = 18,
        // used by the network topology designer (093)
        VFDE_9600vN81
    }
}
