/*
 * Describes one port: its PortType, connector and label text, and RxDelay and TxDelay values that
 * stay null when not set.
 */
namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [System.Serializable]
    public class InfoTypePortInfo
    {
        public PortType Type { get; set; }
        public string Connector { get; set; }
        public string Label { get; set; }
        public int? RxDelay { get; set; }
        public int? TxDelay { get; set; }
    }
}
