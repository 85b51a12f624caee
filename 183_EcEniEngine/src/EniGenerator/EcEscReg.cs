using System;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Enum containing valid register set for ESCs.
    /// </summary>
    internal enum EcEscReg : ushort
    {
        /// <summary>
        /// AL control register.
        /// </summary>
        EAlControl = 0x120,

        /// <summary>
        /// AL status register.
        /// </summary>
        EAlStatus = 0x130,

        /// <summary>
        /// AL status code register.
        /// </summary>
        EAlStatusCode = 0x134
    }
}
