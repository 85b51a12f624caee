namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// The keyword is specified in a variant
    /// </summary>
    public interface IVariantNBase
    {
        /// <summary>
        /// Variant[5] 的定義
        /// </summary>
        uint Number { get; }

        string Name { get; }

        string HelpString { get; }

        ushort FirstSelectionValue { get; }

        ushort SecondSelectionValue { get; }

        /// <summary>
        /// BitOffset is meaningful only when this is true.
        /// </summary>
        bool HaveBitOffset { get; }

        /// <summary>
        ///   在 Variant 當 Summary 值時，由 EDS File Specification 規範這個值是從 0 開始的 bitwise
        /// </summary>
        uint BitOffset { get; }

        uint BitOffsetNumber { get; }
    }
}
