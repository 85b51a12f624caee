using EcEniEngine.Xml;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Defines the direction of the Pdo in the SyncManager.
    /// </summary>
    internal enum EcPdoType
    {
        /// <summary>
        /// Defines the direction of a Pdo entry, from the slave to the master.
        /// </summary>
        EInput,

        /// <summary>
        /// Defines the direction of a Pdo entry, from the master to the slave.
        /// </summary>
        EOutput,

        /// <summary>
        /// Defines a bi-directional Pdo entry.
        /// </summary>
        EBoth,

        /// <summary>
        /// Safety parameter pdo mapping type.
        /// </summary>
        ESafetyParaMapping
    }
}
