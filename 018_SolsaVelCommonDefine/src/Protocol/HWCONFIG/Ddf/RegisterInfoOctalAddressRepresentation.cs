/*
 * Shows register addresses in octal and keeps the prefix that the base constructor derives from
 * the display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Define.Enum;

namespace SolsaVel.Define.Protocol.HWCONFIG.Ddf
{
    public sealed class RegisterInfoOctalAddressRepresentation : RegisterInfo
    {
        public RegisterInfoOctalAddressRepresentation(RegisterType type, RegisterClass regClass, DataType dataType, DataUnit unit, Quantity dataExchangeQuantity, bool isReadable, bool isWritable, IReadOnlyList<AddressInterval> addressIntervals) : base(type, regClass, dataType, unit, dataExchangeQuantity, isReadable, isWritable, addressIntervals)
        {

        }

        public override string GetAddressRangeDescription(bool showBitAddressIfSupported = true)
        {
            var integerMin = Intervals.Select(x => x.Min.Integer).Min();
            var integerMax = Intervals.Select(x => x.Max.Integer).Max();
            // With prefix X and bounds 0 and 255 the text is "(Octal) X0 - X377"; the bit part and
            // the flag are ignored.
            return "(Octal) " + RegisterNameAbbr + Convert.ToString(integerMin, 8) + " - " + RegisterNameAbbr + Convert.ToString(integerMax, 8);
        }

        // Function of addressInteger conversion
        //Convert addressInteger = register's address number Decimal to Octal
        public override string GetDeviceAddressDescription(uint addressInteger, uint addressDecimalPoint, ushort functionCode)
        {
            // Address 8 with prefix X gives "X10"; the decimal part and the function code do not
            // affect the result.
            return RegisterNameAbbr + Convert.ToString(addressInteger, 8);
        }
    }
}
