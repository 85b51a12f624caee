namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// Eoe init command dependency.
    /// </summary>
    internal class EcDependencyEoeInitCommand
    {
        /// <summary>
        /// Gets and sets the associated enihancement data.
        /// </summary>
        public EcInfoEoeInitCommand Information { get; set; }

        /// <summary>
        /// Gets and sets the mailbox access timeout.
        /// </summary>
        public uint Timeout { get; set; }

        /// <summary>
        /// Timeout stays 0 unless it is set.
        /// </summary>
        public EcDependencyEoeInitCommand(EcInfoEoeInitCommand info)
        {
            Information = info;
        }
    }
}
