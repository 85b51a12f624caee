/*
 * Restriction info holding task cycle times, with overwrite and inheritance flags from its two
 * bases.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    public interface IInfo : IEsiDeviceOverwritable, InheritableRestriction
    {
        /// <summary>
        /// {Task Cycle times}
        /// </summary>
        IEnumerable<uint> CycleTimes { get; }
    }
}
