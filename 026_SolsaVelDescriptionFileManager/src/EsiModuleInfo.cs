/*
 * Describes one insertable module by name, class, numeric identifier, text, picture and profile
 * type; the empty constructor leaves every property at its default for the caller to fill.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using System.Drawing;

namespace SolsaVel.DescriptionFile.Manager
{
    public class EsiModuleInfo
    {
        public EsiModuleInfo()
        {

        }
        public string ModuleName { get; set; }
        public string ModuleClass { get; set; }
        public uint ModuleIdent { get; set; }
        public string Description { get; set; }
        public Image ModuleImage { get; set; }
        public IProfileType ProfileType { get; set; }
    }
}
