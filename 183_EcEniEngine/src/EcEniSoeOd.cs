using System.Collections.Generic;


namespace EcEniEngine {
	/// <summary>
	/// Holds the objects of one slave, keyed and ordered by SoE index.
	/// </summary>
	public class EcEniSoeOd {

        /// <summary>
        /// List of OD objects determined from slave or from device description!
        /// </summary>
        public SortedDictionary<uint, EcEniSoeOdObject> Objects {get; private set;}

        /// <summary>
        /// Link to EC-Engine File instance the od belongs to. Internal use!
        /// </summary>
        internal EcEniFile AppInstance {get; set;}

        /// <summary>
        /// Slave address of the OD object
        /// </summary>
        internal uint SlaveStationAddress {get; private set;}

        /// <summary>
        /// Link to offline obtained OD
        /// </summary>
        internal EcInfoOd OfflineOd { get; private set; }

        internal EcEniSoeOd(EcEniFile appInstance, uint slaveStationAddress, EcInfoOd offlineOd) {
            this.Objects = new SortedDictionary<uint, EcEniSoeOdObject>();
            this.AppInstance = appInstance;
            this.SlaveStationAddress = slaveStationAddress;
            this.OfflineOd = offlineOd;
        }

        /// <summary>
        /// Update all available objects, i.e. sub-indices
        /// </summary>
        public virtual void UpdateObjectsFromSlave() {

        }

        /// <summary>
        /// The base class always returns false.
        /// </summary>
        public virtual bool UpdateSubIndices(uint index, bool onFirstRowExpandOnly) {
            return false;
        }
    }
}
