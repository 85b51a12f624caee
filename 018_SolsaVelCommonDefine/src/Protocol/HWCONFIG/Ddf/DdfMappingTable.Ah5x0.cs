using System.Linq;
using SolsaVel.Define.Enum;

namespace SolsaVel.Define.Protocol.HWCONFIG.Ddf
{
    public static partial class DdfMappingTable
    {
        /// <summary>
        /// GetTotalAddress for the remote registers an AH5x0 CPU exchanges data with; a map that
        /// lacks the series or the register type gives false.
        /// </summary>
        public static bool GetAddressForAh5x0(DeviceType deviceType, RegisterType registerType, uint addressInteger, uint addressDecimalPoint, out uint modbusAddress)
        {
            modbusAddress = 0;
            if (!HasSeries(deviceType) || !HasRegisterTypeUnderSeries(deviceType, registerType))
            {
                return false;
            }
            return GetTotalAddress(deviceType, registerType, addressInteger, addressDecimalPoint, out modbusAddress);
        }

        /// <summary>
        /// The Modbus requests for quantity registers from the given address: one request when the
        /// range stays in one interval of the register map, else the part up to the end of that
        /// interval and the rest from the start of the next interval. An unused second part is 0, 0.
        /// </summary>
        public static bool GetModbusAddressAndQuantityForAh5x0(DeviceType deviceType, RegisterType registerType, uint addressInteger, uint addressDecimalPoint, ushort quantity,
            out uint address1, out ushort quantity1, out uint address2, out ushort quantity2)
        {
            address1 = 0;
            quantity1 = 0;
            address2 = 0;
            quantity2 = 0;
            if (!GetAddressForAh5x0(deviceType, registerType, addressInteger, addressDecimalPoint, out var start))
            {
                return false;
            }

            var intervals = DevicesRegisterInfo[deviceType].RegistersInfo[registerType].Intervals.OrderBy(x => x.Min.ModbusAddress).ToList();
            var index = intervals.FindIndex(x => x.Min.ModbusAddress <= start && x.Max.ModbusAddress >= start);
            if (index < 0)
            {
                return false;
            }

            address1 = start;
            var roomInInterval = intervals[index].Max.ModbusAddress - start + 1;
            if (quantity <= roomInInterval)
            {
                quantity1 = quantity;
                return true;
            }

            if (index + 1 >= intervals.Count)
            {
                return false;
            }
            quantity1 = (ushort)roomInInterval;
            address2 = intervals[index + 1].Min.ModbusAddress;
            quantity2 = (ushort)(quantity - roomInInterval);
            return true;
        }
    }
}
