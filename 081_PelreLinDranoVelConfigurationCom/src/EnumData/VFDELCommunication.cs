/*
 * Gives twelve communication formats the codes 0 to 11, each with a LanguageKey. No member marks
 * an unknown value, so default 0 is ASCII_7_None_2.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData
{
    /// <summary>
    /// 暫時參考 Modbus + Canopen通訊模式 - VFD-EL
    /// </summary>
    public enum VFDELCommunication
    {
        [LanguageKey("NWC_MODBUSCom_A7N2")]
        ASCII_7_None_2 = 0,

        [LanguageKey("NWC_MODBUSCom_A7E1")]
        ASCII_7_Even_1 = 1,

        [LanguageKey("NWC_MODBUSCom_A7O1")]
        ASCII_7_Odd_1 = 2,

        [LanguageKey("NWC_MODBUSCom_R8N2")]
        RTU_8_None_2 = 3,

        [LanguageKey("NWC_MODBUSCom_R8E1")]
        RTU_8_Even_1 = 4,

        [LanguageKey("NWC_MODBUSCom_R8O1")]
        RTU_8_Odd_1 = 5,

        /// <summary>
        /// Codes are not grouped by format. RTU_8_None_1 is 6, after RTU_8_None_2 at 3, and the
        /// 7-bit ASCII variants resume at 9.
        /// </summary>
        [LanguageKey("NWC_MODBUSCom_R8N1")]
        RTU_8_None_1 = 6,

        [LanguageKey("NWC_MODBUSCom_R8E2")]
        RTU_8_Even_2 = 7,

        [LanguageKey("NWC_MODBUSCom_R8O2")]
        RTU_8_Odd_2 = 8,

        [LanguageKey("NWC_MODBUSCom_A7N1")]
        ASCII_7_None_1 = 9,

        [LanguageKey("NWC_MODBUSCom_A7E2")]
        ASCII_7_Even_2 = 10,

        [LanguageKey("NWC_MODBUSCom_A7O2")]
        ASCII_7_Odd_2 = 11
    }
}
