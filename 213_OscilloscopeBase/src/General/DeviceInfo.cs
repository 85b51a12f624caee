namespace OscilloscopeBase.General
{
    /// <summary>
    /// A monitored device: its data type, symbol, device name, address and its index among the
    /// devices sent to the controller.
    /// </summary>
    public class DeviceInfo
    {
        /// <summary>
        /// Data type of a device as the controller numbers it (0 bit, 1 word, 2 double word, 3 real,
        /// 4 long word, 5 long real). The other names are those the tracer and logger use for the
        /// same numbers.
        /// </summary>
        public enum DeviceDataType : ushort
        {
            Type_Bit = 0, Bit = 0, Bool = 0, Boolean = 0,
            Type_Word = 1, Word = 1, Int16 = 1,
            Type_DWord = 2, DWord = 2, Int32 = 2, Double = 2,
            Type_Real = 3, Real = 3, Float = 3,
            Type_LWord = 4, LWORD = 4, Int64 = 4,
            Type_LReal = 5,
            Unknown = 0xFF
        }

        public DeviceInfo(DeviceDataType dataType, string symbolName, string deviceName, uint addr)
        {
            DataType = dataType;
            SymbolName = symbolName;
            DeviceName = deviceName;
            Addr = addr;
        }

        public DeviceDataType DataType { get; set; }

        public string SymbolName { get; set; }

        public string DeviceName { get; set; }

        public uint Addr { get; set; }

        public int DeviceIndex { get; set; }
    }
}
