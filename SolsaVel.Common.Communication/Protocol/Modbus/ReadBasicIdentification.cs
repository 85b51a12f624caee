using System.Collections.Generic;

namespace SolsaVel.Common.Communication.Protocol.Modbus
{
    /// <summary>
    /// The objects of a Read Device Identification reply (function 0x2B, MEI type 0x0E), read from
    /// the data after the function code.
    /// </summary>
    public class ReadBasicIdentification
    {
        public List<(byte ObjectId, byte ObjectLength, byte[] ObjectValue)> ObjectDataList { get; } = new List<(byte ObjectId, byte ObjectLength, byte[] ObjectValue)>();

        /// <summary>
        /// data: MEI type, read code, conformity level, more follows, next object id, object count,
        /// then id, length and value of each object.
        /// </summary>
        public bool Unpack(byte[] data)
        {
            ObjectDataList.Clear();
            if (data == null || data.Length < 6 || data[0] != 0x0E)
                return false;
            int index = 6;
            for (int i = 0; i < data[5]; i++)
            {
                if (index + 2 > data.Length || index + 2 + data[index + 1] > data.Length)
                    return false;
                byte length = data[index + 1];
                byte[] value = new byte[length];
                System.Array.Copy(data, index + 2, value, 0, length);
                ObjectDataList.Add((data[index], length, value));
                index += 2 + length;
            }
            return true;
        }
    }
}
