/*
 * One port: a numeric id, its PortItem list, a settable enable switch, and whether network
 * parameters are read-only.
 */
using PelreLin.DranoVel.Product.DDF.Parser;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.Function.Communication
{
    public interface IDeviceCommunicationSinglePort
    {
        int PortId { get; }

        List<PortItem> PortItemsList { get; }

        bool EnablePort { get; set; }

        bool IsNetworkParameterReadyOnly { get; }

    }
}
