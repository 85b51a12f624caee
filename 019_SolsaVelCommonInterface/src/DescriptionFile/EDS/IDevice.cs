/*
 * Read-only identity and display data of an EDS device: numeric vendor, product and revision codes
 * beside their text forms, plus icon data and two status assembly numbers.
 */
namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public interface IDevice
    {
        ushort VendCode { get; }
        string VendName { get; }
        ushort ProdType { get; }
        string ProdTypeStr { get; }
        ushort ProdCode { get; }
        byte MajRev { get; }
        byte MinRev { get; }
        string ProdName { get; }
        string Catalog { get; }
        /// <summary>
        /// Nullable, so null stays distinct from false.
        /// </summary>
        bool? ExcludeFromAdapterRackConnection { get; }
        string Icon { get; }
        string IconContents { get; }
        uint DeviceStatusAssembly { get; }
        uint DeviceStatusAssembly2 { get; }
    }
}
