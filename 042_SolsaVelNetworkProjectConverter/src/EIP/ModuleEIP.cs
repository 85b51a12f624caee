/*
 * Empty serializable subtype of ModuleBase; NodeInfo.SetModuleBase accepts only this type.
 */
using System;

namespace SolsaVel.Network.ProjectConverter.EIP
{
    [Serializable]
    internal class ModuleEIP : ModuleBase
    {
    }
}
