/*
 * Variant entry whose selections point at parameters rather than untyped objects: the first and
 * second as IParamNBase, and later ones as IParamN with an optional value.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class VariantN : VariantNBase, IVariantN
    {
        public VariantN(uint number) : base(number)
        {
        }

        public object SwitchSelector { get; set; }
        public Assembly_Variant_SwitchSelector SwitchSelectorField { get; set; }
        public IParamNBase FirstSelectionEntry { get; set; }
        public IParamNBase SecondSelectionEntry { get; set; }

        public class VariantNSubsequentSelection : IVariantNSubsequentSelection
        {
            public VariantNSubsequentSelection()
            {

            }

            public ushort? Value { get; set; }
            public IParamN Entry { get; set; }
        }

        /// <summary>
        /// Null until assigned, because the constructor only passes the number to the base check.
        /// </summary>
        public IReadOnlyList<IVariantNSubsequentSelection> SubsequentSelectionList { get; set; }
    }
}
