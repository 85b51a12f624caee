using System.Collections.Generic;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    /// <summary>
    /// variant of EDS, ref. Vol-6, 6-3.5, 6-3.6
    /// </summary>
    public interface IVariantExaN : Common.Interface.DescriptionFile.EDS.IVariantNBase
    {
        /// <summary>
        /// Depending on the object type, class attribute or instance attribute, 
        /// this attribute contains the number of so-called variant parameters, 
        /// which are always one level higher than the parameter selected by means of them
        /// </summary>
        object SwitchSelector { get; }
        /// <summary>
        /// use to replace SwitchSelector Object
        /// </summary>
        Common.Interface.DescriptionFile.EDS.Assembly_VariantExa_SwitchSelector SwitchSelectorField { get; }

        /// <summary>
        /// Assigns the correct array element for the enabled switch parameter
        /// </summary>
        object FirstSelectionEntry { get; }
        /// <summary>
        /// use to replace FirstSelectionEntry Object
        /// </summary>
        Common.Interface.DescriptionFile.EDS.Assembly_VariantExa_SelectionEntry FirstSelectionEntryField { get; }

        /// <summary>
        /// Selects the power brick object comprising the values of parameters FirstSelection ... SixteenthSelection
        /// </summary>
        object SecondSelectionEntry { get; }
        /// <summary>
        /// use to replace SecondSelectionEntry Object
        /// </summary>
        Common.Interface.DescriptionFile.EDS.Assembly_VariantExa_SelectionEntry SecondSelectionEntryField { get; }

        /// <summary>
        /// SubsequentSelectionList
        /// </summary>
        IReadOnlyList<Common.Interface.DescriptionFile.EDS.IVariantExaNSubsequentSelection> SubsequentSelectionList { get; }
    }
}
