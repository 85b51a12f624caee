/*
 * Reads and writes a drive's communication-card parameters, choosing the parameter addresses by
 * drive family: VP3000, AFE3000, or the general set used for every other model. Each lookup asks
 * NetworkParameterItemHelper for the device's current parameter unit and fetches items by address.
 * When there is no unit it returns null or an empty list instead of throwing.
 * GetVFDFunctionCardInfo turns the network info of one port into station values: either a CAN
 * address and bit rate, or four IP address parameters. The setters build on the getters: one
 * writes the card-set flag, the other sets read-only on the card set, IP configuration, IP, mask
 * and gateway parameters together.
 */
using System;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Parameter;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Model
{
    using PelreLin.DranoVel.ProjectFile.Latest;

    public static class VFDCommCardParameterItemHelper
    {
        /// <summary>
        /// Builds station info for one drive port from the network info that NetworkDataAPI returns
        /// for the model and port number. The branches are tested in order: Ethernet, then Profibus
        /// DP master or InterBus, then CC-Link. A list holding several kinds takes the first
        /// matching branch.
        /// </summary>
        public static DeviceParameterInfo GetVFDFunctionCardInfo(IDevice device, string portId, NetworkNodeInfo devModel)
        {
            // Stays null unless a branch below assigns it, so callers must handle a null result.
            DeviceParameterInfo deviceParameterInfo = null;

            // portId must be numeric text. Convert.ToInt32 throws a FormatException on other text
            // and turns null into port 0.
            var nwInfoList = NetworkDataAPI.GetNetworkInfoList(devModel, Convert.ToInt32(portId));
            ////內建乙太網路
            if (nwInfoList.Any(nwinfo => nwinfo.FieldbusType == FieldbusType.Ethernet_Standard))
            {
                // VP3000 is checked before AFE3000. Any other model reads the general CAN address
                // and bit rate entries.
                if (NetworkParameterItemHelper.IsVfdVP3000(devModel))
                {
                    // Here StationIP holds the CAN address parameter, not an IP value, and BitRate
                    // holds the CAN bit rate.
                    deviceParameterInfo = new DeviceParameterInfo
                    {
                        StationIP = NetworkParameterItemHelper.GetNetworkParameter(device, Configuration.CommonModel.NwRelatedParasAddress.VFD_VP3000_CAN_ADDR),
                        BitRate = NetworkParameterItemHelper.GetNetworkParameter(device, Configuration.CommonModel.NwRelatedParasAddress.VFD_VP3000_CAN_BITRATE)
                    };
                }
                else if (NetworkParameterItemHelper.IsVfdAFE3000(devModel))
                {
                    deviceParameterInfo = new DeviceParameterInfo
                    {
                        StationIP = NetworkParameterItemHelper.GetNetworkParameter(device, Configuration.CommonModel.NwRelatedParasAddress.VFD_AFE3000_CAN_ADDR),
                        BitRate = NetworkParameterItemHelper.GetNetworkParameter(device, Configuration.CommonModel.NwRelatedParasAddress.VFD_AFE3000_CAN_BITRATE)
                    };
                }
                else
                {
                    deviceParameterInfo = new DeviceParameterInfo
                    {
                        StationIP = NetworkParameterItemHelper.GetNetworkParameter(device, Configuration.CommonModel.NwRelatedParasAddress.VFD_CAN_ADDR),
                        BitRate = NetworkParameterItemHelper.GetNetworkParameter(device, Configuration.CommonModel.NwRelatedParasAddress.VFD_CAN_BITRATE)
                    };
                }
            }
            else if (nwInfoList.Any(nwinfo => nwinfo.FieldbusType == FieldbusType.ProfibusDP_Master|| nwinfo.FieldbusType== FieldbusType.InterBus))
            {
                // Reuses the card IP lookup, so the four entries come from the same
                // family-specific addresses as GetCommCardIPADSParameter, in order 1 to 4.
                var groupParams = GetCommCardIPADSParameter(device);
                // The helper returns either no items, when the device has no parameter unit, or
                // exactly four. A count other than four leaves the result null instead of filling
                // only part of it.
                if (groupParams.Count == 4)
                {
                    deviceParameterInfo = new DeviceParameterInfo
                    {
                        StationIP = groupParams[0],
                        StationIP2 = groupParams[1],
                        StationIP3 = groupParams[2],
                        StationIP4 = groupParams[3]
                    };
                }
            }
            else if (nwInfoList.Any(nwinfo => nwinfo.FieldbusType == FieldbusType.CC_Link))
            {
            }
            // Null for CC-Link, for any other fieldbus kind, for an empty info list, and when the
            // IP lookup found no parameter unit.
            return deviceParameterInfo;
        }
        /// <summary>
        /// Gets the comm card set parameter.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public static IParameterItem GetCommCardSetParameter(IDevice device)
        {
            // Stays null when the device has no current parameter unit, and
            // SetCommCardSetParameter then does nothing.
            IParameterItem commCardSetParameter = null;
            var currentParametersUnit = NetworkParameterItemHelper.GetCurrentParametersUnit(device);

            if (currentParametersUnit != null)
            {
                //// 參數 新增參數 Comm Card Set， 地址是 2395
                //// 亮燈則值改為2，否則還原成預設值
                //// 2022-06-08: Latest 不同地址
                if (NetworkParameterItemHelper.IsVfdVP3000(device))
                {
                    // The card-set item is at 5585 on VP3000 and at 774 on AFE3000. Every other
                    // model uses 2395.
                    commCardSetParameter = currentParametersUnit.GetParameterByAddress(5585);
                }
                else if (NetworkParameterItemHelper.IsVfdAFE3000(device))
                {
                    commCardSetParameter = currentParametersUnit.GetParameterByAddress(774);
                }
                else
                {
                    commCardSetParameter = currentParametersUnit.GetParameterByAddress(2395);
                }
            }
            return commCardSetParameter;
        }
        /// <summary>
        /// Sets the comm card set parameter.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="isEnable">if set to <c>true</c> [is enable].</param>
        public static void SetCommCardSetParameter(IDevice device, bool isEnable)
        {
            // Only the buffered value text is written. Enabling puts "2" there. Disabling copies
            // the parameter's own default text back, so turning the card off restores the default
            // instead of writing a fixed value.
            var commCardSetParameter = GetCommCardSetParameter(device);
            if (commCardSetParameter != null)
            {
                if (isEnable)
                {
                    commCardSetParameter.BufferValueText = "2";
                }
                else
                {
                    commCardSetParameter.BufferValueText = commCardSetParameter.DefaultValueText;
                }
            }
        }
        /// <summary>
        /// Gets the comm card source parameter.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public static List<IParameterItem> GetCommCardSourceParameter(IDevice device)
        {
            // Never null. The list is empty when there is no parameter unit, and otherwise holds
            // two entries, Source 1 then Source 2. Callers can index 0 and 1 only after checking
            // the count.
            var commCardSourceParameter = new List<IParameterItem>();
            var currentParametersUnit = NetworkParameterItemHelper.GetCurrentParametersUnit(device);

            if (currentParametersUnit != null)
            {
                // 參數 新增參數 Comm Card Source 1 ， 地址是 20，
                // INT型態:  1=Main, 2=Assistant, 3=VFD
                var tmpParameter = currentParametersUnit.GetParameterByAddress(20);
                // Each lookup result is added as returned, without a null check, so callers should
                // not assume the entries are usable.
                commCardSourceParameter.Add(tmpParameter);

                // 參數 新增參數 Comm Card Source 2 ， 地址是 21，
                // INT型態:  1=Main, 2=Assistant, 3=VFD
                tmpParameter = currentParametersUnit.GetParameterByAddress(21);
                commCardSourceParameter.Add(tmpParameter);
            }
            return commCardSourceParameter;
        }

        /// <summary>
        /// Gets the comm card decode parameter.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public static IParameterItem GetCommCardDecodeParameter(IDevice device)
        {
            // Unlike the card-set lookup, the decode item uses the same address 2334 for every
            // drive family.
            IParameterItem commCardDecodeParameter = null;
            var currentParametersUnit = NetworkParameterItemHelper.GetCurrentParametersUnit(device);

            if (currentParametersUnit != null)
            {
                // 參數 新增參數 Comm Card Decode ， 地址是 2334，
                // INT型態:
                // bit 0 Main     1:  Help input address channge done  0: Don’t rememeber help input address channge done
                // bit 1 Main     1:  Help output mapping channge done 0: Don’t rememeber help output address channge done
                // bit 2 Assistant 1:  Help input address channge done  0: Don’t rememeber help input address channge done
                // bit 3 Assistant 1:  Help output mapping channge done 0: Don’t rememeber help output address channge done
                commCardDecodeParameter = currentParametersUnit.GetParameterByAddress(2334);
            }
            // Null when the device has no current parameter unit.
            return commCardDecodeParameter;
        }

        /// <summary>
        /// Gets the comm card IP from the general device parameters.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public static List<IParameterItem> GetCommCardIPADSParameter(IDevice device)
        {
            //// 2022-06-08: Latest 不同地址
            if (NetworkParameterItemHelper.IsVfdVP3000(device))
            {
                // Each family passes its own four address numbers, parts 1 to 4 in order. The
                // result is therefore either empty or four items in that order, which the count
                // check in GetVFDFunctionCardInfo depends on.
                var paramAddressList = new List<int>() { (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_VP3000_CARD_IP_ADS1,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_VP3000_CARD_IP_ADS2,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_VP3000_CARD_IP_ADS3,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_VP3000_CARD_IP_ADS4};
                return GetParameterItemsByAddresses(device, paramAddressList);
            }
            else if (NetworkParameterItemHelper.IsVfdAFE3000(device))
            {
                var paramAddressList = new List<int>() { (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_AFE3000_CARD_IP_ADS1,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_AFE3000_CARD_IP_ADS2,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_AFE3000_CARD_IP_ADS3,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_AFE3000_CARD_IP_ADS4};
                return GetParameterItemsByAddresses(device, paramAddressList);
            }
            else
            {
                // Models other than VP3000 and AFE3000 use the general card IP addresses.
                var paramAddressList = new List<int>() { (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_ADS1,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_ADS2,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_ADS3,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_ADS4};
                return GetParameterItemsByAddresses(device, paramAddressList);
            }
        }
        /// <summary>
        /// Gets the comm card MASK from the general device parameters.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public static List<IParameterItem> GetCommCardMaskADSParameter(IDevice device)
        {
            //// 2022-06-08: Latest 不同地址
            if (NetworkParameterItemHelper.IsVfdVP3000(device))
            {
                // Same pattern as the IP lookup. Mask parts 1 to 4 come back in order, or none
                // when there is no parameter unit.
                var paramAddressList = new List<int>() { (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_VP3000_CARD_IP_MASK1,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_VP3000_CARD_IP_MASK2,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_VP3000_CARD_IP_MASK3,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_VP3000_CARD_IP_MASK4};
                return GetParameterItemsByAddresses(device, paramAddressList);
            }
            else if (NetworkParameterItemHelper.IsVfdAFE3000(device))
            {
                var paramAddressList = new List<int>() { (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_AFE3000_CARD_IP_MASK1,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_AFE3000_CARD_IP_MASK2,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_AFE3000_CARD_IP_MASK3,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_AFE3000_CARD_IP_MASK4};
                return GetParameterItemsByAddresses(device, paramAddressList);
            }
            else
            {
                // General mask addresses for every model outside the two named families.
                var paramAddressList = new List<int>() { (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_MASK1,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_MASK2,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_MASK3,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_MASK4};
                return GetParameterItemsByAddresses(device, paramAddressList);
            }
        }

        /// <summary>
        /// Gets the comm card Gateway from the general device parameters.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public static List<IParameterItem> GetCommCardGWayADSParameter(IDevice device)
        {
            //// 2022-06-08: Latest 不同地址
            if (NetworkParameterItemHelper.IsVfdVP3000(device))
            {
                // Gateway parts 1 to 4 come back in order, or none when there is no parameter
                // unit.
                var paramAddressList = new List<int>() { (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_VP3000_CARD_IP_GWAY1,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_VP3000_CARD_IP_GWAY2,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_VP3000_CARD_IP_GWAY3,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_VP3000_CARD_IP_GWAY4};
                return GetParameterItemsByAddresses(device, paramAddressList);
            }
            else if (NetworkParameterItemHelper.IsVfdAFE3000(device))
            {
                var paramAddressList = new List<int>() { (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_AFE3000_CARD_IP_GWAY1,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_AFE3000_CARD_IP_GWAY2,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_AFE3000_CARD_IP_GWAY3,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_AFE3000_CARD_IP_GWAY4};
                return GetParameterItemsByAddresses(device, paramAddressList);
            }
            else
            {
                // General gateway addresses for every model outside the two named families.
                var paramAddressList = new List<int>() { (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_GWAY1,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_GWAY2,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_GWAY3,
                                                         (int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_GWAY4};
                return GetParameterItemsByAddresses(device, paramAddressList);
            }
        }
        /// <summary>
        /// Gets the comm card relatedparameters.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <returns></returns>
        public static List<IParameterItem> GetCommCardRelatedParameter(IDevice device)
        {
            // Builds a fixed list of fourteen general-family entries, or none when there is no
            // unit. The order is: card set at 2395, IP configuration, IP parts 1 to 4, mask parts
            // 1 to 4, then gateway parts 1 to 4. It does not branch on family.
            var commCardRelatedParameterList = new List<IParameterItem>();
            var currentParametersUnit = NetworkParameterItemHelper.GetCurrentParametersUnit(device);
            if (currentParametersUnit != null)
            {
                // 2395 matches the general-family address in GetCommCardSetParameter, so this
                // first entry is the same card-set item for those models.
                var tmpParameter = currentParametersUnit.GetParameterByAddress(2395);
                commCardRelatedParameterList.Add(tmpParameter);

                tmpParameter = currentParametersUnit.GetParameterByAddress((int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_CONF);
                commCardRelatedParameterList.Add(tmpParameter);

                tmpParameter = currentParametersUnit.GetParameterByAddress((int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_ADS1);
                commCardRelatedParameterList.Add(tmpParameter);

                tmpParameter = currentParametersUnit.GetParameterByAddress((int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_ADS2);
                commCardRelatedParameterList.Add(tmpParameter);

                tmpParameter = currentParametersUnit.GetParameterByAddress((int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_ADS3);
                commCardRelatedParameterList.Add(tmpParameter);

                tmpParameter = currentParametersUnit.GetParameterByAddress((int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_ADS4);
                commCardRelatedParameterList.Add(tmpParameter);

                tmpParameter = currentParametersUnit.GetParameterByAddress((int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_MASK1);
                commCardRelatedParameterList.Add(tmpParameter);

                tmpParameter = currentParametersUnit.GetParameterByAddress((int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_MASK2);
                commCardRelatedParameterList.Add(tmpParameter);

                tmpParameter = currentParametersUnit.GetParameterByAddress((int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_MASK3);
                commCardRelatedParameterList.Add(tmpParameter);

                tmpParameter = currentParametersUnit.GetParameterByAddress((int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_MASK4);
                commCardRelatedParameterList.Add(tmpParameter);

                tmpParameter = currentParametersUnit.GetParameterByAddress((int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_GWAY1);
                commCardRelatedParameterList.Add(tmpParameter);

                tmpParameter = currentParametersUnit.GetParameterByAddress((int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_GWAY2);
                commCardRelatedParameterList.Add(tmpParameter);

                tmpParameter = currentParametersUnit.GetParameterByAddress((int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_GWAY3);
                commCardRelatedParameterList.Add(tmpParameter);

                tmpParameter = currentParametersUnit.GetParameterByAddress((int)Configuration.CommonModel.NwRelatedParasAddress.VFD_COMM_CARD_IP_GWAY4);
                commCardRelatedParameterList.Add(tmpParameter);
            }
            // The list may contain null entries, since lookups are added unchecked.
            // SetCommCardRelatedParameterIsReadOnly skips those.
            return commCardRelatedParameterList;
        }

        /// <summary>
        /// Sets the comm card relatedparameters IsReadOnly.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="isReadOnly">IsReadOnly.</param>
        public static void SetCommCardRelatedParameterIsReadOnly(IDevice device, bool isReadOnly)
        {
            // The list is never null. It holds no usable entry when there is no parameter unit, so
            // the null check here never fails.
            var commCardRelatedParameterList = GetCommCardRelatedParameter(device);
            // For these two families the general list is discarded and rebuilt in the same order.
            // It holds the card set, the IP configuration, then four IP, four mask and four
            // gateway items, so both paths cover the same kinds of settings.
            if (NetworkParameterItemHelper.IsVfdVP3000(device) || NetworkParameterItemHelper.IsVfdAFE3000(device))
            {
                // VP3000 and AFE3000 keep these settings at their own family addresses.
                commCardRelatedParameterList = new List<IParameterItem> { GetCommCardSetParameter(device) };
                // The IP configuration address is chosen by a second VP3000 check, because either
                // family can reach this line. A non-VP3000 drive here must be AFE3000.
                commCardRelatedParameterList.Add(NetworkParameterItemHelper.GetNetworkParameter(device, NetworkParameterItemHelper.IsVfdVP3000(device) ?
                    Configuration.CommonModel.NwRelatedParasAddress.VFD_VP3000_CARD_IP_CONF : Configuration.CommonModel.NwRelatedParasAddress.VFD_AFE3000_CARD_IP_CONF));
                // Each of these three calls adds four items, or nothing when the device has no
                // parameter unit.
                commCardRelatedParameterList.AddRange(GetCommCardIPADSParameter(device));
                commCardRelatedParameterList.AddRange(GetCommCardMaskADSParameter(device));
                commCardRelatedParameterList.AddRange(GetCommCardGWayADSParameter(device));
            }
            if (commCardRelatedParameterList != null)
            {
                // Entries are handled one by one, and null ones are skipped. A missing card-set or
                // configuration item therefore does not stop the remaining items from changing.
                commCardRelatedParameterList.ForEach(param =>
                {
                    if (param != null)
                    {
                        param.IsReadOnly = isReadOnly;
                    }
                });
            }
        }

        /// <summary>
        /// Gets the parameter items list by addresses.
        /// </summary>
        /// <param name="device">The device.</param>
        /// <param name="paramAddressList">的参数地址b列表.</param>
        /// <returns></returns>
        private static List<IParameterItem> GetParameterItemsByAddresses(IDevice device, IEnumerable<int> paramAddressList)
        {
            // Returns a new list on every call, and never null.
            var groupParams = new List<IParameterItem>();
            var currentParametersUnit = NetworkParameterItemHelper.GetCurrentParametersUnit(device);
            if (currentParametersUnit != null)
            {
                // One entry per address, in the order given, including duplicates. Lookups are not
                // checked, so an entry may be whatever GetParameterByAddress returns for an absent
                // address.
                foreach (var address in paramAddressList)
                {
                    groupParams.Add(currentParametersUnit.GetParameterByAddress(address));
                }
            }
            // Empty when the device has no current parameter unit. This all-or-nothing result lets
            // callers use the count to tell whether the lookup ran.
            return groupParams;
        }
    }
}
