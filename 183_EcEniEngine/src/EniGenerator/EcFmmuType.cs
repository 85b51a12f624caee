using System;
using System.Linq;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Defines the type of process data mapped by an FMMU.
    /// </summary>
    internal enum EcFmmuType
    {
        /// <summary>
        /// Type not yet defined
        /// </summary>
        EUndefined = 0,

        /// <summary>
        /// Fmmu maps write PDOs from the master to the slave Outputs
        /// </summary>
        EOutputs,

        /// <summary>
        /// Fmmu maps read PDOs from the slave to the master Inputs
        /// </summary>
        EInputs,

        /// <summary>
        /// Fmmu maps the AL- or mbox- status register in the address space.
        /// </summary>
        EMboxstate
    }
}
