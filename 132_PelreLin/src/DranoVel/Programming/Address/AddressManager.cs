/*
 * Serves as the base for a device's address validation. It holds the location table keyed by
 * location name, taken from an IAddressOptionManager when one is given. It answers whether an
 * address string may be used, monitored, triggered, set or forced, whether it is retained, and
 * whether it counts as a special register. Nearly every public check uppercases the text and
 * parses it through the abstract ValidateAddressFormat or ValidateAddressFormatInTag. It then
 * looks the parsed Location up in the dictionary, tests the AddressInfo flags and group support,
 * and ends in the abstract ValidateAddressRange. Derived classes supply parsing and range rules;
 * this class adds octal/decimal conversion for octal-display locations, cached location lists per
 * table kind, and retain text built after raising AssignRetainRangeEvent.
 */
using PelreLin.DranoVel.Utility;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DranoVel.Programming.Address.Option;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;

namespace PelreLin.DranoVel.Programming.Address
{
    /// <summary>
    /// MEF exports it under AddressManager with NonShared creation, so each import receives its own
    /// instance rather than a shared one.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(AddressManager))]
    public abstract class AddressManager : IDevicAddrOption
    {
        public Action<string> OpenRegisterUsageView;

        #region Channel Setting variable

        /// <summary>
        /// Set only by the constructor that takes an option manager; with the parameterless
        /// constructor it stays null.
        /// </summary>
        private IAddressOptionManager addressOptionManager;

        #endregion

        /// <summary>
        /// Maps location name to AddressInfo. The default instance ignores case when comparing
        /// keys; the option manager constructor replaces it with the manager's dictionary and
        /// whatever comparer that dictionary has.
        /// </summary>
        private Dictionary<string, AddressInfo> addressDictionary = new Dictionary<string, AddressInfo>(StringComparer.OrdinalIgnoreCase);

        private List<AddressInfo> addressInfoList = new List<AddressInfo>();

        /// <summary>
        /// The five location lists are built lazily on first read from the dictionary and then
        /// cached; entries added to the dictionary later do not appear in a list that is already
        /// built.
        /// </summary>
        private ObservableCollection<string> addressLocationList;

        private ObservableCollection<string> eipAddressLocationList;

        private ObservableCollection<string> opcuaAddressLocationList;

        private ObservableCollection<string> cAddressLocationList;

        private ObservableCollection<string> dutAddressLocationList;

        private ObservableCollection<SizeUnit> sizeUnitList = new ObservableCollection<SizeUnit>();

        private AddressCommentManager addressCommentManager;

        private bool isIecAddress;

        protected AddressManager()
        {
        }

        protected AddressManager(IAddressOptionManager addressOptionManager)
        {
            this.addressOptionManager = addressOptionManager;
            this.AddressDictionary = addressOptionManager.AddressDictionary;
            this.AddressInfoList = addressOptionManager.AddressInfoList;
            this.isIecAddress = addressOptionManager.IsIecAddress;
            // Nullable, so a manager that leaves it null is distinguishable from one that sets it
            // false.
            HasEIP_TAG_XYWEnable = addressOptionManager.HasEIP_TAG_XYWEnable;
        }

        public IAddressOptionManager AddressOptionManager => addressOptionManager;

