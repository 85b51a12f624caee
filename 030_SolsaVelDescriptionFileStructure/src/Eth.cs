using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// Description file 的 Basic Connection Eth 屬性。
    /// </summary>
    public class Eth : IEth
    {
        #region Public Constructors

        /// <summary>
        /// Eth 的建構式。
        /// </summary>
        public Eth()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Ethernet settings are kept as raw text from the file. Parsing into address or number
        /// types is left to the reader.
        /// </summary>
        public string Mode { get; set; }

        public string IP { get; set; }

        public string Mask { get; set; }

        public string Port { get; set; }

        #endregion Public Properties
    }
}
