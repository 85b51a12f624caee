using System.Collections.Generic;
using SolsaVel.Common.Define.Enum;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface ICpuProductInfo
    {
        string Vendor { get; }
        string ProductType { get; }
        string ProductSeries { get; }
        string ProductName { get; }
        string Description { get; }
        long DeviceId { get; }
        List<ProtocolType> ProtocolTypeList { get; }
    }
}
