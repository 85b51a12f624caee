/*
 * Pairs a slave group's settings with a 16-bit identification value; the group reference is fixed
 * at construction.
 */
namespace EcEniEngine.EniGenerator
{
    class EcConfigHotConnectGroupSettings
    {
        #region Properties

        public EcConfigSlaveGroupSettings GroupSettings { get; protected set; }
        public ushort IdentificationValue { get; set; }

        #endregion //Properties

        #region Constructors

        public EcConfigHotConnectGroupSettings(EcConfigSlaveGroupSettings groupSettings)
        {
            GroupSettings = groupSettings;
        }

        #endregion //Constructors
    }
}
