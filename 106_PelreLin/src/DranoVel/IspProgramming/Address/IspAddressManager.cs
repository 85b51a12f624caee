/*
 * Shared address handling for the ISP device families. Subclasses supply ValidateAddressFormat,
 * and this class turns accepted strings into IspAddressing objects, checks them against the
 * device's AddressInfo and steps through neighbouring addresses. Strings are parsed by
 * GetFromNormalAddressing. When they hold an @, GetFromDecorateAddressing parses the base and each
 * E suffix through that same normal path. IsValidUserKeyinVarAddressInCode runs a chain of checks:
 * format, lookup in AddressDictionary, ValidateAddressGroup, then ValidateAddressRange.
 * ValidateDeviceOutOfRange separately tests whether the last position a data type occupies still
 * lies inside the device. The next and previous searches move the given Addressing in place, so
 * the caller's object ends on the last position tried.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Option;
using PelreLin.DranoVel.Programming.Address.View.Module;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.Programming.Address.View.Function;
using PelreLin.DranoVel.Undo;

namespace PelreLin.DranoVel.IspProgramming.Address
{
    /// <summary>
    /// 用來檢查 Address 是否合法 (和 Device 基本資訊是否有衝突)
    /// </summary>
    public abstract class IspAddressManager : AddressManager
    {
        protected IspAddressManager(IAddressOptionManager addressOptionManager) : base(addressOptionManager)
        {
        }

        /// <summary>
        /// 取得變數的下一個Address
        /// </summary>
        /// <param name="addressing">給定的 address 資料</param>
        /// <param name="address">回傳下一個存在的 Address</param>
        /// <returns></returns>
        public override bool TryGetVarAddressNextValidate(Addressing addressing, out string address)
        {
            // The address moves before it is tested, so the starting address itself is never
            // returned. Dot addresses step through positions 0 to 15 before the number part grows.
            // If the location has no AddressInfo, or the bound is passed, the result is false with
            // an empty string.
            addressing.MoveToNextAddress();
            AddressInfo addressInfo;
            if (this.TryGetAddressInfo(addressing.Location, out addressInfo))
            {
                // The loop ends once LengthNumber passes the UpperBound of the last range in the
                // collection. Addresses below that bound which fail the check are stepped over one
                // at a time. Last() throws if the collection is empty.
                while (addressing.LengthNumber <= addressInfo.GetRangeCollection.Last().UpperBound)
                {
                    if (IsValidUserKeyinVarAddressInTag(addressing.ToString(), false))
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
        /// 取得變數的前一個Address
        /// </summary>
        /// <param name="addressing">給定的 address 資料</param>
        /// <param name="address">回傳上一個存在的 Address</param>
        /// <returns></returns>
        public override bool TryGetVarAddressPrevValidate(Addressing addressing, out string address)
        {
            // This mirrors the next search. It steps back first, and the loop ends when
            // LengthNumber drops below the LowerBound of the first range in the collection.
            addressing.MoveToPrevAddress();
            AddressInfo addressInfo;
            if (this.TryGetAddressInfo(addressing.Location, out addressInfo))
            {
                while (addressing.LengthNumber >= addressInfo.GetRangeCollection.First().LowerBound)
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
        /// 判斷輸入值是否使用 @ 定址
        /// </summary>
        /// <param name="addressString">給定的 kye in address</param>
        /// <returns></returns>
        protected bool IsUsingDecorateAddressing(string addressString)
        {
            // Any @ anywhere counts. In both subclasses shown, this runs only after the format
            // regex has already passed.
            return addressString.Contains("@");
        }

        /// <summary>
        /// 驗證設備範圍（溢出）
        /// </summary>
        /// <param name="addressInfo">設備資訊</param>
        /// <param name="address">轉換之回來之address</param>
        /// <param name="addressString">輸入的地址</param>
        /// <param name="type">地址類別</param>
        /// <returns>true 範圍溢出</returns>
        protected override bool ValidateDeviceOutOfRange(AddressInfo addressInfo, Addressing address, string addressString, Tag.Type.BaseType dataType, bool isRetain)
        {
            // An empty string is never reported as out of range. Each branch computes the end
            // position the data would reach from address.Length, and returns true only when
            // IsWithinRange rejects it. Types not matched below fall through to false.
            if (addressString != "")
            {
                // 點位地址
                if (addressString.IndexOf(".") != -1)
                {
                    // For dot addresses only arrays are checked; a non-array dot address falls
                    // through to false.
                    if (dataType is Tag.Type.ArrayType)
                    {
                        var pointType = (dataType as Tag.Type.ArrayType);

                        // ex: [0.0 .. 5.0], 結束點的行號 = ((int.parse(address.DecimalPlaceValue) + arrayType.total - 1) / 16 + int.parse(address.Length)
                        int endRow = (int.Parse(address.DecimalPlaceValue) + pointType.GetArrayCount() - 1) / 16;
                        // Example: a start of D10.14 with 5 elements gives (14 + 5 - 1) / 16 = 1,
                        // so the end location is 11. Positions past 15 roll into the next number.
                        string endLocation = (int.Parse(address.Length) + endRow).ToString();
                        if (!addressInfo.IsWithinRange(endLocation, isRetain))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (dataType is Tag.Type.ArrayType)
                    {
                        var hArrayType = (dataType as Tag.Type.ArrayType);
                        if ((dataType as Tag.Type.ArrayType).BaseType is Tag.Type.ElementaryType)
                        {
                            var hbasicType = (((dataType as Tag.Type.ArrayType).BaseType) as Tag.Type.ElementaryType);
                            if (hbasicType.DataType == Tag.Type.ElementaryDataType.WORD || hbasicType.DataType == Tag.Type.ElementaryDataType.SingleShort || hbasicType.DataType == Tag.Type.ElementaryDataType.SingleJack)
                            {
                                // Each element of these types counts as two positions, so 3
                                // elements at 100 end at 100 + 6 - 1 = 105.
                                int arrayCount = hArrayType.GetArrayCount() * 2;
                                string endLocation = (int.Parse(address.Length) + (arrayCount - 1)).ToString();

                                if (!addressInfo.IsWithinRange(endLocation, isRetain))
                                {
                                    return true;
                                }
                            }
                            else if (hbasicType.DataType == Tag.Type.ElementaryDataType.DWORD || hbasicType.DataType == Tag.Type.ElementaryDataType.Long || hbasicType.DataType == Tag.Type.ElementaryDataType.Int64E)
                            {
                                // Four positions per element: 3 elements at 100 end at 100 + 12 -
                                // 1 = 111.
                                int arrayCount = hArrayType.GetArrayCount() * 4;
                                string endLocation = (int.Parse(address.Length) + (arrayCount - 1)).ToString();

                                if (!addressInfo.IsWithinRange(endLocation, isRetain))
                                {
                                    return true;
                                }

                            }
                            else
                            {
                                // The remaining element types take one position each.
                                int arrayCount = hArrayType.GetArrayCount();
                                int Currentarray;
                                // On devices shown in octal, the start is read in base 8 and the
                                // end is converted back, so IsWithinRange gets the same notation.
                                // Example: start 17 with 3 elements is 15 + 2 = 17 decimal, which
                                // is passed as 21.
                                if (addressInfo.IsDeviceDisplayOct == true)
                                    Currentarray = Convert.ToInt32(address.Length, 8);
                                else
                                    Currentarray = int.Parse(address.Length);

                                string endLocation = ((Currentarray + (arrayCount - 1))).ToString();

                                if (addressInfo.IsDeviceDisplayOct == true)
                                    endLocation = Convert.ToString(int.Parse(endLocation), 8);

                                if (addressInfo.IsWithinRange(endLocation, isRetain) == false)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    else if (dataType is Tag.Type.ElementaryType)
                    {
                        var basicType = (dataType as Tag.Type.ElementaryType);
                        if (basicType.DataType == Tag.Type.ElementaryDataType.WORD || basicType.DataType == Tag.Type.ElementaryDataType.SingleShort || basicType.DataType == Tag.Type.ElementaryDataType.SingleJack)
                        {
                            // A single value of these types ends one position later, for example
                            // 100 to 101.
                            string endLocation = (int.Parse(address.Length) + 1).ToString();

                            if (!addressInfo.IsWithinRange(endLocation, isRetain))
                            {
                                return true;
                            }
                        }
                        else if (basicType.DataType == Tag.Type.ElementaryDataType.DWORD || basicType.DataType == Tag.Type.ElementaryDataType.Long || basicType.DataType == Tag.Type.ElementaryDataType.Int64E)
                        {
                            // These types end three positions later, for example 100 to 103.
                            string endLocation = (int.Parse(address.Length) + 3).ToString();

                            if (!addressInfo.IsWithinRange(endLocation, isRetain))
                            {
                                return true;
                            }
                        }
                        else if (basicType.DataType == Tag.Type.ElementaryDataType.STRING)
                        {
                            // The count from GetIspStringTypeSizeInWords sets the span, so a count
                            // of 10 at 100 ends at 109.
                            int count = Programming.UI.Utility.Function.DataTypeUtility.GetIspStringTypeSizeInWords(
                                (dataType as Tag.Type.StringType));
                            string endLocation = (int.Parse(address.Length) + count - 1).ToString();
                            if (!addressInfo.IsWithinRange(endLocation, isRetain))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 判斷是否地址在Device規格裡
        /// </summary>
        /// <param name="addressInfo">Device地址資訊</param>
        /// <param name="address">Address</param>
        /// <param name="isRetain">RetainFlag</param>
        /// <returns>True 範圍內；反之，反之</returns>
        protected override bool ValidateAddressRange(AddressInfo addressInfo, Addressing address, bool? isRetain = false)
        {
            //ISP Soft U裝置不區分備份
            bool? IspBackUp = isRetain;
            // Only location U with a true retain flag is changed; the flag becomes null before the
            // range check.
            if ((IspBackUp == true) && (addressInfo.Location == "U"))
            {
                isRetain = null;

            }

            // Passing the number check is not enough. On a device that allows a dot, the decimal
            // part is range-checked as well; on a device that does not, any decimal part makes the
            // address invalid.
            if (addressInfo.IsWithinRange(address.Length, isRetain))
            {
                if (addressInfo.CanDot)
                {
                    return addressInfo.DecimalPlaceValueIsWithinRange(address.DecimalPlaceValue);// bit address 
                }
                else//no dot address
                {
                    return string.IsNullOrEmpty(address.DecimalPlaceValue);
                }
            }
            return false;
        }

        /// <summary>
        /// 取得一般定址的方式
        /// </summary>
        /// <param name="addressString"></param>
        /// <returns></returns>
        protected Addressing GetFromNormalAddressing(string addressString)
        {
            // Example: D100.3 gives Location D and HierarchicalNumber [100, 3]. E1_5 gives
            // Location E, Group 1 and [5]. Only the first digit run and the first dot part are
            // read.
            Addressing address = new IspAddressing(addressString);
            AddressInfo addressInfo;

            Match resultMatch, resultMatch2;
            long value, value2;
            // With no leading letters the location is an empty string.
            resultMatch = Regex.Match(addressString, @"^[a-zA-Z]+");

            address.Location = resultMatch.Value;

            if (addressString.Contains("_"))
            {
                resultMatch2 = Regex.Match(addressString, @"[0-9]+");
                address.Group = resultMatch2.Value;
                // Remove(0, 1) drops the underscore. Digits must follow the underscore, because an
                // empty match would make Remove throw.
                if (long.TryParse(Regex.Match(addressString, @"_[0-9]+").Value.Remove(0, 1), out value))
                {
                    address.HierarchicalNumber.Add(value);
                }
            }
            else
            // update address
            if (long.TryParse(Regex.Match(addressString, @"[0-9]+").Value, out value2))
            {
                address.HierarchicalNumber.Add(value2);
            }


            resultMatch2 = Regex.Match(addressString, @"\.\d+");
            long value3;
            if (resultMatch2.Value != string.Empty && long.TryParse(resultMatch2.Value.Remove(0, 1), out value3))
            {
                address.HierarchicalNumber.Add(value3);
            }

            if (this.TryGetAddressInfo(address.Location, out addressInfo))
            {
                // A decimal part forces unit X; otherwise the device's own unit is used. When the
                // location is unknown, SizeUnit is left untouched.
                if (address.DecimalPlaceValue != string.Empty)
                {
                    address.SizeUnit = SizeUnit.X;
                }
                else
                {
                    address.SizeUnit = addressInfo.SizeUnit;
                }
            }

            return address;
        }

        /// <summary>
        /// 取得使用 @ 定址的方式
        /// </summary>
        /// <param name="addressString"></param>
        /// <returns></returns>
        protected Addressing GetFromDecorateAddressing(string addressString)
        {
            Addressing address = null;
            // Exactly two @ signs select the double form; one, or three or more, go to the single
            // form.
            if (Regex.Matches(addressString, @"@").Count == 2)
            {
                address = GetDoubleDecorationAddressing(addressString);
            }
            else
            {
                address = GetSingleDecorationAddressing(addressString);
            }

            return address;
        }

        private Addressing GetDoubleDecorationAddressing(string addressString)
        {
            string tempAddress = addressString.Substring(0, addressString.IndexOf("@"));
            Match DecimalPlaceValues = Regex.Match(addressString, @"\.[0-9]+");
            tempAddress += DecimalPlaceValues.Value;
            var address = GetFromNormalAddressing(tempAddress);
            address.Decoration = new Decoration();
            var decorates = Regex.Matches(addressString, @"[eE][0-9]+");
            address.Decoration.FirstDecorate = GetFromNormalAddressing(decorates[0].Value);
            address.Decoration.SecondDecorate = GetFromNormalAddressing(decorates[1].Value);

            return address;
        }

        private Addressing GetSingleDecorationAddressing(string addressString)
        {
            // Only the text before the @ forms the base, so D10.3@E2 gives base D10.3 and
            // FirstDecorate E2.
            string tempAddress = addressString.Substring(0, addressString.IndexOf("@"));
            Addressing address = GetFromNormalAddressing(tempAddress);
            address.Decoration = new Decoration();
            address.Decoration.FirstDecorate = GetFromNormalAddressing(Regex.Match(addressString, @"[eE][0-9]+").Value);

            return address;
        }

        /// <summary>
        /// 判斷使用者 Keyin Address Variable a in Code (是否有效)
        /// </summary>
        /// <param name="addressString"></param>
        /// <returns></returns>
        public override bool IsValidUserKeyinVarAddressInCode(string addressString)
        {
            // Null is rejected here, before ToUpper is called.
            if (addressString == null)
            {
                return false;
            }

            addressString = addressString.ToUpper();
            Addressing address = null;
            if (ValidateAddressFormat(addressString, out address))
            {
                AddressInfo addressInfo = null;
                if (this.AddressDictionary.TryGetValue(address.Location, out addressInfo))
                {
                    // Location FR passes even when the device marks it as unavailable to users.
                    if (addressInfo.UserAvailable || addressInfo.Location == "FR")
                    {
                        // A K-prefixed aggregate is allowed only on devices whose unit is X.
                        if ((address.BitsAggregation != null) && (addressInfo.SizeUnit != SizeUnit.X))
                        {
                            return false;
                        }

                        if (this.ValidateAddressGroup(addressInfo, address))
                        {
                            // Null is passed as the retain flag, so the location U rule in
                            // ValidateAddressRange never applies on this path.
                            return this.ValidateAddressRange(addressInfo, address, null);
                        }
                    }
                }
            }
            return false;
        }

    }
}
