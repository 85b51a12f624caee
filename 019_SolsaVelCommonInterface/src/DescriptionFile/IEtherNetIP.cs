/*
 * Links a long device id to EDS vendor, product and revision values, all kept as text.
 */
namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IEtherNetIP
    {
        long DeviceId { get; }

        string EdsVendorCode { get; }

        string EdsProductType { get; }

        string EdsProductCode{ get; }

        string EdsMajRev { get; }

        string EdsMinRev { get; }
    }
}
