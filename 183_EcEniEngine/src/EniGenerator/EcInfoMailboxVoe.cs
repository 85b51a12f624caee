/*
 * Records that a slave's ESI description defines a VoE mailbox; DeserializeXml returns null when
 * it does not, and otherwise returns an object that holds only the slave configuration.
 */
namespace EcEniEngine.EniGenerator
{
    internal class EcInfoMailboxVoe
    {
        public EcConfigSlave Configuration { get; set; }

        public EcInfoMailboxVoe(EcConfigSlave slave)
        {
            Configuration = slave;
        }

        public static EcInfoMailboxVoe DeserializeXml(EcSerializationInfo serInfo)
        {
            if (serInfo.SlaveConfiguration.EsiInformation.Mailbox.Voe == null)
                return null;

            return new EcInfoMailboxVoe(serInfo.SlaveConfiguration);
        }
    }
}
