using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    ///   這個版本不能做比較, the first selection that qualifie
    /// </summary>
    public interface IVariantN : IVariantNBase
    {
        /// <summary>
        ///   在宣告此指定說明項目時使用的組合項目
        ///   index{PARAM|PROXY_PARAM|PROXIED_PARAM}, Max_Index{PARAM|PROXY_PARAM|PROXIED_PARAM}, parameter changes
        /// </summary>
        object SwitchSelector { get; }

        Assembly_Variant_SwitchSelector SwitchSelectorField { get; }

        /// <summary>
        /// Used when the selector equals FirstSelectionValue.
        /// </summary>
        IParamNBase FirstSelectionEntry { get; }

        IParamNBase SecondSelectionEntry { get; }

        /// <summary>
        /// Checked in order, and the first selection that matches is used.
        /// </summary>
        IReadOnlyList<IVariantNSubsequentSelection> SubsequentSelectionList { get; }
    }
}
