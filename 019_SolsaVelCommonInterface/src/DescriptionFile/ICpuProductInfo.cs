/*
 * Identifies a CPU product: vendor, type, rough series, name, description and numeric device id.
 * ProtocolTypeList is a mutable List, so a caller holding it can change its contents.
 */
using System.Collections.Generic;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface ICpuProductInfo
    {
        string Vendor { get; }
        string ProductType { get; }
        RoughProductSeries ProductSeries { get; }
        string ProductName { get; }
        string Description { get; }
        int DeviceId { get; }
        List<ProtocolType> ProtocolTypeList { get; }
    }
}
