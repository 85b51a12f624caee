/*
 * Serializable records that locate a port in a network layout. ConnectionInfo names a line, node,
 * module type, slot and port and holds the port's IP address as a uint. ConnRtuPort holds a
 * similar node, slot and port location and nests an enum of scanner hardware kinds.
 */
using System;

namespace SolsaVel.Network.ProjectConverter.EIP
{
    [Serializable]
    class ConnectionInfo
    {
        /// <summary>
        /// Each id and index starts at -1, the module type at UNUSED and the IP at 0, so an
        /// unassigned connection stands apart from a real index 0.
        /// </summary>
        public ConnectionInfo()
        {
            LineId = -1;
            NodeId = -1;
            ModuleType = ModuleType.UNUSED;
            PortIdx = -1;
            IsRightModule = false;
            SlotIdx = -1;
            PortIPAddr = 0;
        }
        public int LineId { get; set; }
        public int NodeId { get; set; }
        public ModuleType ModuleType { get; set; }
        public int PortIdx { get; set; }
        public bool IsRightModule { get; set; }
        public int SlotIdx { get; set; }
        public uint PortIPAddr { get; set; }
    }

    [Serializable]
    class ConnRtuPort
    {
        public Int32 NodeId { get; set; }
        public bool IsRightModule { get; set; }
        public Int32 SlotIndex { get; set; }
        public ModuleType ModuleType { get; set; }
        public Int32 PortIndex { get; set; }
        public enum RtuHwScannerType
        {
            AHCPU = 0,
            ASCPU,
            AHEN_MODULE,
            THIRDPARTY
        }
    }
}
