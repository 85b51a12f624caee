/*
 * Links a module to a slot ident and marks the default one; Module starts as a placeholder, so it
 * is non-null until replaced.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class ModuleIdent : IModuleIdent
    {
        public ModuleIdent()
        {
            Module = new Module(string.Empty);
        }

        public IModule Module { get; set; }
        public bool Default { get; set; }
        public string DefaultModuleIdent { get; set; }
    }
}
