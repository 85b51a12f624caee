/*
 * Models a device register family and the address blocks that map its user addresses onto protocol
 * memory addresses, and converts addresses in both directions. A unit comes either from a device
 * XML element, which gets one AddressInfo per child named with "Address-", or from the
 * NewRegisterUnit factories. User addresses run on without gaps across the blocks in list order,
 * starting at the first block's DeviceStart, while each block has its own HexMemoryStart.
 * Conversion therefore walks the list and sums block lengths. With CanDot, an address carries a
 * bit part after a dot, and each whole number spans DotRange.Length bits.
 */
using System.Text;
using System.Linq;
using System.Xml.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System;
using System.Globalization;

namespace PelreLin.DranoVel.Product.DDF.Parser
{
    /// <summary>
    /// IA product device type
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// GetDeviceName and GetDeviceNameWithAddress append these Description letters for IEC
        /// 61131 units; members without one fall back to their own name.
        /// </summary>
        [Description("X")]
        BIT = 0,

        [Description("W")]
        WORD = 1,

        [Description("D")]
        DWORD = 3,

        [Description("L")]
        LWORD = 4,

        [Description("B")]
        BYTE = 5,

        /// <summary>
        /// The XML constructor falls back to INVAILD when ObjType is absent or names no member.
        /// </summary>
        INVAILD,
        // added for 117 (motion controller)
        IndexRegister, LocalRegister, Qword,
        // added for 123 (PLC parameter register combo boxes: output / input register kinds)
        Outgoing, Incoming,
        // used by the data exchange tables (084): types of the exchanged data and register units
        INT, UINT16, UDINT, UNSIGNED8, Text, DeviceNative, BYTESARRAY, Endcode, DEC, A
    };

    /// <summary>
    /// Input number base option
    /// </summary>
    public enum InputBase
    {
        /// <summary>
        /// Each value is the radix itself, so ConvertToHexMemAddress passes (int)InputBase straight
        /// to Convert.ToUInt64. Convert accepts only bases 2, 8, 10 and 16, so INVAILD's 17 makes
        /// it throw ArgumentException.
        /// </summary>
        OCTAL = 8,

        DECIMAL = 10,

        HEXADECIMAL = 16,

        INVAILD = 17
    };

    /// <summary>
    /// IA product register unit
    /// </summary>
    public class RegisterUnit
    {
        /// <summary>
        /// Address description
        /// </summary>
        public class AddressInfo
        {
            /// <summary>
            /// protocol hex address start
            /// </summary>
            public ulong HexMemoryStart { get; set; }

            /// <summary>
            /// Display on .
            /// </summary>
            public ulong DeviceStart { get; set; }

            /// <summary>
            /// Address length
            /// </summary>
            public ulong AddressLength { get; set; }

            /// <summary>
            /// protocol data model
            /// </summary>
            public RegisterDataModel.DataModel DataModel { get; set; }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="addressElem">the contains "Address" element</param>
            public AddressInfo(XElement addressElem)
            {
                // With a null element, which NewRegisterUnit passes, every lookup yields null and
                // nothing parses. All values stay at their defaults until the factory's
                // initializer sets them.
                string strDeviceStart = addressElem?.Attribute("UserRange")?.Value?.Trim();

                // for protocol hex address compatible, continue to check "HexAddr" and "AddrLen".
                string strHexAddr = addressElem?.Attribute("AHAddr")?.Value?.Replace("0x", "")?.Trim();
                string strAddrLen = addressElem?.Attribute("AHAddrLen")?.Value?.Trim();

                // The AH-prefixed attributes win, and the plain HexAddr or AddrLen only fills in
                // whichever of the two is empty.
                if (string.IsNullOrEmpty(strHexAddr))
                {
                    strHexAddr = addressElem?.Attribute("HexAddr")?.Value?.Replace("0x", "")?.Trim();
                }

                if (string.IsNullOrEmpty(strAddrLen))
                {
                    strAddrLen = addressElem?.Attribute("AddrLen")?.Value?.Trim();
                }

                // NumberStyles.HexNumber rejects a "0x" prefix, which is why it was stripped
                // above. All three values must parse, or none is stored and the block keeps start
                // 0 and length 0. For example, UserRange "100", HexAddr "0x1000" and AddrLen "32"
                // give DeviceStart 100, HexMemoryStart 4096 and AddressLength 32.
                if (UInt64.TryParse(strDeviceStart, out ulong lDeviceStart) &&
                    UInt64.TryParse(strHexAddr, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out ulong lHexAddr) &&
                    UInt64.TryParse(strAddrLen, out ulong ulAddrLen))
                {
                    this.DeviceStart = lDeviceStart;
                    this.HexMemoryStart = lHexAddr;
                    this.AddressLength = ulAddrLen;
                }

                // The first character of DecAddr1 is the access code and the rest is the decimal
                // start: "40001" gives code 4 and begin 1.
                string strAccess = addressElem?.Attribute("DecAddr1")?.Value?.Trim();
                strAccess = string.IsNullOrEmpty(strAccess) ? strAccess : strAccess.Substring(0, 1);

                string strDecAddrBegin = addressElem?.Attribute("DecAddr1")?.Value?.Trim();
                strDecAddrBegin = string.IsNullOrEmpty(strDecAddrBegin) ? strDecAddrBegin : strDecAddrBegin.Substring(1, strDecAddrBegin.Length - 1);
                string strDecAddrEnd = addressElem?.Attribute("DecAddr2")?.Value?.Trim();
                // DecAddr2 loses its first character in the same way; only DecAddr1's first
                // character selects the code.
                strDecAddrEnd = string.IsNullOrEmpty(strDecAddrEnd) ? strDecAddrEnd : strDecAddrEnd.Substring(1, strDecAddrEnd.Length - 1);

                if (int.TryParse(strAccess, out int iAccess) &&
                    int.TryParse(strDecAddrBegin, out int iDecAddrBegin) &&
                    int.TryParse(strDecAddrEnd, out int iDecAddrEnd))
                {
                    // If any of the three fails to parse, DataModel stays default. DecAddr1
                    // "40001" with DecAddr2 "40010" gives HOLDINGREGISTERS with hex "0" to "9".
                    this.DataModel = RegisterDataModel.SetDataModelByAccessCode(iAccess, iDecAddrBegin, iDecAddrEnd);
                }
            }
        }

        /// <summary>
        /// dot range information
        /// </summary>
        public class DotRangeInfo
        {
            /// <summary>
            /// the start number of dot range
            /// </summary>
            public int LowerBound { get; set; }

            /// <summary>
            /// the end number of dot range
            /// </summary>
            public int UpperBound { get; set; }

            /// <summary>
            /// [LowerBound, UpperBound]
            /// </summary>
            public int Length
            {
                get
                {
                    // The count is inclusive: the default 0..15 gives 16 and the IEC 61131 range
                    // 0..7 gives 8.
                    return UpperBound - LowerBound + 1;
                }
            }
        }

        private DotRangeInfo dotRange;


        /// <summary>
        /// AddressInfoList stays null here, so DeviceStart, DeviceEnd and the conversions depend on
        /// the factories' initializers to set it.
        /// </summary>
        public RegisterUnit()
        {
            this.dotRange = new DotRangeInfo() { LowerBound = 0, UpperBound = 15 };
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="deviceElem">Device element</param>
        public RegisterUnit(XElement deviceElem)
        {
            this.dotRange = new DotRangeInfo() { LowerBound = 0, UpperBound = 15 };
            string strAttr = null;
            this.DeviceName = deviceElem?.Attribute("Name")?.Value?.Trim();

            // A leading % marks an IEC 61131 name. The flag is set, the % is removed, and the dot
            // range narrows to 0..7, so "%IX" is stored as "IX" with 8 dots per address.
            if (this.DeviceName != null &&
                this.DeviceName.StartsWith("%"))
            {
                this.isSupportIEC61131 = true;
                this.DeviceName = this.DeviceName.Remove(0, 1);

                if (this.isSupportIEC61131)
                {
                    this.dotRange.LowerBound = 0;
                    this.dotRange.UpperBound = 7;
                }
            }

            // optional
            strAttr = deviceElem?.Attribute("Visible")?.Value?.Trim();

            if (!string.IsNullOrEmpty(strAttr))
            {
                // Convert.ToInt16 throws FormatException on non-numeric text; any nonzero number
                // means true, and a missing attribute leaves false.
                this.Visible = Convert.ToInt16(strAttr) != 0;
            }

            // optional
            strAttr = deviceElem?.Attribute("NumSys")?.Value?.Trim();
            // Enum.TryParse also accepts numbers, so "8" gives OCTAL. A missing value gives
            // DECIMAL, an unknown one INVAILD.
            this.InputBase = string.IsNullOrEmpty(strAttr) ? InputBase.DECIMAL : Enum.TryParse(strAttr, out InputBase numSys) ? numSys : InputBase.INVAILD;

            strAttr = deviceElem?.Attribute("DataExchReadLocViStus")?.Value?.Trim();

            if (!string.IsNullOrEmpty(strAttr))
            {
                this.DataExchReadLocalVisible = Convert.ToInt16(strAttr) != 0;
            }

            strAttr = deviceElem?.Attribute("DataExchWriteLocViStus")?.Value?.Trim();

            if (!string.IsNullOrEmpty(strAttr))
            {
                this.DataExchWriteLocalVisible = Convert.ToInt16(strAttr) != 0;
            }

            // Unlike the ?. lookups above, this line throws NullReferenceException on a null
            // element. Matching children become blocks in document order, and that order lays out
            // the user addresses.
            IEnumerable<XElement> addressElemArr = deviceElem.Elements().Where(el => el.Name.ToString().Contains("Address-"));
            this.AddressInfoList = new List<AddressInfo>();

            foreach (var addrElem in addressElemArr)
            {
                AddressInfo info = new RegisterUnit.AddressInfo(addrElem);

                this.AddressInfoList.Add(info);
            }

            strAttr = deviceElem?.Attribute("ObjType")?.Value?.Trim();
            this.Type = Enum.TryParse(strAttr, out Type iType) ? iType : Type.INVAILD;

            // optional
            strAttr = deviceElem?.Attribute("IsDotAvbl")?.Value?.Trim();

            // Without IsDotAvbl, dots are allowed only for BIT units whose name, already stripped
            // of any %, is X, Y, D or L.
            if (!string.IsNullOrEmpty(strAttr))
            {
                this.CanDot = Convert.ToInt16(strAttr) != 0;
            }
            else
            {
                if (this.Type == Type.BIT)
                {
                    if (this.DeviceName == "X" || this.DeviceName == "Y" || this.DeviceName == "D" || this.DeviceName == "L")
                    {
                        this.CanDot = true;
                    }
                    else
                    {
                        this.CanDot = false;
                    }
                }
                else
                {
                    this.CanDot = false;
                }
            }
        }

        /// <summary>
        /// Register name
        /// </summary>
        public string DeviceName { get; set; }

        public bool CanDot { get; set; }

        public bool Visible { get; set; }

        public bool DataExchReadLocalVisible { get; set; }

        public bool DataExchWriteLocalVisible { get; set; }

        public DotRangeInfo DotRange
        {
            get
            {
                return dotRange;
            }

            set
            {
                dotRange = value;
            }
        }

        public Type Type { get; set; }

        public InputBase InputBase { get; set; }

        /// <summary>
        /// Reads the first block, so an empty list throws ArgumentOutOfRangeException.
        /// </summary>
        public ulong DeviceStart
        {
            get { return this.AddressInfoList[0].DeviceStart; }
        }

        /// <summary>
        /// Adds each block's length in whole user addresses to the first block's start, then
        /// subtracts one for an inclusive end. For a dot unit that isn't IEC 61131, AddressLength
        /// counts bits and is divided by DotRange.Length, dropping any remainder. For example,
        /// start 0 and one 32-bit block with range 0..15 gives 0 + 32/16 - 1 = 1, so addresses 0
        /// and 1.
        /// </summary>
        public ulong DeviceEnd
        {
            get
            {
                ulong addrEnd = AddressInfoList[0].DeviceStart;

                foreach (var addressObj in this.AddressInfoList)
                {
                    ulong len = 0;

                    if (this.isSupportIEC61131)
                    {
                        len = addressObj.AddressLength;
                    }
                    else
                    {
                        len = this.CanDot ? addressObj.AddressLength / (ulong)this.DotRange.Length : addressObj.AddressLength;
                    }

                    addrEnd += len;
                }

                return addrEnd - 1;
            }
        }

        public List<AddressInfo> AddressInfoList { get; set; }

        public bool isSupportIEC61131 { get; set; }

        /// <summary>
        /// Get register string
        /// </summary>
        /// <returns>Example : X10</returns>
        public string GetRegister()
        {
            StringBuilder register = new StringBuilder();

            // Only the unit's first address is formatted, with DeviceStart in decimal text: name
            // X, start 10 and range 0..15 give "X10.0" with dots and "X10" without.
            if (this.CanDot)
            {
                register.Append(this.DeviceName).Append(this.DeviceStart.ToString()).Append(".").Append(this.DotRange.LowerBound.ToString());
            }
            else
            {
                register.Append(this.DeviceName).Append(this.DeviceStart.ToString());
            }

            return register.ToString();
        }

        /// <summary>
        /// Convert user address to memory address
        /// </summary>
        /// <param name="address">The user address</param>
        /// <param name="hexMemAddress">The memory address</param>
        /// <returns></returns>
        public static bool ConvertToHexMemAddress(RegisterUnit registerUnit, string address, out ulong hexMemAddress)
        {
            bool isMatch = false;
            hexMemAddress = 0;

            // Returns false with hexMemAddress 0 for a null unit or an empty address.
            if (registerUnit == null || string.IsNullOrEmpty(address))
            {
                return isMatch;
            }

            bool canDot = registerUnit.CanDot;
            int numBase = (int)registerUnit.InputBase;
            ulong lNumber = 0;
            ulong deviceAddrStart = 0;
            ulong deviceAddrEnd = 0;

            if (canDot)
            {
                // strNumber drops a trailing dot part. strDot is the text after the dot only when
                // the whole input is digits.digits, and "0" otherwise. So "12.5" gives 12 and 5,
                // and "12" gives 12 and 0; the number part is always read as decimal.
                string strNumber = Regex.Replace(address, @"\.[0-9]*$", "");
                string strDot = Regex.IsMatch(address, @"^[0-9]*\.[0-9]*$") ? Regex.Replace(address, @"^[0-9]*\.", "") : "0";

                int iNumber = Convert.ToInt32(strNumber);
                int iDot = Convert.ToInt32(strDot);

                if (iDot < registerUnit.DotRange.LowerBound || iDot > registerUnit.DotRange.UpperBound)
                {
                    return isMatch;
                }

                // Flattens to a bit index: "12.5" with range 0..15 gives 12*16 + 5 = 197.
                lNumber = Convert.ToUInt64((Convert.ToInt32(iNumber) * registerUnit.DotRange.Length) + Convert.ToInt32(iDot));
            }
            else
            {
                // The whole string is parsed in the unit's base, so "17" in OCTAL is 15.
                lNumber = Convert.ToUInt64(address, numBase);
            }

            // Puts the start in the same units as lNumber: bits for dot units, plain addresses
            // otherwise.
            deviceAddrStart = canDot ? registerUnit.DeviceStart * (ulong)registerUnit.DotRange.Length : registerUnit.DeviceStart;
            deviceAddrEnd = deviceAddrStart;

            // IEC dot blocks count whole addresses, so each length is scaled by dotLength. The
            // first block's end subtracts one to become inclusive. Later blocks then add their
            // full span, since the end already sits on the previous block's last slot.
            if (registerUnit.isSupportIEC61131 && registerUnit.CanDot)
            {
                int index = 0;
                ulong dotLength = (ulong)registerUnit.DotRange.Length;

                foreach (var addrInfo in registerUnit.AddressInfoList)
                {
                    if (index == 0)
                    {
                        deviceAddrEnd += (addrInfo.AddressLength * dotLength) - 1;
                    }
                    else
                    {
                        deviceAddrEnd += addrInfo.AddressLength * dotLength;
                    }

                    if (lNumber >= deviceAddrStart && lNumber <= deviceAddrEnd)
                    {
                        ulong offset = lNumber - deviceAddrStart;

                        // The offset inside the block lands directly on that block's
                        // HexMemoryStart, so for dot units each bit has its own memory address.
                        hexMemAddress = addrInfo.HexMemoryStart + offset;
                        isMatch = true;

                        break;
                    }

                    deviceAddrStart += addrInfo.AddressLength * dotLength;
                    ++index;
                }
            }
            else
            {
                // Here AddressLength is used unscaled, so a non-IEC dot unit's lengths count bits.
                // For example, start 100 with blocks of 10 at 0x1000 and 5 at 0x2000: "112" falls
                // in 110..114 at offset 2, giving 0x2002.
                int index = 0;

                foreach (var addrInfo in registerUnit.AddressInfoList)
                {
                    if (index == 0)
                    {
                        deviceAddrEnd += addrInfo.AddressLength - 1;
                    }
                    else
                    {
                        deviceAddrEnd += addrInfo.AddressLength;
                    }

                    if (lNumber >= deviceAddrStart && lNumber <= deviceAddrEnd)
                    {
                        ulong offset = lNumber - deviceAddrStart;

                        hexMemAddress = addrInfo.HexMemoryStart + offset;
                        isMatch = true;

                        break;
                    }

                    deviceAddrStart += addrInfo.AddressLength;
                    ++index;
                }
            }

            // False when the number precedes the first block or lies past the last one.
            return isMatch;
        }

        /// <summary>
        /// Convert memory address to user address
        /// </summary>
        /// <param name="hexMemAddress">The memory address</param>
        /// <param name="address">The user address</param>
        /// <returns></returns>
        public static bool ConvertToUserAddress(List<RegisterUnit> registerList, ulong hexMemAddress, out string address)
        {
            bool isMatch = false;
            address = string.Empty;

            if (registerList == null)
            {
                // A null list gives false and an empty address.
                return isMatch;
            }

            // Units are tried in list order, and the first unit with a block containing the memory
            // address produces the answer.
            foreach (var registerUnit in registerList)
            {
                AddressInfo addrInfo = null;

                // An IEC dot block spans AddressLength*dotLength memory addresses; any other block
                // spans AddressLength.
                if (registerUnit.isSupportIEC61131 && registerUnit.CanDot)
                {
                    ulong dotLength = (ulong)registerUnit.DotRange.Length;

                    addrInfo = registerUnit.AddressInfoList.Find(info => info.HexMemoryStart <= hexMemAddress && hexMemAddress <= info.HexMemoryStart + (info.AddressLength * dotLength) - 1);
                }
                else
                {
                    addrInfo = registerUnit.AddressInfoList.Find(info => info.HexMemoryStart <= hexMemAddress && hexMemAddress <= info.HexMemoryStart + info.AddressLength - 1);
                }

                if (addrInfo != null)
                {
                    string deviceName = registerUnit.DeviceName;
                    int index = registerUnit.AddressInfoList.IndexOf(addrInfo);

                    if (registerUnit.CanDot)
                    {
                        // userAddr starts at the first block's DeviceStart, and each earlier block
                        // advances it by its length in whole addresses. In the matching block, the
                        // offset splits into number offset/Length and dot offset%Length. For
                        // example, start 10, one block at 0x100, range 0..15 and memory 0x113 give
                        // offset 19, so "X11.3".
                        ulong userAddr = registerUnit.AddressInfoList[0].DeviceStart;

                        for (int i = 0; i <= index; ++i)
                        {
                            // Calculate the offset
                            if (i == index)
                            {
                                ulong offset = hexMemAddress - registerUnit.AddressInfoList[i].HexMemoryStart;

                                userAddr += offset / Convert.ToUInt64(registerUnit.DotRange.Length);

                                ulong userDot = offset % Convert.ToUInt64(registerUnit.DotRange.Length);

                                isMatch = true;
                                address = deviceName + userAddr.ToString() + "." + userDot.ToString();

                                return isMatch;
                            }
                            else
                            {
                                // IEC lengths already count addresses; other dot lengths count
                                // bits and are divided back down.
                                if (registerUnit.isSupportIEC61131 && registerUnit.CanDot)
                                {
                                    userAddr += registerUnit.AddressInfoList[i].AddressLength;
                                }
                                else
                                {
                                    userAddr += registerUnit.AddressInfoList[i].AddressLength / Convert.ToUInt64(registerUnit.DotRange.Length);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without dots each earlier block adds its raw length and the matching
                        // block adds the offset.
                        ulong userAddr = registerUnit.AddressInfoList[0].DeviceStart;

                        for (int i = 0; i <= index; ++i)
                        {
                            // Calculate the offset
                            if (i == index)
                            {
                                // In OCTAL the first block's DeviceStart is read as octal digits:
                                // its decimal text is reparsed in base 8, block lengths and offset
                                // are added, and the sum is printed in base 8. For example, start
                                // 100 (octal, i.e. 64) plus offset 9 gives 73, printed as "111". A
                                // start containing an 8 or 9 makes Convert throw FormatException.
                                string userAddrStr = string.Empty;
                                ulong offset = hexMemAddress - registerUnit.AddressInfoList[i].HexMemoryStart;

                                // adjust number and dot symbol
                                if (registerUnit.InputBase == InputBase.OCTAL)
                                {
                                    // the device start is octet, the block lengths are counts
                                    userAddrStr = Convert.ToString((long)(Convert.ToUInt64(registerUnit.AddressInfoList[0].DeviceStart.ToString(), 8) + (userAddr - registerUnit.AddressInfoList[0].DeviceStart) + offset), 8);
                                }
                                else
                                {
                                    // For other bases the offset is added and the sum is printed
                                    // with ulong.ToString().
                                    userAddr += offset;
                                    userAddrStr = userAddr.ToString();
                                }

                                isMatch = true;
                                address = deviceName + userAddrStr;

                                return isMatch;
                            }
                            else
                            {
                                userAddr += registerUnit.AddressInfoList[i].AddressLength;
                            }
                        }
                    }
                }
            }

            // No unit's blocks contain the address, so the result is false with an empty address.
            return isMatch;
        }

        /// <summary>
        /// Create RegisterUnit
        /// </summary>
        /// <param name="registerName"></param>
        /// <param name="dataType"></param>
        /// <param name="baseType"></param>
        /// <param name="canDot"></param>
        /// <param name="userBeginAddress"></param>
        /// <param name="modbusBeginAddress"></param>
        /// <param name="addressLength"></param>
        /// <param name="isSupportIEC61131"></param>
        /// <param name="lowerBound"></param>
        /// <param name="upperBound"></param>
        /// <returns></returns>
        public static RegisterUnit NewRegisterUnit(string registerName, Type dataType, InputBase baseType, bool canDot, ulong userBeginAddress, ulong modbusBeginAddress, ulong addressLength,
                                                   bool isSupportIEC61131 = false, int lowerBound = 0, int upperBound = 15)
        {
            // Builds a unit with one block. AddressInfo(null) parses nothing, so the initializer
            // supplies the block's values and DataModel stays default.
            var addressInfoList = new List<RegisterUnit.AddressInfo>();
            var addrInfo = new RegisterUnit.AddressInfo(null)
            {
                DeviceStart = userBeginAddress,
                HexMemoryStart = modbusBeginAddress,
                AddressLength = addressLength,
            };

            addressInfoList.Add(addrInfo);

            // The initializer replaces the constructor's 0..15 DotRange with the bounds passed in;
            // unlike the XML constructor, the IEC flag doesn't narrow it.
            return new RegisterUnit()
            {
                DeviceName = registerName,
                Type = dataType,
                InputBase = baseType,
                CanDot = canDot,
                AddressInfoList = addressInfoList,
                isSupportIEC61131 = isSupportIEC61131,
                DotRange = new RegisterUnit.DotRangeInfo()
                {
                    LowerBound = lowerBound,
                    UpperBound = upperBound
                }
            };
        }

        /// <summary>
        /// Same as above with a caller's block list, which is stored as the same list object, not
        /// copied.
        /// </summary>
        public static RegisterUnit NewRegisterUnit(string registerName, Type dataType, InputBase baseType, bool canDot, List<RegisterUnit.AddressInfo> addressInfoList,
                                                   bool isSupportIEC61131 = false, int lowerBound = 0, int upperBound = 15)
        {
            return new RegisterUnit()
            {
                DeviceName = registerName,
                Type = dataType,
                InputBase = baseType,
                CanDot = canDot,
                AddressInfoList = addressInfoList,
                isSupportIEC61131 = isSupportIEC61131,
                DotRange = new RegisterUnit.DotRangeInfo()
                {
                    LowerBound = lowerBound,
                    UpperBound = upperBound
                }
            };
        }

        /// <summary>
        /// Get device name
        /// </summary>
        /// <param name="registerUnit"></param>
        /// <returns></returns>
        public static string GetDeviceName(RegisterUnit registerUnit)
        {
            // For IEC 61131 units, a name matching % plus I, Q or M and optional size letters is
            // returned unchanged. Any other name gets the Type's description letter appended: "I"
            // with WORD gives "IW", and with INT (no Description) gives "IINT".
            if (registerUnit.isSupportIEC61131)
            {
                if (Regex.IsMatch(registerUnit.DeviceName, @"^%[IQMiqm][XBWDLxbwdl]*$"))
                {
                    return registerUnit.DeviceName;     // %IX 
                }
                else
                {
                    return registerUnit.DeviceName + GetDescription(registerUnit.Type);     // %I : XBWD
                }
            }
            else
            {
                return registerUnit.DeviceName;                                             // Ex: X
            }
        }

        /// <summary>
        /// Get device name
        /// </summary>
        /// <param name="registerUnit"></param>
        /// <returns></returns>
        public static string GetDeviceNameWithAddress(RegisterUnit registerUnit, string address)
        {
            // Applies the same rule as GetDeviceName, then appends the address verbatim: "I", WORD
            // and "100" give "IW100".
            if (registerUnit.isSupportIEC61131)
            {
                if (Regex.IsMatch(registerUnit.DeviceName, @"^%[IQMiqm][XBWDLxbwdl]*$"))
                {
                    return registerUnit.DeviceName + address;                               // %IX100.1
                }
                else
                {
                    return registerUnit.DeviceName + GetDescription(registerUnit.Type) + address;       // %IW100
                }
            }
            else
            {
                return registerUnit.DeviceName + address;                                   // Ex: X100.1
            }
        }

        /// <summary>
        /// Get enum description
        /// </summary>
        /// <param name="en"></param>
        /// <returns></returns>
        private static string GetDescription(Enum en)
        {
            // Looks up the enum member named by the value and returns its DescriptionAttribute
            // text, or the name when the member has none: BYTE gives "B", Qword gives "Qword". An
            // undefined value's ToString is a number, so no member is found and that number is
            // returned.
            System.Type type = en.GetType();
            MemberInfo[] memInfo = type.GetMember(en.ToString());

            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attrs != null && attrs.Length > 0)
                {
                    return ((DescriptionAttribute)attrs[0]).Description;
                }
            }

            return en.ToString();
        }
    }
}
