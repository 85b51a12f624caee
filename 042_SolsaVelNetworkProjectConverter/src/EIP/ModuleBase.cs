/*
 * Empty serializable base type that ModuleInfo.ModuleBase holds and ModuleEIP derives from.
 */
using System;

namespace SolsaVel.Network.ProjectConverter.EIP
{
    [Serializable]
    internal class ModuleBase
    {
    }
}
