/*
 * Adapts the shared IP-setting component to a PLC, where the station IP, mask and gateway each sit
 * in one parameter item of a DeviceParameterInfo looked up once in the constructor. Getters return
 * that item's buffered text, setters overwrite it, and validators delegate to the item's own
 * pre-check. When the info object or the specific item is missing, getters give an empty string,
 * validators accept the value and setters return false. The IP configuration type instead goes
 * through the base class's IPConfiguration combobox, translating between the selected key and the
 * enum's numeric value.
 */
using System.Linq;
using PelreLin.DranoVel.Common.Utility.Extension;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    internal class NetworkIPSettingViewModelComponent_Plc : NetworkIPSettingViewModelComponent
    {
        /// <summary>
        /// May be null; every accessor below checks both this object and the specific address item
        /// before touching them.
        /// </summary>
        protected readonly DeviceParameterInfo _deviceParameterInfo;

        public NetworkIPSettingViewModelComponent_Plc(NetworkNodeInfo networkNodeInfo, IDevice device, string curPortIdStr,
            IParametersUnit rtuParaUnit = null)
            : base(networkNodeInfo, device, curPortIdStr, rtuParaUnit)
        {
            // Uses the same node, device, port string and optional RTU parameter unit that were
            // given to the base constructor, so the items found belong to the port being edited.
            _deviceParameterInfo = NetworkParameterItemHelper.GetPLCIPSettingParameter(device, networkNodeInfo, curPortIdStr, rtuParaUnit);
        }

        internal override EnumToMultiLanguage<IPConfiguredType> GetIPConfigurationType()
        {
            // Starts at 0, so a missing item or an unknown key yields the type numbered 0; a
            // failed parse also leaves 0, since uint.TryParse sets its output to 0 on failure.
            uint currentIpConfType = 0;
            if(IPConfiguration != null)
            {
                // BufferValueText holds the displayed key, and the combobox maps it to a value
                // whose text is parsed as the enum number; for example, a key mapped to "1" gives
                // IPConfiguredType 1.
                if (IPConfiguration.ComboboxItem.ContainsKey(IPConfiguration.BufferValueText))
                    uint.TryParse(IPConfiguration.ComboboxItem[IPConfiguration.BufferValueText].ToString(), out currentIpConfType);
            }
            var ipType = (IPConfiguredType)currentIpConfType;
            // If no entry in IPConfigTypeItemSources carries that value, FirstOrDefault returns
            // the default instead of throwing.
            return IPConfigTypeItemSources.FirstOrDefault(x => x.Value == ipType);
        }

        internal override bool ValidateIPAddress(string value, out string message)
        {
            message = string.Empty;

            // Without parameter info there is nothing to check against, so any text passes with an
            // empty message.
            if (null == _deviceParameterInfo)
            {
                return true;
            }
            if (null == _deviceParameterInfo.StationIP)
            {
                return true;
            }

            // The item applies its own format and range rules and fills message when it rejects
            // the value.
            return _deviceParameterInfo.StationIP.BufferValueTextPreCheck(value, out message);
        }

        internal override bool ValidateSubnetMask(string value, out string message)
        {
            message = string.Empty;

            if (null == _deviceParameterInfo)
            {
                return true;
            }
            if (null == _deviceParameterInfo.Mask)
            {
                return true;
            }

            return _deviceParameterInfo.Mask.BufferValueTextPreCheck(value, out message);
        }

        internal override bool ValidateGatewayAddress(string value, out string message)
        {
            message = string.Empty;

            if (null == _deviceParameterInfo)
            {
                return true;
            }
            if (null == _deviceParameterInfo.GateWay)
            {
                return true;
            }

            return _deviceParameterInfo.GateWay.BufferValueTextPreCheck(value, out message);
        }

        internal override string GetIPAddress()
        {
            if (null == _deviceParameterInfo)
            {
                return string.Empty;
            }
            if (null == _deviceParameterInfo.StationIP)
            {
                return string.Empty;
            }
            return _deviceParameterInfo.StationIP.BufferValueText;
        }

        internal override string GetSubnetMask()
        {
            if (null == _deviceParameterInfo)
            {
                return string.Empty;
            }
            if (null == _deviceParameterInfo.Mask)
            {
                return string.Empty;
            }
            return _deviceParameterInfo.Mask.BufferValueText;
        }

        internal override string GetGatewayAddress()
        {
            if (null == _deviceParameterInfo)
            {
                return string.Empty;
            }
            if (null == _deviceParameterInfo.GateWay)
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

            // The enum's number is turned into text and compared with each combobox value's
            // ToString, which reverses the lookup in GetIPConfigurationType.
            var ipConfTypeStr = ((uint)ipConfType).ToString();
            var items = IPConfiguration.ComboboxItem.FirstOrDefault(x => x.Value.ToString() == ipConfTypeStr);

            // When nothing matches, FirstOrDefault gives a default pair whose Key is null, so the
            // buffer is left unchanged while the method still returns true.
            if (items.Key != null)
            {
                IPConfiguration.BufferValueText = items.Key;
            }

            return true;
        }

        internal override bool SetIPAddress(string value)
        {
            if (null == _deviceParameterInfo)
            {
                // Returning false tells the caller that nothing was written.
                return false;
            }
            if (null == _deviceParameterInfo.StationIP)
            {
                return false;
            }

            _deviceParameterInfo.StationIP.BufferValueText = value;
            return true;
        }

        internal override bool SetSubnetMask(string value)
        {
            if (null == _deviceParameterInfo)
            {
                return false;
            }
            if (null == _deviceParameterInfo.Mask)
            {
                return false;
            }

            _deviceParameterInfo.Mask.BufferValueText = value;
            return true;
        }

        internal override bool SetGatewayAddress(string value)
        {
            if (null == _deviceParameterInfo)
            {
                return false;
            }
            if (null == _deviceParameterInfo.GateWay)
            {
                return false;
            }

            _deviceParameterInfo.GateWay.BufferValueText = value;
            return true;
        }
    }
}
