/*
 * Holds one connection end as physical address plus port and formats it for display, e.g. "5, Port
 * B".
 */
namespace EcEniEngine.EniGenerator
{
    class EcConfigPortConnection
    {
        #region Properties

        public uint PhysAddr { get; set; }
        internal EcPortNumber Port { get; set; }

        #endregion //Properties

        #region Public methods

        public override string ToString()
        {
            return PhysAddr.ToString() + ", Port " + Port.GetName();
        }

        #endregion //Public methods
    }
}
