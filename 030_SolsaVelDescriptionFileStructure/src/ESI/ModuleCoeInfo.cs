/*
 * Holds a module's Coe settings: an EdsFile name, the optional ModuleOd flag and the init
 * commands, which start as an empty list.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class ModuleCoeInfo : IModuleCoeInfo
    {
        public ModuleCoeInfo()
        {
            InitCmd = new List<IModuleInitCmdInfo>();
        }

        public string EdsFile { get; set; }
        public bool? ModuleOd { get; set; }
        public IReadOnlyList<IModuleInitCmdInfo> InitCmd { get; set; }
    }
}
