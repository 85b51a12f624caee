using System.Collections.Generic;

namespace EcEniEngine.EniGenerator
{
    static class EcCommandTypeHelper
    {
        /// <summary>
        /// Types not listed map to "UNDEF" rather than throwing.
        /// </summary>
        public static string GetName(this EcCommandType input)
        {
            switch(input)
            {
                case EcCommandType.ENop: return "NOP";
                case EcCommandType.EAprd: return "APRD";
                case EcCommandType.EApwr: return "APWR";
                case EcCommandType.EAprw: return "APRW";
                case EcCommandType.EFprd: return "FPRD";
                case EcCommandType.EFpwr: return "FPWR";
                case EcCommandType.EFprw: return "FPRW";
                case EcCommandType.EBrd: return "BRD";
                case EcCommandType.EBwr: return "BWR";
                case EcCommandType.EBrw: return "BRW";
                case EcCommandType.ELrd: return "LRD";
                case EcCommandType.ELwr: return "LWR";
                case EcCommandType.ELrw: return "LRW";
                case EcCommandType.EArmw: return "ARMW";
                case EcCommandType.EFrmw: return "FRMW";
                default: return "UNDEF";
            }
        }
    }
    static class EcStateTypeHelper
    {
        public static string GetName(this EcStateType input)
        {
            switch(input)
            {
                case EcStateType.EInit: return "INIT";
                case EcStateType.EPreop: return "PREOP";
                case EcStateType.ESafeop: return "SAFEOP";
                case EcStateType.EOp: return "OP";
                default: return "UNKNOWN";
            }
        }
        /// <summary>
        /// The receiver value is ignored; only the string decides the result, and unknown or
        /// differently cased text gives EUnknown.
        /// </summary>
        public static EcStateType Parse(this EcStateType input, string value)
        {
            switch(value)
            {
                case "INIT": return EcStateType.EInit;
                case "PREOP": return EcStateType.EPreop;
                case "SAFEOP": return EcStateType.ESafeop;
                case "OP": return EcStateType.EOp;
                default: return EcStateType.EUnknown;
            }
        }
    }

    /// <summary>
    /// Base command, may be a master-to-slave or slave-to-slave copy link
    /// </summary>
    internal class EcDependencyCommand
    {
        /// <summary>
        /// Master states where command is used
        /// </summary>
        public List<EcStateType> State { get; set; }

        /// <summary>
        /// Some description what the command is used for
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Ecat command type
        /// </summary>
        public EcCommandType Cmd { get; set; }

        /// <summary>
        /// Automatic device position addressing (slave position)
        /// </summary>
        public uint? Adp { get; set; }

        /// <summary>
        /// Offset dependend on the addressing type:
        /// - Physical Read/Write addressing - Absolute offset in the slave memory
        /// - Logical Read/Write addressing - Offset in the process image (PDI)
        /// - Fixed address - In-slave (pdo) address
        /// </summary>
        public uint? Ado { get; set; }

        /// <summary>
        /// Used on its own for logical commands, with Adp and Ado left null.
        /// </summary>
        public uint? Addr { get; set;}

        /// <summary>
        /// C# memory representation of the source and destination copy info
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Size of data
        /// A variable size can be optionally defined if a command has a dynamic size
        /// </summary>
        public uint DataLength { get; set;}

        /// <summary>
        /// The working counter must be recorded by the master
        /// If no working counter data is provided by the device, the value null is used.
        /// </summary>
        public int? Cnt { get; set; }

        /// <summary>
        /// Offset e.g. in the inputs section of the PDI only
        /// </summary>
        public uint InputOffs { get; set; }

        /// <summary>
        /// Offset e.g. in the outputs section of the PDI only
        /// </summary>
        public uint OutputOffs { get; set; }
        
        /// <summary>
        /// Stores the group infos with Offs - Offset of the data
        /// and BitLen - Bit length inside of a logical structure
        /// </summary>
        public List<EcDependencyCopyInfo> CopyInfos { get; set; }
        /// <summary>
        /// Null unless the command was built by one of the process data command builders.
        /// </summary>
        public List<EcDependencySyncUnitPair> SuPairs { get; set; }

        public ECmdId CmdId {get;set;}

        /// <summary>
        /// Only CopyInfos is created here; State and SuPairs stay null until a builder sets them.
        /// </summary>
        public EcDependencyCommand()
        {
            CopyInfos = new List<EcDependencyCopyInfo>();
        }


    }
}
