/*
 * Groups modules under one class and group picture; the constructor gives an empty module list so
 * it can be enumerated before modules are assigned.
 */
using System.Collections.Generic;
using System.Drawing;

namespace SolsaVel.DescriptionFile.Manager
{
    public class EsiGroupModuleInfo
    {
        public EsiGroupModuleInfo()
        {
            this.ModuleInfoList = new List<EsiModuleInfo>();
        }
        public string GroupClass { get; set; }
        public Image GroupImage { get; set; }
        public IReadOnlyList<EsiModuleInfo> ModuleInfoList { get; set; }
    }
}
