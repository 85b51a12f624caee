/*
 * Formats Modbus addresses in the six-digit notation, where a leading digit names the table (0
 * coils, 1 discrete inputs, 3 input registers, 4 holding registers) and five digits follow. The
 * data unit comes from that digit or from the function code, not from the constructor argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Define.Enum;

namespace SolsaVel.Define.Protocol.HWCONFIG.Ddf
{
    public sealed class RegisterInfoModbus6Digit : RegisterInfo
    {
        public RegisterInfoModbus6Digit(RegisterType type, RegisterClass registerClass, DataType dataType, DataUnit unit, Quantity quantity, bool canBeReadFromMaster, bool canBeWrittenByMaster, IReadOnlyList<AddressInterval> intervals) : base(type, registerClass, dataType, unit, quantity, canBeReadFromMaster, canBeWrittenByMaster, intervals)
        {
            // NOTE: Register Abbr for Six Digit must set to string.Empty !!
            // NOTE: 六位元的位址表示方式為 0x, 1x, 3x, 4x , 用 RegisterNameAbbr 的方式會顯示 X, Y, SW(Input), SW(Holding) 會不對
            this.RegisterNameAbbr = string.Empty;
        }

        public override DataUnit GetDataUnitByAddress(string remoteAddress)
        {
            if (string.IsNullOrEmpty(remoteAddress))
                throw new ArgumentException();
            // The string is read as given, without padding, so "40001" gives Word here. The
            // function-code lookup in DeviceRegistersInfoModbus pads it to 040001 first and treats
            // it as a coil.
            char firstDigit = remoteAddress.First();
            if (firstDigit.Equals('0') || firstDigit.Equals('1'))
                return DataUnit.Bit;
            else if (firstDigit.Equals('3') || firstDigit.Equals('4'))
                return DataUnit.Word;
            else
                return DataUnit.Unknown;
        }

        /// <summary>
        /// 0x05, 0x06 and any unlisted code throw ArgumentException.
        /// </summary>
        public override DataUnit GetDataUnitByFunctionCode(ushort functionCode)
        {
            if (functionCode == (ushort)0x01 || functionCode == (ushort)0x02 || functionCode == (ushort)0x0F)
                return DataUnit.Bit;
            else if (functionCode == (ushort)0x03 || functionCode == (ushort)0x04 || functionCode == (ushort)0x10 || functionCode == (ushort)0x17)
                return DataUnit.Word;
            else
                throw new ArgumentException();
        }

        public override string GetAddressRangeDescription(bool showBitAddressIfSupported = true)
        {
            var integerMin = Intervals.Select(x => x.Min.Integer).Min();
            var integerMax = Intervals.Select(x => x.Max.Integer).Max();
            // D5 pads to at least five digits, so bounds 1 and 65535 give "#00001 - #65535"; the
            // table digit is not shown.
            return "#" + string.Format("{0:D5}", integerMin) + " - #" + string.Format("{0:D5}", integerMax);
        }

        // Function of addressInteger conversion
        // addressInteger = register's address number
        // addressDecimalPoint = Decimal of the register
        public override string GetDeviceAddressDescription(uint addressInteger, uint addressDecimalPoint, ushort functionCode)
        {
            // Worked: code 0x03 with address 1 gives "400001", and numbers above 99999 get more
            // than five digits. Codes without a branch, such as 0x05, 0x06 and 0x17, fall back to
            // the "#" prefix.
            if (functionCode.Equals((ushort)0x01) || functionCode.Equals((ushort)0x0F))
                return "0" + string.Format("{0:D5}", addressInteger);
            else if (functionCode.Equals(0x02))
                return "1" + string.Format("{0:D5}", addressInteger);
            else if (functionCode.Equals(0x04))
                return "3" + string.Format("{0:D5}", addressInteger);
            else if (functionCode.Equals((ushort)0x03) || functionCode.Equals((ushort)0x10))
                return "4" + string.Format("{0:D5}", addressInteger);
            else
                return "#" + string.Format("{0:D5}", addressInteger);
        }
    }
}
