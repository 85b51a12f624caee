/*
 * Describes one sync manager. Its Id and Type are required. Sizes, start address, control byte and
 * flags are all nullable.
 */
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface ISmInfo
    {
        uint Id { get; }

        SmType Type { get; }

        uint? MinSize { get; }

        uint? MaxSize { get; }

        uint? DefaultSize { get; }

        uint? StartAddress { get; }

        uint? ControlByte { get; }

        /// <summary>
        /// The flags are nullable bools, so each can be unset as well as true or false.
        /// </summary>
        bool? Enable { get; }

        bool? OneByteMode { get; }

        bool? Virtual { get; }

        bool? Watchdog { get; }

        bool? OpOnly { get; }

        bool? FixedAssignment { get; }
    }
}
