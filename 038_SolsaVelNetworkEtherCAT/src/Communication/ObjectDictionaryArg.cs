/*
 * Bundles a slave's Guid and device with a read-or-write action and the object-dictionary entries
 * to transfer for that slave.
 */
using System;
using System.Collections.Generic;

namespace SolsaVel.Network.EtherCAT.Communication
{
    public class ObjectDictionaryArg
    {
        #region  Property
        public Guid Id { get; set; }

        public NodeInfo_ECAT_DeviceBase Slave { get; set; }


        public ParameterAction CommuncationAction { get; set; }
        #endregion
        public IEnumerable<ObjectDictionary> ObjectDictionaryItems { get; set; }

    }
}
