using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine {
    /// <summary>
    /// The logical command (LOCO) has type, bit length and working counter definition. One logical command consists of multiple sync units, providing detailled steering information.
    /// </summary>
    internal class EcDependencyLogicalCommand {
        /// <summary>
        /// Initializes a new instance of the EcDependencyLogicalCommand
        /// </summary>
        /// <param name="cmd">logical command type</param>
        /// <param name="workingCounter">working counter</param>
        public EcDependencyLogicalCommand(EcProcessDataCommandType cmd, uint workingCounter) {
            CommandType = cmd;
            WorkingCounter = workingCounter;
            // The pair list is created once and its setter is private; callers add to it, and the
            // first pair defines Offset and LogicalAddress.
            SyncUnitPairs = new List<EcDependencySyncUnitPair>();
        }

        /// <summary>
        /// Proper alignment in bit resolution (cabling limitations)
        /// </summary>
        public uint BitLen { get; set; }

        /// <summary>
        /// Logical command type
        /// </summary>
        public EcProcessDataCommandType CommandType { get; private set; }

        /// <summary>
        /// Working counter
        /// </summary>
        public uint WorkingCounter { get; set; }

        /// <summary>
        /// Alignment in byte resolution
        /// </summary>
        public uint Offset {
            get {
                // Offset and LogicalAddress are taken from the first sync unit pair only; with no
                // pairs they are 0 and null.
                EcDependencySyncUnitPair firstPair = SyncUnitPairs.FirstOrDefault();
                if (firstPair != null) {
                    return firstPair.Offset;
                }

                return 0;
            }
        }

        /// <summary>
        /// Logical Address
        /// </summary>
        public EcDependencyLogicalAddress LogicalAddress {
            get {
                EcDependencySyncUnitPair firstPair = SyncUnitPairs.FirstOrDefault();
                if (firstPair != null) {
                    return firstPair.LogicalAddress;
                }

                return null;
            }
        }

        ///<summary>
        /// This information is only available during the generation of the EcDependencyFrame instances
        ///</summary>
        public bool NewFrame { get; set; }

        ///<summary>
        /// <seealso cref="EcDependencySyncUnitPair"/>
        ///</summary>
        public List<EcDependencySyncUnitPair> SyncUnitPairs {
            get; private set;
        }
    }
}
