/*
 * Builds and keeps, for one device, a dictionary of network interface settings keyed by an
 * integer, where each value is a NetworkInfoCollection of NetworkInfo entries holding interface,
 * fieldbus, master flag, station data and IP address. One constructor fills it from a device
 * description's communication ports, turning each port's default item and, for most products, its
 * other items into entries whose defaults SetStationInfo fills in. The other constructor builds a
 * single EtherNetIP connection, reading an EDS file, or a single CANopen connection. The parsed
 * communication info is kept so IsSupportFieldbusType can also answer for protocols that were
 * filtered out. Callers can remove a fieldbus or restore station and IP defaults, but must not use
 * the instance after Dispose, which sets the dictionary to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Device.Options;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using LanguageType = PelreLin.DranoVel.Product.DescriptionFile.LanguageType;
using ExtFileProtocolType = PelreLin.DranoVel.Product.DescriptionFile.ExtFileProtocolType;
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;

namespace PelreLin.DranoVel.Configuration.CommonModel
{
    public class NetworkInfoManager : INetworkInfoManager, IDisposable
    {
        /// <summary>
        /// Keys are port Ids when built from a device description, or 1-based instance numbers when
        /// built for a COM connection; null after Dispose.
        /// </summary>
        public Dictionary<int, NetworkInfoCollection> NetworkInfoCollectionDict { get; private set; }
        /// <summary>
        /// Set only by the device-description constructor; it stays null for the COM constructor,
        /// so IsSupportFieldbusType then checks the dictionary alone.
        /// </summary>
        private CommunicationInfo _communicationInfo = null;

        /// <summary>
        /// SetDefaultValueFromDDF compares port names against these, ignoring case, to skip ports;
        /// COMM_CARD matches as a prefix, and the others must match the whole name.
        /// </summary>
        private readonly string USB_NAME = "USB";
        private readonly string KEYPAD_NAME = "KEYPAD";
        private readonly string COMM_CARD_NAME = "COMM_CARD";
        private readonly string INTERNAL_FORWARD_NAME = "InternalForward";

        //新增產品時使用
        public NetworkInfoManager(DeviceDescription currentDDF, DeviceDescription masterDDF = null)
        {
            NetworkInfoCollectionDict = new Dictionary<int, NetworkInfoCollection>();
            SetDefaultValueFromDDF(currentDDF, masterDDF);
        }

        //新增COM連線使用
        public NetworkInfoManager(string edsName, FieldbusType fieldbusType, string stationInfo = "1", string ip = "192.168.1.1")
        {
            // Any fieldbus type other than EtherNetIP or CANopen leaves the dictionary empty. For
            // EtherNetIP, ip may hold several addresses separated by '/', one for each instance.
            NetworkInfoCollectionDict = new Dictionary<int, NetworkInfoCollection>();
            if (fieldbusType == FieldbusType.EtherNetIP)
            {
                AddEIPEdsInfoInDict(edsName, ip);
            }
            else if (fieldbusType == FieldbusType.CANopen)
            {
                AddCANopenInfoInDict(edsName, stationInfo);
            }
        }

        /// <summary>
        /// Maps one DDF port item to an entry, taking the interface from the item's nullable
        /// Interface and the master flag from DataExchangeMaster; station and IP fields are left
        /// for SetStationInfo.
        /// </summary>
        private NetworkInfo GetNetworkInfo(string name, PortItem portItem)
        {
            // Protocol names that match no FieldbusType name, ignoring case, map to UnKnown.
            if (!Enum.TryParse(portItem.Protocol.ToString(), true, out FieldbusType fieldbusType))
            {
                fieldbusType = FieldbusType.UnKnown;
            }

            var networkInfo = new NetworkInfo
            {
                InterfaceType = portItem.Interface.Value,
                FieldbusType = fieldbusType,
                IsMaster = portItem.DataExchangeMaster,
                Name = name
            };

            return networkInfo;
        }

        private NetworkInfo GetNetworkInfo_EIP(string ipAddress, FieldbusType fieldbusType = FieldbusType.EtherNetIP)
        {
            ipAddress = string.IsNullOrWhiteSpace(ipAddress) ? "192.168.1.1" : ipAddress;

            var networkInfo = new NetworkInfo
            {
                InterfaceType = InterfaceType.Ethernet1,
                FieldbusType = fieldbusType,
                IsMaster = false,
                IPAddress = ipAddress
            };

            return networkInfo;
        }

        /// <summary>
        /// Builds a slave CANopen entry on Can1, with a blank station becoming "1".
        /// </summary>
        private NetworkInfo GetNetworkInfo_CANopen(string stationInfo)
        {
            stationInfo = string.IsNullOrWhiteSpace(stationInfo) ? "1" : stationInfo;

            var networkInfo = new NetworkInfo
            {
                InterfaceType = InterfaceType.Can1,
                FieldbusType = FieldbusType.CANopen,
                IsMaster = false,
                StationInfo = stationInfo
            };

            return networkInfo;
        }

        /// <summary>
        /// Reads the EDS file found by name: the fieldbus type from Device Classification, ProdType
        /// from Device, and MaxInst from TCP/IP Interface Class. Returns false only when the name
        /// is blank or no path is found; missing keys still return true, with maxInst 0 when
        /// MaxInst is not an integer.
        /// </summary>
        private bool TryParseEIPEdsBasicInfo(string edsName, out FieldbusType fieldbusType, out string prodType, out int maxInst)
        {
            // The outs are set first, so every false return leaves them at UnKnown, null and 0.
            fieldbusType = FieldbusType.UnKnown;
            prodType = null;
            maxInst = 0;

            if (string.IsNullOrWhiteSpace(edsName))
            {
                return false;
            }

            var edsPath = EDSManager.GetEdsPathByName(edsName, FieldbusType.EtherNetIP);
            if (string.IsNullOrEmpty(edsPath))
            {
                LogService.Debug($"Cannot find EDS file '{edsName}.eds'");
                return false;
            }
            foreach (var key in EDSManager.GetAllKeys(edsPath, "Device Classification"))
            {
                // A failed Enum.TryParse overwrites the out value with default(FieldbusType), so
                // if no entry parses, the result is that default rather than UnKnown.
                // UserControl remains only when the section has no keys. Numeric strings also
                // parse, and the first entry that parses wins.
                if (Enum.TryParse(EDSManager.GetString(edsPath, "Device Classification", key), true, out fieldbusType))
                    break;
            }
            prodType = EDSManager.GetString(edsPath, "Device", "ProdType");
            if (!int.TryParse(EDSManager.GetString(edsPath, "TCP/IP Interface Class", "MaxInst"), out maxInst))
            {
                maxInst = 0;
            }

            return true;
        }

        // 需要把千千萬萬不同的DDF轉成通訊界面
        private void SetDefaultValueFromDDF(DeviceDescription ddf, DeviceDescription masterDDF = null)
        {
            // When the parser yields no communication info, the dictionary stays empty and
            // IsSupportFieldbusType has no fallback either.
            ddf.Parser.GetCommunicationInfo(ddf.CurrentVersion, out _communicationInfo, LanguageType.EN_US);

            //這裡需要判斷所有支援的介面
            if (_communicationInfo != null)
            {
                List<Port> ports = _communicationInfo.Ports.ToList();

                foreach (var port in ports)
                {
                    if (string.Equals(port.Name, USB_NAME, StringComparison.OrdinalIgnoreCase)
                        || string.Equals(port.Name, KEYPAD_NAME, StringComparison.OrdinalIgnoreCase)
                        || port.Name.StartsWith(COMM_CARD_NAME, StringComparison.OrdinalIgnoreCase) || string.Equals(port.Name, INTERNAL_FORWARD_NAME, StringComparison.OrdinalIgnoreCase))
                        continue;

                    // For DvpEx3 products, the port with Id 6 is left out as well.
                    if (DeviceOption.IsDvpEx3(ddf.Product.ProdSeries, ddf.Product.ProdType) && port.Id == 6)
                        continue;

                    NetworkInfoCollectionDict.ContainsKey(port.Id);

                    NetworkInfoCollection networkInfoCollection = ParsePortItem(ddf, port, masterDDF);
                    // Port Ids become dictionary keys; Dictionary.Add throws ArgumentException if
                    // two kept ports share an Id.
                    NetworkInfoCollectionDict.Add(port.Id, networkInfoCollection);
                }
            }
        }

        /// <summary>
        /// Turns one port into a collection: first the default item, then, unless
        /// IsAddDefaultPortOnly is true, each other item that is not SpecialIOStatus and that
        /// IsDuplicatePortItem does not reject. The default entry goes in before the loop, so a
        /// port item with the same interface is skipped and the default entry's IP is ready for
        /// EtherNetIP entries.
        /// </summary>
        private NetworkInfoCollection ParsePortItem(DeviceDescription ddf, Port port, DeviceDescription masterDDF = null)
        {
            var networkInfoCollection = new NetworkInfoCollection();

            // True for inverter drives other than the three listed subseries, which then get only
            // the port's default item; the subseries comparison is exact and case-sensitive.
            bool IsAddDefaultPortOnly()
            {
                if (TypeHelper.ToProdCate(ddf.Product.ProdCate) == ProdCate.InverterDrive
                    && !string.Equals(ddf.Product.ProdSubseries, EnumHelper.GetDescription(ASDASeriesName.SOLRADEX_A3_M))
                    && !string.Equals(ddf.Product.ProdSubseries, EnumHelper.GetDescription(ASDASeriesName.SOLRADEX_B3_M))
                    && !string.Equals(ddf.Product.ProdSubseries, EnumHelper.GetDescription(ASDASeriesName.SOLRADEX_B2_B)))
                {
                    return true;
                }

                return false;
            }

            //重複跳過
            bool IsDuplicatePortItem(PortItem portItem)
            {
                //找到
                NetworkInfo networkInfo = networkInfoCollection.FirstOrDefault(fg => fg.InterfaceType == portItem.Interface.Value);

                // Only the first entry on the same interface is compared. An item is a duplicate
                // when its interface is already present, except on Ethernet1, where ModbusTcp and
                // EtherNetIP may sit together. Example: with a ModbusTcp default on Ethernet1, an
                // EtherNetIP item is kept, but a later ModbusTcp item on Ethernet1 matches the
                // ModbusTcp entry and is skipped.
                if (networkInfo == null)
                {
                    return false;
                }
                else
                {
                    if (!Enum.TryParse(portItem.Protocol.ToString(), true, out FieldbusType fieldbusType))
                    {
                        fieldbusType = FieldbusType.UnKnown;
                    }

                    //有EIP，查看是否與這個為不一樣的類型
                    if (portItem.Interface.Value == InterfaceType.Ethernet1)
                    {
                        if (networkInfo.FieldbusType == FieldbusType.ModbusTcp && fieldbusType == FieldbusType.EtherNetIP)
                        {
                            return false;
                        }
                        else if (networkInfo.FieldbusType == FieldbusType.EtherNetIP && fieldbusType == FieldbusType.ModbusTcp)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }

            // The default item is named after the port and is always added, even when no other
            // item follows.
            var groupBoxItem = GetNetworkInfo(port.Name, port.DefaultPortItem);
            SetStationInfo(ddf, port.DefaultPortItem, groupBoxItem);

            networkInfoCollection.Add(groupBoxItem);

            if (!IsAddDefaultPortOnly())
            {
                foreach (var item in port.PortItems)
                {
                    if (item.Interface.Value != InterfaceType.SpecialIOStatus)
                    {
                        if (!Enum.TryParse(item.Protocol.ToString(), true, out FieldbusType fieldbusInfo))
                        {
                            fieldbusInfo = FieldbusType.UnKnown;
                        }

                        if (IsDuplicatePortItem(item))
                        {
                            continue;
                        }

                        if (fieldbusInfo == FieldbusType.EtherNetIP)
                        {
                            // Only the first EDS name is used; with no name, or with an EDS that
                            // cannot be found, this EtherNetIP item adds nothing.
                            var edsName = GetEIPEdsNameList(ddf, masterDDF).FirstOrDefault();
                            if (TryParseEIPEdsBasicInfo(edsName, out FieldbusType edsFieldbusType, out string _, out int _))
                            {
                                // The entry takes its type from the EDS, its IP and name from the
                                // default entry, and its master flag from the port's default item
                                // rather than this item. DefaultIPAddress is copied so that
                                // ResetNetworkInfoToDefault restores the same IP.
                                var networkInfo = GetNetworkInfo_EIP(string.Empty, edsFieldbusType);
                                networkInfo.IsMaster = port.DefaultPortItem.DataExchangeMaster;
                                networkInfo.IPAddress = groupBoxItem.IPAddress ?? string.Empty;
                                networkInfo.DefaultIPAddress = networkInfo.IPAddress;
                                networkInfo.StationInfo = string.Empty;
                                networkInfo.Name = groupBoxItem.Name;
                                networkInfoCollection.Add(networkInfo);
                            }
                        }
                        else
                        {
                            // Every other protocol gets a plain entry, with defaults from its own
                            // item.
                            var ni = GetNetworkInfo(port.Name, item);
                            SetStationInfo(ddf, item, ni);

                            networkInfoCollection.Add(ni);
                        }
                    }
                }
            }

            return networkInfoCollection;
        }

        /// <summary>
        /// Copies defaults from the port item according to the fieldbus type, writing both the
        /// current and the Default values so ResetNetworkInfoToDefault can restore them.
        /// DataExchStructVersion is set for every type, and is 0 when the item has none.
        /// </summary>
        private void SetStationInfo(DeviceDescription ddf, PortItem portItem, NetworkInfo eachNetworkInfo)
        {
            bool isEmptyStationNumber = !portItem.DefaultStationNumber.HasValue;
            // The sub info needs both a baud rate and a format; either one missing counts as
            // empty.
            bool isEmptyBaudrateFormat = !portItem.DefaultBaudrate.HasValue || portItem.DefaultFormat is null;
            eachNetworkInfo.DataExchStructVersion = portItem.DEStructVer.HasValue ? portItem.DEStructVer.Value : 0;

            switch (eachNetworkInfo.FieldbusType)
            {
                case FieldbusType.DeviceNet:
                    eachNetworkInfo.StationInfo = isEmptyStationNumber ? string.Empty : portItem.DefaultStationNumber.ToString();
                    eachNetworkInfo.DefaultStationInfo = eachNetworkInfo.StationInfo;
                    // The sub info joins baud rate, data bits, parity and stop bits (cast to int)
                    // with ", ", or is "-" when baud or format is missing.
                    eachNetworkInfo.StationSubInfo = isEmptyBaudrateFormat ? "-" : $"{portItem.DefaultBaudrate}, {portItem.DefaultFormat.DataBits}, {portItem.DefaultFormat.Parity}, {(int)portItem.DefaultFormat.StopBits}";
                    break;
                case FieldbusType.CANopen:
                    eachNetworkInfo.StationInfo = isEmptyStationNumber ? string.Empty : portItem.DefaultStationNumber.ToString();
                    eachNetworkInfo.DefaultStationInfo = eachNetworkInfo.StationInfo;
                    // The CANopen baud text depends on the product category; categories other than
                    // these three leave StationSubInfo as it was.
                    if (TypeHelper.ToProdCate(ddf.Product.ProdCate) == ProdCate.InverterDrive)
                    {
                        eachNetworkInfo.StationSubInfo = "500k";
                    }
                    else if (TypeHelper.ToProdCate(ddf.Product.ProdCate) == ProdCate.HMI)
                    {
                        eachNetworkInfo.StationSubInfo = "1000k";
                    }
                    else if (TypeHelper.ToProdCate(ddf.Product.ProdCate) == ProdCate.Controller)
                    {
                        eachNetworkInfo.StationSubInfo = "125k";
                    }
                    break;
                case FieldbusType.ModbusTcp:
                    eachNetworkInfo.StationInfo = isEmptyStationNumber ? string.Empty : portItem.DefaultStationNumber.ToString();
                    eachNetworkInfo.DefaultStationInfo = eachNetworkInfo.StationInfo;
                    eachNetworkInfo.IPAddress = portItem.DefaultIPNumber ?? string.Empty;
                    eachNetworkInfo.DefaultIPAddress = eachNetworkInfo.IPAddress;
                    eachNetworkInfo.StationSubInfo = string.Empty;
                    break;
                // Ethernet and EtherNetIP take only the IP, and their station fields stay as they
                // were.
                case FieldbusType.Ethernet:
                case FieldbusType.EtherNetIP:
                    eachNetworkInfo.IPAddress = portItem.DefaultIPNumber ?? string.Empty;
                    eachNetworkInfo.DefaultIPAddress = eachNetworkInfo.IPAddress;
                    eachNetworkInfo.StationSubInfo = string.Empty;
                    break;
                // Any other fieldbus type gets only the data exchange version set above.
                default:
                    break;
            }
        }

        private void AddEIPEdsInfoInDict(string edsName, string ip)
        {
            if (TryParseEIPEdsBasicInfo(edsName, out FieldbusType fieldbusType, out string prodType, out int maxInst))
            {
                // A MaxInst of 0 or less counts as one instance, and ProdType "0" forces a single
                // instance whatever MaxInst says.
                maxInst = maxInst > 0 ? maxInst : 1;
                maxInst = string.Equals(prodType, "0") ? 1 : maxInst;
                string[] addresses = ip.Split('/');
                for (int i = 1; i <= maxInst; i++)
                {
                    string address;
                    if (i <= addresses.Length)
                    {
                        address = addresses[i - 1];
                    }
                    else
                    {
                        address = addresses.LastOrDefault();
                    }

                    var networkInfoCollection = new NetworkInfoCollection();
                    var networkInfo = GetNetworkInfo_EIP(address, fieldbusType);
                    // Each name is the Ethernet1 description followed by the instance number, so
                    // the second instance ends in " 2".
                    networkInfo.Name = EnumHelper.GetDescription(InterfaceType.Ethernet1) + " " + i.ToString();
                    networkInfoCollection.Add(networkInfo);
                    NetworkInfoCollectionDict.Add(i, networkInfoCollection);
                }
            }
            else
            {
                var networkInfoCollection = new NetworkInfoCollection();
                var networkInfo = GetNetworkInfo_EIP("192.168.1.1");
                networkInfo.Name = EnumHelper.GetDescription(InterfaceType.Ethernet1) + " 1";
                networkInfoCollection.Add(networkInfo);
                NetworkInfoCollectionDict.Add(1, networkInfoCollection);
            }
        }

        private void AddCANopenInfoInDict(string edsName, string stationInfo)
        {
            // Always a single CANopen entry under key 1, named from the CANopen description plus "
            // 1".
            var networkInfoCollection = new NetworkInfoCollection();
            var networkInfo = GetNetworkInfo_CANopen(stationInfo);
            networkInfo.Name = EnumHelper.GetDescription(FieldbusType.CANopen) + " 1";
            networkInfoCollection.Add(networkInfo);
            NetworkInfoCollectionDict.Add(1, networkInfoCollection);
        }

        /// <summary>
        /// Checks the built entries first, then every item of every parsed port. A protocol
        /// therefore also counts as supported when its port was skipped by name or its item was
        /// left out by ParsePortItem. Protocol names that parse to no FieldbusType compare as
        /// UnKnown.
        /// </summary>
        public bool IsSupportFieldbusType(FieldbusType fieldbusType)
        {
            bool result = false;

            foreach (var item in NetworkInfoCollectionDict.Values)
            {
                foreach (var item2 in item)
                {
                    if (item2.FieldbusType == fieldbusType)
                    {
                        result = true;
                        break;
                    }
                }
            }

            if (!result)
            {
                if (_communicationInfo != null)
                {
                    foreach (var item in _communicationInfo.Ports)
                    {
                        foreach (var item2 in item.PortItems)
                        {
                            FieldbusType type = FieldbusType.UnKnown;
                            type = Enum.TryParse(item2.Protocol.ToString(), true, out type) ? type : FieldbusType.UnKnown;

                            if (type == fieldbusType)
                            {
                                result = true;
                                break;
                            }
                        }

                        if (result)
                        {
                            break;
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Removes only the first entry of the given type, in dictionary enumeration order, and
        /// then drops that entry's whole key, discarding any other entries on the same port. The
        /// dictionary is changed after the loop, because changing it inside the foreach would
        /// invalidate the enumerator.
        /// </summary>
        public void RemoveFieldbusFromSupportList(FieldbusType fieldbusType)
        {
            bool isSuccessful = false;
            int key = 0;

            foreach (var item in NetworkInfoCollectionDict)
            {
                var networkInfoCollection = item.Value;

                var networkInfo = networkInfoCollection.FirstOrDefault(x => x.FieldbusType == fieldbusType);
                if (networkInfo != null)
                {
                    isSuccessful = networkInfoCollection.Remove(networkInfo);
                    key = item.Key;
                    break;
                }
            }

            if (isSuccessful)
            {
                NetworkInfoCollectionDict.Remove(key);
            }
        }

        /// <summary>
        /// Restores StationInfo and IPAddress from their recorded defaults; a null default leaves
        /// the current value as it is.
        /// </summary>
        public void ResetNetworkInfoToDefault()
        {
            if (NetworkInfoCollectionDict.Count > 0)
            {
                foreach (var item in NetworkInfoCollectionDict)
                {
                    //NetworkInfoCollection
                    foreach (var eachNetworkInfo in item.Value)
                    {
                        if (eachNetworkInfo.DefaultStationInfo != null && eachNetworkInfo.StationInfo != eachNetworkInfo.DefaultStationInfo)
                        {
                            eachNetworkInfo.StationInfo = eachNetworkInfo.DefaultStationInfo;
                        }
                        if (eachNetworkInfo.DefaultIPAddress != null && eachNetworkInfo.IPAddress != eachNetworkInfo.DefaultIPAddress)
                        {
                            eachNetworkInfo.IPAddress = eachNetworkInfo.DefaultIPAddress;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Without a master, returns the ddf's own EtherNetIP document titles. With a master, only
        /// a ddf whose product class is SethEMDREntry gets titles, looked up by the master's
        /// subseries and then by its series, and the first non-empty result wins. Any other case
        /// yields an empty list.
        /// </summary>
        public static IReadOnlyList<string> GetEIPEdsNameList(DeviceDescription ddf, DeviceDescription masterDDF = null)
        {
            // This is an iterator, so masterDDF is dereferenced only during enumeration, which
            // happens after the null check below.
            IEnumerable<string> GetKeys()
            {
                yield return masterDDF.Product.ProdSubseries;
                yield return masterDDF.Product.ProdSeries;
            }

            if (ddf is null)
            {
                throw new ArgumentNullException(nameof(ddf));
            }

            if (masterDDF == null)
            {
                return ddf.Product.GetDocumentTitles(ExtFileProtocolType.EtherNetIP);
            }

            if (ddf.Product.ProductClass == ProductClassCode.SethEMDREntry)
            {
                //mater先SubSeries再Series
                foreach (var key in GetKeys())
                {
                    var eds = ddf.Product.GetDocumentTitles(key);
                    if (eds.Any())
                    {
                        return eds;
                    }
                }
            }

            return new List<string>();
        }

        #region IDisposable Support
        private bool disposedValue = false; // 偵測多餘的呼叫

        /// <summary>
        /// Disposes every collection, then clears and nulls the dictionary and drops the
        /// communication info; disposedValue makes repeat calls do nothing. After this, any member
        /// that touches the dictionary throws NullReferenceException.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                foreach (var collection in NetworkInfoCollectionDict)
                {
                    collection.Value.Dispose();
                }

                NetworkInfoCollectionDict.Clear();
                NetworkInfoCollectionDict = null;

                _communicationInfo = null;

                disposedValue = true;
            }
        }

        // 加入這個程式碼的目的在正確實作可處置的模式。
        public void Dispose()
        {
            // 請勿變更這個程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 內。
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
