/*
 * Product under an IODD device. DeviceId holds IODD_W_Device.Id, and RemoveIodd or ClearAllIodd
 * deletes the row with that device.
 */
namespace SolsaVel.DescriptionFile.Repository.TableWrite
{
    public class IODD_W_Product
    {
        public int Id { get; set; }
        public int DeviceId { get; set; }
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        public string ProductText { get; set; }
        public string DeviceSymbol { get; set; }
        public string DeviceIcon { get; set; }
    }
}
