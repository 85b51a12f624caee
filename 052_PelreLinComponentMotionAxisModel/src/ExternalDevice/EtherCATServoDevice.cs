/*
 * A servo device reached over EtherCAT, adding to ServoDevice a node number that is fixed at
 * construction and exposed read-only.
 */
using System;

namespace PelreLin.Component.Motion.Axis.Model.ExternalDevice
{
    public class EtherCATServoDevice : ServoDevice
    {
        uint _nodeID;
        public EtherCATServoDevice(string identifierName, string deviceName, Guid guidCode,uint nodeID) : base(identifierName, deviceName, guidCode)
        {
            _nodeID = nodeID;
        }

        public uint NodeID { get { return _nodeID; } }
    }
}
