/*
 * Variant entry whose switch selector and first and second selection entries are each held as an
 * untyped object plus a companion field value. A list of further selections follows in the same
 * form, each with an optional value.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class VariantExaN : VariantNBase, IVariantExaN
    {
        public VariantExaN(uint number) : base(number)
        {
        }

        public object SwitchSelector { get; set; }
        public Assembly_VariantExa_SwitchSelector SwitchSelectorField { get; set; }
        public object FirstSelectionEntry { get; set; }
        public Assembly_VariantExa_SelectionEntry FirstSelectionEntryField { get; set; }
        public object SecondSelectionEntry { get; set; }
        public Assembly_VariantExa_SelectionEntry SecondSelectionEntryField { get; set; }

        public class VariantExaNSubsequentSelection : IVariantExaNSubsequentSelection
        {
            public VariantExaNSubsequentSelection()
            {

            }

            public ushort? Value { get; set; }
            public object Entry { get; set; }
            public Assembly_VariantExa_SelectionEntry EntryField { get; set; }
        }

        /// <summary>
        /// The constructor does not set this, so it is null until assigned; the first and second
        /// selection values live in VariantNBase.
        /// </summary>
        public IReadOnlyList<IVariantExaNSubsequentSelection> SubsequentSelectionList { get; set; }
    }
}
