#region

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Option;
using PelreLin.DranoVel.Tag.Type;

#endregion

namespace PelreLin.DranoVel.CornerProgramming.Address
{
    /// <summary>
    ///     The address allocator class.
    /// </summary>
    public class CornerAddressManager : AddressManager
    {
       public event Func<string, BaseType> OnTryGetDataTypeFromAddressEvent;
        /// <summary>
        ///     Initializes a new instance of the <see cref="CornerAddressManager" /> class.
        /// </summary>
        public CornerAddressManager()
        : base()
        {
            
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="CornerAddressManager" /> class.
        /// </summary>
        /// <param name="addressOptionManager">
        ///     The address option manager.
        /// </param>
        public CornerAddressManager(IAddressOptionManager addressOptionManager)
            : base(addressOptionManager)
        {
        }

        /// <summary>
        /// The validate address format.
        /// </summary>
        /// <param name="addressString">
        /// The address string.
        /// </param>
        /// <param name="address">
        /// The address.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public override bool ValidateAddressFormat(string addressString, out Addressing address)
        {
            // The out value is reset first so every false return leaves it null.
            address = null;

            // Upper-casing before the checks means "%mx0.1" and "%MX0.1" give the same Addressing;
            // a null input stays null and is rejected by the next test.
            addressString = addressString?.ToUpper();
            if (string.IsNullOrWhiteSpace(addressString))
            {
                return false;
            }

            if (!string.IsNullOrEmpty(addressString))
            {
                // Only the leading '%' is checked here, so any text starting with '%' is accepted
                // and parsed; the full pattern test lives in IsCornerAddressing and is used only
                // by ValidateAddressFormatInTag.
                if (addressString.First().ToString() == "%")
                {
                    address = this.GetFromCornerAddressing(addressString);
                    // When a handler is attached, the data type it resolves overrides the size
                    // unit taken from the address letters, so "%M0" can end up sized as a WORD if
                    // the handler returns INT.
                    if (OnTryGetDataTypeFromAddressEvent!=null)
                    {
                        BaseType dataType = OnTryGetDataTypeFromAddressEvent(addressString);
                        if (dataType != null)
                        {
                            address.SizeUnit = this.CheckSizeUnit(dataType.ToString());
                        }
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Maps an IEC elementary type name to its storage unit. Names not listed fall to DWORD.
        /// </summary>
        private SizeUnit CheckSizeUnit(string typeString)
        {
            switch (typeString)
            {
                case "BOOL":
                    return SizeUnit.X;
                case "SINT":
                    return SizeUnit.B;
                case "INT":
                    return SizeUnit.W;
                case "DINT":
                    return SizeUnit.D;
                case "LINT":
                    return SizeUnit.L;
                case "USINT":
                    return SizeUnit.B;
                case "UINT":
                    return SizeUnit.W;
                case "UDINT":
                    return SizeUnit.D;
                case "ULINT":
                    return SizeUnit.L;
                case "REAL":
                    return SizeUnit.D;
                case "LREAL":
                    return SizeUnit.L;
                case "BYTE":
                    return SizeUnit.B;
                case "WORD":
                    return SizeUnit.W;
                case "DWORD":
                    return SizeUnit.D;
                case "LWORD":
                case "LTIME":
                case "LDATE":
                case "LTOD":
                case "LDT":
                    return SizeUnit.L;
                default:
                    return SizeUnit.D;
            }
        }

        /// <summary>
        /// The validate address format form tag.
        /// </summary>
        /// <param name="addressString">
        /// The address string.
        /// </param>
        /// <param name="address">
        /// The address.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public override bool ValidateAddressFormatInTag(string addressString, out Addressing address)
        {
            address = null;

            // 强制转换小写为大写
            addressString = addressString.ToUpper();
            if (this.IsCornerAddressing(addressString))
            {
                address = this.GetFromCornerAddressing(addressString);
                return true;
            }

            return false;
        }

        /// <summary>
        /// A bit index inside a byte is valid only from 0 to 7; "%MX3.8" fails here.
        /// </summary>
        private bool CheckByteBitRange(long bit)
        {
            if (bit < 0 || bit > 7)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks whether the offset of the address is within the range of the address info.
        /// </summary>
        /// <param name="addressInfo"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        private bool CheckAddressingIsWithRange(AddressInfo addressInfo, Addressing address)
        {
            // Only the first number, the byte or word offset, is range-checked; the bit part was
            // checked earlier by CheckByteBitRange.
            long offset = address.HierarchicalNumber[0];
            long byteSize = this.GetByteSize(address.SizeUnit, offset);
            // The range test gets the raw offset in the address's own unit, not the byte size
            // computed above.
            return addressInfo.IsWithinRange(Convert.ToString(offset), false);
        }

        private long GetByteSize(SizeUnit unit, long value)
        {
            long size;
            switch (unit)
            {
                case SizeUnit.X:
                    size = value;
                    break;
                case SizeUnit.B:
                    size = value;
                    break;
                case SizeUnit.W:
                    size = 2 * value;
                    break;
                case SizeUnit.D:
                    size = 4 * value;
                    break;
                case SizeUnit.L:
                    size = 8 * value;
                    break;
                default:
                    size = value;
                    break;
            }

            return size;
        }


        /// <summary>
        /// The validate device out of range.
        /// </summary>
        /// <param name="addressInfo">
        /// The address info.
        /// </param>
        /// <param name="address">
        /// The address.
        /// </param>
        /// <param name="addressString">
        /// The address string.
        /// </param>
        /// <param name="dataType">
        /// The data type.
        /// </param>
        /// <param name="isRetain">
        /// The is Retain.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        protected override bool ValidateDeviceOutOfRange(
            AddressInfo addressInfo,
            Addressing address,
            string addressString,
            BaseType dataType,
            bool isRetain)
        {
            //// we don't check device out of range here
            return false;
        }

        /// <summary>
        /// The validate address range.
        /// </summary>
        /// <param name="addressInfo">
        /// The address info.
        /// </param>
        /// <param name="address">
        /// The address.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        protected override bool ValidateAddressRange(AddressInfo addressInfo, Addressing address, bool? isRetain = false)
        {

            // One number such as "%MW10" must be a non-bit unit; two numbers such as "%MX10.3"
            // must be a bit address. Any other shape, including a bit address with no bit part or
            // three numbers, is out of range.
            int length = address.HierarchicalNumber.Count;

            if (length == 1)
            {
                if (address.SizeUnit != SizeUnit.X)
                {
                    return this.CheckAddressingIsWithRange(addressInfo, address);
                }
            }
            else if (length == 2)
            {
                if (address.SizeUnit == SizeUnit.X && this.CheckByteBitRange(address.HierarchicalNumber[1]))
                {
                    return this.CheckAddressingIsWithRange(addressInfo, address);
                }
            }

            return false;
        }

        /// <summary>
        /// The get from corner address string.
        /// </summary>
        /// <param name="addressString">
        /// The address string.
        /// </param>
        /// <returns>
        /// The <see cref="Addressing"/>.
        /// </returns>
        protected Addressing GetFromCornerAddressing(string addressString)
        {
            Addressing addressing = new CornerAddressing(addressString);

            // get location value
            Match matchLocation = Regex.Match(addressString, @"[iqmdrIQMDR][xbwdlXBWDL]");
            // Takes the first run of digits with an optional ".digits" part, so "%MX12.5" gives
            // "12.5" and the split below yields 12 and 5.
            Match matchValue = Regex.Match(addressString, @"[0-9]+(\.[0-9]+)?");
            // When there is no location/size pair, such as "%M10", Location becomes an empty
            // string and the size defaults to BIT.
            addressing.Location = matchLocation.Value;

            // get size unit
            if (matchLocation.Success)
            {
                // The second character of the match is the size letter (X, B, W, D or L). It is
                // upper-cased to match the SizeUnit enum member names, so X must parse to
                // SizeUnit.X.
                string sizeUnit = matchLocation.Value.Substring(1, 1);
                addressing.SizeUnit = (SizeUnit)Enum.Parse(typeof(SizeUnit), sizeUnit.ToUpper());
            }
            else
            {
                addressing.SizeUnit = SizeUnit.X;
            }

            // get value
            string[] valueArray = matchValue.Value.Split('.');
            foreach (string valueString in valueArray)
            {
                // Skips the empty piece that Split returns when nothing matched.
                if (valueString != string.Empty)
                {
                    addressing.HierarchicalNumber.Add(Convert.ToInt64(valueString));
                }
            }

            return addressing;
        }

        /// <summary>
        /// The is corner addressing.
        /// </summary>
        /// <param name="addressString">
        /// The address string.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        private bool IsCornerAddressing(string addressString)
        {
            string pattern = @"^%[iqmdrIQMDR][xbwdlXBWDL]?[0-9]+(\.[0-9]+)?$";

            return Regex.Match(addressString, pattern).Success;
        }

        /// <summary>
        /// The try get variable address next validate.
        /// </summary>
        /// <param name="addressing">
        /// The addressing.
        /// </param>
        /// <param name="address">
        /// The address.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public override bool TryGetVarAddressNextValidate(Addressing addressing, out string address)
        {
            // move to use address
            addressing.MoveToNextAddress();

            AddressInfo addressInfo;
            if (this.TryGetAddressInfo(addressing.Location, out addressInfo))
            {
                // The walk stops at the first address that fails ValidateAddressRange, so it never
                // leaves the allocatable range of the location.
                while (this.ValidateAddressRange(addressInfo, addressing, false))
                {
                    // if find a valight address, and it's not used, then return it
                    if (this.IsValidUserKeyinVarAddressInTag(addressing.ToString(), false))
                    {
                        address = addressing.ToString();
                        return true;
                    }

                    addressing.MoveToNextAddress();
                }
            }

            address = string.Empty;
            return false;
        }

        /// <summary>
        /// The try get variable address prev validate.
        /// </summary>
        /// <param name="addressing">
        /// </param>
        /// <param name="address">
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public override bool TryGetVarAddressPrevValidate(Addressing addressing, out string address)
        {
            // This mirrors the forward search: the first address looked at is the one just before
            // the given one.
            addressing.MoveToPrevAddress();

            AddressInfo addressInfo;
            if (this.TryGetAddressInfo(addressing.Location, out addressInfo))
            {
                while (this.ValidateAddressRange(addressInfo, addressing,false))
                {
                    if (this.IsValidUserKeyinVarAddressInTag(addressing.ToString(), false))
                    {
                        address = addressing.ToString();
                        return true;
                    }

                    addressing.MoveToPrevAddress();
                }
            }

            address = string.Empty;
            return false;
        }

        /// <summary>
        /// The is address allocate.
        /// </summary>
        /// <param name="addressInfo">
        /// The address info.
        /// </param>
        /// <param name="addressing">
        /// The addressing.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public override bool IsSystemAllocateAddress(AddressInfo addressInfo, Addressing addressing)
        {
            // Returns true as soon as any allocatable range holds the address length once it is
            // converted to the range's unit. A length that is not an integer skips every range.
            foreach (Range range in addressInfo.RangeCollection)
            {
                int lenght;
                // Length is scaled up when the address unit is larger than the range unit. For
                // example, a WORD length of 5 against a BYTE range becomes 10.
                if (int.TryParse(addressing.Length, out lenght))
                {
                    if (((addressInfo.SizeUnit == SizeUnit.X || addressInfo.SizeUnit == SizeUnit.B)
                        && addressing.SizeUnit == SizeUnit.W)
                        || (addressInfo.SizeUnit == SizeUnit.W && addressing.SizeUnit == SizeUnit.D)
                        || (addressInfo.SizeUnit == SizeUnit.D && addressing.SizeUnit == SizeUnit.L))
                    {
                        //// Bit or byte to word, length * 2
                        //// word to double word, length * 2
                        //// double word to LWORD, length * 2
                        lenght *= 2;
                    }
                    else if (((addressInfo.SizeUnit == SizeUnit.X || addressInfo.SizeUnit == SizeUnit.B)
                        && addressing.SizeUnit == SizeUnit.D)
                        || (addressInfo.SizeUnit == SizeUnit.W && addressing.SizeUnit == SizeUnit.L))
                    {
                        //// Bit or byte to double word, length * 4
                        //// word to LWORD, length * 4
                        lenght *= 4;
                    }
                    else if (addressInfo.SizeUnit == SizeUnit.X || addressInfo.SizeUnit == SizeUnit.B)
                    {
                        if (addressing.SizeUnit == SizeUnit.L)
                        {
                            //// bit or byte to LWORD, length * 8
                            lenght *= 8;
                        }
                    }
                    // Length is scaled down when the address unit is smaller, using integer
                    // division, so 5 bytes against a WORD range becomes 2.
                    if ((addressInfo.SizeUnit == SizeUnit.W && (addressing.SizeUnit == SizeUnit.X || addressing.SizeUnit == SizeUnit.B))
                        //// Word(compile unit) to byte, length / 2
                        //// Dword to word, length / 2
                        //// LWORD to DWORD, length / 2
                        || ((addressInfo.SizeUnit == SizeUnit.D && addressing.SizeUnit == SizeUnit.W)
                        || (addressInfo.SizeUnit == SizeUnit.L && addressing.SizeUnit == SizeUnit.D)))
                    {

                        //// divide 2  for check
                        lenght /= 2;
                    }
                    else if ((addressInfo.SizeUnit == SizeUnit.D && (addressing.SizeUnit == SizeUnit.X || addressing.SizeUnit == SizeUnit.B))
                        //// DWORD to byte or bit, length / 4
                        //// LWORD to word , length / 4
                        || (addressInfo.SizeUnit == SizeUnit.L && addressing.SizeUnit == SizeUnit.W))
                    {

                        //// divide 4  for check
                        lenght /= 4;
                    }
                    else if (addressInfo.SizeUnit == SizeUnit.L) // LWORD to byte, length /8
                    {
                        if (addressing.SizeUnit == SizeUnit.X
                            || addressing.SizeUnit == SizeUnit.B)
                        {

                            lenght /= 8;
                        }
                    }

                    if (range.LowerBound <= lenght && range.UpperBound >= lenght && range.IsAllocatable)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The is monitorable address.
        /// </summary>
        /// <param name="addressString">
        /// The address string.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public override bool IsMonitorableAddress(string addressString)
        {
            if (addressString == null)
            {
                return false;
            }


            // Any string containing '%' counts as monitorable without further parsing; other
            // non-empty text passes only if it is a constant.
            if (addressString != string.Empty && addressString.Contains('%'))
            {
                return true;
            }


            if (addressString != string.Empty && Programming.Utility.Conversion.Utilities.IsConstants(addressString))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the AddressLocationList.
        /// </summary>
        public override ObservableCollection<string> AddressLocationList
        {
            get
            {
                // Built once on first access and cached. Later changes to AddressDictionary are
                // not reflected until the field is cleared.
                if (this.addressLocationList == null)
                {
                    this.addressLocationList = new ObservableCollection<string>();
                    if (this.AddressDictionary != null)
                    {
                        foreach (AddressInfo addressInfo in this.AddressDictionary.Values)
                        {
                            if (addressInfo.UserAvailable && addressInfo.VariableReferenceAddress)
                            {
                                this.addressLocationList.Add(addressInfo.Location);
                            }
                        }
                    }
                }

                return this.addressLocationList;
            }
        }

        /// <summary>
        /// Gets the EipAddressLocationList.
        /// </summary>
        public override ObservableCollection<string> EipAddressLocationList
        {
            get
            {
                // Cached the same way as AddressLocationList, filtered on EIP reference.
                if (this.eipAddressLocationList == null)
                {
                    this.eipAddressLocationList = new ObservableCollection<string>();
                    if (this.AddressDictionary != null)
                    {
                        foreach (AddressInfo addressInfo in this.AddressDictionary.Values)
                        {
                            if (addressInfo.UserAvailable && addressInfo.IsReferenceAddressInEipTable)
                            {
                                this.eipAddressLocationList.Add(addressInfo.Location);
                            }
                        }
                    }
                }

                return this.eipAddressLocationList;
            }
        }

        /// <summary>
        /// Gets the DutAddressLocationList.
        /// </summary>
        public override ObservableCollection<string> DutAddressLocationList
        {
            get
            {
                // Cached the same way, filtered on locations that allow DUTs.
                if (this.dutAddressLocationList == null)
                {
                    this.dutAddressLocationList = new ObservableCollection<string>();
                    if (this.AddressDictionary != null)
                    {
                        foreach (AddressInfo addressInfo in this.AddressDictionary.Values)
                        {
                            if (addressInfo.UserAvailable && addressInfo.IsAllowDut)
                            {
                                this.dutAddressLocationList.Add(addressInfo.Location);
                            }
                        }
                    }
                }

                return this.dutAddressLocationList;
            }
        }


        /// <summary>
        /// The can address be trigger.
        /// </summary>
        /// <param name="addressString">
        /// The address string.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public override bool CanAddressBeTrigger(string addressString)
        {
            return false;
        }

        /// <summary>
        /// The can address be forced on and off.
        /// </summary>
        /// <param name="addressString">
        /// The address string.
        /// </param>
        /// <returns>
        /// The <see cref="bool"/>.
        /// </returns>
        public override bool CanAddressBeForceOnAndOff(string addressString)
        {
            return false;
        }

        private ObservableCollection<string> addressLocationList;
        private ObservableCollection<string> eipAddressLocationList;
        private ObservableCollection<string> dutAddressLocationList;

    }
}
