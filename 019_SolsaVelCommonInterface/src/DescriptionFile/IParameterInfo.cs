/*
 * Definition of one DDF parameter. Size, field, limits, default, address, unit and attributes are
 * text, with combo choices, a check entry and bit sub-parameters attached.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IParameterInfo
    {
        IBitComboPar BitComboPar { get; }

        ushort Id { get; }
        string Name { get; }
        string Type { get; }
        string Size { get; }
        string Field { get; }
        string Max { get; }
        string Min { get; }
        string Default { get; }
        string HlpLink { get; }
        string Address { get; }
        string UnitName { get; }
        string ParamAttr { get; }
        string CmdAttr { get; }
        string FieldAttr { get; }
        /// <summary>
        /// ComboParList and BitParList are mutable lists, so a caller holding them can change the
        /// definition's contents.
        /// </summary>
        List<IComboPar> ComboParList { get; }
        ICheckPar CheckPar { get; }
        List<IBitPar> BitParList { get; }
        string RangeMax { get; }

    }
}
