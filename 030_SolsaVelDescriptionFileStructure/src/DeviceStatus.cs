using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Define.Enum;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// Description file 的 DeviceStatus 屬性。
    /// </summary>
    public class DeviceStatus : IDeviceStatus
    {
        #region Public Constructors

        /// <summary>
        /// DeviceStatus 的建構式。
        /// </summary>
        public DeviceStatus()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// DeviceStatus下其slot port number，來自gateway Port list
        /// </summary>
        public uint PortIndex { get; set; }

        /// <summary>
        /// Exchange item for the port above. It stays null until set, so readers must check before
        /// using it.
        /// </summary>
        public INormalExchangeItem NormalExchangeItem { get; set; }

        #endregion Public Properties
    }
}
