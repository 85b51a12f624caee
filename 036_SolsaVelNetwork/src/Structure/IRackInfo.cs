/*
 * Gives a rack's display name and its list of modules.
 */
using SolsaVel.Network.DeviceBase;
using System.Collections.Generic;

namespace SolsaVel.Network.Structure
{
    public interface IRackInfo
    {
        string ShowName { get; }

        List<ModuleBase> GetModuleBaseList();
    }
}
