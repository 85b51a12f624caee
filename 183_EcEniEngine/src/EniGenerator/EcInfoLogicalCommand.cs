namespace EcEniEngine.EniGenerator
{
    using System.Collections.Generic;
    using System.Linq;

    internal static class EcLogicalCommandTypeHelper
    {
        /// <summary>
        /// Gives the command's name, as used in the ENI. Values not listed give "UNDEF".
        /// </summary>
        public static string GetName(this EcProcessDataCommandType input)
        {
            switch (input)
            {
                case EcProcessDataCommandType.ENone:
                    return "NONE";
                case EcProcessDataCommandType.ELrw:
                    return "LRW";
                case EcProcessDataCommandType.ELwr:
                    return "LWR";
                case EcProcessDataCommandType.ELrd:
                    return "LRD";
                case EcProcessDataCommandType.EFpwr:
                    return "FPWR";
                case EcProcessDataCommandType.EFprd:
                    return "FPRD";
                default:
                    return "UNDEF";
            }
        }
        /// <summary>
        /// The receiver value is ignored. Unknown strings, "NONE" included, map to ENone. The match
        /// is case-sensitive.
        /// </summary>
        public static EcProcessDataCommandType Parse(this EcProcessDataCommandType input, string value)
        {
            switch (value)
            {
                case "LRW":
                    return EcProcessDataCommandType.ELrw;
                case "LWR":
                    return EcProcessDataCommandType.ELwr;
                case "LRD":
                    return EcProcessDataCommandType.ELrd;
                case "FPWR":
                    return EcProcessDataCommandType.EFpwr;
                case "FPRD":
                    return EcProcessDataCommandType.EFprd;
                default:
                    return EcProcessDataCommandType.ENone;
            }
        }
    }

    /// <summary>
    /// Represents a command to shift frames through the ring.
    /// </summary>
    internal class EcDependencyLogicalCommand
    {
        /// <summary>
        /// Gets or sets the length of the data mapped in the frame payload
        /// </summary>
        /// <value>The length of the bit.</value>
        public uint BitLen { get; set; }
        /// <summary>
        /// Gets or sets the type of the command.
        /// </summary>
        /// <value>The type of the command.</value>
        public EcProcessDataCommandType CommandType { get; private set; }
        /// <summary>
        /// Gets or sets the expected Working Counter
        /// </summary>
        /// <value>The working counter.</value>
        public uint WorkingCounter { get; set; }
        /// <summary>
        /// The Offset inside the IMMediate buffer for EnI
        /// </summary>
        public uint Offset
        {
            // The command starts where its first pair starts, or at 0 when it has no pairs, so the
            // pairs must be added in offset order.
            get
            {
                var first = SyncUnitPairs.FirstOrDefault();
                return first == null ? 0 : first.Offset;
            }
        }
        /// <summary>
        /// The logical Addres for writing the data acroos the bus.
        /// </summary>
        public EcDependencyLogicalAddress LogicalAddress
        {
            // Uses the logical address of the first pair, or null when there are no pairs.
            get
            {
                var first = SyncUnitPairs.FirstOrDefault();
                return first == null ? null : first.LogicalAddress;
            } 
        }
        public List<EcDependencySyncUnitPair> SyncUnitPairs { get; private set; }

        

        public EcDependencyLogicalCommand(EcProcessDataCommandType cmd, uint workingCounter)
        {
            CommandType = cmd;
            WorkingCounter = workingCounter;
            SyncUnitPairs = new List<EcDependencySyncUnitPair>();
        }
    }

    internal class EcDependencyLogicalAddress
    {
        public ulong StartAddress { get; set; }
    }
}
