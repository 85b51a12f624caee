/*
 * IODD device record. DIA_W_Device.IoddDeviceId and IODD_W_Product.DeviceId hold its Id, and
 * RemoveIodd deletes the row with its products.
 */
namespace SolsaVel.DescriptionFile.Repository.TableWrite
{
    public class IODD_W_Device
    {
        public int Id { get; set; }
        public string ProfileRevision { get; set; }
        public int VendorId { get; set; }
        /// <summary>
        /// Separate from Id. IODD_W_Product.DeviceId matches Id, not this field.
        /// </summary>
        public int DeviceId { get; set; }
        public string FolderName { get; set; }
        public string FileName { get; set; }
        public int Lock { get; set; }


        public string VendorName { get; set; }
        public string DeviceFamily { get; set; }
        public string DeviceName { get; set; }
        public string CycleTime { get; set; }
        public string DataStorage { get; set; }
        public string VendorLogo { get; set; }
    }
}
