/*
 * Wraps the IP settings of one network node so a view model can read, validate and write them
 * without knowing the device. The abstract base resolves the node's IP configuration parameter
 * once at construction and builds the list of IP configuration types offered, which subclasses can
 * trim. The Gmc variant reads and writes address, mask and gateway through a device parameter set
 * looked up from the device, and maps the configuration type directly to and from the parameter's
 * combo box values. The DvpEn02 variant hides BOOTP, stores DHCP as 1 and reads a stored 1 back as
 * enum value 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.IO;
using System.Windows;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    internal abstract class NetworkIPSettingViewModelComponent
    {
        private readonly List<EnumToMultiLanguage<IPConfiguredType>> _ipConfigTypeItemList;
        /// <summary>
        /// Exposes the list itself, which is filled in the constructor and not rebuilt later.
        /// </summary>
        public IEnumerable<EnumToMultiLanguage<IPConfiguredType>> IPConfigTypeItemSources => _ipConfigTypeItemList;
        public NetworkNodeInfo NetworkNodeInfo { get; }
        protected IParameterItem IPConfiguration { get; }

        protected NetworkIPSettingViewModelComponent(NetworkNodeInfo networkNodeInfo, IDevice device, string curPortIdStr,
            IParametersUnit rtuParaUnit = null)
        {
            _ipConfigTypeItemList = new List<EnumToMultiLanguage<IPConfiguredType>>();

            // A null node info throws before the parameter lookup is attempted.
            NetworkNodeInfo = networkNodeInfo ?? throw new ArgumentNullException(nameof(networkNodeInfo));
            // May be null; the subclass methods check it before use.
            IPConfiguration = NetworkParameterItemHelper.GetIPCONFParameter(device, networkNodeInfo, curPortIdStr, rtuParaUnit);
            // Calls the virtual GetIPConfigTypeItems from the base constructor, so an override
            // runs before the subclass constructor body and must not rely on subclass fields.
            GenerateIPConfigTypeItems();
        }

        /// <summary>
        /// The default list offers every IPConfiguredType value in the order Enum.GetValues returns
        /// them.
        /// </summary>
        protected virtual IEnumerable<EnumToMultiLanguage<IPConfiguredType>> GetIPConfigTypeItems()
        {
            var items = Enum.GetValues(typeof(IPConfiguredType)).Cast<IPConfiguredType>();
            foreach (var item in items)
            {
                yield return new EnumToMultiLanguage<IPConfiguredType>(item);
            }
        }

        private void GenerateIPConfigTypeItems()
        {
            // Clearing first keeps a repeated call from duplicating entries.
            _ipConfigTypeItemList.Clear();
            _ipConfigTypeItemList.AddRange(GetIPConfigTypeItems());
        }

        /// <summary>
        /// Implementations return one of the instances held in IPConfigTypeItemSources, or null
        /// when none matches.
        /// </summary>
        internal abstract EnumToMultiLanguage<IPConfiguredType> GetIPConfigurationType();

        internal abstract bool ValidateIPAddress(string value, out string message);
        internal abstract bool ValidateSubnetMask(string value, out string message);
        internal abstract bool ValidateGatewayAddress(string value, out string message);

        internal abstract string GetIPAddress();
        internal abstract string GetSubnetMask();
        internal abstract string GetGatewayAddress();

        internal abstract bool SetIPConfigurationType(IPConfiguredType ipConfType);
        internal abstract bool SetIPAddress(string value);
        internal abstract bool SetSubnetMask(string value);
        internal abstract bool SetGatewayAddress(string value);
    }

    /// <summary>
    /// Reads and writes address, mask and gateway through the device's GMC IP setting parameters,
    /// and stores the configuration type as its plain numeric value.
    /// </summary>
    internal sealed class NetworkIPSettingViewModelComponent_Gmc : NetworkIPSettingViewModelComponent
    {
        private readonly DeviceParameterInfo _deviceParameterInfo;

        public NetworkIPSettingViewModelComponent_Gmc(NetworkNodeInfo networkNodeInfo, IDevice device, string curPortIdStr,
            IParametersUnit rtuParaUnit = null) : base(networkNodeInfo, device, curPortIdStr, rtuParaUnit)
        {
            // Looked up after the base constructor has run. A null result makes the getters return
            // empty text, the validators pass and the setters return false.
            _deviceParameterInfo = NetworkParameterItemHelper.GetGMCIPSettingParameter(device);
        }

        internal override EnumToMultiLanguage<IPConfiguredType> GetIPConfigurationType()
        {
            uint ipVal = 0;
            // ipVal stays 0 when the parameter is missing or its current text is not a combo key,
            // so the type with numeric value 0 is picked, if the list has one.
            if (IPConfiguration != null && IPConfiguration.ComboboxItem.ContainsKey(IPConfiguration.BufferValueText))
            {
                // A combo value that does not parse as uint also leaves 0, since TryParse writes 0
                // on failure.
                uint.TryParse(IPConfiguration.ComboboxItem[IPConfiguration.BufferValueText].ToString(), out ipVal);
            }
            var ipType = (IPConfiguredType)(int)ipVal;
            // Returns the cached instance from the source list rather than a new one, or null when
            // no entry has that value.
            var ipConfType = IPConfigTypeItemSources.FirstOrDefault(x => x.Value == ipType);
            return ipConfType;
        }

        internal override bool ValidateIPAddress(string value, out string message)
        {
            message = string.Empty;
            // A missing parameter set or missing station IP parameter counts as valid, with an
            // empty message.
            if (_deviceParameterInfo == null)
            {
                return true;
            }
            if (_deviceParameterInfo.StationIP == null)
            {
                return true;
            }

            // The actual check and its message come from the parameter's own pre-check.
            return _deviceParameterInfo.StationIP.BufferValueTextPreCheck(value, out message);
        }

        internal override bool ValidateSubnetMask(string value, out string message)
        {
            message = string.Empty;
            if (_deviceParameterInfo == null)
            {
                return true;
            }
            if (_deviceParameterInfo.Mask == null)
            {
                return true;
            }
            return _deviceParameterInfo.Mask.BufferValueTextPreCheck(value, out message);
        }

        internal override bool ValidateGatewayAddress(string value, out string message)
        {
            message = string.Empty;
            if (_deviceParameterInfo == null)
            {
                return true;
            }
            if (_deviceParameterInfo.GateWay == null)
            {
                return true;
            }
            return _deviceParameterInfo.GateWay.BufferValueTextPreCheck(value, out message);
        }

        /// <summary>
        /// Empty text here stands for an absent parameter, not for a blank address.
        /// </summary>
        internal override string GetIPAddress()
        {
            if (_deviceParameterInfo == null)
            {
                return string.Empty;
            }
            if (_deviceParameterInfo.StationIP == null)
            {
                return string.Empty;
            }
            return _deviceParameterInfo.StationIP.BufferValueText;
        }

        internal override string GetSubnetMask()
        {
            if (_deviceParameterInfo == null)
            {
                return string.Empty;
            }
            if (_deviceParameterInfo.Mask == null)
            {
                return string.Empty;
            }
            return _deviceParameterInfo.Mask.BufferValueText;
        }

        internal override string GetGatewayAddress()
        {
            if (_deviceParameterInfo == null)
            {
                return string.Empty;
            }
            if (_deviceParameterInfo.GateWay == null)
            {
                return string.Empty;
            }
            return _deviceParameterInfo.GateWay.BufferValueText;
        }

        internal override bool SetIPConfigurationType(IPConfiguredType ipConfType)
        {
            if (IPConfiguration == null)
            {
                LogService.Warn("SyncParameter_IPConfiguration(): parameterItem is null.");
                return false;
            }
            // The enum's numeric value, as text, is matched against each combo entry's value.
            var ipConfTypeStr = ((uint)ipConfType).ToString();
            var item = IPConfiguration.ComboboxItem.FirstOrDefault(x => x.Value.ToString() == ipConfTypeStr);
            // With no match, the default pair has a null Key, so the buffer keeps its old text
            // while the method still returns true; false comes only from a null IPConfiguration.
            if (item.Key != null)
            {
                IPConfiguration.BufferValueText = item.Key;
            }
            return true;
        }

        /// <summary>
        /// Writes the raw text; ValidateIPAddress is not called here.
        /// </summary>
        internal override bool SetIPAddress(string value)
        {
            if (_deviceParameterInfo == null)
            {
                return false;
            }
            if (_deviceParameterInfo.StationIP == null)
            {
                return false;
            }
            _deviceParameterInfo.StationIP.BufferValueText = value;
            return true;
        }

        internal override bool SetSubnetMask(string value)
        {
            if (_deviceParameterInfo == null)
            {
                return false;
            }
            if (_deviceParameterInfo.Mask == null)
            {
                return false;
            }
            _deviceParameterInfo.Mask.BufferValueText = value;
            return true;
        }

        internal override bool SetGatewayAddress(string value)
        {
            if (_deviceParameterInfo == null)
            {
                return false;
            }
            if (_deviceParameterInfo.GateWay == null)
            {
                return false;
            }
            _deviceParameterInfo.GateWay.BufferValueText = value;
            return true;
        }
    }

    /// <summary>
    /// Inherits address, mask and gateway handling from its base and overrides only how the
    /// configuration type is read, written and listed.
    /// </summary>
    internal sealed class NetworkIPSettingViewModelComponent_DvpEn02 : NetworkIPSettingViewModelComponent_Plc
    {
        public NetworkIPSettingViewModelComponent_DvpEn02(NetworkNodeInfo networkNodeInfo, IDevice device, string curPortIdStr,
            IParametersUnit rtuParaUnit = null) : base(networkNodeInfo, device, curPortIdStr, rtuParaUnit)
        {
        }

        internal override EnumToMultiLanguage<IPConfiguredType> GetIPConfigurationType()
        {
            uint ipVal = 0;
            if (IPConfiguration != null && IPConfiguration.ComboboxItem.ContainsKey(IPConfiguration.BufferValueText))
            {
                uint.TryParse(IPConfiguration.ComboboxItem[IPConfiguration.BufferValueText].ToString(), out ipVal);
                // A stored value of 1 is read as enum value 2. Example: a combo value of 1 yields
                // (IPConfiguredType)2, while 0 or any other value passes through unchanged.
                if (ipVal == 1)
                {
                    ipVal = 2;
                }
            }
            var ipType = (IPConfiguredType)(int)ipVal;
            var ipConfType = IPConfigTypeItemSources.FirstOrDefault(x => x.Value == ipType);
            return ipConfType;
        }

        internal override bool SetIPConfigurationType(IPConfiguredType ipConfType)
        {
            if (IPConfiguration == null)
            {
                LogService.Warn("SyncParameter_IPConfiguration(): parameterItem is null.");
                return false;
            }
            uint ipConfTypeVal;
            // DHCP is stored as 1; every other type is stored as its own numeric value.
            if (ipConfType == IPConfiguredType.DHCP)
            {
                ipConfTypeVal = 1;
            }
            else
            {
                ipConfTypeVal = (uint)ipConfType;
            }
            var ipConfTypeStr = (ipConfTypeVal).ToString();
            var item = IPConfiguration.ComboboxItem.FirstOrDefault(x => x.Value.ToString() == ipConfTypeStr);
            if (item.Key != null)
            {
                IPConfiguration.BufferValueText = item.Key;
            }
            return true;
        }

        /// <summary>
        /// Offers every type except BOOTP. This runs from the base constructor, so it uses no
        /// instance state.
        /// </summary>
        protected override IEnumerable<EnumToMultiLanguage<IPConfiguredType>> GetIPConfigTypeItems()
        {
            var items = Enum.GetValues(typeof(IPConfiguredType)).Cast<IPConfiguredType>();
            foreach (var item in items)
            {
                if (item == IPConfiguredType.BOOTP)
                {
                    continue;
                }
                yield return new EnumToMultiLanguage<IPConfiguredType>(item);
            }
        }
    }
}
