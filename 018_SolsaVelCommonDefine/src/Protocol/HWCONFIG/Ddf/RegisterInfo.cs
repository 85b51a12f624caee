/*
 * Base description of one register type of a device: its class, data unit, exchange quantity
 * limits, read and write permissions and valid address intervals, plus the text form of its
 * addresses and ranges. Subclasses override the formatting and unit lookup for other notations,
 * and some blank RegisterNameAbbr after this constructor sets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;

namespace SolsaVel.Define.Protocol.HWCONFIG.Ddf
{
    public class RegisterInfo
    {
        public RegisterInfo(RegisterType type, RegisterClass regClass, DataType dataType, DataUnit unit, Quantity dataExchangeQuantity, bool isReadable, bool isWritable, IReadOnlyList<AddressInterval> addressIntervals)
        { 
            Type = type;
            ExchangeQuantity = dataExchangeQuantity;
            RegisterClass = regClass;
            DataType = dataType;
            _unit = unit;
            CanBeReadFromMaster = isReadable;
            CanBeWrittenByMaster = isWritable;
            Intervals = addressIntervals;
            // Only the last interval is consulted to decide decimal support; an empty list makes
            // Last() throw here.
            SupportsDecimalNumber = addressIntervals.Last().Max.Decimal > 0 ? true : false;
            // The prefix is the display name up to its first space, so a display name "D Register"
            // gives "D". With no space, or a space at index 0, the whole name is used.
            var separatorIndex = Type.GetDisplayName().IndexOf(" ");
            RegisterNameAbbr = (separatorIndex > 0) ? Type.GetDisplayName().Substring(0, separatorIndex) : Type.GetDisplayName();
        }

        public RegisterType Type { get; }

        public Quantity ExchangeQuantity { get; }

        public RegisterClass RegisterClass { get; }

        public DataType DataType { get; }

        public bool CanBeReadFromMaster { get; }

        public bool CanBeWrittenByMaster { get; }

        public bool SupportsDecimalNumber { get; }

        public string RegisterNameAbbr { get; protected set; }

        public IReadOnlyList<AddressInterval> Intervals { get; }//(min, min_dec, max, max_dec)

        private DataUnit _unit { get;}

        /// <summary>
        /// Ignores the argument and returns the unit given to the constructor; the six-digit
        /// subclass derives the unit instead.
        /// </summary>
        public virtual DataUnit GetDataUnitByAddress(string address)
        {
            return _unit;
        }

        public virtual DataUnit GetDataUnitByFunctionCode(ushort functionCode)
        {
            return _unit;
        }

        public virtual string GetAddressRangeDescription(bool showBitAddressIfSupported = true)
        {
            // Minimum and maximum are taken per part over all intervals, so the integer and
            // decimal bounds may come from different intervals. With prefix M and an interval 0.0
            // to 15.7 the text is "M0.0 - M15.7", or "M0 - M15" when the bit part is hidden.
            var integerMin = Intervals.Select(x => x.Min.Integer).Min();
            var decimalMin = Intervals.Select(x => x.Min.Decimal).Min().ToString();
            var integerMax = Intervals.Select(x => x.Max.Integer).Max();
            var decimalMax = Intervals.Select(x => x.Max.Decimal).Max().ToString();
            if (SupportsDecimalNumber & showBitAddressIfSupported)
                return RegisterNameAbbr + integerMin + "." + decimalMin + " - " + RegisterNameAbbr + integerMax + "." + decimalMax;
            else
                return RegisterNameAbbr + integerMin + " - " + RegisterNameAbbr + integerMax;
        }

        // Function of addressInteger conversion
        // addressInteger = register's address number
        // addressDecimalPoint = Decimal of the register
        public virtual string GetDeviceAddressDescription(uint addressInteger, uint addressDecimalPoint, ushort functionCode)
        {
            if(SupportsDecimalNumber)
                return RegisterNameAbbr + addressInteger + "." + addressDecimalPoint;
            else
                return RegisterNameAbbr + addressInteger;
        }
    }
}
