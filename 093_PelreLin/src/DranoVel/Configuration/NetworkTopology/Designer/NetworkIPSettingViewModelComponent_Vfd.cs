/*
 * Adapts the IP-setting component to a VFD communication card, where each address is stored as a
 * list of parameter items, one per dotted segment, read from the device at construction. Getters
 * join the items' buffered texts with dots, and setters split the input on dots and write the
 * pieces back by index. All three addresses share one generic IP-format check. The configuration
 * type is read from and written to the base IPConfiguration item in one of three encodings:
 * combobox, hexadecimal text or plain decimal. In every encoding the numbers for DHCP and BOOTP
 * are remapped, and BOOTP is left out of the offered choices.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    internal sealed class NetworkIPSettingViewModelComponent_Vfd : NetworkIPSettingViewModelComponent
    {
        /// <summary>
        /// Each list holds one item per address segment, and its order sets the segment order used
        /// in both joining and splitting.
        /// </summary>
        private readonly IReadOnlyList<IParameterItem> _gatewayAddressList;
        private readonly IReadOnlyList<IParameterItem> _ipAddressList;
        private readonly IReadOnlyList<IParameterItem> _maskAddressList;

        public NetworkIPSettingViewModelComponent_Vfd(NetworkNodeInfo networkNodeInfo, IDevice device, string curPortIdStr,
            IParametersUnit rtuParaUnit = null)
            : base(networkNodeInfo, device, curPortIdStr, rtuParaUnit)
        {
            // Read once; the getters and setters below modify these same item instances.
            _ipAddressList = VFDCommCardParameterItemHelper.GetCommCardIPADSParameter(device);
            _maskAddressList = VFDCommCardParameterItemHelper.GetCommCardMaskADSParameter(device);
            _gatewayAddressList = VFDCommCardParameterItemHelper.GetCommCardGWayADSParameter(device);
        }

        internal override EnumToMultiLanguage<IPConfiguredType> GetIPConfigurationType()
        {
            if (IPConfiguration is null)
            {
                // With no configuration item, the first offered type is returned as a fallback.
                return IPConfigTypeItemSources.FirstOrDefault();
            }
            
            // Filled by one of the two branches below, which handle combobox items and numeric or
            // hex fields.
            uint currentIpConfType = 0;
            
            // 因選單不是線性值(Static = 0, DHCP = 1, BOOTP = 2)，所以自動產生的GetValue會有問題，只能強制指定
            if (IPConfiguration.FieldType == FieldType.Combobox && IPConfiguration.ComboboxItem.IsAny())
            {
                // 因選單不是線性值(Static = 0, DHCP = 1, BOOTP = 2)，所以自動產生的GetValue會有問題，只能強制指定
                if (IPConfiguration.ComboboxItem.ContainsKey(IPConfiguration.BufferValueText))
                {
                    // Parsing with the invariant culture keeps the result independent of the
                    // user's locale; a non-numeric value becomes 99u instead of 0, so it is not
                    // read as the type numbered 0.
                    if (!uint.TryParse(IPConfiguration.ComboboxItem[IPConfiguration.BufferValueText].ToString(),
                        NumberStyles.Integer,
                        CultureInfo.InvariantCulture,
                        out currentIpConfType))
                    {
                        currentIpConfType = 99u;
                    }
                    else
                    {
                        // A stored 1 is read as 2; a stored 2 is kept as 2, so both map to the
                        // same type, e.g. card value "1" gives IPConfiguredType 2.
                        if (currentIpConfType == 1)
                        {
                            currentIpConfType = 2;
                        }
                    }
                }
            }
            else
            {
                // Non-combobox fields keep the number directly in the buffer text.
                var configurationValueString = IPConfiguration.BufferValueText;
                var numberStyle = NumberStyles.Integer;

                if (IPConfiguration.FieldType == FieldType.Hex16)
                {
                    // NumberStyles.HexNumber does not accept a 0x prefix, so it is stripped first;
                    // for example, "0x0001" becomes "0001", parses as 1 and is then remapped to 2.
                    configurationValueString = configurationValueString.Replace("0X", string.Empty).Replace("0x", string.Empty);
                    numberStyle = NumberStyles.HexNumber;
                }

                if (!uint.TryParse(configurationValueString, numberStyle, CultureInfo.InvariantCulture, out currentIpConfType))
                {
                    currentIpConfType = 99u;
                }
                else
                {
                    if (currentIpConfType == 1)
                    {
                        currentIpConfType = 2;
                    }
                }
            }

            var ipType = (IPConfiguredType)currentIpConfType;
            return IPConfigTypeItemSources.FirstOrDefault(x => x.Value == ipType);
        }

        internal override bool ValidateIPAddress(string value, out string message)
        {
            // The message is a localized wrong-format string; the subnet mask and gateway
            // validators below reuse this same check.
            if (!NetworkDataAPI.IsValidateIp(value))
            {
                message = UIFrameworkManager.LanguageManager.GetString("CMS_PAR_EDIT_WRONGFORMAT");
                return false;
            }

            message = string.Empty;
            return true;
        }

        internal override bool ValidateSubnetMask(string value, out string message)
        {
            return ValidateIPAddress(value, out message);
        }

        internal override bool ValidateGatewayAddress(string value, out string message)
        {
            return ValidateIPAddress(value, out message);
        }

        internal override string GetIPAddress()
        {
            return ConvertToIPAddress(_ipAddressList);
        }

        internal override string GetSubnetMask()
        {
            return ConvertToIPAddress(_maskAddressList);
        }

        internal override string GetGatewayAddress()
        {
            return ConvertToIPAddress(_gatewayAddressList);
        }

        internal override bool SetIPConfigurationType(IPConfiguredType ipConfType)
        {
            if (IPConfiguration == null)
            {
                LogService.Warn("SyncParameter_IPConfiguration(): parameterItem is null.");
                return false;
            }
            if (IPConfiguration.FieldType == FieldType.Combobox && IPConfiguration.ComboboxItem.IsAny())
            {
                // 因選單不是線性值(Static = 0, DHCP = 1, BOOTP = 2)，所以自動產生的GetValue會有問題，只能強制指定
                var ipConfTypeStr = (ipConfType == IPConfiguredType.DHCP ? (uint)IPConfiguredType.BOOTP
                                        : ipConfType == IPConfiguredType.BOOTP ? (uint)IPConfiguredType.DHCP
                                        : (uint)ipConfType)
                                    .ToString();
                // Combobox values are compared as text, so the remapped number must match a
                // value's ToString exactly; with no match the buffer stays unchanged.
                var items = IPConfiguration.ComboboxItem.FirstOrDefault(x => x.Value.ToString() == ipConfTypeStr);

                if (items.Key != null)
                {
                    IPConfiguration.BufferValueText = items.Key;
                }
            }
            else
            {
                // 因選單不是線性值(Static = 0, DHCP = 1, BOOTP = 2)，所以自動產生的GetValue會有問題，只能強制指定
                uint ipConfTypeValue;
                // The same DHCP/BOOTP exchange as the combobox branch, applied to fields that
                // store the number directly.
                switch (ipConfType)
                {
                    case IPConfiguredType.DHCP:
                        ipConfTypeValue = (uint) IPConfiguredType.BOOTP;
                        break;
                    case IPConfiguredType.BOOTP:
                        ipConfTypeValue = (uint) IPConfiguredType.DHCP;
                        break;
                    default:
                        ipConfTypeValue = (uint) ipConfType;
                        break;
                }

                if (IPConfiguration.FieldType == FieldType.Hex16)
                {
                    switch (IPConfiguration.ParameterType)
                    {
                        case ParameterType.SInt16:
                        case ParameterType.UInt16:
                            // The padding width follows the parameter size: 16-bit types use four
                            // hex digits (1 gives "0x0001"), 32-bit and Real32 use eight, and
                            // Real64 uses sixteen.
                            IPConfiguration.BufferValueText = string.Format("0x{0:X4}", ipConfTypeValue);
                            break;
                        case ParameterType.SInt32:
                        case ParameterType.UInt32:
                        case ParameterType.Real32:
                            IPConfiguration.BufferValueText = string.Format("0x{0:X8}", ipConfTypeValue);
                            break;
                        case ParameterType.Real64:
                            IPConfiguration.BufferValueText = string.Format("0x{0:X16}", ipConfTypeValue);
                            break;
                        default:
                            IPConfiguration.BufferValueText = string.Format("0x{0:X}", ipConfTypeValue);
                            break;
                    }
                }
                else
                {
                    // Non-hex fields store plain decimal text.
                    IPConfiguration.BufferValueText = ipConfTypeValue.ToString();
                }
            }

            return true;
        }

        internal override bool SetIPAddress(string value)
        {
            // Segment i goes to item i, so the input must have at least as many dotted segments as
            // there are items; any extra segments are ignored.
            var items = value.Split('.');
            for (var i = 0; i < _ipAddressList.Count; i++)
            {
                _ipAddressList[i].BufferValueText = items[i];
            }
            return true;
        }

        internal override bool SetSubnetMask(string value)
        {
            var items = value.Split('.');
            for (var i = 0; i < _maskAddressList.Count; i++)
            {
                _maskAddressList[i].BufferValueText = items[i];
            }
            return true;
        }

        internal override bool SetGatewayAddress(string value)
        {
            var items = value.Split('.');
            for (var i = 0; i < _gatewayAddressList.Count; i++)
            {
                _gatewayAddressList[i].BufferValueText = items[i];
            }
            return true;
        }

        protected override IEnumerable<EnumToMultiLanguage<IPConfiguredType>> GetIPConfigTypeItems()
        {
            // Offers every enum value except BOOTP, which overrides the base class's list.
            var types = Enum.GetValues(typeof(IPConfiguredType)).Cast<IPConfiguredType>();
            foreach (var type in types)
            {
                if (type != IPConfiguredType.BOOTP)
                {
                    yield return new EnumToMultiLanguage<IPConfiguredType>(type);
                }
            }
        }

        private string ConvertToIPAddress(IEnumerable<IParameterItem> parameterItems)
        {
            if (null == parameterItems)
            {
                return string.Empty;
            }
            return string.Join(".",parameterItems.Select(x => x.BufferValueText));
        }
    }
}
