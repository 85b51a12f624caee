/*
 * Holds a module's type text and identity, with ModuleIdent defaulting to 0. ModulePdoGroup and
 * SraParameterSupported are null until set, which keeps an unset value apart from 0 or false.
 */
#region Using Directives

using SolsaVel.Common.Interface.DescriptionFile.ESI;

#endregion

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class ModuleType : IModuleType
    {
        public ModuleType()
        {
        }
        #region IModuleType Members

        public string Value { get; set; }
        public uint ModuleIdent { get; set; }
        public string ModuleClass { get; set; }

        public int? ModulePdoGroup { get; set; }

        public bool? SraParameterSupported { get; set; }
        #endregion IModuleType Members
    }
}
