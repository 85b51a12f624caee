namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// The keyword is specified in a variant
    /// </summary>
    public interface IVariantExaNSubsequentSelection
    {
        ushort? Value { get; }

        /// <summary>
        /// Held as object; check EntryField to learn what it holds before casting.
        /// </summary>
        object Entry { get; }

        Assembly_VariantExa_SelectionEntry EntryField { get; }
    }
}
