/*
 * Models ENI init commands and their optional response-validation blocks, and writes them as XML
 * elements. EcDependencyInitCommand.GenerateXml emits the command fields in a fixed order. While
 * the command element is still open, it hands the nested Validate element to
 * EcDependencyValidate.GenerateXml on the same writer. CreatePredefinedMasterInitCmds builds a
 * fixed set of EBrd and EBwr register commands for the EIp transition, with a retry count chosen
 * by the caller. EcRequiresTypeHelper converts EcRequiresType to and from the lowercase text used
 * in the Requires element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DraneZa;

namespace EcEniEngine
{
    /// <summary>
    /// Holds the expected response data, an optional mask and an optional timeout for one init
    /// command, and writes them as a Validate child element.
    /// </summary>
    internal class EcDependencyValidate
    {
        public byte[] Data { get; set; }
        public byte[] DataMask { get; set; }
        public uint? Timeout { get; set; }

        /// <summary>
        /// Writes a Validate element: Data is always present, while DataMask and Timeout appear
        /// only when set. It runs inside the command element that
        /// EcDependencyInitCommand.GenerateXml still has open, so it closes only the element it
        /// opened itself.
        /// </summary>
        public void GenerateXml(XmlWriter writer)
        {
            // A true result from AssertArgument ends the method before anything is written, so no
            // half-written element is left in the writer.
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null"))
            {
                return;
            }

            writer.WriteStartElement("Validate");

            // Data is the only child written without a presence check, so every Validate element
            // carries it.
            writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(Data));

            if (DataMask != null)
            {
                writer.WriteElementString("DataMask", EcXmlUtility.ToHexBinary(DataMask));
            }

            if (Timeout != null)
            {
                // Timeout is written in decimal through the nullable's ToString; for example, 500
                // becomes the text 500.
                writer.WriteElementString("Timeout", Timeout.ToString());
            }

            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// One init command with its addressing, payload, retry and validation settings. GenerateXml
    /// leaves out the elements for nullable members that are null.
    /// </summary>
    internal class EcDependencyInitCommand
    {
        public const int InvalidAddr = -1;   
        public const byte AlctlInitMask = 0x01;
        public const byte AlctlPreopMask = 0x02;
        public const byte AlctlBootMask = 0x03;
        public const byte AlctlSafeopMask = 0x04;
        public const byte AlctlOpMask = 0x08;
        public const byte AlctlErrindMask = 0x10;

        /// <summary>
        /// List of Transitions in which the Command should be executed
        /// </summary>
        public List<EcTransitionType> Transition { get; set; }

        /// <summary>
        /// If set to 0, the Command is executed after the Slave has transitioned into the actual state. 
        /// If set to 1 (the default), the Commands are executed before the Slave transitions to the actual state.
        /// </summary>
        public bool? BeforeSlave { get; set; }

        /// <summary>
        /// Command description
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// If set to 1, then the Command will be sent immediately after the topology scan. 
        /// Communication setup Commands used to setup the Slaves at the beginning of the start up phase, 
        /// should have Requires set to 1. If set to 0 (the default), the Command is sent in the startup phase. 
        /// It's not recommended to use the feature which is controlled by this parameter.
        /// </summary>
        public EcRequiresType Requires { get; set; }

        /// <summary>
        /// EtherCAT command to be executed
        /// </summary>
        public EcCommandType Cmd { get; set; }

        /// <summary>
        /// Auto Increment Address (element 2, only for BRD, APRD, APWR, ARMW, BWR or if Requires = 1)
        /// </summary>
        public uint? Adp { get; set; }

        /// <summary>
        /// EtherCAT Register Address: Register offset
        /// </summary>
        public uint? Ado { get; set; }

        /// <summary>
        /// EtherCAT Register Address: Register offset
        /// "Ado" and "Addr" may not be given both at the same time
        /// </summary>
        public uint Addr { get; set; }

        /// <summary>
        /// Command data to be executed
        /// </summary>
        public byte[] Data { get; set; }

        /// <summary>
        /// Data length of the command
        /// </summary>
        public uint DataLength { get; set; }

        /// <summary>
        /// Expected working counter of the command
        /// </summary>
        public uint? Cnt { get; set; }

        /// <summary>
        /// If error occurs during init command execution init command is repeated
        /// </summary>
        public uint? Retries { get; set; }

        /// <summary>
        /// This parameter defines a valid Data value for the command. 
        /// The Slave will repeat the Command until the response matches the configured Data value. 
        /// The "Retries" parameter defines the maximal repeats.
        /// </summary>
        public EcDependencyValidate Validate { get; set; }

        /// <summary>
        /// OPTIONAL Only available with ESI Version > 100
        /// </summary>
        public uint? Timeout { get; set; }

        /// <summary>
        /// Builds a new array on every call, so a caller can change the result without affecting
        /// later calls. Every entry is a BeforeSlave command with Requires set to ECycle and Adp 0.
        /// Only the first two entries keep Retries at 0; the rest take initCmdsRetries. Entries
        /// that set DataLength instead of Data, such as the fmmu and sm clears, rely on GenerateXml
        /// writing DataLength when Data is null.
        /// </summary>
        public static EcDependencyInitCommand[] CreatePredefinedMasterInitCmds(uint initCmdsRetries)
        {
            return new EcDependencyInitCommand[]
            {
                new EcDependencyInitCommand
                {                        
                    // Entries list only EIp, except the fmmu clear, which also lists EPi, EBi, ESi
                    // and EOi.
                    Transition = new List<EcTransitionType> { EcTransitionType.EIp },
                    BeforeSlave = true,
                    Comment = "read slave count",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EBrd,
                    Adp = 0,
                    Ado = 0x130,
                    Data = new byte[2],
                    Retries = 0
                },
                new EcDependencyInitCommand
                {                        
                    Transition = new List<EcTransitionType> { EcTransitionType.EIp },
                    BeforeSlave = true,
                    Comment = "read slave count",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EBrd,
                    Adp = 0,
                    Ado = 0x130,
                    Data = new byte[2],
                    Retries = 0
                },
                new EcDependencyInitCommand
                {                        
                    Transition = new List<EcTransitionType> { EcTransitionType.EIp },
                    BeforeSlave = true,
                    Comment = "enable ECAT IRQ",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EBwr,
                    Adp = 0,
                    Ado = 0x200,
                    Data = new byte[] { 0x04, 0x00 },
                    Retries = initCmdsRetries
                },
                new EcDependencyInitCommand
                {                        
                    Transition = new List<EcTransitionType> { EcTransitionType.EIp },
                    BeforeSlave = true,
                    Comment = "clear configured addresses",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EBwr,
                    Adp = 0,
                    Ado = 0x010,
                    Data = new byte[2],
                    Retries = initCmdsRetries
                },
                new EcDependencyInitCommand
                {                        
                    Transition = new List<EcTransitionType> { EcTransitionType.EIp },
                    BeforeSlave = true,
                    Comment = "clear crc register",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EBwr,
                    Adp = 0,
                    Ado = 0x300,
                    Data = new byte[8],
                    Retries = initCmdsRetries
                },
                new EcDependencyInitCommand
                {                        
                    Transition = new List<EcTransitionType> { EcTransitionType.EIp, EcTransitionType.EPi, EcTransitionType.EBi, EcTransitionType.ESi, EcTransitionType.EOi },
                    BeforeSlave = true,
                    Comment = "clear fmmu",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EBwr,
                    Adp = 0,
                    Ado = 0x600,
                    DataLength = 0x100,
                    Retries = initCmdsRetries
                },
                new EcDependencyInitCommand
                {                        
                    Transition = new List<EcTransitionType> { EcTransitionType.EIp },
                    BeforeSlave = true,
                    Comment = "clear sm",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EBwr,
                    Adp = 0,
                    Ado = 0x800,
                    DataLength = 0x100,
                    Retries = initCmdsRetries
                },
                new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType> { EcTransitionType.EIp },
                    BeforeSlave = true,
                    Comment = "clear dc system time",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EBwr,
                    Adp = 0,
                    Ado = 0x910,
                    DataLength = 0x20,
                    Retries = initCmdsRetries
                },
                new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType> { EcTransitionType.EIp },
                    BeforeSlave = true,
                    Comment = "clear dc cycle cfg",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EBwr,
                    Adp = 0,
                    Ado = 0x981,
                    Data = new byte[1],
                    Retries = initCmdsRetries
                },
                new EcDependencyInitCommand
                {                        
                    Transition = new List<EcTransitionType> { EcTransitionType.EIp },
                    BeforeSlave = true,
                    Comment = "reset dc speed",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EBwr,
                    Adp = 0,
                    Ado = 0x930,
                    Data = new byte[]{ 0x00,0x10 },
                    Retries = initCmdsRetries
                },
                new EcDependencyInitCommand
                {                        
                    Transition = new List<EcTransitionType> { EcTransitionType.EIp },
                    BeforeSlave = true,
                    Comment = "configure dc filter",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EBwr,
                    Adp = 0,
                    Ado = 0x934,
                    Data = new byte[]{ 0x00,0x0c },
                    Retries = initCmdsRetries
                },
                new EcDependencyInitCommand
                {                        
                    Transition = new List<EcTransitionType> { EcTransitionType.EIp },
                    BeforeSlave = true,
                    Comment = "en/disable second physical address",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EBwr,
                    Adp = 0,
                    Ado = 0x103,
                    Data = new byte[1],
                    Retries = initCmdsRetries
                },
            };
        }

        /// <summary>
        /// Writes one command element named by tagName, which defaults to InitCmd. Children follow
        /// a fixed order: the Transition entries, BeforeSlave, Comment, Requires, Cmd, Adp, then
        /// Ado or Addr, then Data or DataLength, then Cnt, Retries, Validate and Timeout.
        /// configDevice is read only for the Timeout decision at the end.
        /// </summary>
        public void GenerateXml(EcConfigDevice configDevice, XmlWriter writer, string tagName = "InitCmd")
        {
            // A true result from AssertArgument returns before the start element is written, so
            // the writer stays balanced.
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null"))
            {
                return;
            }

            // XmlWriter rejects an empty element name in WriteStartElement, so an empty tagName is
            // caught here before anything is written.
            if (Logger.InternalError.AssertArgument(!string.IsNullOrEmpty(tagName), "GenerateXml: tagName is null"))
            {
                return;
            }

            writer.WriteStartElement(tagName);

            // Each transition becomes its own repeated Transition element, in list order.
            foreach (var tr in Transition)
            {
                writer.WriteElementString("Transition", tr.GetName());
            }

            if (BeforeSlave != null)
            {
                // BeforeSlave is written as 1 or 0 rather than true or false; a null value leaves
                // the element out.
                writer.WriteElementString("BeforeSlave", BeforeSlave.Value ? "1" : "0");
            }

            if (!string.IsNullOrEmpty(Comment))
            {
                // The comment text goes into a CDATA section, so it is written without entity
                // escaping.
                writer.WriteStartElement("Comment");
                writer.WriteCData(Comment);
                writer.WriteEndElement();
            }
            // EUndefined suppresses Requires; any other value goes through GetName, so ECycle is
            // written as cycle.
            if (Requires != EcRequiresType.EUndefined)
            {
                writer.WriteElementString("Requires", Requires.GetName());
            }

            // Cmd is written as the numeric value of the enum, not as its name.
            writer.WriteElementString("Cmd", ((uint)Cmd).ToString());

            // optional

            if (Adp != null)
            {
                writer.WriteElementString("Adp", Adp.ToString());
            }

            // Ado takes precedence. Addr, a non-nullable uint, is written only when Ado is null,
            // so a command with neither set produces Addr 0. The predefined slave-count read has
            // Ado 0x130 and produces an Ado element containing 304.
            if (Ado == null)
            {
                writer.WriteElementString("Addr", Addr.ToString());
            }
            else
            {
                writer.WriteElementString("Ado", Ado.ToString());
            }

            // A null or empty Data switches to DataLength. For the predefined fmmu clear, Data is
            // null and DataLength 0x100 is written as 256. A command that has Data writes hex text
            // and no DataLength element.
            if (Data == null || Data.Length == 0)
            {
                writer.WriteElementString("DataLength", DataLength.ToString());
            }
            else
            {
                writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(Data));
            }

            if (Cnt != null)
            {
                writer.WriteElementString("Cnt", Cnt.ToString());
            }

            if (Retries != null)
            {
                writer.WriteElementString("Retries", Retries.ToString());
            }

            if (Validate != null)
            {
                // Validate writes its element nested inside the command element, which is still
                // open.
                Validate.GenerateXml(writer);
            }

                    
            var configDeviceSettings = configDevice.Settings;
            // Timeout is written only when the device settings do not select the
            // ECompatibleToEniSpecV100 layout. With that feature set, the element is dropped even
            // when Timeout has a value.
            if (!configDeviceSettings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.ECompatibleToEniSpecV100))
            {
                if (Timeout != null)
                {
                    writer.WriteElementString("Timeout", Timeout.ToString());
                }
            }
            // Closes the element opened with tagName; both early returns happen before that
            // element is started.
            writer.WriteEndElement();
        }

    }

    /// <summary>
    /// Maps EcRequiresType to and from the lowercase strings used in the Requires element.
    /// </summary>
    internal static class EcRequiresTypeHelper
    {
        /// <summary>
        /// Only EFrame and ECycle have names; every other value, EUndefined included, gives
        /// undefined.
        /// </summary>
        public static string GetName(this EcRequiresType input)
        {
            switch (input)
            {
                case EcRequiresType.EFrame:
                    return "frame";

                case EcRequiresType.ECycle:
                    return "cycle";

                default:
                    return "undefined";
            }
        }

        /// <summary>
        /// The input value is ignored, and only value decides the result. Matching is exact and
        /// case-sensitive, so Cycle or a null string gives EUndefined. GetName followed by Parse
        /// returns the same value for EFrame and ECycle.
        /// </summary>
        public static EcRequiresType Parse(this EcRequiresType input, string value)
        {
            switch (value)
            {
                case "frame":
                    return EcRequiresType.EFrame;

                case "cycle":
                    return EcRequiresType.ECycle;

                default:
                    return EcRequiresType.EUndefined;
            }
        }

    }
}
