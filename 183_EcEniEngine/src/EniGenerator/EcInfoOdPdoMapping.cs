using EcEniEngine.Xml;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Eni/Esi Od member pdo mapping values.
    /// </summary>
    internal enum EcInfoOdPdoMapping
    {
        /// <summary>
        /// Eni/Esi Memeber is unmappable to Pdo
        /// </summary>
        ENone,

        /// <summary>
        /// Eni/Esi Memeber is mappable to transmit Pdo
        /// </summary>
        ETxPdo,

        /// <summary>
        /// Eni/Esi Memeber is mappable to receive Pdo
        /// </summary>
        ERxPdo,

        /// <summary>
        /// Eni/Esi Memeber is mappable to transmit and receive Pdo
        /// </summary>
        ETxOrRxPdo
    }
}
