using System;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Stores additional slot info.
    /// </summary>
    internal class EcSlotData
    {
        /// <summary>
        /// Holds additional information about a slot, beyond what its module entry provides.
        /// </summary>
        public String Name { get; set; }

        public EcEniModuleEntry ModuleEntry { get; set; }
    }
}
