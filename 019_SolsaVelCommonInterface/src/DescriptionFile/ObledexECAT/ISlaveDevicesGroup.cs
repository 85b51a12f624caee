using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.ObledexECAT
{
    /// <summary>
    /// Devices belonging to one slave device group.
    /// </summary>
    public interface ISlaveDevicesGroup
    {
        IEnumerable<ISlaveDevice> Devices { get; set; }
    }
}