        /// <summary>
        /// Gets or sets the address dictionary
        /// </summary>
        public Dictionary<string, AddressInfo> AddressDictionary
        {
            get { return addressDictionary; }
            set
            {
                if (addressDictionary != null)
                {
                    addressDictionary = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the address info list
        /// </summary>
        public List<AddressInfo> AddressInfoList
        {
            get { return addressInfoList; }
            set
            {
                if (addressInfoList != null)
                {
                    addressInfoList = value;
                }
            }
        }

        public bool IsIecAddress { get => isIecAddress; }

        public bool? HasEIP_TAG_XYWEnable { get; set; }

        /// <summary>
        /// Gets the address location list
        /// </summary>
        public virtual ObservableCollection<string> AddressLocationList
        {
            // Lists the locations whose AddressInfo has VariableReferenceAddress set, in
            // dictionary enumeration order. TryGetRetainRange walks this list, so only those
            // locations contribute retain text.
            get
            {
                if (this.addressLocationList == null)
                {
                    this.addressLocationList = new ObservableCollection<string>();
                    if (this.AddressDictionary != null)
                    {
                        foreach (AddressInfo addressInfo in this.AddressDictionary.Values)
                        {
                            if (addressInfo.VariableReferenceAddress)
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
        /// Uses the same lazy pattern, filtered by IsReferenceAddressInEipTable. The OPC UA, C and
        /// DUT lists below differ only in the flag they test: IsReferenceAddressInOpcuaTable,
        /// IsReferenceAddressInCTable and IsAllowDut.
        /// </summary>
        public virtual ObservableCollection<string> EipAddressLocationList
        {
            get
            {
                if (this.eipAddressLocationList == null)
                {
                    this.eipAddressLocationList = new ObservableCollection<string>();
                    if (this.AddressDictionary != null)
                    {
                        foreach (AddressInfo addressInfo in this.AddressDictionary.Values)
                        {
                            if (addressInfo.IsReferenceAddressInEipTable)
                            {
                                this.eipAddressLocationList.Add(addressInfo.Location);
                            }
                        }
                    }
                }

                return this.eipAddressLocationList;
            }
        }

        public ObservableCollection<string> OpcuaAddressLocationList
        {
            get
            {
                if (this.opcuaAddressLocationList == null)
                {
                    this.opcuaAddressLocationList = new ObservableCollection<string>();
                    if (this.AddressDictionary != null)
                    {
                        foreach (AddressInfo addressInfo in this.AddressDictionary.Values)
                        {
                            if (addressInfo.IsReferenceAddressInOpcuaTable)
                            {
                                this.opcuaAddressLocationList.Add(addressInfo.Location);
                            }
                        }
                    }
                }

                return this.opcuaAddressLocationList;
            }
        }

        public ObservableCollection<string> CAddressLocationList
        {
            get
            {
                if (this.cAddressLocationList == null)
                {
                    this.cAddressLocationList = new ObservableCollection<string>();
                    if (this.AddressDictionary != null)
                    {
                        foreach (AddressInfo addressInfo in this.AddressDictionary.Values)
                        {
                            if (addressInfo.IsReferenceAddressInCTable)
                            {
                                this.cAddressLocationList.Add(addressInfo.Location);
                            }
                        }
                    }
                }

                return this.cAddressLocationList;
            }
        }

        public virtual ObservableCollection<string> DutAddressLocationList
        {
            get
            {
                if (this.dutAddressLocationList == null)
                {
                    this.dutAddressLocationList = new ObservableCollection<string>();
                    if (this.AddressDictionary != null)
                    {
                        foreach (AddressInfo addressInfo in this.AddressDictionary.Values)
                        {
                            if (addressInfo.IsAllowDut)
                            {
                                this.dutAddressLocationList.Add(addressInfo.Location);
                            }
                        }
                    }
                }

                return this.dutAddressLocationList;
            }
        }

        /// <inheritdoc/>
        public bool CanAddressBeSetOnAndOff(string addressString)
        {
            // Null gives false, and the text is uppercased before parsing. The address fails when
            // it carries a Decoration or BitsAggregation, when its location is unknown or lacks
            // CanSetOnAndOff, or when its size unit is anything but None, XW or XD; otherwise the
            // range check runs with isRetain null. CanAddressBeTrigger and
            // CanAddressBeForceOnAndOff follow the same steps with CanTrigger and
            // CanForceOnAndOff.
            if (addressString == null)
            {
                return false;
            }

            addressString = addressString.ToUpper();
            Addressing addressing = null;
            if (this.ValidateAddressFormat(addressString, out addressing))
            {
                AddressInfo addressInfo = null;
                if (addressing.Decoration != null || addressing.BitsAggregation != null)
                {
                    return false;
                }

                if (this.addressDictionary.TryGetValue(addressing.Location, out addressInfo) && addressInfo.CanSetOnAndOff)
                {
                    if (addressing.SizeUnit != SizeUnit.None && addressing.SizeUnit != SizeUnit.XW && addressing.SizeUnit != SizeUnit.XD)
                    {
                        return false;
                    }

                    return this.ValidateAddressRange(addressInfo, addressing, null);
                }
            }

            return false;
        }

        /// <summary>
        /// To determine the addressString can be triggered
        /// </summary>
        /// <param name="addressString">Address String</param>
        public virtual bool CanAddressBeTrigger(string addressString)
        {
            if (addressString == null)
            {
                return false;
            }

            addressString = addressString.ToUpper();
            Addressing addressing = null;
            if (this.ValidateAddressFormat(addressString, out addressing))
            {
                AddressInfo addressInfo = null;
                if (addressing.Decoration != null || addressing.BitsAggregation != null)
                {
                    return false;
                }

                if (this.addressDictionary.TryGetValue(addressing.Location, out addressInfo) && addressInfo.CanTrigger)
                {
                    if (addressing.SizeUnit != SizeUnit.None && addressing.SizeUnit != SizeUnit.XW && addressing.SizeUnit != SizeUnit.XD)
                    {
                        return false;
                    }

                    return this.ValidateAddressRange(addressInfo, addressing, null);
                }
            }

            return false;
        }

        /// <summary>
        /// Whether address can be force
        /// </summary>
        /// <param name="addressString">The address string.</param>
        /// <returns>The <see cref="bool"/></returns>
        public virtual bool CanAddressBeForceOnAndOff(string addressString)
        {
            if (addressString == null)
            {
                return false;
            }

            addressString = addressString.ToUpper();
            Addressing addressing = null;
            if (this.ValidateAddressFormat(addressString, out addressing))
            {
                AddressInfo addressInfo = null;
                if (addressing.Decoration != null || addressing.BitsAggregation != null)
                {
                    return false;
                }

                if (this.addressDictionary.TryGetValue(addressing.Location, out addressInfo) && addressInfo.CanForceOnAndOff)
                {
                    if (addressing.SizeUnit != SizeUnit.None && addressing.SizeUnit != SizeUnit.XW && addressing.SizeUnit != SizeUnit.XD)
                    {
                        return false;
                    }

                    return this.ValidateAddressRange(addressInfo, addressing, null);
                }
            }

            return false;
        }

        #region abstract

        /// <summary>
        /// Tries to get the next valid variable address
        /// </summary>
        /// <param name="addressing">The addressing.</param>
        /// <param name="address">The address. </param>
        /// <returns>Whether a valid address was found</returns>
        public abstract bool TryGetVarAddressNextValidate(Addressing addressing, out string address);

        public abstract bool TryGetVarAddressPrevValidate(Addressing addressing, out string address);

        /// <summary>
        /// Parses code-side address text into an Addressing, and the code-side checks start here.
        /// The Tag variant is used instead by the InTag checks, IsDeviceOutOfRange and
        /// TryGetRangeList.
        /// </summary>
        public abstract bool ValidateAddressFormat(string addressString, out Addressing address);

        public abstract bool ValidateAddressFormatInTag(string addressString, out Addressing address);

        protected abstract bool ValidateDeviceOutOfRange(AddressInfo addressInfo, Addressing address, string addressString, BaseType dataType, bool isRetain);

        /// <summary>
        /// The code-side checks call it with isRetain null and the tag checks call it with true or
        /// false; the derived class gives each value its meaning.
        /// </summary>
        protected abstract bool ValidateAddressRange(AddressInfo addressInfo, Addressing address, bool? isRetain = false);
        #endregion

        /// <summary>
        /// Invoked when on get data type from address event.
        /// </summary>
        public event Func<string, BaseType> OnTryGetDataTypeFromAddressEvent;

        /// <summary>
        /// Invoked when the assign retain range is event
        /// </summary>
        public event Action AssignRetainRangeEvent;

        /// <summary>
        /// Returns null when nobody has subscribed; with several subscribers, the Func delegate
        /// yields the last handler's result.
        /// </summary>
        public BaseType TryGetDataTypeFromAddressEvent(string iecAddress)
        {
            if (this.OnTryGetDataTypeFromAddressEvent != null)
            {
                return this.OnTryGetDataTypeFromAddressEvent.Invoke(iecAddress);
            }
            return null;
        }

        /// <summary>
        /// When fire the assign retain range.
        /// </summary>
        public void AssignRetainRange()
        {
            if (this.AssignRetainRangeEvent != null)
            {
                this.AssignRetainRangeEvent();
            }
        }

        /// <summary>
        /// Try to get the retain ranges from all device register.
        /// </summary>
        /// <param name="retainText">The retain range text</param>
        /// <returns>Return true when get one more retain ranges</returns>
        public bool TryGetRetainRange(out string retainText)
        {
            retainText = null;
            // Handlers of AssignRetainRangeEvent run first, so the IsRetained flags read below
            // reflect whatever they set.
            this.AssignRetainRange();
            // Only locations in AddressLocationList, those with VariableReferenceAddress, are
            // visited. Each retained range adds location, lower bound and upper bound separated by
            // COMMA and ended by SEMICOLON. Location R with retained ranges 0 to 9 and 20 to 29
            // gives "R,0,9;R,20,29;" before the trim.
            foreach (string location in this.AddressLocationList)
            {
                AddressInfo addressInfo;
                if (this.TryGetAddressInfo(location, out addressInfo))
                {
                    foreach (Range range in addressInfo.RangeCollection.Where(x => x.IsRetained))
                    {
                        retainText += location + Constants.Character.COMMA + range.LowerBound.ToString() + Constants.Character.COMMA + range.UpperBound.ToString() + Constants.Character.SEMICOLON;
                    }
                }
            }

            // retainText stays null when no retained range exists. The trailing separator is
            // trimmed only when something was appended, and the result is true only for non-empty
            // text.
            if (retainText != null)
            {
                retainText = retainText.TrimEnd(Constants.Character.SEMICOLON);
            }

            return !string.IsNullOrEmpty(retainText);
        }

        public bool HasAtPos(string str, out int atPos)
        {
            // atPos is -1 for null text or when the AT marker is absent; otherwise it is the
            // marker's first index.
            atPos = -1;
            if (str == null)
            {
                return false;
            }

            return (atPos = str.IndexOf(Constants.Address.AT)) != -1;
        }

    #region addressInfo

        public bool TryGetAddressInfo(string location, out AddressInfo addressInfo)
        {
            return this.addressDictionary.TryGetValue(location, out addressInfo);
        }

    #endregion addressInfo

        #region Oct conversion

        /// <summary>
        /// Reads the decimal digits of LengthNumber as an octal number and splits the result into a
        /// word number and a bit within it, at 16 bits per word. For LengthNumber 25 the octal
        /// value is 21, giving word 1 and bit 5, so the result is Location + "1" + DOT + "5". Any
        /// suffix from the AT marker onward is kept as written. The digits must be 0 to 7, since
        /// Convert.ToInt32 with base 8 throws on others.
        /// </summary>
        private string ConvertRegisterOctToDecimal(string addressString, Addressing address)
        {
            int atPos;
            string subStr = "";
            if ((atPos = addressString.IndexOf(Constants.Address.AT)) != -1)
            {
                subStr = addressString.Substring(atPos, addressString.Length - atPos);
            }

            int octAddress = Convert.ToInt32(address.LengthNumber.ToString(), 8); // Convert 8 Scale to 10  Scale
            // atPos is reused here to hold the word number, not a position.
            atPos = octAddress / 16;
            int decimalPlaceValue = octAddress % 16;
            return address.Location + atPos.ToString() + Constants.Character.DOT + decimalPlaceValue.ToString() + subStr;
        }

        /// <summary>
        /// Reverses the octal split: the word Length times 16 plus the bit (0 when there is none)
        /// is written in octal. Word 1 bit 5 gives 21, written as "25", so the result is Location +
        /// "25" plus any AT suffix.
        /// </summary>
        private string ConvertRegisterDecimalToOct(string addressString, Addressing address)
        {
            int atPos;
            string subStr = "";
            if ((atPos = addressString.IndexOf(Constants.Address.AT)) != -1)
            {
                subStr = addressString.Substring(atPos, addressString.Length - atPos);
            }

            atPos = Convert.ToInt32(address.Length);
            int decimalPlaceValue = string.IsNullOrEmpty(address.DecimalPlaceValue) ? 0 : Convert.ToInt32(address.DecimalPlaceValue);
            int decimalAddress = atPos * 16 + decimalPlaceValue;

            return address.Location + Convert.ToString(decimalAddress, 8) + subStr;
        }

        public bool IsDeviceDisplayOct(string addressString, ref Addressing addressing)
        {
            // Returns true only when the uppercased text parses and its location is known and
            // flagged IsDeviceDisplayOct. For non-null text, addressing receives whatever the
            // parser produced regardless of the answer, and callers reuse it.
            if (addressString != null)
            {
                addressString = addressString.ToUpper();
                AddressInfo addressInfo = null;
                if (this.ValidateAddressFormat(addressString, out addressing))
                {
                    if (this.addressDictionary.TryGetValue(addressing.Location, out addressInfo) && addressInfo.IsDeviceDisplayOct)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// These two wrappers convert only for octal-display locations and return the text
        /// unchanged otherwise.
        /// </summary>
        public string ConvertRegisterOctToDecimalIfNeed(string addressString)
        {
            Addressing addressing = null;
            if (this.IsDeviceDisplayOct(addressString, ref addressing))
            {
                return this.ConvertRegisterOctToDecimal(addressString, addressing);
            }

            return addressString;
        }

        public string ConvertRegisterDecimalToOctIfNeed(string addressString)
        {
            Addressing addressing = null;
            if (this.IsDeviceDisplayOct(addressString, ref addressing))
            {
                return this.ConvertRegisterDecimalToOct(addressString, addressing);
            }

            return addressString;
        }

        /// <summary>
        /// These overloads skip the IsDeviceDisplayOct check and do not uppercase the text; they
        /// convert any address that parses.
        /// </summary>
        public string ConvertRegisterOctToDecimal(string address)
        {
            Addressing addressing;
            if (this.ValidateAddressFormat(address, out addressing))
            {
                return this.ConvertRegisterOctToDecimal(address, addressing);
            }
            return address;
        }

        public string ConvertRegisterDecimalToOct(string address)
        {
            Addressing addressing;
            if (this.ValidateAddressFormat(address, out addressing))
            {
                return this.ConvertRegisterDecimalToOct(address, addressing);
            }

            return address;
        }

        #endregion Oct conversion
        /// <summary>
        /// Determines whether the specified address string is valid address
        /// </summary>
        /// <param name="addressString">The address string.</param><returns><c>true</c> if the specified address string is valid address; otherwise, <c>false</c>.</returns>
        public bool IsValidAddress(string addressString)
        {
            // Unlike the monitor and set checks, a Decoration is allowed here; a BitsAggregation
            // is refused only when the location has a size unit other than None. The group must be
            // supported, and the range check runs with isRetain null.
            Addressing addressing = null;
            if (addressString != null)
            {
                addressString = addressString.ToUpper();
                AddressInfo addressInfo = null;
                if (this.ValidateAddressFormat(addressString, out addressing) && this.addressDictionary.TryGetValue(addressing.Location, out addressInfo))
                {
                    // Part is NotSupport multiple item type eg. W10/10
                    if (addressing.BitsAggregation != null && addressInfo.SizeUnit != SizeUnit.None)
                    {
                        return false;
                    }

                    if (this.ValidateAddressGroup(addressInfo, addressing))
                    {
                        return this.ValidateAddressRange(addressInfo, addressing, null);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Validates the name event handler.
        /// </summary>
        /// <param name="sender">The sender.</param><param name="e">The <see cref="ValidateNameEventArgs"/> instance containing the event data.</param>
        public void ValidateNameEventHandler(object sender, ValidateNameEventArgs e)
        {
            // The flag is set when the name parses as a valid device address, so a name that reads
            // as an address is reported as not valid.
            if (this.IsValidAddress(e.Name))
            {
                e.IsNotValid = true;
            }
        }

        /// <summary>
        /// To determine the addressString can be monitored
        /// </summary>
        /// <param name="addressString">Address String</param>
        public virtual bool IsMonitorableAddress(string addressString)
        {
            // Rejects every Decoration and BitsAggregation outright, then requires a known
            // location with Monitorable set and group support before the range check with isRetain
            // null.
            if (addressString == null)
            {
                return false;
            }

            addressString = addressString.ToUpper();

            Addressing addressing = null;
            if (this.ValidateAddressFormat(addressString, out addressing))
            {
                AddressInfo addressInfo = null;

                // Part is NotSupport Reference,Ref+Index,Index+Ref
                if (addressing.Decoration != null || addressing.BitsAggregation != null)
                {
                    return false;
                }

                if (this.addressDictionary.TryGetValue(addressing.Location, out addressInfo) && addressInfo.Monitorable && this.ValidateAddressGroup(addressInfo, addressing))
                {
                    return this.ValidateAddressRange(addressInfo, addressing, null);
                }
            }

            return false;
        }

        /// <summary>
        /// determine weather a variable address is valid in code
        /// </summary>
        /// <param name="addressString">
        /// The address String.
        /// </param>
        public virtual bool IsValidUserKeyinVarAddressInCode(string addressString)
        {
            // Empty text fails before parsing. Apart from the location needing UserAvailable, the
            // rules match IsValidAddress, including refusing a BitsAggregation on a location with
            // a size unit.
            if (addressString == null)
            {
                return false;
            }

            addressString = addressString.ToUpper();
            Addressing addressing = null;
            if (addressString != string.Empty && this.ValidateAddressFormat(addressString, out addressing))
            {
                AddressInfo addressInfo = null;
                if (this.addressDictionary.TryGetValue(addressing.Location, out addressInfo) && addressInfo.UserAvailable)
                {
                    // Part is NotSupport multiple item type eg. W10/10
                    if (addressing.BitsAggregation != null && addressInfo.SizeUnit != SizeUnit.None)
                    {
                        return false;
                    }

                    if (this.ValidateAddressGroup(addressInfo, addressing))
                    {
                        return this.ValidateAddressRange(addressInfo, addressing, null);
                    }
                }
            }

            return false;
        }

        public bool IsDeviceOutOfRange(string addressString, BaseType dataType, bool isRetain = false)
        {
            addressString = addressString.ToUpper();
            Addressing addressing = null;
            // Uses the tag parser and returns the derived class's verdict for known locations;
            // unknown locations and unparsable text count as not out of range.
            if (this.ValidateAddressFormatInTag(addressString, out addressing))
            {
                AddressInfo addressInfo = null;
                if (this.addressDictionary.TryGetValue(addressing.Location, out addressInfo))
                {
                    if (this.ValidateDeviceOutOfRange(addressInfo, addressing, addressString, dataType, isRetain))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public bool IsValidVarAddressInTag(string addressString, bool bIsNeedToCheckRetainRange, bool isRetain = false)
        {
            if (addressString == null)
            {
                return false;
            }

            addressString = addressString.ToUpper();
            Addressing addressing = null;
            if (this.ValidateAddressFormatInTag(addressString, out addressing))
            {
                // When no retain check is wanted, a parsable address is enough, and the location
                // is not even looked up.
                if (!bIsNeedToCheckRetainRange)
                {
                    return true;
                }

                AddressInfo addressInfo = null;
                // isRetain is passed as true or false, never null, so the range check is asked
                // about one retain status only.
                if (this.addressDictionary.TryGetValue(addressing.Location, out addressInfo) && this.ValidateAddressGroup(addressInfo, addressing))
                {
                    if (isRetain)
                    {
                        return this.ValidateAddressRange(addressInfo, addressing, true);
                    }
                    else
                    {
                        return this.ValidateAddressRange(addressInfo, addressing, false);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// whether a user keyin variable address is valid in tag
        /// </summary>
        /// <param name="addressString">
        /// The address String.
        /// </param>
        public bool IsValidUserKeyinVarAddressInTag(string addressString, bool isRetain = false)
        {
            if (addressString == null)
            {
                return false;
            }

            addressString = addressString.ToUpper();
            Addressing addressing = null;
            if (this.ValidateAddressFormatInTag(addressString, out addressing))
            {
                AddressInfo addressInfo = null;
                if (this.addressDictionary.TryGetValue(addressing.Location, out addressInfo) && addressInfo.UserAvailable)
                {
                    // Addresses inside an allocatable range are refused here even when they are in
                    // range, so user key-in cannot target them.
                    if (!this.IsSystemAllocateAddress(addressInfo, addressing) && this.ValidateAddressGroup(addressInfo, addressing))
                    {
                        if (isRetain)
                        {
                            return this.ValidateAddressRange(addressInfo, addressing, true);
                        }
                        else
                        {
                            return this.ValidateAddressRange(addressInfo, addressing, false);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Tries to get address info in tag.
        /// </summary>
        /// <param name="addressString">The address string.</param>
        /// <param name="addressInfo">The Address info.</param>
        /// <returns></returns>
        public bool TryGetAddressInfoInTag(string addressString, out AddressInfo addressInfo)
        {
            // Succeeds when the uppercased text parses as a tag address and its location is known;
            // addressInfo is null on every failure path.
            if (addressString == null)
            {
                addressInfo = null;
                return false;
            }
            
            addressString = addressString.ToUpper();

            Addressing addressing = null;

            if (this.ValidateAddressFormatInTag(addressString, out addressing))
            {
                return this.addressDictionary.TryGetValue(addressing.Location, out addressInfo);
            }

            addressInfo = null;
            return false;
        }

        /// <summary>
        /// Determines whether [is special register] [the specified address string].
        /// </summary>
        /// <param name="addressString">The address string.</param>
        /// <returns>
        ///   <c>true</c> if [is special register] [the specified address string]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsSpecialRegister(string addressString)
        {
            AddressInfo addressInfo;
            // True for any address of a location flagged for system default comments. Otherwise
            // the address number must fall in a special register range, retained ranges included.
            // The Length text goes through int.Parse, so the number must fit in an int.
            if (this.TryGetAddressInfoInTag(addressString, out addressInfo))
            {
                if (addressInfo.IsSystenDefaultComment)
                {
                    return true;
                }

                Addressing addressing;
                if (this.ValidateAddressFormatInTag(addressString, out addressing) && addressInfo.IsSpecialCommentRegister(int.Parse(addressing.Length)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Check system default comment.
        /// </summary>
        /// <param name="addressString">The address string.</param>
        /// <returns>
        ///   <c>true</c> if [is special register] [the specified address string]; otherwise, <c>false</c>.
        /// </returns>
        public bool CheckSystemDefaultComment(string addressString)
        {
            AddressInfo addressInfo;
            // Only the location-wide flag counts here; unlike IsSpecialRegister, special register
            // ranges are not checked.
            if (this.TryGetAddressInfoInTag(addressString, out addressInfo) && addressInfo.IsSystenDefaultComment)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check special comment.
        /// </summary>
        /// <param name="addressString">The address string.</param>
        /// <returns>
        ///   <c>true</c> if [is special register] [the specified address string]; otherwise, <c>false</c>.
        /// </returns>
        public bool CheckSpecialCommentRegister(string addressString)
        {
            AddressInfo addressInfo;
            Addressing addressing;
            // Runs only the range test of IsSpecialRegister, without the location-wide flag.
            if (this.TryGetAddressInfoInTag(addressString, out addressInfo) && this.ValidateAddressFormatInTag(addressString, out addressing) && addressInfo.IsSpecialCommentRegister(int.Parse(addressing.Length)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is system allocate address] [the specified address info].
        /// </summary>
        /// <param name="addressInfo">The address info.</param>
        /// <param name="addressing">The addressing.</param>
        /// <returns>
        ///   <c>true</c> if [is system allocate address] [the specified address info]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsSystemAllocateAddress(AddressInfo addressInfo, Addressing addressing)
        {
            // Scans non-retained ranges only, and a Length that does not parse as an int matches
            // no range. With ranges 0 to 99 and 100 to 199 where only the second is allocatable,
            // number 150 gives true and 50 gives false.
            foreach (Range range in addressInfo.GetRangeCollection)
            {
                int tmp;
                if (int.TryParse(addressing.Length, out tmp) && range.LowerBound <= tmp && range.UpperBound >= tmp)
                {
                    if (range.IsAllocatable)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void InitAddressInfoList()
        {
            // Replaces the field with a new list of the dictionary's values, bypassing the
            // AddressInfoList setter; the order follows dictionary enumeration.
            this.addressInfoList = this.addressDictionary.Values.ToList();
        }

        public long GetAddressIndex(string address)
        {
            // Returns the bit part when the address has one, else the word number: Length 10 with
            // bit 3 gives 3, and Length 10 with no bit gives 10. The parse result is used
            // directly, so the text must be a valid address.
            long addrIndex = 0;
            Addressing addressing;
            this.ValidateAddressFormat(address, out addressing);
            AddressInfo addressInfo;
            this.TryGetAddressInfo(addressing.Location, out addressInfo);
            if (addressing.DecimalPlaceValue != null && addressing.DecimalPlaceValue != string.Empty)
            {
                addrIndex = Convert.ToInt64(addressing.DecimalPlaceValue);
            }
            else
            {
                addrIndex = Convert.ToInt64(addressing.Length);
            }

            return addrIndex;
        }

        protected bool ValidateAddressGroup(AddressInfo addressInfo, Addressing address)
        {
            // An address without a group always passes; one with a group passes only when the
            // location supports groups.
            if (!string.IsNullOrEmpty(address.Group) && !addressInfo.IsSupportGroup)
            {
                return false;
            }
            return true;
        }

        private bool IsBoolType(BaseType baseType)
        {
            // Looks through array types to their element type recursively, so an array of arrays
            // of BOOL counts as bool.
            if (baseType is ElementaryType)
            {
                if ((baseType as ElementaryType).DataType == ElementaryDataType.BOOL)
                {
                    return true;
                }
            }
            else if (baseType is ArrayType)
            {
                return this.IsBoolType((baseType as ArrayType).BaseType);
            }

            return false;
        }

        public bool TryGetRangeList(string address, BaseType dataType, ScanUsageEventArgs args, out List<string> list)
        {
            list = null;
            // Empty text gives false with a null list.
            if (address == string.Empty)
            {
                return false;
            }

            Addressing addressing = null;
            // The word size comes from the caller's function and is kept for every non-array type,
            // including a single BOOL.
            int count = args.GetTypeSizeInWordsFunc(dataType);
            // For octal-display locations the octal number is rewritten as decimal before tag
            // parsing, so Length 17 becomes 15.
            if (this.IsDeviceDisplayOct(address, ref addressing))
            {
                address = addressing.Location + Convert.ToInt32(addressing.Length, 8).ToString();
            }

            if (this.ValidateAddressFormatInTag(address, out addressing))
            {
                // Bool data is listed bit by bit in unit X, counting array elements; every other
                // type is listed in words, unit W.
                if (this.IsBoolType(dataType))
                {
                    if (dataType is ArrayType)
                    {
                        count = (dataType as ArrayType).GetArrayCount();
                    }

                    list = addressing.GetRangeAddress(count, SizeUnit.X).ToList();
                    for (int i = 0; i < list.Count(); i++)
                    {
                        // Each listed bit address is turned back into octal for such locations, so
                        // 15 prints as 17 again.
                        if (this.IsDeviceDisplayOct(list[i], ref addressing))
                        {
                            list[i] = addressing.Location + Convert.ToString(int.Parse(addressing.Length), 8);
                        }
                    }
                }
                else
                {
                    list = addressing.GetRangeAddress(count, SizeUnit.W).ToList();
                }
            }

            // The list stays null, and the result false, when tag parsing failed.
            return list != null;
        }
    }
}
