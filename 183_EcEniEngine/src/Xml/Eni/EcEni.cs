/*
 * Writes a configuration model as XML through a caller-supplied XmlWriter. Most classes here are
 * plain property holders with a GenerateXml method that opens one element, writes its own values,
 * calls GenerateXml on the objects it owns and then closes the element, so the whole subtree is
 * written in one pass from EcEniMaster or EcEniMailbox downward. Each method reads the current
 * property values on every call and keeps no state of its own. The writer must already be
 * positioned where the element belongs. Unset optional values are modelled as nullable numbers,
 * null references or empty lists, and are mostly left out of the output. EcEniValidateTypeHelper
 * converts validate types to and from their short text codes.
 */
using DraneZa;
using System;
using System.Collections.Generic;
using System.Xml;

namespace EcEniEngine.Xml.Eni
{
    /// <summary>
    /// GetName and Parse use the same seven pairs, so a code written by GetName parses back to the
    /// value it came from.
    /// </summary>
    public static class EcEniValidateTypeHelper
    {
        /// <summary>
        /// A value without a case, EUndefined among them, returns "undefined". Parse turns that
        /// text back into EUndefined through its fallback.
        /// </summary>
        public static string GetName(this EcEniValidateType input)
        {
            switch (input)
            {
                case EcEniValidateType.EEqual:
                    return "EQ";
                case EcEniValidateType.ENotEqual:
                    return "NOT_EQ";
                case EcEniValidateType.EEqualOrGreater:
                    return "EQ_OR_G";
                case EcEniValidateType.EEqualOrLower:
                    return "EQ_OR_L";
                case EcEniValidateType.EGreater:
                    return "G";
                case EcEniValidateType.ELower:
                    return "L";
                case EcEniValidateType.ENotCompared:
                    return "NONE";
            }
            return "undefined";
        }

        /// <summary>
        /// The extension receiver is ignored, so the result depends only on value. Matching is
        /// exact and case sensitive: "eq", "" or null all fall through to EUndefined.
        /// </summary>
        public static EcEniValidateType Parse(this EcEniValidateType input, string value)
        {
            switch (value)
            {
                case "EQ":
                    return EcEniValidateType.EEqual;
                case "NOT_EQ":
                    return EcEniValidateType.ENotEqual;
                case "EQ_OR_G":
                    return EcEniValidateType.EEqualOrGreater;
                case "EQ_OR_L":
                    return EcEniValidateType.EEqualOrLower;
                case "G":
                    return EcEniValidateType.EGreater;
                case "L":
                    return EcEniValidateType.ELower;
                case "NONE":
                    return EcEniValidateType.ENotCompared;
            }
            return EcEniValidateType.EUndefined;
        }
    }
    
    /// <summary>
    /// Validate block nested inside an init command. It is written by EcEniInitCommand.GenerateXml
    /// when its Validate property is set.
    /// </summary>
    public class EcEniValidate
    {
        #region Properties

        /// <summary>
        /// Data is written unconditionally, whereas DataMask and Timeout are left out when null.
        /// </summary>
        public byte[] Data { get; set; }
        public byte[] DataMask { get; set; }
        public UInt32? Timeout { get; set; }
        public EcEniValidateType Type { get; set; }
        public bool? Signed { get; set; }

        #endregion

        #region GenerateXml

        public void GenerateXml(XmlWriter writer)
        {
            // If AssertArgument returns true, nothing is written at all.
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null")) return;

            writer.WriteStartElement("Validate");
            // EEqual is treated as the default and produces no Type attribute. Every other value
            // is passed on as its code, and EUndefined is passed as "undefined".
            if (Type != EcEniValidateType.EEqual) EcXmlUtility.WriteOptionalStringAttr(writer, "Type", Type.GetName());
            EcXmlUtility.WriteOptionalBoolAttr2(writer, "Signed", Signed);
            // Child order is fixed: Data, then DataMask, then Timeout.
            writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(Data));
            if (DataMask != null)
            {
                writer.WriteElementString("DataMask", EcXmlUtility.ToHexBinary(DataMask));
            }
            if (Timeout != null)
            {
                // A set nullable UInt32 prints its plain decimal value, e.g. 500 gives "500".
                writer.WriteElementString("Timeout", Timeout.ToString());
            }
            writer.WriteEndElement();
        }

