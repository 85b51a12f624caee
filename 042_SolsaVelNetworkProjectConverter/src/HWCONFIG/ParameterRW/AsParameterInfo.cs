/*
 * Holds the parsed contents of a parameter file: the device name, the version text and the
 * parameters in file order.
 */
using System;
using System.Collections.Generic;

namespace SolsaVel.Network.ProjectConverter.HWCONFIG.ParameterRW
{
    public sealed class AsParameterInfo
    {
        public string DeviceName { get; set; }
        public string Version { get; set; }
        public List<ParameterInfo.ParameterFileInformation> ParameterList { get; set; }
    }
}
