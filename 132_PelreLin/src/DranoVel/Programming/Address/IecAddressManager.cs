/*
 * Recognises address strings that start with '%' and parses them into an Addressing object for the
 * AddressManager base. ValidateAddressFormatInTag checks the prefix with IsIecAddressing, then
 * calls GetFromIecAddressing and turns its parse exceptions into a false result. Parsing reads the
 * first letter run, the first digit run and the first dot-digit run found by regex.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using System.ComponentModel.Composition.Hosting;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Core;

namespace PelreLin.DranoVel.Programming.Address
{
    public class IecAddressManager : AddressManager
    {
        #region Constructor
        public IecAddressManager()
        {

        }
        #endregion

        #region Methods

        /// <summary>
        /// Only the leading '%' is checked; a string that passes is parsed without further
        /// validation, and parse errors return false.
        /// </summary>
        public override bool ValidateAddressFormatInTag(string addressString, out Addressing address)
        {
            address = null;
            if (IsIecAddressing(addressString))
            {
                try
                {
                    // Enum.Parse raises ArgumentException for a unit letter that names no SizeUnit
                    // member; Convert.ToInt64 raises FormatException when no digits exist and
                    // OverflowException past the Int64 range.
                    address = GetFromIecAddressing(addressString);
                }
                catch (FormatException) { return false; }
                catch (ArgumentException) { return false; }
                catch (OverflowException) { return false; }
                return true;
            }
            return false;
        }

        protected Addressing GetFromIecAddressing(string addressString)
        {
            Addressing _Ret = new Addressing();
            //第一步 定位到输入点
            Match MatchModule = Regex.Match(addressString, "^%");
            //第二部 模块和误差验证
            Match MatchValue = Regex.Match(addressString, "[a-zA-Z]+");
            // Only the first digit run is read, so for "%MW10.3" MatchNum is "10" and MatchPoint
            // is ".3".
            Match MatchNum = Regex.Match(addressString, "[0-9]+");
            Match MatchPoint = Regex.Match(addressString, @"\.\d+");
            //模块
            if (MatchValue.Length == 2)
            {
                // A two-letter run is split, so "MW" gives Location "M" and a SizeUnit parsed
                // case-sensitively from "W"; runs of one or three or more letters stay whole in
                // Location and SizeUnit is not set.
                _Ret.Location = MatchValue.Value.Remove(1, 1);
                _Ret.SizeUnit = (SizeUnit)Enum.Parse(typeof(SizeUnit), MatchValue.Value.Substring(1));
            }
            else
            {
                _Ret.Location = MatchValue.Value;
            }
            //值
            _Ret.LengthNumber = Convert.ToInt64(MatchNum.Value);
            if (MatchPoint.Value != string.Empty)
            {
                // The dot is removed first, so ".3" becomes 3.
                _Ret.DecimalPlaceValueNumber = Convert.ToInt64(MatchPoint.Value.Remove(0, 1));
            }
            return _Ret;
        }

        /// <summary>
        /// 判断是否是IEC地址格式
        /// </summary>
        /// <param name="addressString"></param>
        /// <returns></returns>
        bool IsIecAddressing(string addressString)
        {
            Match MatchPre = Regex.Match(addressString, "^%");
            return MatchPre.Success;
        }
        #endregion
    }
}
