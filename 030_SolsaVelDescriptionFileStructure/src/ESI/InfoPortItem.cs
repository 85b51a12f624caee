/*
 * Describes one port: its PortType, fixed at construction, a label, and optional RxDelay and
 * TxDelay values that stay null when absent.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class InfoPortItem : IInfoPortItem
    {
        public InfoPortItem(PortType type)
        {
            Type = type;
        }

        public PortType Type { get; }

        public string Label { get; set; }
        public int? RxDelay { get; set; }
        public int? TxDelay { get; set; }
    }
}