        #endregion
    }

    /// <summary>
    /// The tagName parameter lets the same command shape be written under element names other than
    /// InitCmd.
    /// </summary>
    public class EcEniInitCommand
    {
        #region Properties

        /// <summary>
        /// This list must be non-null because GenerateXml enumerates it without a check. An empty
        /// list writes no Transition elements.
        /// </summary>
        public List<EcEniTransitionType> Transition { get; set; }
        public bool? BeforeSlave { get; set; }
        public string Comment { get; set; }
        public EcEniRequiresType Requires { get; set; }
        public EcEniCommandType Cmd { get; set; }
        /// <summary>
        /// Adp is independent of the other address fields. Ado and Addr are alternatives, and Addr
        /// is only written when Ado is null.
        /// </summary>
        public UInt32? Adp { get; set; }
        public UInt32? Ado { get; set; }
        public UInt32 Addr { get; set; }
        /// <summary>
        /// A non-empty Data takes precedence. DataLength is only written when Data is null or has
        /// zero length.
        /// </summary>
        public byte[] Data { get; set; }
        public UInt32 DataLength { get; set; }
        public UInt32? Cnt { get; set; }
        public UInt32? Retries { get; set; }
        public EcEniValidate Validate { get; set; }
        public UInt32? Timeout { get; set; }

        #endregion

        #region GenerateXml

        /// <summary>
        /// eniFile is read only for CompatibleToEniSpecV100 and is dereferenced without a null
        /// check here. EcEniMaster checks it before calling. The children are written in a fixed
        /// order that follows the statements below.
        /// </summary>
        public void GenerateXml(EcEniFile eniFile, XmlWriter writer, string tagName = "InitCmd")
        {
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null")) return;
            // The message names null, but an empty tag name is rejected as well.
            if (Logger.InternalError.AssertArgument(!string.IsNullOrEmpty(tagName), "GenerateXml: tagName is null")) return;

            writer.WriteStartElement(tagName);
            // Each transition becomes its own element, in list order.
            foreach (EcEniTransitionType val in Transition)
            {
                writer.WriteElementString("Transition", val.GetName());
            }
            EcXmlUtility.WriteOptionalBoolValue(writer, "BeforeSlave", BeforeSlave);
            // The comment goes into a CDATA section so markup characters are kept as text. A null
            // or empty comment writes no Comment element.
            if (!string.IsNullOrEmpty(Comment))
            {
                writer.WriteStartElement("Comment");
                writer.WriteCData(Comment);
                writer.WriteEndElement();
            }
            // EUndefined means there is no Requires element at all.
            if (Requires != EcEniRequiresType.EUndefined)
            {
                writer.WriteElementString("Requires", Requires.GetName());
            }
            // The command is written as its numeric enum value rather than a name; an underlying
            // value of 2 writes "2".
            writer.WriteElementString("Cmd", ((UInt32)Cmd).ToString());
            if (Adp != null)
            {
                writer.WriteElementString("Adp", Adp.ToString());
            }

            // With Ado = 16 the output has Ado "16" and no Addr. With Ado null, Addr is written
            // even when it is 0.
            if (Ado != null)
            {
                writer.WriteElementString("Ado", Ado.ToString());
            }
            else
            {
                writer.WriteElementString("Addr", Addr.ToString());
            }
            // Data {0x01, 0x02} writes a hex Data element and no DataLength. An empty array writes
            // DataLength instead, e.g. "4" when DataLength is 4.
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
                Validate.GenerateXml(writer);
            }
            // Timeout appears only when the file is not flagged as V100-compatible and a timeout
            // is set. A V100-compatible file never gets it here, whatever the value.
            if ( (eniFile.CompatibleToEniSpecV100 == false) && (Timeout != null))
            {
                writer.WriteElementString("Timeout", Timeout.ToString());
            }
            
            writer.WriteEndElement();
        }

        #endregion
    }

    /// <summary>
    /// Mailbox settings for one device. Each protocol object that is non-null adds a Protocol entry
    /// and then gets its own section.
    /// </summary>
    public class EcEniMailbox
    {
        #region Properties

        public bool? DataLinkLayer { get; set; }
        /// <summary>
        /// The constructor creates Send and Recv, and GenerateXml calls both without null checks,
        /// so they must stay non-null.
        /// </summary>
        public EcEniMailboxSendInfo Send { get; set; }
        public EcEniMailboxRecvInfo Recv { get; set; }
        /// <summary>
        /// BootstrapSend alone decides whether the BootStrap block is written. That block then also
        /// calls BootstrapRecv, so the two must be set together.
        /// </summary>
        public EcEniMailboxSendInfo BootstrapSend { get; set; }
        public EcEniMailboxRecvInfo BootstrapRecv { get; set; }
        public EcEniMailboxCoe Coe { get; set; }
        public EcEniMailboxSoe Soe { get; set; }
        public EcEniMailboxAoe Aoe { get; set; }
        public EcEniMailboxEoe Eoe { get; set; }
        public EcEniMailboxFoe Foe { get; set; }
        public EcEniMailboxVoe Voe { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Only Send and Recv are created here. Bootstrap and protocol objects stay null until the
        /// caller assigns them.
        /// </summary>
        public EcEniMailbox()
        {
            Recv = new EcEniMailboxRecvInfo();
            Send = new EcEniMailboxSendInfo();
        }

        #endregion

        #region GenerateXml

        public void GenerateXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!")) return;
            writer.WriteStartElement("Mailbox");
            // The attribute is added only when a value is set, and it is written as lowercase
            // "true" or "false".
            if (DataLinkLayer != null)
            {
                writer.WriteAttributeString("DataLinkLayer", DataLinkLayer != null && DataLinkLayer.Value ? "true" : "false");
            }
            // Send is always written before Recv, and both come before the BootStrap block and the
            // Protocol entries.
            Send.GenerateXml(writer);
            Recv.GenerateXml(writer);
            if (BootstrapSend != null)
            {
                //# <BootStrap>
                writer.WriteStartElement("BootStrap");
                BootstrapSend.GenerateXml(writer);
                BootstrapRecv.GenerateXml(writer);
                writer.WriteEndElement();
            }

            // The Protocol entries are written in the order AoE, EoE, CoE, SoE, FoE, VoE, which
            // differs from the section order below. For example, with Coe and Eoe set the output
            // is Protocol EoE, Protocol CoE, then the CoE section and then the EoE section. A
            // Protocol entry is written even when the matching section itself writes nothing, such
            // as a Coe with no commands and no profile.
            if (Aoe != null)
            {
                writer.WriteElementString("Protocol", "AoE");
            }
            if (Eoe != null)
            {
                writer.WriteElementString("Protocol", "EoE");
            }
            if (Coe != null)
            {
                writer.WriteElementString("Protocol", "CoE");
            }
            if (Soe != null)
            {
                writer.WriteElementString("Protocol", "SoE");
            }
            if (Foe != null)
            {
                writer.WriteElementString("Protocol", "FoE");
            }
            if (Voe != null)
            {
                writer.WriteElementString("Protocol", "VoE");
            }

            // Sections follow in the order CoE, SoE, AoE, EoE, FoE, VoE.
            if (Coe != null)
            {
                Coe.GenerateXml(writer);
            }
            if (Soe != null)
            {
                Soe.GenerateXml(writer);
            }
            if (Aoe != null)
            {
                Aoe.GenerateXml(writer);
            }
            if (Eoe != null)
            {
                Eoe.GenerateXml(writer);
            }
            if (Foe != null)
            {
                Foe.GenerateXml(writer);
            }
            if (Voe != null)
            {
                Voe.GenerateXml(writer);
            }
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Start and Length are value types and so are always written, as decimal.
    /// </summary>
    public class EcEniMailboxSendInfo
    {
        #region Properties

        public UInt32 Start { get; set; }
        public UInt32 Length { get; set; }

        #endregion

        #region GenerateXml

        public void GenerateXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!")) return;
            writer.WriteStartElement("Send");
            writer.WriteElementString("Start", Start.ToString());
            writer.WriteElementString("Length", Length.ToString());
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Optional PollTime and StatusBitAddr follow the always-written Start and Length.
    /// </summary>
    public class EcEniMailboxRecvInfo
    {
        #region Properties

        public UInt32 Start { get; set; }
        public UInt32 Length { get; set; }
        public UInt32? PollTime { get; set; }
        public UInt32? StatusBitAddr { get; set; }
        #endregion

        #region GenerateXml

        public void GenerateXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!")) return;
            writer.WriteStartElement("Recv");
            writer.WriteElementString("Start", Start.ToString());
            writer.WriteElementString("Length", Length.ToString());
            if (PollTime != null)
            {
                writer.WriteElementString("PollTime", PollTime.ToString());
            }
            if (StatusBitAddr != null)
            {
                writer.WriteElementString("StatusBitAddr", StatusBitAddr.ToString());
            }
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// The constructor creates an empty command list, so a fresh object writes nothing until a
    /// NetId or a command is added.
    /// </summary>
    public class EcEniMailboxAoe
    {
        #region Properties

        public List<EcEniAoeInitCommand> AoeInitCommands { get; set; }
        /// <summary>
        /// NetId is written as dotted decimal, e.g. {5, 1, 2, 3, 1, 1} becomes "5.1.2.3.1.1".
        /// </summary>
        public byte[] NetId { get; set; }

        #endregion

        #region Constructor

        public EcEniMailboxAoe()
        {
            AoeInitCommands = new List<EcEniAoeInitCommand>();
        }

        #endregion

        #region GenerateXml

        public void GenerateXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!")) return;
            // With neither a NetId nor any command, the whole AoE element is skipped. Only the
            // Protocol entry in EcEniMailbox remains.
            if (NetId == null && (AoeInitCommands == null || AoeInitCommands.Count == 0)) return;

            writer.WriteStartElement("AoE");
            if (AoeInitCommands != null)
            {
                // The InitCmds wrapper is opened and closed under the same Count test, so an empty
                // list produces no wrapper. The list must not change between these two lines.
                if (AoeInitCommands.Count != 0) writer.WriteStartElement("InitCmds");
                foreach (EcEniAoeInitCommand e in AoeInitCommands)
                {
                    e.GenerateXml(writer);
                }
                if (AoeInitCommands.Count != 0) writer.WriteEndElement();
            }
            if (NetId != null)
            {
                // Debug.Assert only acts in debug builds; a release build writes whatever length
                // NetId has.
                System.Diagnostics.Debug.Assert(NetId.Length == 6);
                writer.WriteStartElement("NetId");
                // A dot is added before every byte except the first. Bytes print as decimal, so
                // 255 becomes "255" rather than hex.
                string tmp = "";
                foreach (byte id in NetId)
                {
                    if (tmp.Length != 0) tmp += ".";
                    tmp += id;
                }
                writer.WriteString(tmp);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// One AoE init command. The children are written as Transition, Comment, Timeout, then Data.
    /// </summary>
    public class EcEniAoeInitCommand
    {
        #region Properties

        public bool Fixed { get; set; }
        public List<EcEniTransitionType> Transition { get; set; }
        public byte[] Data { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// Timeout is not nullable and is always written, including 0.
        /// </summary>
        public UInt32 Timeout { get; set; }

        #endregion

        #region GenerateXml

        public void GenerateXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!")) return;
            writer.WriteStartElement("InitCmd");
            EcXmlUtility.WriteOptionalBoolAttr(writer, "Fixed", Fixed);
            // Transition is enumerated without a null check, so it must be set before writing.
            foreach (EcEniTransitionType val in Transition)
            {
                writer.WriteElementString("Transition", val.GetName());
            }
            if (!string.IsNullOrEmpty(Comment))
            {
                writer.WriteStartElement("Comment");
                writer.WriteCData(Comment);
                writer.WriteEndElement();
            }
            writer.WriteElementString("Timeout", Timeout.ToString());
            if (Data != null)
            {
                writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(Data));
            }
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// The constructor creates an empty command list, while Profile starts null.
    /// </summary>
    public class EcEniMailboxCoe
    {
        #region Properties

        public List<EcEniCoeInitCommand> CoeInitCommands { get; set; }
        public EcEniCoeProfile Profile { get; set; }
        #endregion

        #region Constructor

        public EcEniMailboxCoe()
        {
            CoeInitCommands = new List<EcEniCoeInitCommand>();
        }

        #endregion

        #region GenerateXml
        public void GenerateXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!")) return;
            // With no commands and no profile the CoE element is left out entirely.
            if ((CoeInitCommands == null || CoeInitCommands.Count == 0) && Profile == null) return;

            writer.WriteStartElement("CoE");
            if (CoeInitCommands != null)
            {
                if (CoeInitCommands.Count != 0) writer.WriteStartElement("InitCmds");
                foreach (EcEniCoeInitCommand e in CoeInitCommands)
                {
                    e.GenerateXml(writer);
                }
                if (CoeInitCommands.Count != 0) writer.WriteEndElement();
            }
            if (Profile != null)
            {
                Profile.GenerateXml(writer);
            }
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// Unlike the other init command classes here, a null Transition is tolerated.
    /// </summary>
    public class EcEniCoeInitCommand
    {
        #region Properties

        public bool Fixed { get; set; }
        public bool CompleteAccess { get; set; }
        public UInt32 Ccs { get; set; }
        public List<EcEniTransitionType> Transition { get; set; }
        public UInt32 Index { get; set; }
        public UInt32 SubIndex { get; set; }
        public byte[] Data { get; set; }
        public string Comment { get; set; }
        public UInt32 Timeout { get; set; }

        #endregion

        #region GenerateXml

        public void GenerateXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!")) return;
            writer.WriteStartElement("InitCmd");
            EcXmlUtility.WriteOptionalBoolAttr(writer, "Fixed", Fixed);
            EcXmlUtility.WriteOptionalBoolAttr(writer, "CompleteAccess", CompleteAccess);
            // A null list just writes no Transition elements.
            if (Transition != null)
            {
                foreach (EcEniTransitionType val in Transition)
                {
                    writer.WriteElementString("Transition", val.GetName());
                }
            }
            if (!string.IsNullOrEmpty(Comment))
            {
                writer.WriteStartElement("Comment");
                writer.WriteCData(Comment);
                writer.WriteEndElement();
            }
            writer.WriteElementString("Timeout", Timeout.ToString());
            // Ccs, Index and SubIndex are written as decimal, so an Index of 0x1C12 appears as
            // "7186".
            writer.WriteElementString("Ccs", Ccs.ToString());
            writer.WriteElementString("Index", Index.ToString());
            writer.WriteElementString("SubIndex", SubIndex.ToString());
            if (Data != null)
            {
                writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(Data));
            }
            writer.WriteEndElement();
        }

        #endregion
    }

    /// <summary>
    /// ProfileNo is always written, AddInfo only when set, and DisplayName only when non-empty.
    /// </summary>
    public class EcEniCoeProfileChannelInfo
    {
        #region Properties

        public int ProfileNo { get; set; }
        public int? AddInfo { get; set; }
        public string DisplayName { get; set; }

        #endregion

        #region GenerateXml

        public void GenerateXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!")) return;
            writer.WriteStartElement("ChannelInfo");
            writer.WriteElementString("ProfileNo", ProfileNo.ToString());
            if (AddInfo != null) writer.WriteElementString("AddInfo", AddInfo.ToString());
            if (!string.IsNullOrEmpty(DisplayName)) writer.WriteElementString("DisplayName", DisplayName);
            writer.WriteEndElement();
        }

        #endregion
    }
    /// <summary>
    /// There is no constructor, so ChannelInfo starts null. A null or empty list still writes an
    /// empty Profile element.
    /// </summary>
    public class EcEniCoeProfile
    {
        #region Properties

        public List<EcEniCoeProfileChannelInfo> ChannelInfo { get; set; }

        #endregion
                
        #region GenerateXml

        public void GenerateXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!")) return;
            writer.WriteStartElement("Profile");
            if (ChannelInfo != null)
            {
                foreach (EcEniCoeProfileChannelInfo e in ChannelInfo)
                {
                    e.GenerateXml(writer);
                }
            }
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// The constructor creates an empty command list, and a null or empty list writes nothing, not
    /// even an empty EoE element.
    /// </summary>
    public class EcEniMailboxEoe 
    {
        #region Properties
        public List<EcEniEoeInitCommand> EoeInitCommands { get; set; }
        #endregion

        #region Constructor

        public EcEniMailboxEoe()
        {
            EoeInitCommands = new List<EcEniEoeInitCommand>();
        }
        #endregion

        #region GenerateXml

        public void GenerateXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!")) return;
            if (EoeInitCommands == null || EoeInitCommands.Count == 0) return;
            writer.WriteStartElement("EoE");
            if (EoeInitCommands != null)
            {
                if (EoeInitCommands.Count != 0) writer.WriteStartElement("InitCmds");
                foreach (EcEniEoeInitCommand e in EoeInitCommands)
                {
                    e.GenerateXml(writer);
                }
                if (EoeInitCommands.Count != 0) writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Each member is a single bit, so members combine with OR: EMacAddress | EIpAddress is 3.
        /// ETimestamp sits at bit 16, which is 65536.
        /// </summary>
        [Flags]
        public enum EoePresentFlag
        {
            EMacAddress = 1,
            EIpAddress = 2,
            ESubnetMask = 4,
            EDefaultGateway = 8,
            EDnsServerIpAddress = 16,
            EDnsName = 32,
            ETimestamp = 65536
        }
    }

    /// <summary>
    /// Transition must be non-null, because GenerateXml enumerates it without a check. Children are
    /// written as Transition, Comment, Timeout, then Data.
    /// </summary>
    public class EcEniEoeInitCommand
    {
        #region Properties
        public bool Fixed { get; set; }
        public List<EcEniTransitionType> Transition { get; set; }
        public EEniEoeFrameType EniEoeFrameType { get; set; }
        public byte[] Data { get; set; }
        public string Comment { get; set; }
        public UInt32 Timeout { get; set; }

        #endregion

        #region GenerateXml

        public void GenerateXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!")) return;
            writer.WriteStartElement("InitCmd");
            EcXmlUtility.WriteOptionalBoolAttr(writer, "Fixed", Fixed);
            foreach (EcEniTransitionType val in Transition)
            {
                writer.WriteElementString("Transition", val.GetName());
            }
            if (!string.IsNullOrEmpty(Comment))
            {
                writer.WriteStartElement("Comment");
                writer.WriteCData(Comment);
                writer.WriteEndElement();
            }
            writer.WriteElementString("Timeout", Timeout.ToString());
            if (Data != null)
            {
                writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(Data));
            }
            writer.WriteEndElement();
        }

        #endregion
    }

    public class EcEniMailboxFoe
    {
        #region Update

        public void Update()
        {
        }

        #endregion

        #region GenerateXml

        public void GenerateXml(XmlWriter writer)
        {
        }

        #endregion
    }

    /// <summary>
    /// The constructor creates an empty command list. A null or empty list writes no SoE element.
    /// </summary>
    public class EcEniMailboxSoe
    {
        #region Properties

        public List<EcEniSoeInitCommand> SoEInitCommands { get; set; }
        #endregion

        #region Constructor

        public EcEniMailboxSoe()
        {
            SoEInitCommands = new List<EcEniSoeInitCommand>();
        }

        #endregion

        #region GenerateXml
        public void GenerateXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!")) return;
            if (SoEInitCommands == null || SoEInitCommands.Count == 0) return;

            writer.WriteStartElement("SoE");
            if (SoEInitCommands != null)
            {
                if (SoEInitCommands.Count != 0) writer.WriteStartElement("InitCmds");
                foreach (EcEniSoeInitCommand e in SoEInitCommands)
                {
                    e.GenerateXml(writer);
                }
                if (SoEInitCommands.Count != 0) writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// The children are written as Transition, Comment, Timeout, OpCode, DriveNo, IDN, Elements,
    /// Attribute, Data, then Disabled. Transition must be non-null.
    /// </summary>
    public class EcEniSoeInitCommand
    {
        #region Properties 
        public bool Fixed { get; set; }
        public UInt32 Chn { get; set; }
        public bool Disabled { get; set; }
        public List<EcEniTransitionType> Transition { get; set; }
        public UInt32 Idn { get; set; }
        public byte[] Data { get; set; }
        public string Comment { get; set; }
        public UInt32 Timeout { get; set; }
        public EcEniSoeOpCode OpCode { get; set; }
        public EcEniSoeElementFlags Elements { get; set; }
        public UInt32 Attribute { get; set; }
        #endregion

        #region GenerateXml

        public void GenerateXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!")) return;
            writer.WriteStartElement("InitCmd");
            EcXmlUtility.WriteOptionalBoolAttr(writer, "Fixed", Fixed);
            foreach (EcEniTransitionType val in Transition)
            {
                writer.WriteElementString("Transition", val.GetName());
            }
            if (!string.IsNullOrEmpty(Comment))
            {
                writer.WriteStartElement("Comment");
                writer.WriteCData(Comment);
                writer.WriteEndElement();
            }
            writer.WriteElementString("Timeout", Timeout.ToString());
            // OpCode is written as its numeric enum value, not as a name.
            writer.WriteElementString("OpCode", ((UInt32)OpCode).ToString());
            // Chn is emitted under the tag DriveNo, so the XML name differs from the property
            // name.
            writer.WriteElementString("DriveNo", Chn.ToString());
            writer.WriteElementString("IDN", Idn.ToString());
            // The flag set is written as one combined integer; flags with underlying values 2 and
            // 4 give "6".
            writer.WriteElementString("Elements", ((UInt32)Elements).ToString());
            writer.WriteElementString("Attribute", Attribute.ToString());
            if (Data != null)
            {
                writer.WriteElementString("Data", EcXmlUtility.ToHexBinary(Data));
            }
            // When Disabled is false no element is written at all; when it is true the element
            // holds "1".
            if (Disabled)
            {
                writer.WriteElementString("Disabled", "1");
            }
            writer.WriteEndElement();
        }

        #endregion
    }

    public class EcEniMailboxVoe
    {
        #region GenerateXml
        public void GenerateXml(XmlWriter writer)
        {
        }
        #endregion
    }

    /// <summary>
    /// StartAddr and Count are always written, as decimal.
    /// </summary>
    public class EcEniMailboxStates
    {
        #region Properties
        public UInt32 StartAddr { get; set; }
        public UInt32 Count { get; set; }
        #endregion

        #region GenerateXml
        public void GenerateXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!")) return;
            writer.WriteStartElement("MailboxStates");
            writer.WriteElementString("StartAddr", StartAddr.ToString());
            writer.WriteElementString("Count", Count.ToString());

            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// The constructor applies the defaults through Init. Calling Init again resets the object to 1
    /// port, 100 frames and 100 MACs.
    /// </summary>
    public class EcEniEoE
    {
        #region Properties

        public UInt32 MaxPorts { get; set; }
        public UInt32 MaxFrames { get; set; }
        public UInt32 MaxMacs { get; set; }

        #endregion

        #region Constructor

        public EcEniEoE()
        {
            Init();
        }

        public void Init()
        {
            MaxPorts = 1;
            MaxFrames = 100;
            MaxMacs = 100;
        }

        #endregion

        #region GenerateXml

        public void GenerateXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!")) return;
            writer.WriteStartElement("EoE");
            writer.WriteElementString("MaxPorts", MaxPorts.ToString());
            writer.WriteElementString("MaxFrames", MaxFrames.ToString());
            // The tag is spelled MaxMACs, unlike the property name MaxMacs.
            writer.WriteElementString("MaxMACs", MaxMacs.ToString());
            writer.WriteEndElement();
        }
        #endregion
    }

    /// <summary>
    /// A name and value pair written under the Properties element of EcEniMaster.
    /// </summary>
    public class EcEniMasterProperty
    {
        public string Name;
        public string Value;
    }

    /// <summary>
    /// The constructor creates only the Properties list. InitCommands is enumerated without a
    /// check, so it must be assigned before GenerateXml.
    /// </summary>
    public class EcEniMaster
    {
        #region Public members
        public List<EcEniMasterProperty> Properties;
        #endregion

        #region Properties
        public string Description { get; set; }
        public byte[] SourceMacAddress { get; set; }
        public bool EtherTypeUdp { get; set; }
        public EcEniMailboxStates MailboxStates { get; set; }
        public EcEniEoE EoE { get; set; }
        public List<EcEniInitCommand> InitCommands { get; set; }
        #endregion

        public EcEniMaster()
        {
            Properties = new List<EcEniMasterProperty>();
        }

        #region GenerateXml

        /// <summary>
        /// Destination is a fixed string of twelve 'f' characters, and Source falls back to the
        /// same string when SourceMacAddress is null. EtherTypeUdp chooses between the two fixed
        /// EtherType strings.
        /// </summary>
        void GenerateConfigMasterInfo(XmlWriter writer)
        {
            writer.WriteStartElement("Info");
            writer.WriteStartElement("Name");
            writer.WriteCData(Description);
            writer.WriteEndElement();
            writer.WriteElementString("Destination", "ffffffffffff");
            writer.WriteElementString("Source", SourceMacAddress != null ? EcXmlUtility.ToHexBinary(SourceMacAddress) : "ffffffffffff");
            writer.WriteElementString("EtherType", EtherTypeUdp ? "0008" : "a488");
            writer.WriteEndElement();
        }
        /// <summary>
        /// An empty command list still writes an empty InitCmds element. Each command is given this
        /// file so it can apply the V100 Timeout rule.
        /// </summary>
        void GenerateConfigMasterInitCmds(EcEniFile eniFile, XmlWriter writer)
        {
            writer.WriteStartElement("InitCmds");
            foreach (EcEniInitCommand cmd in InitCommands)
            {
                cmd.GenerateXml(eniFile, writer, "InitCmd");
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// The children are written as Info, optional MailboxStates, optional EoE, InitCmds, then
        /// Properties. eniFile is checked here because the init commands dereference it.
        /// </summary>
        public void GenerateXml(EcEniFile eniFile, XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(eniFile != null, "GenerateXml: eniFile is null!")) return;
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!")) return;
            writer.WriteStartElement("Master");
            GenerateConfigMasterInfo(writer);
            if (MailboxStates != null)
            {
                MailboxStates.GenerateXml(writer);
            }
            if (EoE != null)
            {
                EoE.GenerateXml(writer);
            }
            GenerateConfigMasterInitCmds(eniFile, writer);

            GenerateMasterProperties(writer);
            
            writer.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// A null or empty list writes nothing. Otherwise each entry becomes a Property element
        /// with Name then Value, and WriteValue escapes the text.
        /// </summary>
        void GenerateMasterProperties(XmlWriter writer)
        {
            if(Properties == null || Properties.Count == 0) return;
            writer.WriteStartElement("Properties");
            foreach(var prop in Properties)
            {
                writer.WriteStartElement("Property");

                writer.WriteStartElement("Name");
                writer.WriteValue(prop.Name);
                writer.WriteEndElement();

                writer.WriteStartElement("Value");
                writer.WriteValue(prop.Value);
                writer.WriteEndElement();

                writer.WriteEndElement(); // Property
            }
            writer.WriteEndElement(); // Properties

        }

    }

    /// <summary>
    /// When Index is 0, only Index, BitLen and Comment are written, and SubIndex, Name and DataType
    /// are suppressed.
    /// </summary>
    public class EcEniPdoEntry
    {
        #region Properties

        public string DScale { get; set; }
        public EcEniPdoEntrySwapDataType SwapData { get; set; }
        public string Name { get; set; }
        public UInt32 Index { get; set; }
        public UInt32? Subindex { get; set; }
        public UInt32 BitLen { get; set; }
        public string Comment { get; set; }

        public string Datatype
        {
            get;
            set;
        }

        #endregion

        #region GenerateXml

        public void GenerateEntryTypeXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "GenerateXml: writer is null!")) return;
            writer.WriteStartElement("Entry");
            writer.WriteElementString("Index", EcXmlUtility.ToHexDec(Index));
            // SubIndex needs both a value and a non-zero Index. Subindex 1 with Index 0 writes
            // nothing.
            if (Subindex != null && Index != 0)
            {
                writer.WriteElementString("SubIndex", Subindex.ToString());
            }
            writer.WriteElementString("BitLen", BitLen.ToString());
            // The braceless nested if means Name is written only when Index is non-zero and Name
            // is non-empty; the empty branch writes nothing. For example, Index 0x6000 with Name
            // "" writes no Name element.
            if (Index != 0)
                if (string.IsNullOrEmpty(Name))
                {
                    ;
                }
                else
                {
                    writer.WriteElementString("Name", Name);
                }

            // Comment is written whatever the Index, as CDATA.
            if (!string.IsNullOrEmpty(Comment))
            {
                writer.WriteStartElement("Comment");
                writer.WriteCData(Comment);
                writer.WriteEndElement();
            }

            // DataType is written only when Index is non-zero and Datatype is not null. An empty
            // string still produces an element, with empty text.
            if (Index != 0)
                if (Datatype == null)
                {
                    ;
                }
                else
                {
                    writer.WriteStartElement("DataType");
                    // DScale is added whenever it is non-null, even when it is an empty string.
                    if (DScale != null)
                    {
                        writer.WriteAttributeString("DScale", DScale);
                    }
                    if (SwapData != EcEniPdoEntrySwapDataType.ENotSet)
                    {
                        // SwapData is written as its numeric underlying value, and only when it is
                        // not ENotSet.
                        writer.WriteAttributeString("SwapData", ((UInt32)SwapData).ToString());
                    }
                    // The text must follow the attributes, because XmlWriter accepts attributes
                    // only before element content.
                    writer.WriteString(Datatype);
                    writer.WriteEndElement();
                }

            writer.WriteEndElement();
        }
        #endregion
    }

}
