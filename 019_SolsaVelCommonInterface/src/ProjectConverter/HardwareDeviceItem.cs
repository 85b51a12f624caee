/*
 * Plain record of one hardware entry: text fields for value, address, software, device name and
 * I/O type, plus integer rack and slot numbers.
 */
namespace SolsaVel.Common.Interface.ProjectConverter
{
    public sealed class HardwareDeviceItem
    {
        #region Member

        public string Value { get; set; }

        public string Address { get; set; }

        public string Software { get; set; }

        public int RackNo { get; set; }

        public int SlotNo { get; set; }

        public string DeviceName { get; set; }

        public string IoType { get; set; }
        #endregion
    }
}
