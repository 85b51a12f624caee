using System;
using System.Linq;
using System.Text;
using SolsaVel.Common.Utility;

namespace SolsaVel.Common.Communication.Protocol.IO_Link
{
    /// <summary>
    /// The settings of one IO-Link port as the controller keeps them: the port mode, the data
    /// storage, the identity of the device and where its process data lies.
    /// </summary>
    public class DeviceSetting
    {
        private const int PRODUCT_ID_LENGTH = 64;
        private const int CONDITION_VALUE_LENGTH = 32;

        public DeviceSetting(byte portIndex)
        {
            PortIndex = portIndex;
        }

        public byte PortIndex { get; set; }

        public byte OperatingMode { get; set; }

        public byte PortCycle { get; set; }

        public byte InspectionLevel { get; set; }

        public byte DiDoType { get; set; }

        public uint CycleTime { get; set; }

        public byte RevisionId { get; set; }

        public ushort VendorId { get; set; }

        public uint DeviceId { get; set; }

        public string ProductId { get; set; } = string.Empty;

        public byte DataStorageActiveState { get; set; }

        public byte DataStorageDownloadEnable { get; set; }

        public byte DataStorageUploadEnable { get; set; }

        public PDConfig PDConfigInput { get; set; } = new PDConfig();

        public PDConfig PDConfigOutput { get; set; } = new PDConfig();

        /// <summary>
        /// Index and subindex of the parameter that selects the process data layout (0 when the
        /// device has none), and its value.
        /// </summary>
        public ushort PD_Index { get; set; }

        public byte PD_SubIndex { get; set; }

        public string ConditionValue { get; set; } = string.Empty;

        /// <summary>
        /// The setting as the master takes it (words big-endian): ten byte fields, the cycle time,
        /// the identity, both process data configurations, the layout parameter index, then the
        /// product id and condition value as zero-padded ASCII.
        /// </summary>
        public MyResult<byte[]> Packet()
        {
            byte[] productId = Encoding.ASCII.GetBytes(ProductId ?? string.Empty);
            byte[] conditionValue = Encoding.ASCII.GetBytes(ConditionValue ?? string.Empty);
            if (productId.Length > PRODUCT_ID_LENGTH || conditionValue.Length > CONDITION_VALUE_LENGTH)
            {
                return new MyResult<byte[]> { Result = false, ErrorMessage = "Product id or condition value is too long." };
            }
            var data = new byte[] { PortIndex, OperatingMode, PortCycle, InspectionLevel, DiDoType, RevisionId, DataStorageActiveState, DataStorageDownloadEnable, DataStorageUploadEnable, PD_SubIndex }
                .Concat(Long(CycleTime)).Concat(Word(VendorId)).Concat(Long(DeviceId))
                .Concat(Word(PDConfigInput.Position)).Concat(Long(PDConfigInput.Length))
                .Concat(Word(PDConfigOutput.Position)).Concat(Long(PDConfigOutput.Length))
                .Concat(Word(PD_Index))
                .Concat(productId).Concat(new byte[PRODUCT_ID_LENGTH - productId.Length])
                .Concat(conditionValue).Concat(new byte[CONDITION_VALUE_LENGTH - conditionValue.Length]);
            return new MyResult<byte[]> { Result = true, ReturnValue = data.ToArray() };
        }

        public static DeviceSetting Unpack(byte[] data)
        {
            return new DeviceSetting(data[0])
            {
                OperatingMode = data[1],
                PortCycle = data[2],
                InspectionLevel = data[3],
                DiDoType = data[4],
                RevisionId = data[5],
                DataStorageActiveState = data[6],
                DataStorageDownloadEnable = data[7],
                DataStorageUploadEnable = data[8],
                PD_SubIndex = data[9],
                CycleTime = Long(data, 10),
                VendorId = Word(data, 14),
                DeviceId = Long(data, 16),
                PDConfigInput = new PDConfig { Position = Word(data, 20), Length = Long(data, 22) },
                PDConfigOutput = new PDConfig { Position = Word(data, 26), Length = Long(data, 28) },
                PD_Index = Word(data, 32),
                ProductId = Ascii(data, 34, PRODUCT_ID_LENGTH),
                ConditionValue = Ascii(data, 34 + PRODUCT_ID_LENGTH, CONDITION_VALUE_LENGTH),
            };
        }

        internal static byte[] Word(int value) => new[] { (byte)(value >> 8), (byte)value };

        internal static byte[] Long(uint value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        internal static ushort Word(byte[] data, int offset) => (ushort)((data[offset] << 8) | data[offset + 1]);

        internal static uint Long(byte[] data, int offset) => ((uint)Word(data, offset) << 16) | Word(data, offset + 2);

        internal static string Ascii(byte[] data, int offset, int length) =>
            Encoding.ASCII.GetString(data, offset, Math.Max(0, Math.Min(length, data.Length - offset))).TrimEnd('\0');

        // The data-storage flag values the AS device view (006) sets: 1 on, 0 off.
        public static class DataStorageActiveStates { public const byte Disable = 0, Enable = 1; }

        public static class DataStorageDownloadEnables { public const byte Disable = 0, Enable = 1; }

        public static class DataStorageUploadEnables { public const byte Disable = 0, Enable = 1; }
    }

    /// <summary>
    /// Where the process data of a port starts in the master's data, and its length.
    /// </summary>
    public class PDConfig
    {
        public ushort Position { get; set; }

        public uint Length { get; set; }
    }
}
