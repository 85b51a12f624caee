/*
 * Two kinds of numbered parameter entries share ParamNBase, which receives the number. The proxy
 * kind adds three settable flags for module minimum, maximum and default values.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class ProxiedParamN : ParamNBase, IProxiedParamN
    {
        public ProxiedParamN(uint number) : base(number)
        {
        }
    }

    public class ProxyParamN : ParamNBase, IProxyParamN
    {
        public ProxyParamN(uint number) : base(number)
        {
        }

        public bool IsModuleMinimumValue { get; set; }

        public bool IsModuleMaximumValue { get; set; }

        public bool IsModuleDefaultValue { get; set; }
    }
}
