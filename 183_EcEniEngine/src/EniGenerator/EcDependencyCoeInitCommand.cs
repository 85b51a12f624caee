namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// CoE init command dependency.
    /// </summary>
    internal class EcDependencyCoeInitCommand
    {
        /// <summary>
        /// Gets and sets the associated enihancement data.
        /// </summary>
        public EcInfoCoeInitCommand Information { get; set; }

        /// <summary>
        /// Gets and sets the mailbox access timeout.
        /// </summary>
        public uint Timeout { get; set; }

        /// <summary>
        /// Timeout stays 0 unless it is set by the initializer.
        /// </summary>
        public EcDependencyCoeInitCommand(EcInfoCoeInitCommand info)
        {
            Information = info;
        }
    }
}
