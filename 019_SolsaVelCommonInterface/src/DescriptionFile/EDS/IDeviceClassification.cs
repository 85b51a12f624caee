/*
 * Holds the device's class entries, each with its own classifications.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IDeviceClassification
    {
        IReadOnlyList<IClassN> ClasseList { get; }
    }
}
