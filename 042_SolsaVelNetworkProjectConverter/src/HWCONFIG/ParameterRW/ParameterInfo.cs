/*
 * Wraps the nested ParameterFileInformation record for one parameter row. It keeps the number
 * taken from the row's "Param" label, with the description, address and value as raw text.
 */
using System;

namespace SolsaVel.Network.ProjectConverter.HWCONFIG.ParameterRW
{
    public sealed class ParameterInfo
    {
        public sealed class ParameterFileInformation
        {
            public UInt16 ParamN { get; set; }
            public String Description { get; set; }
            public String Address { get; set; }
            public String Value { get; set; }
        }
    }
}
