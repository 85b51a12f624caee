/*
 * Holds the list of numbered classes, which is null until a caller assigns it.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class DeviceClassification : IDeviceClassification
    {
        public IReadOnlyList<IClassN> ClasseList { get; set; }
    }
}
