using System;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct
{
    /// <summary>
    /// The module a legacy EtherCAT project keeps in a slot; an EtherCAT slave is a ModuleECAT.
    /// </summary>
    [Serializable]
    public class ModuleBase
    {
    }

    /// <summary>
    /// The node, module and port that a module of a legacy EtherCAT project is wired after.
    /// </summary>
    [Serializable]
    public class EcatPreviousNodeInfo
    {
        public int NodeId { get; set; }
        public int ModuleId { get; set; }
        public int Port { get; set; }
    }

    /// <summary>
    /// A line drawn between two nodes of a legacy EtherCAT network.
    /// </summary>
    [Serializable]
    public class LineInfo
    {
    }

    /// <summary>
    /// A link between a master module and a slave module of a legacy EtherCAT network.
    /// </summary>
    [Serializable]
    public class ConnectionInfo
    {
    }

    /// <summary>
    /// One process data entry of a slave as the legacy tag file keeps it: where it lies in which
    /// PDO of which station, and the symbol and comment the user gave it.
    /// </summary>
    [Serializable]
    public class IOMappingInfo
    {
        public uint StationAddress { get; set; }
        public string Name { get; set; }
        public int BitLen { get; set; }
        public string DataType { get; set; }
        public string Type { get; set; }
        public int PdoIndex { get; set; }
        public int EntryIndex { get; set; }
        public int EntrySubIndex { get; set; }
        public string Symbol { get; set; }
        public string Comment { get; set; }
    }
}
