/*
 * Describes one port: its type from the project file model, its label and optional receive and
 * transmit delays.
 */
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IInfoPortItem
    {
        /// <summary>
        /// 在這個 ESI Specification 中沒有被規範。
        /// </summary>
        PortType Type { get; }

        string Label { get; }

        /// <summary>
        /// Nullable, so a delay may be absent.
        /// </summary>
        int? RxDelay { get; }

        int? TxDelay { get; }
    }
}
