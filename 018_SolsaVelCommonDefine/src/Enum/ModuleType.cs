using SolsaVel.Define.Language;
using System;

namespace SolsaVel.Define.Enum
{
    /// <summary>
    /// Explicit values 0-2. Add new types after HMI to keep the existing numbers.
    /// </summary>
    public enum ModuleType : int
    {
        PLC = 0,
        Inverter = 1,
        HMI=2,
        // Members that the network device model names.
        Bottom = 3,
    }
}
