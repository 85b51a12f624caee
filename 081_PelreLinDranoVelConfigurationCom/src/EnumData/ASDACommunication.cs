/*
 * Gives each communication format a fixed integer code and, for most, a LanguageKey naming its
 * localized text. Unknown, __NoValue, UseCNMaster and None carry no key.
 */
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData
{
    public enum ASDACommunication
    {
        /// <summary>
        /// Unknown is -1, but default(ASDACommunication) is 0, which is ASCII_7_Even... no,
        /// ASCII_7_None_2, not Unknown.
        /// </summary>
        Unknown = -1,

        [LanguageKey("NWC_MODBUSCom_A7N2")]
        ASCII_7_None_2 = 0,

        [LanguageKey("NWC_MODBUSCom_A7E1")]
        ASCII_7_Even_1 = 1,

        [LanguageKey("NWC_MODBUSCom_A7O1")]
        ASCII_7_Odd_1 = 2,

        [LanguageKey("NWC_MODBUSCom_A8N2")]
        ASCII_8_None_2 = 3,

        [LanguageKey("NWC_MODBUSCom_A8E1")]
        ASCII_8_Even_1 = 4,

        [LanguageKey("NWC_MODBUSCom_A8O1")]
        ASCII_8_Odd_1 = 5,

        [LanguageKey("NWC_MODBUSCom_R8N2")]
        RTU_8_None_2 = 6,

        [LanguageKey("NWC_MODBUSCom_R8E1")]
        RTU_8_Even_1 = 7,

        [LanguageKey("NWC_MODBUSCom_R8O1")]
        RTU_8_Odd_1 = 8,
        // used by the network topology (094)
        [LanguageKey("NWC_MODBUSCom_A7E2")]
        ASDACOMM_7E2 = 9,
        [LanguageKey("NWC_MODBUSCom_A7O2")]
        ASDACOMM_7O2 = 10,
        [LanguageKey("NWC_MODBUSCom_A8N1")]
        ASDACOMM_8N1 = 11,
        /// <summary>
        /// Explicit numbering ends here. UseCNMaster and None take 13 and 14 by implicit increment,
        /// so inserting a member before them renumbers them.
        /// </summary>
        __NoValue = 12,
        // used by the network topology designer (093)
        UseCNMaster, None
    }
}
