/*
 * Plain record of device identity values: vendor, product type and code, major and minor revision,
 * names, catalog, icon data and two status assembly numbers. Only ExcludeFromAdapterRackConnection
 * is nullable, and the rest default to 0 or null.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Structure.EDS
{
    public class Device : IDevice
    {
        public ushort VendCode { get; set; }
        public string VendName { get; set; }
        public ushort ProdType { get; set; }
        public string ProdTypeStr { get; set; }
        public ushort ProdCode { get; set; }
        public byte MajRev { get; set; }
        public byte MinRev { get; set; }
        public string ProdName { get; set; }
        public string Catalog { get; set; }
        public bool? ExcludeFromAdapterRackConnection { get; set; }
        public string Icon { get; set; }
        public string IconContents { get; set; }
        public uint DeviceStatusAssembly { get; set; }
        public uint DeviceStatusAssembly2 { get; set; }
    }
}
