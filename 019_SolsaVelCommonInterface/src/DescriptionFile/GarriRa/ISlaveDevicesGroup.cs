/*
 * One group's settable sequence of slave device restriction entries.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    public interface ISlaveDevicesGroup
    {
        IEnumerable<ISlaveDevice> Devices { get; set; }
    }
}
