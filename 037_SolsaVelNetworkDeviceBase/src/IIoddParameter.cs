using System.Collections.Generic;
using TEConcept.IOLink.IODD.Types;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// IODD model with its full parameter list and the parameters the user has set.
    /// </summary>
    public interface IIoddParameter
    {
        /// <summary>
        /// Gets the iodd model.
        /// </summary>
        IOLinkDeviceDescription_t IoddModel { get; }

        /// <summary>
        /// Gets the parameter list.
        /// </summary>
        List<IoddParameter> AllParameterList { get; }

        /// <summary>
        /// Gets the parameter list of user set value.
        /// </summary>
        List<IoddParameter> ModifiedParameterList { get; }
    }
}
