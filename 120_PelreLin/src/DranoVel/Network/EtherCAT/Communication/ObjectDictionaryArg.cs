/*
 * Request to read or write a set of object dictionary entries on one slave, tagged with a Guid.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    public class ObjectDictionaryArg
    {
        public Guid Id { get; set; }

        public NodeInfo_ECAT_DeviceBase Slave { get; set; }

        public ParameterAction CommuncationAction { set; get; }

        public IEnumerable<ObjectDictionary> ObjectDictionaryItems { get; set; }
    }
}
