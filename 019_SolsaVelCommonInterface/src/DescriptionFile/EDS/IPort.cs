using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Port Object
    ///   Object Class Code = F4hex
    ///   Number of Instances = varies
    ///   Object Name(s) = PORTS
    /// </summary>
    public interface IPort : ICommonObjectClassEntry
    {
        /// <summary>
        /// This keyword is VERSION NUMBER of the corresponding section.
        /// </summary>
        ushort? Revision { get; }

        ushort? MaxInst { get; }

        ushort? NumberOfStaticInstances { get; }

        ushort? MaxNumberOfDynamicInstances { get; }

        /// <summary>
        /// Ports in file order; use Number to look up a port.
        /// </summary>
        IReadOnlyList<IPortN> PortList { get; }
    }
}
