/*
 * Describes one numbered port entry: its type as an enum and as raw text, its name, its link
 * object, its port number and routing capabilities.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IPortN
    {
        uint Number { get; }

        Port_PortN_PortType PortType { get; }

        string PortTypeString { get; }

        string PortName { get; }

        string LinkObject { get; }

        /// <summary>
        /// 從 1 開始
        /// </summary>
        ushort PortNumber { get; }

        /// <summary>
        /// 一般都是 0
        /// </summary>
        uint PortRoutingCapabilities { get; }
    }
}
