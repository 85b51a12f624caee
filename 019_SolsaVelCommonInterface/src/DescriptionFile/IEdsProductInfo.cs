/*
 * Product summary from an EDS file. Unlike ICpuProductInfo, the series here is plain text and
 * DeviceId is a long.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEdsProductInfo
    {
        string Vendor { get; }
        string ProductType { get; }
        string ProductSeries { get; }
        string ProductName { get; }
        long DeviceId { get; }
    }
}
