/*
 * Shows Modbus addresses as plain upper-case hex numbers, with no register prefix and no bit part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;

namespace SolsaVel.Define.Protocol.HWCONFIG.Ddf
{
    public sealed class RegisterInfoModbusHex : RegisterInfo
    {
        public RegisterInfoModbusHex(RegisterType type, RegisterClass registerClass, DataType dataType, DataUnit unit, Quantity quantity, bool canBeReadFromMaster, bool canBeWrittenByMaster, IReadOnlyList<AddressInterval> intervals) : base(type, registerClass, dataType, unit, quantity, canBeReadFromMaster, canBeWrittenByMaster, intervals)
        {
            // NOTE: Register Abbr for MR, MW, RR, RW get from function code (1, 2, 3, 4.5, 15, 16) will show register number in HEX form
            this.RegisterNameAbbr = string.Empty;
        }

        public override string GetAddressRangeDescription(bool showBitAddressIfSupported = true)
        {
            // Minimum and maximum are taken over all intervals, so any gaps between intervals do
            // not appear in the text.
            var integerMin = Intervals.Select(x => x.Min.Integer).Min();
            var integerMax = Intervals.Select(x => x.Max.Integer).Max();
            // Bounds 0 and 65535 give "(Hex) 0 - FFFF"; the bit-address flag has no effect.
            return "(Hex) " + Convert.ToString(integerMin, 16).ToUpper() + " - " + Convert.ToString(integerMax, 16).ToUpper();
        }

        public override string GetDeviceAddressDescription(uint addressInteger, uint addressDecimalPoint, ushort functionCode)
        {
            // Address 255 gives "FF"; the decimal part and the function code are ignored.
            return Convert.ToString(addressInteger, 16).ToUpper();
        }
    }
}
