/*
 * Enumerates function card box kinds, numbered without gaps from 0 to 28. Only TwoCardBox,
 * FEN02CardBox and FPFN02CardBox carry a keyword. For the last two the keyword is a hyphenated
 * model text rather than the member name.
 */
using static SolsaVel.Common.Utility.Extension.EnumExtension;

namespace SolsaVel.Define.Enum
{
    public enum FunctionCardBoxType
    {
        None = 0,

        [PrimaryKeywordAttribute("TwoCardBox")]
        TwoCardBox = 1,

        [PrimaryKeywordAttribute("AS-FEN02")]
        FEN02CardBox = 2,

        [PrimaryKeywordAttribute("AS-FPFN02")]
        FPFN02CardBox = 3,
        // Members that the network device model names.
        AS218 = 4,
        /// <summary>
        /// AsFEN02 (6) and FEN02CardBox (2) are distinct values, and None (0) differs from Null
        /// (26).
        /// </summary>
        AsFEN01 = 5,
        AsFEN02 = 6,
        AsFFTP01 = 7,
        AsFOPC02 = 8,
        AsFPFN02 = 9,
        AsFPFN03 = 10,
        Common = 11,
        DSub15Pin_09166 = 12,
        DSub9Pin_8_1 = 13,
        DSub9Pin_8_2 = 14,
        DSub9Pin_8_35 = 15,
        DSub9Pin_8_36 = 16,
        FEN01 = 17,
        FunctionCardBox = 18,
        MODEL_AS00SCM = 19,
        Type0 = 20,
        Type1 = 21,
        // Members that the device views (007) name.
        IntegratedContainSubModule = 22,
        // Members that the AS device view (006) names.
        BlockBox,
        BuiltIn,
        FCOPM,
        Null,
        RackSlotBox,
        TevDummy,
    }
}
