using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// Data exchange area for one port. Area code, address and connection limit stay as unparsed
    /// strings.
    /// </summary>
    sealed class DataExchange : IDataExchange
    {
        #region Public Constructors

        public DataExchange()
        { }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// DataExchage 的 Id 屬性。
        /// </summary>
        public ushort Id { get; set; }

        /// <summary>
        /// DataExchage 的 Name 屬性。
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// DataExchage 的 AreaCode 屬性。
        /// </summary>
        public string AreaCode { get; set; }

        /// <summary>
        /// DataExchage 的 Address 屬性。
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// DataExchage 的 ProtocolType 屬性。
        /// </summary>
        public ProtocolType ProtocolType { get; set; }

        /// <summary>
        /// DataExchage 的 MaxConnections 屬性。
        /// </summary>
        public string MaxConnections { get; set; }

        #endregion Public Properties

        // Members of the interface that the file does not set.
        public string Connections { get; set; }

        public string DupData { get; set; }

        public string ReadFunc { get; set; }

        public string WriteFunc { get; set; }
    }
}
