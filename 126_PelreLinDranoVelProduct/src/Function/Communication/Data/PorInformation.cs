namespace PelreLin.DranoVel.Product.Function.Communication.Data
{
    /// <summary>
    /// Rack, slot and port id are unsigned, so no negative position can be stored; all stay
    /// settable after construction.
    /// </summary>
    public class PorInformation
    {
        #region Properties
        /// <summary>
        /// Gets or Sets Rack Number
        /// </summary>
        public uint RackNumber { get; set; }

        /// <summary>
        /// Gets or Sets Slot Number
        /// </summary>
        public uint SlotNumber { get; set; }

        /// <summary>
        /// Gets or Sets Port Id
        /// </summary>
        public uint PortId { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// Initialize object
        /// </summary>
        public PorInformation()
        {
            Init();
        }

        /// <summary>
        /// Initialize object
        /// </summary>
        public PorInformation(uint rackNumber, uint soltNumber, uint portId)
        {
            Init(rackNumber, soltNumber, portId);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Zero for all three, matching uint defaults.
        /// </summary>
        private void Init()
        {
            RackNumber = 0;
            SlotNumber = 0;
            PortId = 0;
        }

        /// <summary>
        /// No range check; any value, including zero, is stored as given.
        /// </summary>
        private void Init(uint rackNumber, uint soltNumber, uint portId)
        {
            RackNumber = rackNumber;
            SlotNumber = soltNumber;
            PortId = portId;
        }
        #endregion
    }
}
