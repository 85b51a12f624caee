/*
 * Address format rules for the AH family, built on IspAddressManager. Both validators upper-case
 * the input, test it with IsValidDeltaAddressFormat, and only then parse it with the base parsers.
 * ValidateAddressFormat also accepts @ decorations, while ValidateAddressFormatInTag always parses
 * the normal way.
 */
using System.Linq;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Option;

namespace PelreLin.DranoVel.IspProgramming.Address
{
    /// <summary>
    /// ISP Soft AH PLC 的地址類別
    /// </summary>
    public class IspAhAddressManager : IspAddressManager
    {
        public IspAhAddressManager(IAddressOptionManager addressOptionManager) : base(addressOptionManager)
        {
        }

        /// <summary>
        /// 驗證字串是否為該 PLC 合法之 Address 的 (格式)
        /// </summary>
        /// <param name="addressString">使用者輸入的地址字串</param>
        /// <param name="address">轉換之回來之address</param>
        /// <returns>做正確性是否檢查, true 通過驗證；反之，驗證失敗</returns>
        public override bool ValidateAddressFormat(string addressString, out Addressing address)
        {
            // address stays null whenever false is returned.
            address = null;

            // Upper-casing happens before the blank check, so the input must not be null.
            addressString = addressString.ToUpper();
            if (string.IsNullOrWhiteSpace(addressString))
            {
                return false;
            }

            if (IsValidDeltaAddressFormat(addressString))
            {
                if (IsUsingDecorateAddressing(addressString))
                {
                    address = GetFromDecorateAddressing(addressString);
                }
                else
                {
                    address = GetFromNormalAddressing(addressString);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// 驗證字串是否為該 PLC 合法之 Address 的 (格式)
        /// </summary>
        /// <param name="addressString">使用者輸入的地址字串</param>
        /// <param name="address">轉換之回來之address</param>
        /// <returns>做正確性是否檢查, true 通過驗證；反之，驗證失敗</returns>
        public override bool ValidateAddressFormatInTag(string addressString, out Addressing address)
        {
            address = null;

            addressString = addressString.ToUpper();

            if (IsValidDeltaAddressFormat(addressString))
            {
                address = GetFromNormalAddressing(addressString);
                if (!address.HierarchicalNumber.Any())
                {
                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// 判斷是否為 ISP Soft AH PLC 自己規範的 Address 格式
        /// </summary>
        /// <param name="addressString">字串</param>
        /// <returns>True 格式正確；反之Failed</returns>
        private bool IsValidDeltaAddressFormat(string addressString)
        {
            // The underscore form allows one _number group and one dot part, with no decorations
            // and without the leading-zero checks below.
            if (addressString.Contains("_"))
            {
                return Regex.Match(addressString, @"^([a-zA-Z]+[0-9]+(_[0-9]+)?(\.[0-9]+)?)$").Success;
            }
            else
            {
                Match result = Regex.Match(addressString, @"^([a-zA-Z]+[0-9]+(@[eE][0-9]+)?(\.[0-9]+)?(@[eE][0-9]+)?)$");
                Match result2 = Regex.Match(addressString, @"^([a-zA-Z]+[0]+[1-9]+(\.[0-9]+)?)$");
                Match result3 = Regex.Match(addressString, @"^([a-zA-Z]+[0-9]+(\.[0]+[1-9]+)+)$");
                Match result4 = Regex.Match(addressString, @"^([a-zA-Z]+[0]+[1-9]+(\.[0]+[1-9]+)+)$");

                // result accepts the decorated layout, and the other three reject leading zeros.
                // For example, D01, D10.01 and D01.01 fail, while D0 and D10.0 pass.
                return result.Success && !result2.Success && !result3.Success && !result4.Success;
            }
        }
    }
}
