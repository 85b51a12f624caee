namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// 每個個體格式均仿照
    /// </summary>
    public interface IBitSelection
    {
        /// <summary>
        /// 在 switch 結構多個 Entry+BitSelection中選中的 value
        /// 取決於 enum.txt的定義
        /// </summary>
        ushort Value { get; }

        /// <summary>
        /// BitStringVariant_BitSelectionEntry
        /// : 當旗標為1
        /// </summary>
        object SetEntry { get; }

        /// <summary>
        /// ParamN, AssemN, ArrayN
        /// </summary>
        Assembly_BitStringVariant_BitSelectionEntry SetEntryField { get; }

        /// <summary>
        /// BitStringVariant_BitSelectionEntry
        /// :當旗標為0
        /// </summary>
        object ResetEntry { get; }

        /// <summary>
        /// ParamN, AssemN, ArrayN
        /// </summary>
        Assembly_BitStringVariant_BitSelectionEntry ResetEntryField { get; }
    }
}
