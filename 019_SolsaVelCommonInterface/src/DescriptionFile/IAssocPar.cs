/*
 * Describes one association rule between parameters. A source parameter, with an optional bit and
 * two values, is tested under a Condition. A destination group, parameter, optional bit, combo
 * group and value are acted on through a Control.
 */
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IAssocPar
    {
        ushort Id { get; }
        string SrcParamNo { get; }
        ushort? SrcBitNo { get; }
        Condition Condition { get; }
        ushort SrcValue1 { get; }
        ushort SrcValue2 { get; }
        ushort DstGroupNo { get; }
        string DstParamNo { get; }
        ushort? DstBitNo { get; }
        ushort? ComboGrpNo { get; }
        Control Control { get; }
        string DstValue { get; }

    }
}
