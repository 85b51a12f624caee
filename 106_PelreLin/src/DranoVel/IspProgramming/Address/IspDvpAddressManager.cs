/*
 * Address format rules for the DVP family: an optional K1 to K8 prefix, letters, digits, and at
 * most one @ followed by E or F and digits. No dot part is accepted. ValidateAddressFormat checks
 * the whole string first, then picks decoration parsing, K-prefix parsing or normal parsing, in
 * that order.
 */
using System.Linq;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Option;

namespace PelreLin.DranoVel.IspProgramming.Address
{
    /// <summary>
    /// ISP Soft DVP PLC 的 Address 的處理
    /// </summary>
    public class IspDvpAddressManager : IspAddressManager
    {
        public IspDvpAddressManager(IAddressOptionManager addressOptionManager) : base(addressOptionManager)
        {
        }

        public override bool ValidateAddressFormat(string addressString, out Addressing address)
        {
            address = null;

            addressString = addressString.ToUpper();
            if (string.IsNullOrWhiteSpace(addressString))
            {
                return false;
            }

            if (IsValidDeltaAddressFormat(addressString))
            {
                // A string holding @ takes the decoration path even if it also starts with a K
                // prefix.
                if (IsUsingDecorateAddressing(addressString))
                {
                    address = GetFromDecorateAddressing(addressString);
                }
                else if (IsUsingBitsAggregateAddressing(addressString))
                {
                    address = GetFromBitsAggregateAddressing(addressString);
                }
                else
                {
                    address = GetFromNormalAddressing(addressString);
                }

                return true;
            }

            return false;
        }

        public override bool ValidateAddressFormatInTag(string addressString, out Addressing address)
        {
            address = null;
            addressString = addressString.ToUpper();

            // K-prefixed strings also pass here. Normal parsing then reads K as the location and
            // the digit after it as the number, so K4Y0 becomes location K with [4].
            if (IsValidDeltaAddressFormat(addressString))
            {
                address = GetFromNormalAddressing(addressString);
                if(!address.HierarchicalNumber.Any())
                {
                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// 取得使用結合式位址 (K1~K8) 定址的方式
        /// </summary>
        /// <param name="addressString"></param>
        /// <returns></returns>
        protected Addressing GetFromBitsAggregateAddressing(string addressString)
        {
            // Example: K4Y0 gives prefix K4, parses Y0 the normal way and sets
            // BitsAggregation.Size to 4. The string must start with the prefix, which callers
            // check with IsUsingBitsAggregateAddressing.
            string aggregatePrefixString = Regex.Match(addressString, @"^[kK][1-8]").Value;
            string normalAddressing = addressString.Substring(aggregatePrefixString.Length, addressString.Length - aggregatePrefixString.Length);
            Addressing tempAddress = GetFromNormalAddressing(normalAddressing);

            tempAddress.BitsAggregation = new BitsAggregation();
            int size = 0;
            if (int.TryParse(aggregatePrefixString.Substring(1, aggregatePrefixString.Length - 1), out size))
            {
                tempAddress.BitsAggregation.Size = size;
            }

            return tempAddress;
        }

        private bool IsUsingBitsAggregateAddressing(string addressString)
        {
            // A letter must follow the K digit, so K4Y0 is an aggregate while K12 is a normal
            // address with location K.
            Match aggregationResult = Regex.Match(addressString, @"^[kK][1-8][a-zA-Z]");
            return aggregationResult.Success;
        }

        private bool IsValidDeltaAddressFormat(string addressString)
        {
            // Because no dot is allowed, dot addresses such as D10.3 never pass for this family.
            Match normalResult = Regex.Match(addressString, @"^([kK][1-8])?[a-zA-Z]+[0-9]+(@[eEfF][0-9]+)?$");
            return normalResult.Success;
        }
    }
}
