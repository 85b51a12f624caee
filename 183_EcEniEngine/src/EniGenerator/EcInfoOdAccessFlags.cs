using EcEniEngine.Xml.Esi;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Access flags defining allowed read/write access EtherCAT features.
    /// </summary>
    internal enum EcInfoOdAccessFlags
    {
        /// <summary>
        /// Read Only access eni/esi obj dictionary member => No PDO Mapping allowed for Rx Access!
        /// </summary>
        ERo = 0,

        /// <summary>
        /// Eni/Esi Od Memeber has Read/Write access
        /// </summary>
        ERw = 1,

        /// <summary>
        /// Only write Access member.
        /// </summary>
        EWo = 2
    }
}
