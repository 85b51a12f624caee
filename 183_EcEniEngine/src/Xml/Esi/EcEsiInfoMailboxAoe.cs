using System.Collections.Generic;
using System.Xml;
using System.Xml.XPath;
using DraneZa;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine.Xml.Esi
{
    /// <summary>
    /// ADS-over-EtherCAT mailbox settings and their init commands.
    /// </summary>
    public class EcEsiInfoMailboxAoe
    {
        // === Construction ========================================================
        public EcEsiInfoMailboxAoe(EcEsiConfigSlave slave)
        {
            Configuration = slave;
            AoEInitCommands = new List<EcEsiInfoAoeInitCommand>();
        }


        // === methods =============================================================
        // --- object operations -------------------------------------------------
        // === properties ==========================================================
        // slave descriptor as the owner of this object

        public EcEsiConfigSlave Configuration { get; set; }

        /// <summary>
        /// Indicates whether the slave acts as ADS router for ADS overEtherCAT. What
        /// this means is decribed chapter 3.2.
        /// </summary>
        public bool AdsRouter { get; set; }

        /// <summary>
        /// If generateOwnNetID is set to true, the Beckhoff PLC Runtime System generates
        /// an own NetID for the device. This will represent the device at the
        /// configured address at Port 65535. More in chapter 5.6.
        /// </summary>
        public bool GenerateOwnNetId { get; set; }

        /// <summary>
        /// If initializeOwnNetID is set to true, the ADS device uses the NetID it read
        /// from the EEPROM instead of automatic generation.
        /// </summary>
        public bool InitializeOwnNetId { get; set; }


        /// <summary>
        /// Specific packets can be directly intervened at AoE slaves. They are
        /// described in chapter 2.1.2.
        /// </summary>
        public List<EcEsiInfoAoeInitCommand> AoEInitCommands { get; set; }



        // class methods -------------------------------------------------------
        // public:

        // [SerializeToXml]
        //
        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null!")) return;
            writer.WriteStartElement("AoE");
            // The flags are wrapped in bool?, so all three attributes are always written, even
            // when false.
            EcXmlUtility.WriteOptionalBoolAttr(writer, "AdsRouter", new bool?(AdsRouter));
            EcXmlUtility.WriteOptionalBoolAttr(writer, "GenerateOwnNetId", new bool?(GenerateOwnNetId));
            EcXmlUtility.WriteOptionalBoolAttr(writer, "InitializeOwnNetId", new bool?(InitializeOwnNetId));

            foreach (var aoeInitCommand in AoEInitCommands)
            {
                aoeInitCommand.SerializeToXml(writer);
            }

            writer.WriteEndElement();
        }


        // [DeserializeXml]
        //
        public static EcEsiInfoMailboxAoe DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator aoeNode)
        {
            // A null argument is logged and gives null; the mailbox reader then stores a null Aoe.
            if (Logger.InternalError.AssertArgument(serInfo != null, "DeserializeXml: serInfo is null!")) return null;
            if (Logger.InternalError.AssertArgument(aoeNode != null, "DeserializeXml: aoeNode is null!")) return null;

            EcEsiInfoMailboxAoe aoeMailbox = new EcEsiInfoMailboxAoe(serInfo.SlaveConfiguration);

            var val = aoeNode.GetAttribute("AdsRouter", "");
            // Absent attributes leave the flags false, and the writer then writes them as explicit
            // false.
            if (val != string.Empty)
            {
                aoeMailbox.AdsRouter = EcXmlUtility.ParseBoolean(serInfo, val);
            }

            val = aoeNode.GetAttribute("GenerateOwnNetId", "");
            if (val != string.Empty)
            {
                aoeMailbox.GenerateOwnNetId = EcXmlUtility.ParseBoolean(serInfo, val);
            }

            val = aoeNode.GetAttribute("InitializeOwnNetId", "");
            if (val != string.Empty)
            {
                aoeMailbox.InitializeOwnNetId = EcXmlUtility.ParseBoolean(serInfo, val);
            }

            // Init commands are kept in document order.
            var cmds = aoeNode.Select("InitCmd");
            while (cmds.MoveNext())
            {
                EcEsiInfoAoeInitCommand aoeInitCmd = EcEsiInfoAoeInitCommand.DeserializeXml(serInfo, cmds.Current);
                aoeMailbox.AoEInitCommands.Add(aoeInitCmd);
            }

            return aoeMailbox;
        }

    }//class: EcEsiInfoMailboxAoe

}
