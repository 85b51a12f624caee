using System;
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine
{
    /// <summary>
    /// One copy step; offsets and size are in bits, as their names say.
    /// </summary>
    internal class EcDependencyCopyInfo
    {
        public UInt32 SrcBitOffs { get; set; }

        public UInt32 DstBitOffs { get; set; }

        public UInt32 BitSize { get; set; }

        public override string ToString()
        {
            return "Src " + SrcBitOffs + ", Dst " + DstBitOffs + ", Size " + BitSize;
        }

        public void GenerateXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("CopyInfo");
            writer.WriteElementString("SrcBitOffs", SrcBitOffs.ToString());
            writer.WriteElementString("DstBitOffs", DstBitOffs.ToString());
            writer.WriteElementString("BitSize", BitSize.ToString());
            writer.WriteEndElement();
        }

    }

    /// <summary>
    /// Represents a list of EtherCAT commands.
    /// </summary>
    internal class EcDependencyCommandList : List<EcDependencyCommand>
    {
        /// <summary>
        /// The frame the list belongs to.
        /// </summary>
        private readonly EcDependencyFrame _frame;

        /// <summary>
        /// Creates the command list.
        /// </summary>
        /// <param name="frame">The frame, to which the command list will belong.</param>
        public EcDependencyCommandList(EcDependencyFrame frame)
        {
            _frame = frame;
        }

        /// <summary>
        /// Adds a new command to the list.
        /// </summary>
        /// <param name="cmd">The command to add.</param>
        public void AddCmd(EcDependencyCommand cmd)
        {
            /* header:10  +  data  +  wkc:2 */
            _frame.Length += 10 + cmd.DataLength + 2;
            // The frame length is updated before the add, so commands added with List.Add bypass
            // this count.
            Add(cmd);
        }
    }

    /// <summary>
    /// Provides helper methods for the EtherCAT EcCommandType enumeration.
    /// </summary>
    internal static class EcCommandTypeHelper
    {
        /// <summary>
        /// Returns the name of the command type given as input.
        /// </summary>
        /// <param name="input">The input, which will be parsed.</param>
        /// <returns>A human readable name, which represents the EcCommandType.</returns>
        public static String GetName(this EcCommandType input)
        {
            switch (input)
            {
                // Values that are not listed map to "UNDEF" instead of throwing.
                case EcCommandType.ENop: return "NOP";    /**< NOP command */
                case EcCommandType.EAprd: return "APRD";    /**< Autoincrement read */
                case EcCommandType.EApwr: return "APWR";    /**< Autoincrement write */
                case EcCommandType.EAprw: return "APRW";    /**< Autoincrement read write */
                case EcCommandType.EFprd: return "FPRD";    /**< Configured address read */
                case EcCommandType.EFpwr: return "FPWR";    /**< Configured address write */
                case EcCommandType.EFprw: return "FPRW";    /**< Configured address read, write */
                case EcCommandType.EBrd: return "BRD";    /**< Broadcast read */
                case EcCommandType.EBwr: return "BWR";    /**< Broadcast write */
                case EcCommandType.EBrw: return "BRW";    /**< Broadcast read write */
                case EcCommandType.ELrd: return "LRD";    /**< Logical read */
                case EcCommandType.ELwr: return "LWR";    /**< Logical write */
                case EcCommandType.ELrw: return "LRW";    /**< Logical read write */
                case EcCommandType.EArmw: return "ARMW";    /**< Autoincrement read multiple write */
                case EcCommandType.EFrmw: return "FRMW";    /**< Configured read multiple write */
                default: return "UNDEF";
            }
        }
    }

    /// <summary>
    /// Provides helper methods for the EcStateType enumeration.
    /// </summary>
    internal static class EcStateTypeHelper
    {
        /// <summary>
        /// Returns the displayable name of the input value.
        /// </summary>
        /// <param name="input">The state, for which the name should be returned.</param>
        /// <returns>Name of the EcStateType object.</returns>
        public static string GetName(this EcStateType input)
        {
            switch (input)
            {
                case EcStateType.EInit: return "INIT";    /**< Device is in init state. */
                case EcStateType.EPreop: return "PREOP";   /**< Slave is in preoperational state. */
                case EcStateType.ESafeop: return "SAFEOP";  /**< Send only input data by slave. */
                case EcStateType.EOp: return "OP";      /**< Full operational state. */
                // Any other value, including EUnknown, is shown as "UNKNOWN".
                default: return "UNKNOWN";
            }
        }

        /// <summary>
        /// Parses a string and returns the EcStateType enumerator that is named by the string.
        /// </summary>
        /// <param name="input">The enumeration value the method is called on.</param>
        /// <param name="value">The string to parse.</param>
        /// <returns>The parsed state type.</returns>
        public static EcStateType Parse(this EcStateType input, string value)
        {
            // The match is exact and case-sensitive; the receiver is ignored, and unrecognised
            // text gives EUnknown.
            switch (value)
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
    /// Some EtherCAT commands may be send only if the device is in a special state.
    /// This class represents such commands with their meta data.
    /// </summary>
    internal class EcDependencyCommand
    {
        /// <summary>
        /// A constant used to express, that the address for a command is invalid,
        /// because it is unused and the received data will later be copy from
        /// another command that has a valid address.
        /// </summary>
        public const int InvalidAddr = -1;

        /// <summary>
        /// A list of states, in which the command may be used.
        /// </summary>
        public List<EcStateType> State { get; set; }

        /// <summary>
        /// An arbitrary comment belonging to the command.
        /// </summary>
        public String Comment { get; set; }

        /// <summary>
        /// The type of the command.
        /// </summary>
        public EcCommandType Cmd { get; set; }

        public uint? Adp { get; set; }

        public uint? Ado { get; set; }

        public uint? Addr { get; set; }

        public Byte[] Data { get; set; }

        public uint DataLength { get; set; }

        public int? Cnt { get; set; }

        public uint InputOffs { get; set; }

        public uint OutputOffs { get; set; }

        public List<EcDependencyCopyInfo> CopyInfos { get; set; }

        /// <summary>
        /// The list of sync units, the command is used in, this can only be LRW, LRD, LWR Commands (CmdId != 0)
        /// </summary>
        public List<EcDependencySyncUnitPair> SuPairs { get; set; }

        /// <summary>
        /// Gets or sets the ID of the command. 
        /// This is the unique identification for the Cmd in the whole ENI.
        /// </summary>
        public ECmdId CmdId { get; set; }

        /// <summary>
        /// Creates the command object.
        /// </summary>
        public EcDependencyCommand()
        {
            CopyInfos = new List<EcDependencyCopyInfo>();
        }

        /// <summary>
        /// Generates an XML fragment describing the command object.
        /// </summary>
        /// <param name="writer">The System.Xml.XmlWriter object. The generated XML fragment is written to this object.</param>
        public void GenerateXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("Cmd");

            // Throws if State was never assigned, because the constructor only creates CopyInfos.
            foreach (EcStateType state in State)
            {
                writer.WriteElementString("State", state.GetName());
            }

            if (Comment != null)
            {
                writer.WriteStartElement("Comment");
                writer.WriteCData(Comment);
                writer.WriteEndElement();
            }

            // The command is written as its numeric enum value, not as the name from GetName.
            writer.WriteElementString("Cmd", ((uint)Cmd).ToString());

            if (Adp != null)
            {
                writer.WriteElementString("Adp", Adp.ToString());
            }

            // Either Ado or Addr is written, never both; if Addr is null too, an empty Addr
            // element is written.
            if (Ado != null)
            {
                writer.WriteElementString("Ado", Ado.ToString());
            }
            else
            {
                writer.WriteElementString("Addr", Addr.ToString());
            }

            // Data takes precedence over DataLength; an empty array counts as missing, so
            // DataLength is written instead.
            if ( ( Data != null ) && (Data.Length > 0))
            {
                writer.WriteElementString("Data", Data.ToHexBinary());
            }
            else
            {
                writer.WriteElementString("DataLength", DataLength.ToString());
            }

            if (Cnt != null)
            {
                writer.WriteElementString("Cnt", Cnt.ToString());
            }

            writer.WriteElementString("InputOffs", InputOffs.ToString());
            writer.WriteElementString("OutputOffs", OutputOffs.ToString());

            // The CopyInfos wrapper is written only when the list has entries; no empty element is
            // ever written.
            if (CopyInfos.Count > 0)
            {
                writer.WriteStartElement("CopyInfos");
            }
            foreach (EcDependencyCopyInfo copyInfo in CopyInfos)
            {
                copyInfo.GenerateXml(writer);
            }
            if (CopyInfos.Count > 0)
            {
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
    }
}
