/*
 * Flags of a diagnostic message: an optional class plus optional reset, reaction and type codes.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// 草稿 Message 的診斷特性
    /// </summary>
    public interface IDiagMessageFlagsType
    {
        DiagClassType? DiagClass { get; }

        int? DiagReset { get; }

        int? DiagReaction { get; }

        int? DiagType { get; }
    }
}
