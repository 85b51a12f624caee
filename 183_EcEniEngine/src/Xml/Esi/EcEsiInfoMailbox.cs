/*
 * Groups a slave's mailbox protocol settings and converts them between ESI XML and objects.
 * DeserializeXml takes the owning slave from serInfo and reads the optional DataLinkLayer
 * attribute. It then hands each AoE, EoE, CoE, FoE, SoE or VoE child that is present to the
 * matching protocol class and leaves the absent ones null; SerializeToXml writes the non-null ones
 * back in the same order. MboxStateSupported answers from the slave's FMMU list rather than from
 * the mailbox XML, so it depends on Configuration being set.
 */
using System.Xml;
using System.Xml.XPath;
using DraneZa;
using EcEniEngine.Xml.Esi;

namespace EcEniEngine.Xml.Esi
{
    public class EcEsiInfoMailbox
    {
        // static constructor --------------------------------------------------
        //

        // Construction / destruction ------------------------------------------
        //
        public EcEsiInfoMailbox(EcEsiConfigSlave slave)
        {
            // A null slave is reported and leaves Configuration null, which MboxStateSupported
            // tolerates.
            if (Logger.InternalError.AssertArgument(slave != null, "EcEsiInfoMailbox: slave is null.")) return;
            Configuration = slave;
        }


        // properties ---------------------------------------------------------------
        //
        public EcEsiConfigSlave Configuration { get; set; }

        /// <summary>
        /// Change on the Data LinkLayer instead of Application layer (i.e. ADP header
        /// can be adjusted)
        /// </summary>
        public bool? DataLinkLayer { get; set; }

        /// <summary>
        /// True only if the owning slave's FMMU list has an EMboxstate entry; any null link in the
        /// chain gives false.
        /// </summary>
        public bool MboxStateSupported
        {
            get
            {
                if (Configuration == null || Configuration.Information == null || Configuration.Information.Fmmus == null)
                    return false;

                return EcEsiInfoFmmu.LookupFirstOf(Configuration.Information.Fmmus, EcEsiFmmuType.EMboxstate) != -1;
            }
        }


        /// <summary>
        /// ADS over EtherCAT
        /// </summary>
        public EcEsiInfoMailboxAoe Aoe { get; set; }

        public EcEsiInfoMailboxEoe Eoe { get; set; }

        public EcEsiInfoMailboxCoe Coe { get; set; }

        public EcEsiInfoMailboxFoe Foe { get; set; }

        public EcEsiInfoMailboxSoe Soe { get; set; }

        public EcEsiInfoMailboxVoe Voe { get; set; }



        // class data members -------------------------------------------------------
        //

        // class methods -------------------------------------------------------
        // public:

        // [DeserializeXml]
        //
        public static EcEsiInfoMailbox DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator mboxNode)
        {
            // A missing Mailbox element yields null, not an empty mailbox.
            if (mboxNode == null)
            {
                return null;
            }
            EcEsiConfigSlave slave = serInfo.SlaveConfiguration;
            EcEsiInfoMailbox mailbox = new EcEsiInfoMailbox(slave);

            string dataLinkLayerAttr = mboxNode.GetAttribute("DataLinkLayer", "");

            // DataLinkLayer stays null when the attribute is absent, which keeps an absent
            // attribute apart from an explicit false.
            if (dataLinkLayerAttr != string.Empty)
            {
                mailbox.DataLinkLayer = EcXmlUtility.ParseBoolean(serInfo, dataLinkLayerAttr);
            }

            // Only the first element with each protocol name is read; any further ones are
            // ignored.
            XPathNavigator aoeMboxNode = mboxNode.SelectSingleNode("AoE");
            if (aoeMboxNode != null)
            {
                mailbox.Aoe = EcEsiInfoMailboxAoe.DeserializeXml(serInfo, aoeMboxNode);
            }

            XPathNavigator eoeMboxNode = mboxNode.SelectSingleNode("EoE");
            if (eoeMboxNode != null)
            {
                mailbox.Eoe = EcEsiInfoMailboxEoe.DeserializeXml(serInfo, eoeMboxNode);
            }

            XPathNavigator coeMboxNode = mboxNode.SelectSingleNode("CoE");
            if (coeMboxNode != null)
            {
                mailbox.Coe = EcEsiInfoMailboxCoe.DeserializeXml(serInfo, coeMboxNode);
            }

            XPathNavigator foeMboxNode = mboxNode.SelectSingleNode("FoE");
            if (foeMboxNode != null)
            {
                mailbox.Foe = EcEsiInfoMailboxFoe.DeserializeXml(serInfo, foeMboxNode);
            }

            XPathNavigator soeMboxNode = mboxNode.SelectSingleNode("SoE");
            if (soeMboxNode != null)
            {
                mailbox.Soe = EcEsiInfoMailboxSoe.DeserializeXml(serInfo, soeMboxNode);
            }

            XPathNavigator voeMboxNode = mboxNode.SelectSingleNode("VoE");
            if (voeMboxNode != null)
            {
                mailbox.Voe = EcEsiInfoMailboxVoe.DeserializeXml(serInfo, voeMboxNode);
            }

            return mailbox;
        }


        // [SerializeToXml]
        //
        public void SerializeToXml(XmlWriter writer)
        {
            if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null.")) return;
            writer.WriteStartElement("Mailbox");
            // The attribute is written before any protocol child element, because XmlWriter
            // requires attributes to come before element content.
            EcXmlUtility.WriteOptionalBoolAttr(writer, "DataLinkLayer", DataLinkLayer);

            if (Aoe != null)
            {
                Aoe.SerializeToXml(writer);
            }

            if (Eoe != null)
            {
                Eoe.SerializeToXml(writer);
            }

            if (Coe != null)
            {
                Coe.SerializeToXml(writer);
            }

            if (Foe != null)
            {
                Foe.SerializeToXml(writer);
            }

            if (Soe != null)
            {
                Soe.SerializeToXml(writer);
            }

            if (Voe != null)
            {
                Voe.SerializeToXml(writer);
            }

            writer.WriteEndElement();
        }
    }
}
