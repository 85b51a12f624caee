/*
 * Enumerates data kinds. The first 22 members pair a display name with a keyword, using the
 * keyword attribute imported from EnumExtension. The remaining members sit at or above 0xffff, and
 * those after NONE carry neither attribute.
 */
using static SolsaVel.Common.Utility.Extension.EnumExtension;
using System.ComponentModel.DataAnnotations;

namespace SolsaVel.Define.Enum
{
    public enum DataType
    {
        /// <summary>
        /// For each attributed member the display name and the keyword are the same text, so the
        /// two lookups agree.
        /// </summary>
        [Display(Name = "X"), PrimaryKeywordAttribute("X")]
        X = 0,

        [Display(Name = "Y"), PrimaryKeywordAttribute("Y")]
        Y,

        [Display(Name = "M"), PrimaryKeywordAttribute("M")]
        M,

        [Display(Name = "SM"), PrimaryKeywordAttribute("SM")]
        SM,

        [Display(Name = "SR"), PrimaryKeywordAttribute("SR")]
        SR,

        [Display(Name = "D"), PrimaryKeywordAttribute("D")]
        D,

        [Display(Name = "B"), PrimaryKeywordAttribute("B")]
        B,

        [Display(Name = "W"), PrimaryKeywordAttribute("W")]
        W,

        [Display(Name = "V"), PrimaryKeywordAttribute("V")]
        V,

        [Display(Name = "L"), PrimaryKeywordAttribute("L")]
        L,

        [Display(Name = "S"), PrimaryKeywordAttribute("S")]
        S,

        [Display(Name = "T"), PrimaryKeywordAttribute("T")]
        T,

        [Display(Name = "TB"), PrimaryKeywordAttribute("TB")]
        TB,

        [Display(Name = "C"), PrimaryKeywordAttribute("C")]
        C,

        [Display(Name = "CB"), PrimaryKeywordAttribute("CB")]
        CB,

        [Display(Name = "HC"), PrimaryKeywordAttribute("HC")]
        HC,

        [Display(Name = "HCB"), PrimaryKeywordAttribute("HCB")]
        HCB,

        [Display(Name = "E"), PrimaryKeywordAttribute("E")]
        E,

        [Display(Name = "TK"), PrimaryKeywordAttribute("TK")]
        TK,

        /// <summary>
        /// From here the text differs from the member name: IEC_Input shows and keys as %I,
        /// IEC_Output as %Q, and IEC_Memory_Bit as %M.
        /// </summary>
        [Display(Name = "%I"), PrimaryKeywordAttribute("%I")]
        IEC_Input,

        [Display(Name = "%Q"), PrimaryKeywordAttribute("%Q")]
        IEC_Output,

        [Display(Name = "%M"), PrimaryKeywordAttribute("%M")]
        IEC_Memory_Bit,

        /// <summary>
        /// NONE is pinned at 0xffff (65535), so no member uses 22 to 65534.
        /// </summary>
        [Display(Name = ""), PrimaryKeywordAttribute("")]
        NONE = 0xffff,
        // Members that the network device model names.
        ARRAYOFBYTE = 65536,
        /// <summary>
        /// ARRAYOFBYTE starts at 65536, one past NONE. The implicit members after WORD (65541)
        /// count on from there: Byte is 65542 and CONSTANT is 65546.
        /// </summary>
        DT = 65537,
        DataBlock = 65538,
        F = 65539,
        UWORD = 65540,
        WORD = 65541,
        // Members that the AS device view (006) names.
        Byte,
        // Members that the AH device view (005) names.
        DataTypeBool,
        DataTypeOther,
        DataTypeRelay,
        CONSTANT,
    }
}
