using EcEniEngine.Xml;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Available modes for reading the mailbox status.
    /// </summary>
    internal enum EcMboxStateModeType
    {
        /// <summary>
        /// Assume InSyncManager length greater zero
        /// </summary>
        EMboxState,

        /// <summary>
        /// Assume InSyncManager length equals zero
        /// </summary>
        EPolling
    }
}
