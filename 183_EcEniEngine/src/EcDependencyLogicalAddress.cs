using System;

namespace EcEniEngine {
    /// <summary>
    /// Logical address, distinct mapping offset position
    /// </summary>
    internal class EcDependencyLogicalAddress {
        /// <summary>
        /// Start address of the logical command
        /// </summary>
        public UInt64 StartAddress { get; set; }
    }
}
