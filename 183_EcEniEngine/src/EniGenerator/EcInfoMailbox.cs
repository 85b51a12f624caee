/*
 * Builds a slave's mailbox description from its ESI data. It keeps the data link layer flag and
 * one sub-object per mailbox protocol, each built by that protocol's own DeserializeXml from the
 * same serialization info.
 */
namespace EcEniEngine.EniGenerator
{
    internal class EcInfoMailbox
    {
        public EcConfigSlave Configuration { get; set; }
        public bool? DataLinkLayer { get; set; }
        public bool MboxStateSupported
        {
            // Mailbox state counts as supported when the slave's Fmmu list has any entry of type
            // EMboxstate.
            get { return EcInfoFmmu.LookupFirstOf(Configuration.Information.Fmmus, EcFmmuType.EMboxstate) != -1; }
        }

        public EcInfoMailboxAoe Aoe { get; set; }
        public EcInfoMailboxEoe Eoe { get; set; }
        public EcInfoMailboxCoe Coe { get; set; }
        public EcInfoMailboxFoe Foe { get; set; }
        public EcInfoMailboxSoe Soe { get; set; }
        public EcInfoMailboxVoe Voe { get; set; }
        
        public EcInfoMailbox(EcConfigSlave slave)
        {
            Configuration = slave;
        }

        public static EcInfoMailbox DeserializeXml(EcSerializationInfo serInfo)
        {
            // When the ESI data has no mailbox section, no mailbox object is built and callers get
            // null.
            if (serInfo.SlaveConfiguration.EsiInformation.Mailbox == null)
            {
                return null;
            }
            var config = serInfo.SlaveConfiguration;
            var info = new EcInfoMailbox(config);
            // DataLinkLayer is copied as a nullable value, so an unset flag keeps HasValue false
            // for the emptiness test below.
            info.DataLinkLayer = serInfo.SlaveConfiguration.EsiInformation.Mailbox.DataLinkLayer;
            info.Aoe = EcInfoMailboxAoe.DeserializeXml(serInfo);
            info.Eoe = EcInfoMailboxEoe.DeserializeXml(serInfo);
            info.Coe = EcInfoMailboxCoe.DeserializeXml(serInfo);
            info.Foe = EcInfoMailboxFoe.DeserializeXml(serInfo);
            info.Soe = EcInfoMailboxSoe.DeserializeXml(serInfo);
            info.Aoe = EcInfoMailboxAoe.DeserializeXml(serInfo);
            info.Voe = EcInfoMailboxVoe.DeserializeXml(serInfo);

            // Keine Mailbox, wenn alles NULL ist
            if (!info.DataLinkLayer.HasValue && info.Aoe == null && info.Eoe == null && info.Coe == null && info.Foe == null && info.Soe == null && info.Aoe == null && info.Voe == null)
                return null;
            return info;
        }
    }
}
