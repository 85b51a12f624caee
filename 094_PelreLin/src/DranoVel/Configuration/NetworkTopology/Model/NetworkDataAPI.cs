using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using DeviceCommon = PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
namespace PelreLin.DranoVel.Configuration.NetworkTopology.Model;

public static class NetworkDataAPI
{
    private static readonly string NON_VALUE_STR;
    private static readonly char COMMA;
    private static string DEFAULT_START_IP;
    private static Dictionary<int, string> dict_A2B2_MODBUS_BitRate;
    private static Dictionary<int, string> dict_A2B2_CANopen_BitRate;
    private static Dictionary<int, string> dict_VFD_CANopen_BitRate;
    private static Dictionary<int, string> dict_VFDEL_MODBUS_BitRate;
    public static Dictionary<int, string> Dict_A2B2_MODBUS_BitRate => dict_A2B2_MODBUS_BitRate;
    public static Dictionary<int, string> Dict_A2B2_CANopen_BitRate => dict_A2B2_CANopen_BitRate;
    public static Dictionary<int, string> Dict_VFD_CANopen_BitRate => dict_VFD_CANopen_BitRate;
    public static Dictionary<int, string> Dict_VFDEL_MODBUS_BitRate => dict_VFDEL_MODBUS_BitRate;

    public const string CANOPEN_1000K_BITRATE = "7";
    public const string PARAMETTER_1000K_BITRATE = "6";
    public const string CANOPEN_25K_BITRATE = "8";
    public const string PARAMETTER_25K_BITRATE = "7";

    static NetworkDataAPI()
    {
        NON_VALUE_STR = "-";
        COMMA = Convert.ToChar(44);
        DEFAULT_START_IP = "192.168.1.1";
        dict_A2B2_MODBUS_BitRate = null;
        dict_A2B2_CANopen_BitRate = null;
        dict_VFD_CANopen_BitRate = null;
        dict_VFDEL_MODBUS_BitRate = null;
        dict_A2B2_MODBUS_BitRate = new Dictionary<int, string>();
        dict_A2B2_MODBUS_BitRate.Add(0, 4800.ToString());
        dict_A2B2_MODBUS_BitRate.Add(1, 9600.ToString());
        dict_A2B2_MODBUS_BitRate.Add(2, 19200.ToString());
        dict_A2B2_MODBUS_BitRate.Add(3, 38400.ToString());
        dict_A2B2_MODBUS_BitRate.Add(4, 57600.ToString());
        dict_A2B2_MODBUS_BitRate.Add(5, 115200.ToString());
        dict_A2B2_CANopen_BitRate = new Dictionary<int, string>();
        dict_A2B2_CANopen_BitRate.Add(0, "125k");
        dict_A2B2_CANopen_BitRate.Add(1, "250k");
        dict_A2B2_CANopen_BitRate.Add(2, "500k");
        dict_A2B2_CANopen_BitRate.Add(3, "750k");
        dict_A2B2_CANopen_BitRate.Add(4, "1000k");
        dict_VFD_CANopen_BitRate = new Dictionary<int, string>();
        dict_VFD_CANopen_BitRate.Add(0, "1000k");
        dict_VFD_CANopen_BitRate.Add(1, "500k");
        dict_VFD_CANopen_BitRate.Add(2, "250k");
        dict_VFD_CANopen_BitRate.Add(3, "125k");
        dict_VFD_CANopen_BitRate.Add(4, "100k");
        dict_VFD_CANopen_BitRate.Add(5, "50k");
        dict_VFDEL_MODBUS_BitRate = new Dictionary<int, string>();
        dict_VFDEL_MODBUS_BitRate.Add(0, 4800.ToString());
        dict_VFDEL_MODBUS_BitRate.Add(1, 9600.ToString());
        dict_VFDEL_MODBUS_BitRate.Add(2, 19200.ToString());
        dict_VFDEL_MODBUS_BitRate.Add(3, 38400.ToString());
    }

    /// <summary>
    /// 获取設備位置類型
    /// </summary>
    /// <param name="deviceType">設備類型</param>
    /// <returns>設備類型tag值</returns>
    public static int GetDeviceLocationType(string deviceType)
    {
        // Matching is case-insensitive, and deviceType must not be null. Types containing PLC or
        // FD_TC give 0, and all others give 1.
        if (deviceType.ToUpper().Contains("PLC") || deviceType.ToUpper().Contains("FD_TC"))
        {
            return 0;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Get light Image by DeviceStatus.
    /// </summary>
    /// <param name="devStatus">Current Device Status.</param>
    /// <returns>Return Bitmapimage Object</returns>
    public static BitmapImage GetLightImage(DeviceStatus devStatus)
    {
        // The image URI is built from the enum name, so every DeviceStatus value needs a matching
        // HWC_<name>_16x16.png resource.
        BitmapImage lightImge = new BitmapImage(new Uri(string.Format("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_{0}_16x16.png", devStatus.ToString())));
        return lightImge;
    }

    /// <summary>
    /// 設定裝置在區域網路上看起來的指示燈。
    /// </summary>
    /// <param name="isWarning">是否有警告訊息</param>
    /// <param name="isError">是否有錯誤訊息</param>
    /// <returns>狀態圖標</returns>
    public static BitmapImage GetStatusImage(bool isWarning, bool isError)
    {
        // Error wins over warning whenever both flags are set.
        if (isWarning && isError)
        {
            return new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Error_16x16.png"));
        }
        else if (isWarning && !isError)
        {
            return new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Warning_16x16.png"));
        }
        else if (!isWarning && isError)
        {
            return new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Error_16x16.png"));
        }
        else
        {
            return new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Normal_16x16.png"));
        }
    }

    /// <summary>
    /// 如果是Modules的話，會需要呈現MS Led的燈號
    /// </summary>
    /// <param name="ledStatus">Modules的MS Led燈號</param>
    /// <returns>燈號圖片</returns>
    public static BitmapImage GetMSLampImage(EIPMSLedStatus ledStatus)
    {
        var result = new BitmapImage();
        switch (ledStatus)
        {
            case EIPMSLedStatus.AllLightOff:
                // A blank LED gives null, not an image, so callers must handle null.
                result = null;
                break;
            case EIPMSLedStatus.GreenLightOn:
                result = new BitmapImage(
                    new Uri(
                        string.Format(
                            "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Green_16x16.png")));
                break;
            case EIPMSLedStatus.GreenLightBlink:
                result = new BitmapImage(
                    new Uri(
                        string.Format(
                            "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Greenblink_16x16.gif")));
                break;
            case EIPMSLedStatus.RedLightBlink:
                result = new BitmapImage(
                    new Uri(
                        string.Format(
                            "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Redblink_16x16.gif")));
                break;
            case EIPMSLedStatus.RedLightOn:
                result = new BitmapImage(
                    new Uri(
                        string.Format(
                            "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Red_16x16.png")));
                break;
            default:
                result = new BitmapImage(
                    new Uri(
                        string.Format(
                            "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Black_16x16.png")));
                break;
        }
        return result;
    }

    /// <summary>
    /// 如果是Modules的話，會需要呈現NS Led的燈號
    /// </summary>
    /// <param name="ledStatus">Modules的NS Led燈號</param>
    /// <returns>燈號圖片</returns>
    public static BitmapImage GetNSLampImage(EIPNSLedStatus ledStatus)
    {
        var result = new BitmapImage();
        switch (ledStatus)
        {
            case EIPNSLedStatus.AllLightOff:
                // A blank LED gives null, not an image, so callers must handle null.
                result = null;
                break;
            case EIPNSLedStatus.GreenLightOn:
                result = new BitmapImage(
                    new Uri(
                        string.Format(
                            "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Green_16x16.png")));
                break;
            case EIPNSLedStatus.GreenLightBlink:
                result = new BitmapImage(
                    new Uri(
                        string.Format(
                            "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Greenblink_16x16.gif")));
                break;
            case EIPNSLedStatus.RedLightBlink:
                result = new BitmapImage(
                    new Uri(
                        string.Format(
                            "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Redblink_16x16.gif")));
                break;
            case EIPNSLedStatus.RedLightOn:
                result = new BitmapImage(
                    new Uri(
                        string.Format(
                            "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Red_16x16.png")));
                break;
            default:
                result = new BitmapImage(
                    new Uri(
                        string.Format(
                            "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Black_16x16.png")));
                break;
        }
        return result;
    }

    /// <summary> 
    /// Get device imgae by Product class and Product code. 
    /// </summary>
    /// <param name="productClassCode">Product class</param>
    /// <param name="productCode">Product code</param>
    /// <returns>Bitmapimage</returns>
    public static BitmapImage GetDeviceImage(string productClassCode, string productCode)
    {
        ProductClassCode productClass = TypeHelper.ToProdClass(productClassCode, false);
        var deviceData = GetDeviceXmlModelByQipCode(productClassCode, productCode);
        // Falls back to the class's topology image when the device is unknown, when no DDF can be
        // created, or when the DDF has no picture.
        if (!deviceData)
        {
            return DdfManager.GetNetworkTopologyImage(productClass);
        }
        var deviceXml = deviceData.ReturnValue;
        var ddf =
            DeviceDescription.CreateDDFByFullProductCode(deviceXml.ProductClassCode, deviceXml.ProductCode, deviceXml.LatestVersion) as DeviceDescription;
        if (ddf is null)
        {
            return DdfManager.GetNetworkTopologyImage(productClass);
        }
        var imgDDF = ddf.GetImage(ImageType.Picture);
        if (imgDDF is null)
        {
            return DdfManager.GetNetworkTopologyImage(productClass);
        }
        return imgDDF;
    }

    /// <summary>
    /// Get device image by DDF
    /// </summary>
    /// <param name="ddf">Device DDF</param>
    /// <returns>Bitmapimage</returns>
    public static BitmapImage GetDeviceImage(DeviceDescription ddf)
    {
        var img = ddf.GetImage(ImageType.Picture);
        if (img is null)
        {
            return DdfManager.GetNetworkTopologyImage(ddf.Product.ProductClass);
        }
        else
        {
            return img;
        }
    }
    /// <summary>
    /// Get all fieldbus from there.
    /// </summary>
    /// <param name="partNumber">Device Part Number.</param>
    /// <returns>Generated fieldbus by partNumber.</returns>
    public static List<FieldbusType> GetPortsDictionary(string partNumber)
    {
        if (!DdfManager.TryGetDeviceByProdType(partNumber, out var device))
        {
            return new List<FieldbusType>();
        }
        return GeneratePortDictionaryData(device.ProdClassCode, device.ProdCode, device.LatestVer);
    }
    public static List<FieldbusType> GetPortsDictionary(string productClassCode, string productCode)
    {
        var deviceData = GetDeviceXmlModelByQipCode(productClassCode, productCode);
        if (!deviceData)
        {
            // These are fallback product codes used when the device is not known. Class codes
            // other than "0006" and "0003", including unknown ones, fall through to the "0001"
            // defaults.
            switch (productClassCode)
            {
                case "0006":
                    return GeneratePortDictionaryData("0006", "00000D204002", "01.06");
                case "0003":
                    return GeneratePortDictionaryData("0003", "000001040000", "01.054");
                default:
                case "0001":
                case "0000":
                    return GeneratePortDictionaryData("0001", "000002000001", "01.04.00");
            }
        }
        var deviceXml = deviceData.ReturnValue;
        return GeneratePortDictionaryData(deviceXml.ProductClassCode, deviceXml.ProductCode, deviceXml.LatestVersion);
    }
    public static MyResult<DeviceXmlDataModel> GetDeviceXmlModelByQipCode(string productClassCode, string productCode)
    {
        if (!DdfManager.TryGetDevice(productClassCode, productCode, out var device))
        {
            return MyResult<DeviceXmlDataModel>.Failure("No such device");
        }
        return MyResult<DeviceXmlDataModel>.OK(new DeviceXmlDataModel(device));
    }

    private static List<FieldbusType> GeneratePortDictionaryData(string productClassCode, string productCode, string latestVer)
    {
        var result = new List<FieldbusType>();
        if (DeviceDescription.CreateDDFByFullProductCode(productClassCode, productCode, latestVer) is DeviceDescription deviceDescription)
        {
            var networkInfoManager = new NetworkInfoManager(deviceDescription, null);
            int currentPortId = -1;
            // Entries are added in dictionary order. The list can hold the same fieldbus type more
            // than once when it appears on different ports.
            foreach (var kvp in networkInfoManager.NetworkInfoCollectionDict)
            {
                FieldbusType fieldBusType = FieldbusType.UnKnown;
                foreach (var item in kvp.Value)
                {
                    // The first entry of each port always adds its fieldbus. currentPortId starts
                    // at -1 so the first port always counts as new.
                    if (currentPortId != kvp.Key)
                    {
                        result.Add(item.FieldbusType);
                        currentPortId = kvp.Key;
                        fieldBusType = item.FieldbusType;
                    }
                    else
                    {
                        if (fieldBusType != item.FieldbusType)
                        {
                            // Ethernet followed by EtherNetIP on the same port counts as one
                            // entry. Any other change of fieldbus type within a port adds another
                            // entry.
                            if (fieldBusType != FieldbusType.Ethernet || item.FieldbusType != FieldbusType.EtherNetIP)
                            {
                                result.Add(item.FieldbusType);
                                currentPortId = kvp.Key;
                                fieldBusType = item.FieldbusType;
                            }
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Get port color by fieldbus type
    /// </summary>
    /// <param name="currentFieldbusType">Current fieldbus type</param>
    /// <returns>Port color brush</returns>
    public static Brush GetFieldbusColor(FieldbusType currentFieldbusType)
    {
        return FieldbusColorManager.GetColorFromFieldbus(currentFieldbusType);
    }

    /// <summary>
    /// Get Default NetworkLine Color. This color represent the default model left-side connection that using EtherNET client way to connect.
    /// </summary>
    /// <returns>Color brush that represent the default mode left-side connection</returns>
    public static Brush GetDefaultNetworkLineColor()
    {
        return Brushes.Gray;
    }

    /// <summary>
    /// Get fieldbus type by specified color.
    /// </summary>
    /// <param name="brush">Current brush.</param>
    /// <returns>Field bus type or Returns the fieldbus type as None if can't found the bus type hat had specified color.</returns>
    public static FieldbusType GetFieldbusByColor(Brush brush)
    {
        return FieldbusColorManager.GetFieldbusTypeFromColor(brush);
    }

    /// <summary>
    ///Set device connection. 
    /// </summary>
    /// <param name="connectedPortId">On which port does the device connected?</param>
    /// <param name="unconnectedLineModel">Unconnected line that used to connect the device</param>
    /// <param name="selectDeviceModel">Current connected device.</param>
    public static void SetConnectionStatus(int connectedPortId, NetworkLineInfo unconnectedLineModel, NetworkNodeInfo selectDeviceModel)
    {
        // A new connection is only added when this port does not already carry the line's
        // fieldbus, either as its own type or through one of its port infos. This makes repeated
        // calls for the same port and fieldbus do nothing.
        if (!selectDeviceModel.ConnectionStatus.Connections
            .Any(conn => conn.PortID == connectedPortId
                && (conn.FieldbusType == unconnectedLineModel.FieldbusType || conn.ConnectedPortInfoCollection.Any(nwinfo => nwinfo.FieldbusType == unconnectedLineModel.FieldbusType))))
        {
            selectDeviceModel.ConnectionStatus.Connections.Add(new ConnectionInfo()
            {
                ID = unconnectedLineModel.NetworkLineID,
                NetworkNumber = unconnectedLineModel.NetworkLineName,
                PortID = connectedPortId,
                FieldbusType = unconnectedLineModel.FieldbusType,
                ConnectedPortInfoCollection = selectDeviceModel.NetworkInfoCollectionDict[connectedPortId],
            });
        }

        // A device with any connection is pinned in place. Only a device with no connections is
        // allowed to move.
        selectDeviceModel.CanMove = selectDeviceModel.ConnectionStatus.Connections.Count <= 0;
    }

    /// <summary>
    /// Use the data mark into de xml to let the device object that created by xml data to accept data.
    /// </summary>
    /// <param name="designerNetworkData">Device object that created by xml data which read from DIASettingE2 project file.</param>
    /// <returns>
    /// false:Is occurrence anything error or the networkLine is not existed by deviceInfo than networkLine.
    /// true:The xml data it works properly.
    /// </returns>
    public static bool SetConnectionsOfEachDevModel(DesignerNetworkData designerNetworkData)
    {
        try
        {
            foreach (var networkLineModel in designerNetworkData.NetworkLines)
            {
                foreach (KeyValuePair<string, int> pair in networkLineModel.DeviceIndexDictionary)
                {
                    var currDevModel = designerNetworkData.NetworkNodes
                        .FirstOrDefault(dev => dev.DeviceId == pair.Key);

                    if (currDevModel != null)
                    {
                        // Modbus lines copy their interface type onto the device's first Modbus
                        // port on that port ID. Devices of the ASDA Subseries2 are skipped.
                        if (networkLineModel.FieldbusType == FieldbusType.Modbus && currDevModel.DeviceDescription != null
                            && currDevModel.DeviceDescription.Product.ProdSubseries != EnumHelper.GetDescription(ASDASeriesName.Subseries2))
                        {
                            var currPortModel = NetworkDataAPI.GetNetworkInfoList(currDevModel, pair.Value, FieldbusType.Modbus).FirstOrDefault();
                            if (currPortModel != null)
                            {
                                if (networkLineModel.InterfaceType is InterfaceType interfaceType)
                                {
                                    currPortModel.InterfaceType = interfaceType;
                                }
                            }
                        }
                        // Connections must be registered here first. The second pass below looks
                        // them up by port ID and skips any device that has none.
                        SetConnectionStatus(pair.Value, networkLineModel, currDevModel);
                    }
                }
            }

            if (designerNetworkData.ConnectedDeviceDict != null)
            {
                foreach (var pair in designerNetworkData.ConnectedDeviceDict)
                {
                    var networkLineModel = designerNetworkData.NetworkLines.FirstOrDefault(line => line.NetworkLineID == pair.Key);

                    if (networkLineModel != null)
                    {
                        foreach (var connDevXml in pair.Value)
                        {
                            var connDev = designerNetworkData.NetworkNodes
                                .FirstOrDefault(dev => dev.DeviceId == connDevXml.ConnectedDeviceID);

                            if (connDev != null)
                            {
                                var connInfo = connDev.ConnectionStatus.Connections
                                        .FirstOrDefault(conn => conn.PortID == Convert.ToInt32(connDevXml.ConnectedPort));

                                if (connInfo != null)
                                {
                                    foreach (var connPortInfo in connInfo.ConnectedPortInfoCollection)
                                    {
                                        #region For EIP ethernet detect
                                        // Ethernet lines store the saved value as an IP address,
                                        // and every other interface stores it as a station number.
                                        // An empty station becomes "0".
                                        if (networkLineModel.InterfaceType != null && networkLineModel.InterfaceType == InterfaceType.Ethernet)
                                        {
                                            connPortInfo.IPAddress = connDevXml.NetworkInfo;
                                            continue;
                                        }
                                        #endregion
                                        connPortInfo.StationInfo = string.IsNullOrEmpty(connDevXml.NetworkInfo) ? 0.ToString() : connDevXml.NetworkInfo;
                                        connPortInfo.StationSubInfo = connDevXml.NetworkSubnet;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }
        catch (Exception)
        {
            return false;
        }
    }

    /// <summary>
    /// Get device type from network node info.
    /// </summary>
    /// <param name="newNetworkNode">Generate source data object.</param>
    /// <returns>Device type</returns>
    public static string GetDeviceProductType(NetworkNodeInfo newNetworkNode)
    {
        if (newNetworkNode.DeviceDescription is DeviceDescription deviceDescription)
        {
            return deviceDescription.Product.ProdType;
        }
        return newNetworkNode.ProductType;
    }

    /// <summary>
    /// Get EDS name from DDF
    /// </summary>
    /// <param name="currentDDF">Current Device DDF</param>
    /// <param name="fieldbusType">Fieldbus type</param>
    /// <param name="masterDDF">Master DDF</param>
    /// <param name="canBeMaster">Can be master</param>
    /// <returns>Eds name</returns>
    public static List<string> GetEdsNameByDdf(DeviceDescription currentDDF, FieldbusType fieldbusType, DeviceDescription? masterDDF = null, bool canBeMaster = false)
    {
        string[] extFileProtocolTypeNames = Enum.GetNames(typeof(ExtFileProtocolType));

        // Only fieldbus types whose names also exist in ExtFileProtocolType produce titles. Every
        // other type returns an empty list.
        if (extFileProtocolTypeNames.Contains(fieldbusType.ToString()))
        {
            var extFileProt = Enum.Parse(typeof(ExtFileProtocolType), fieldbusType.ToString());

            List<string> titles;
            if ((ExtFileProtocolType)extFileProt == ExtFileProtocolType.EtherNetIP)
            {
                titles = NetworkInfoManager.GetEIPEdsNameList(currentDDF, masterDDF).ToList();

                if (masterDDF is null)
                {
                    LogService.Info("[NWCONFIG]" + "The " + currentDDF.Product.ProdType + " uses the EDS name is " + string.Join(", ", titles) + ".");
                }
                else
                {
                    LogService.Info("[NWCONFIG]The " + masterDDF.Product.ProdSubseries + " (" + currentDDF.Product.ProdType + " V" + currentDDF.CurrentVersion +
                        ") uses the EDS name is " + string.Join(", ", titles) + ".");
                }

            }
            else
            {
                DeviceDescription currentProduct;
                WorkingMode workingMode;
                // When a master DDF is given, its titles are used in place of the current
                // device's. Master mode is chosen only when canBeMaster is set.
                if (masterDDF is not null)
                {
                    currentProduct = masterDDF;
                    if (canBeMaster)
                    {
                        workingMode = WorkingMode.Master;
                    }
                    else
                    {
                        workingMode = WorkingMode.Slave;
                    }

                }
                else
                {
                    currentProduct = currentDDF;
                    workingMode = WorkingMode.Slave;
                }

                titles = currentProduct.Product.GetDocumentTitles(workingMode);
            }

            return titles;
        }//We are support only EIP,DeviceNet and CANopen eds file for software now.
        return new List<string>();

    }

    /// <summary>
    /// 獲取指定EIP的EDS文件並轉成NetworkNodeInfo對象并返回。
    /// </summary>
    /// <param name="edsName">EDS file path</param>
    /// <returns>
    /// NetworkNodeInfo object.
    /// </returns>
    /// <exception cref="Exception">No exception</exception>
    public static EDSNetworkNodeInfo GetEIPEDSNetworkNodeInfo(string edsName)
    {
        var newNetworkNode = new EDSNetworkNodeInfo();
        var edsFilePathString = EDSManager.GetEdsPathByName(edsName, FieldbusType.EtherNetIP);
        newNetworkNode.HasEIPEDSFile = !string.IsNullOrWhiteSpace(edsFilePathString);

        string key;
        var str = new List<string>();

        newNetworkNode.EdsName = edsName;

        key = "VendCode";
        str.Add(key);

        key = "VendName";
        str.Add(key);

        key = "ProdType";
        str.Add(key);

        key = "ProdTypeStr";
        str.Add(key);

        key = "ProdCode";
        str.Add(key);

        key = "ProdName";
        str.Add(key);

        key = "Catalog";
        str.Add(key);

        key = "Icon";
        str.Add(key);

        key = "MajRev";
        str.Add(key);

        key = "MinRev";
        str.Add(key);

        List<string> getStrList = new List<string>();

        // The values come back in the same order as the keys above, so the index positions 0 to 9
        // must follow that key order.
        if (EDSManager.GetMultiKey(edsFilePathString, FieldbusType.EtherNetIP, "Device", ref str, ref getStrList))
        {
            newNetworkNode.VendCode = getStrList[0];
            newNetworkNode.VendName = getStrList[1];
            newNetworkNode.ProdType = getStrList[2];
            newNetworkNode.ProdTypeStr = getStrList[3];
            newNetworkNode.ProdCode = getStrList[4];
            newNetworkNode.ProdName = getStrList[5];
            newNetworkNode.Catalog = getStrList[6];
            newNetworkNode.Icon = getStrList[7];
            newNetworkNode.MajRev = getStrList[8];
            newNetworkNode.MinRev = getStrList[9];
        }

        str.Clear();
        getStrList.Clear();

        key = "Revision";
        str.Add(key);

        EDSManager.GetMultiKey(edsFilePathString, FieldbusType.EtherNetIP, "File", ref str, ref getStrList);

        // FirstOrDefault leaves Revision null when the File section has no Revision key.
        newNetworkNode.Revision = (string)getStrList.FirstOrDefault();
        try
        {
            var connEds = new ConnectionEds();
            List<string> connEDSKeyNameList = new List<string>();
            connEds.GetAllConnectionKey(edsFilePathString, ref connEDSKeyNameList, false);
            // The checks run in priority order. An excluded EDS name wins first, then vendor 799
            // with an unknown CIP type, then any connection keys, and finally a missing EDS path,
            // which still counts as supported.
            if (NetworkDataAPI.IsEDSNotSupportDataExchange(newNetworkNode.EdsName))
            {
                newNetworkNode.IsSupportInDataExchange = false;
            }
            else if (newNetworkNode.VendCode == 799.ToString() && newNetworkNode.CIPDeviceType == CIPDeviceType.Unknown)
            {//When the VendCode is 799 AND product type is Unknow,we also support it as a DataExchange device.
                newNetworkNode.IsSupportInDataExchange = true;
            }
            else if (connEDSKeyNameList?.Count > 0)
            {
                newNetworkNode.IsSupportInDataExchange = true;
            }
            else if (string.IsNullOrEmpty(edsFilePathString))
            {//There is a situation that eds is null, but as a data exchange device at current time.Just like XVHL-CEIP-200-RS485
                newNetworkNode.IsSupportInDataExchange = true;
            }
            else
            {
                newNetworkNode.IsSupportInDataExchange = false;
            }
        }
        catch
        {

        }


        return newNetworkNode;
    }

    /// <summary>
    /// 獲取指定CANopen的EDS文件並轉成NetworkNodeInfo對象并返回。
    /// </summary>
    /// <param name="canOpenDeviceInfo">CANopen device toolbox item</param>
    /// <returns>CANopen device topology data for eds file.</returns>
    /// <exception cref="Exception">No exception.</exception>
    public static EDSNetworkNodeInfo GetCANopenEDSNetworkNodeInfo(ProdListToolBoxItem canOpenDeviceInfo)
    {
        var newNetworkNode = new EDSNetworkNodeInfo();
        newNetworkNode.EdsName = canOpenDeviceInfo.EDSName;
        newNetworkNode.DeviceProductType = canOpenDeviceInfo.DeviceProductType;
        newNetworkNode.ProdName = canOpenDeviceInfo.DisplayName;

        return newNetworkNode;
    }

    /// <summary>
    /// 獲取指定CANopen-Scan的EDS文件
    /// </summary>
    /// <param name="addScannedDevModel">Scanned device model</param>
    /// <returns>CANopen device topology data for eds file.</returns>
    public static EDSNetworkNodeInfo GetSCMCANopenEDSNetworkNodeInfo(AddScannedDevModel addScannedDevModel)
    {
        var newNetworkNode = new EDSNetworkNodeInfo();
        if (addScannedDevModel != null)
        {
            newNetworkNode.EdsName = addScannedDevModel.EdsName;
            newNetworkNode.DeviceProductType = DeviceProduct.CANopenSlave;
            if (addScannedDevModel.AddDeviceInfo != null)
            {
                newNetworkNode.ProdName = addScannedDevModel.AddDeviceInfo.ProdType;
            }

        }
        return newNetworkNode;
    }

    /// <summary>
    /// Get a fieldbus list from network node info.
    /// </summary>
    /// <param name="curSelectedDeviceModel">Selected network node info.</param>
    /// <returns>Fieldbus list</returns>
    public static List<FieldbusType> GetSupportedFieldbus(NetworkNodeInfo curSelectedDeviceModel)
    {
        return GetSupportedFieldbus(curSelectedDeviceModel.NetworkInfoCollectionDict).ToList();
    }

    /// <summary>
    /// Get a fieldbus hash set from network node info.
    /// </summary>
    /// <param name="networkInfoCollectionDict">network info collection</param>
    /// <returns>Fieldbus list</returns>
    public static HashSet<FieldbusType> GetSupportedFieldbus(Dictionary<int, NetworkInfoCollection> networkInfoCollectionDict)
    {
        var fieldbusTypeHashSet = new HashSet<FieldbusType>();

        foreach (var keyValuePair in networkInfoCollectionDict)
        {
            foreach (var item in keyValuePair.Value)
            {
                fieldbusTypeHashSet.Add(item.FieldbusType);
            }
        }
        return fieldbusTypeHashSet;
    }

    #region Geet NetworkInfo Data

    /// <summary>
    /// Get network info list.
    /// </summary>
    /// <param name="networkNodeInfo">Network node</param>
    /// <returns>Network info list</returns>
    /// <exception cref="ArgumentNullException">
    /// networkNodeInfo is null.
    /// </exception>
    public static IEnumerable<(int portId, NetworkInfo networkInfo)> GetNetworkInfoList(NetworkNodeInfo networkNodeInfo)
    {
        if (networkNodeInfo is null)
        {
            // The returned sequence is lazy, so later edits to the dictionary show up when it is
            // enumerated.
            throw new ArgumentNullException(nameof(networkNodeInfo), $"{nameof(networkNodeInfo)} is null.");
        }

        if (networkNodeInfo.NetworkInfoCollectionDict is null)
        {
            return Enumerable.Empty<(int portId, NetworkInfo networkInfo)>();
        }

        return networkNodeInfo.NetworkInfoCollectionDict.SelectMany(x => x.Value.Select(y => (portId: x.Key, networkInfo: y)));
    }

    /// <summary>
    /// Get network info list by fieldbus type.
    /// </summary>
    /// <param name="networkNodeInfo">Network node info</param>
    /// <param name="fieldbusType">Fieldbus type</param>
    /// <returns>Network info list</returns>
    public static IEnumerable< (int portId, NetworkInfo networkInfo) > GetNetworkInfoList(NetworkNodeInfo networkNodeInfo, FieldbusType fieldbusType)
    {
        return GetNetworkInfoList(networkNodeInfo)
            .Where(x => x.networkInfo.FieldbusType == fieldbusType);
    }

    /// <summary>
    /// Get network info list by fieldbus type.
    /// </summary>
    /// <param name="networkNodeInfo">Network node info</param>
    /// <param name="fieldbusType">Fieldbus type</param>
    /// <param name="interfaceType">Interface type</param>
    /// <returns>Network info list</returns>
    public static IEnumerable<(int portId, NetworkInfo networkInfo)> GetNetworkInfoList(NetworkNodeInfo networkNodeInfo, FieldbusType fieldbusType, InterfaceType interfaceType)
    {
        return GetNetworkInfoList(networkNodeInfo)
            .Where(x => x.networkInfo.FieldbusType == fieldbusType && x.networkInfo.InterfaceType == interfaceType);
    }

    /// <summary>
    /// Get network info list.
    /// </summary>
    /// <param name="networkNodeInfo">Network node</param>
    /// <param name="portId">Port ID</param>
    /// <returns>Network info list</returns>
    /// <exception cref="ArgumentNullException">
    /// networkNodeInfo is null.
    /// </exception>
    public static IEnumerable<NetworkInfo> GetNetworkInfoList(NetworkNodeInfo networkNodeInfo, int portId)
    {
        if (networkNodeInfo is null)
        {
            throw new ArgumentNullException(nameof(networkNodeInfo), $"{nameof(networkNodeInfo)} is null.");
        }

        if (networkNodeInfo.NetworkInfoCollectionDict is null)
        {
            return Enumerable.Empty<NetworkInfo>();
        }

        if (!networkNodeInfo.NetworkInfoCollectionDict.TryGetValue(portId, out NetworkInfoCollection? result))
        {
            return Enumerable.Empty<NetworkInfo>();
        }

        return result;
    }

    /// <summary>
    /// Get network info list by fieldbus type.
    /// </summary>
    /// <param name="networkNodeInfo">Network node info</param>
    /// <param name="portId">Port ID</param>
    /// <param name="fieldbusType">Fieldbus type</param>
    /// <returns>Network info list</returns>
    public static IEnumerable<NetworkInfo> GetNetworkInfoList(NetworkNodeInfo networkNodeInfo, int portId, FieldbusType fieldbusType)
    {
        return GetNetworkInfoList(networkNodeInfo, portId)
            .Where(x => x.FieldbusType == fieldbusType);
    }

    /// <summary>
    /// Get network info list by fieldbus type.
    /// </summary>
    /// <param name="networkNodeInfo">Network node info</param>
    /// <param name="portId">Port ID</param>
    /// <param name="fieldbusType">Fieldbus type</param>
    /// <param name="interfaceType">Interface type</param>
    /// <returns>Network info list</returns>
    public static IEnumerable<NetworkInfo> GetNetworkInfoList(NetworkNodeInfo networkNodeInfo, int portId, FieldbusType fieldbusType, InterfaceType interfaceType)
    {
        return GetNetworkInfoList(networkNodeInfo, portId)
            .Where(x => x.FieldbusType == fieldbusType && x.InterfaceType == interfaceType);
    }

    /// <summary>
    /// Check the connections are valid
    /// </summary>
    /// <param name="unconnectedLineModel">Unconnected line that used to connect the device</param>
    /// <param name="selectDeviceModel">Current connected device.</param>
    /// <param name="newPortId">new port id</param>
    /// <returns>
    /// TRUE : Valid
    /// FALSE : Invalid
    /// </returns>
    public static bool CheckIsValidConnections(NetworkLineInfo unconnectedLineModel, NetworkNodeInfo selectDeviceModel, int newPortId)
    {
        if (selectDeviceModel is null)
        {
            // A null device counts as valid. Otherwise the line must be given and not already
            // connected to the device.
            return true;
        }
        return unconnectedLineModel != null && selectDeviceModel != null &&
            selectDeviceModel.ConnectionStatus.Connections.FirstOrDefault(connInfo => connInfo.ID == unconnectedLineModel.NetworkLineID) is null;
    }

    /// <summary>
    /// Get the non-repeating station address after 
    /// detect the all of the exists station address.
    /// </summary>
    /// <param name="alreadyUsedNumber">已經被設置過的站號頭顎。裡面的數字可以是任意數字。ex:4、1。</param>
    /// <param name="newValue">
    /// 回傳產生的值。
    /// </param>
    /// <returns>
    /// True:搜尋站號成功，並設定newValue的值
    /// False:搜尋站號異常，無法產生新分配的站號，newValue的值設定為-1。
    /// </returns>
    public static bool GetNonRepeatingStationAddress(List<uint> alreadyUsedNumber, out int newValue)
    {
        bool isFoundNonRepeatingStationAddress = false;
        newValue = -1;

        try
        {
            // Holds one flag per Modbus station address in the range 1 to 247.
            bool[] stationAddressNumberUsedArray = Enumerable.Repeat(false, 247).ToArray();

            foreach (uint usedNumber in alreadyUsedNumber)
            {
                //通訊位址為: 1~247。
                if (usedNumber > 0 && usedNumber <= 247)
                {
                    // Index is address minus one, so address 1 marks slot 0 and address 247 marks
                    // slot 246. Values of 0 or above 247 are ignored rather than rejected.
                    stationAddressNumberUsedArray[usedNumber - 1] = true;
                }
            }

            // When all 247 addresses are taken, newValue stays -1 and the method returns false.
            if (stationAddressNumberUsedArray.Contains(false))
            {
                // The lowest free address wins. With used {1, 2, 4}, index 2 is the first false
                // slot, so the result is address 3.
                var find = Array.FindIndex(stationAddressNumberUsedArray, value => value == false);

                newValue = find + 1;

                isFoundNonRepeatingStationAddress = true;
            }

            return isFoundNonRepeatingStationAddress;
        }
        catch (Exception ex)
        {
            MessageBoxService.Show(ex.Message);
            return isFoundNonRepeatingStationAddress;
        }
    }

    /// <summary>
    /// Get the non-repeating ip address after
    /// detect the all of the exists ip address.
    /// </summary>
    /// <param name="alreadyUsedIP">已經被設置過的站號頭顎。裡面的數字可以是任意數字。ex:4、1。</param>
    /// <param name="newValue">回傳尚未佔用的IP</param>
    /// <returns>
    /// True:已經成功產生新的IP位置。
    /// False:研發人員手動尋找IP時有問題。
    /// </returns>
    public static bool GetNonRepeatingIPAddress(List<uint> alreadyUsedIP, out string newValue)
    {
        bool isFoundNonRepeatingIP = false;
        newValue = string.Empty;

        try
        {
            byte[] addressByteArray = IpStrToByte(DEFAULT_START_IP);
            uint uip = BitConverter.ToUInt32(addressByteArray, 0);

            while (alreadyUsedIP.Exists(usedUip => usedUip == uip))
            {
                uip++;
            }

            // GetBytes gives the bytes low-first on a little-endian machine. The reverse restores
            // network order before IPAddress builds the string.
            byte[] uipByteArray = BitConverter.GetBytes(uip);

            //交換陣列位置
            Array.Reverse(uipByteArray);

            newValue = new IPAddress(uipByteArray).ToString();

            // The result is only true when the generated string passes the dotted-quad pattern.
            // newValue keeps the string even when the check fails.
            isFoundNonRepeatingIP = IsValidateIp(newValue);

            return isFoundNonRepeatingIP;
        }
        catch (Exception ex)
        {
            MessageBoxService.Show(ex.Message);
            return isFoundNonRepeatingIP;
        }
    }

    /// <summary>
    /// Trans string format to bytes array.
    /// </summary>
    /// <param name="ipAddress">IP address</param>
    /// <returns>Bytes array</returns>
    public static byte[] IpStrToByte(string ipAddress)
    {
        // The octets come back in network order and are reversed so that BitConverter reads them
        // as a number that grows with the last octet.
        byte[] result = IPAddress.Parse(ipAddress).GetAddressBytes();

        //交換陣列位置
        Array.Reverse(result);

        return result;
    }

    /// <summary>
    /// Check the ip str is valid or not.
    /// </summary>
    /// <param name="ipStr">IP address</param>
    /// <returns>
    /// TRUE : Valid
    /// FALSE : Invalid
    /// </returns>
    public static bool IsValidateIp(string ipStr)
    {
        if (string.IsNullOrWhiteSpace(ipStr))
        {
            return false;
        }
        // Matches four dot-separated values from 0 to 255, with up to two leading zeros allowed,
        // such as 010.1.1.1. It does not accept CIDR notation or IPv6.
        return System.Text.RegularExpressions.Regex.IsMatch(ipStr, @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$");
    }

    /// <summary>
    /// Check the device can be master or not.
    /// </summary>
    /// <param name="devModel">device model</param>
    /// <returns>Can be master or not.</returns>
    public static bool CheckCanBeMaster(NetworkNodeInfo devModel)
    {
        // Returns true as soon as any port entry is marked master. The dictionary must not be
        // null.
        foreach (var item in devModel.NetworkInfoCollectionDict.SelectMany(x => x.Value).Where(nwInfo => nwInfo.IsMaster == true))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Get the non-repeating port id by dictionary keys.
    /// </summary>
    /// <param name="keys">Current all port id.</param>
    /// <returns>Non-repeating port id.</returns>
    public static int GetNonRepeatingPortId(IEnumerable<int> keys)
    {
        int result = 0;
        var testValue = 1;
        // Returns the smallest positive integer not in keys. For example, {1, 2, 4} gives 3. Port
        // 0 is never returned.
        while (keys.Contains(testValue))
        {
            testValue++;
        }
        result = testValue;
        return result;
    }

    #endregion

    #region Tools

    /// <summary>
    /// Check if the network node info is a Right side of Main Rack RTU
    /// </summary>
    /// <param name="devModel">Device model</param>
    /// <returns>If the network node info is a Right side of Main Rack RTU</returns>
    public static bool IsCurrentNetworkNodeInfoRTU(NetworkNodeInfo devModel)
    {
        if (devModel == null)
        {
            return false;
        }

        if (devModel.DeviceDescription is not DeviceDescription ddf)
        {
            return false;
        }

        // Scanned devices only count as CANopen through the EIP EDS info. Devices that were added
        // by hand also count through the CANopen EDS info.
        bool isCANOpenDevice = devModel.IsAddByScan == false ? (devModel.EDSNetworkNodeCANopenInfo != null || devModel.EDSNetworkNodeInfo != null) : devModel.EDSNetworkNodeInfo != null;

        return ddf.Product.ProductFunction == HWProductFunction.RTU && !devModel.IsModelRightLeftSideOfMainRack && isCANOpenDevice;
    }

    /// <summary>
    /// Check the field bus whether or not is A2SCM.
    /// </summary>
    /// <param name="edsName">File path</param>
    /// <returns>
    /// True:This field bus is A2SCM
    /// False:This field bus is not A2SCM.
    /// </returns>
    public static bool CheckIsFieldbusSCM(string edsName)
    {
        if (!string.IsNullOrEmpty(edsName))
        {
            var edsInfo = NetworkDataAPI.GetEIPEDSNetworkNodeInfo(edsName);
            if (edsInfo != null)
            {
                // This compares the ProdCode string from the EDS "Device" section directly. It is
                // true only when the text is exactly "16641".
                var sub = edsInfo.ProdCode == 16641.ToString();
                return sub;
            }
        }
        return false;
    }

    /// <summary>
    /// 判斷某些EDS需要於Data exchange的配置裡忽略
    /// </summary>
    /// <param name="edsName">EDS Name</param>
    public static bool IsEDSNotSupportDataExchange(string edsName)
    {
        // This EDS name is excluded from data-exchange configuration.
        if (edsName == @"031F000C400100010001")
        {//XVHL-CEIP-200-RS485
            return true;
        }

        return false;
    }

    /// <summary>
    /// Get error network info template string.
    /// It will be updated after getting current network info.
    /// </summary>
    public static string GetErrorNwInfoTemplateStr()
    {
        // This is the placeholder text for a network info value that could not be read.
        return "X";
    }

    /// <summary>
    /// Combine baudrate format.
    /// </summary>
    /// <param name="newInfo">New info</param>
    /// <returns>New format</returns>
    public static string CombineBaudrateFormate(string[] newInfo)
    {
        var sb = new StringBuilder();

        foreach (var item in newInfo)
        {
            var str = item;
            str = str.Replace(" ", "");
            sb.Append(", ");
            sb.Append(str);
        }
        // Each item gets a ", " prefix with its spaces removed, and then the first prefix is cut.
        // ["9600", "8", "N", "1"] becomes "9600, 8, N, 1". An empty array throws because there are
        // not two characters to remove.
        return sb.Remove(0, 2).ToString();
    }

    /// <summary>
    /// Rep sub-ip(Include mask.gateWay)
    /// </summary>
    /// <param name="device">Device</param>
    /// <param name="nwRelatedParasAddress">nwRelatedParasAddress</param>
    public static string ReplaceSubIP(IDevice device,
                                                NwRelatedParasAddress nwRelatedParasAddress)
    {
        // 先去抓兩個IP位址對應的參數值
        var ipADParas = VFDCommCardParameterItemHelper.GetCommCardIPADSParameter(device);
        var vfdIP = new List<string>();
        ipADParas.ForEach(x => vfdIP.Add(x.BufferValueText));
        return CombineIPFormate(vfdIP.ToArray());
    }

    /// <summary>
    /// Rep sub-ip(Include mask.gateWay)
    /// </summary>
    /// <param name="nwInfo">Network info</param>
    /// <param name="nwRelatedParasAddress">nwRelatedParasAddress</param>
    /// <param name="decimalValue">decimalValue</param>
    public static string ReplaceSubIP(NetworkInfo nwInfo,
                                                NwRelatedParasAddress nwRelatedParasAddress,
                                                string decimalValue)
    {
        // This assumes IPAddress has at least four dot-separated parts. Address values outside the
        // four octet groups leave the IP as it was.
        var orIP = nwInfo.IPAddress.Split('.');
        switch (nwRelatedParasAddress)
        {
            case NwRelatedParasAddress.ASDA2MODBUSIP1:
            case NwRelatedParasAddress.VFDCOM2IP1:
            case NwRelatedParasAddress.VFDCOM3IP1:
                orIP[0] = decimalValue;
                break;
            case NwRelatedParasAddress.ASDA2MODBUSIP2:
            case NwRelatedParasAddress.VFDCOM2IP2:
            case NwRelatedParasAddress.VFDCOM3IP2:
                orIP[1] = decimalValue;
                break;
            case NwRelatedParasAddress.ASDA2MODBUSIP3:
            case NwRelatedParasAddress.VFDCOM2IP3:
            case NwRelatedParasAddress.VFDCOM3IP3:
                orIP[2] = decimalValue;
                break;
            case NwRelatedParasAddress.ASDA2MODBUSIP4:
            case NwRelatedParasAddress.VFDCOM2IP4:
            case NwRelatedParasAddress.VFDCOM3IP4:
                orIP[3] = decimalValue;
                break;
        }

        return CombineIPFormate(orIP);
    }

    /// <summary>
    /// Combine IP format
    /// </summary>
    /// <param name="newInfo">new info</param>
    /// <returns>new format</returns>
    public static string CombineIPFormate(string[] newInfo)
    {
        var sb = new StringBuilder();

        foreach (var item in newInfo)
        {
            sb.Append(".");
            sb.Append(item);
        }
        return sb.Remove(0, 1).ToString();
    }

    /// <summary>
    /// Get the SOLRADEX_A2_MODBUS_BitRate(Series:1)(485 interface).
    /// </summary>
    /// <param name="paraValueText">Current para value text
    /// E400:0000 ==> para value : 00.
    /// ===> The bitRate value is 4800
    /// ===> The Interface is PLC interface.
    /// E400:0002 ==> para value : 02.
    /// ===> The bitRate value is 19200
    /// ===> The Interface is PLC interface.
    /// E400:0012 ==> para value : 12.
    /// ===> The bitRate value is 19200
    /// ===> The Interface is Internal interface.
    /// </param>
    /// <returns>Bit Rate.</returns>
    public static string GetA2B2_MODBUS_BitRate(string paraValueText)
    {
        var result = string.Empty;

        // The last character of the parameter text is the MODBUS baud code. For "0012", '2' maps
        // to 19200. Text shorter than one character throws.
        var code = paraValueText.Substring(paraValueText.Length - 1, 1);
        var actualValue = -1;
        if (int.TryParse(code, out actualValue) && dict_A2B2_MODBUS_BitRate.ContainsKey(actualValue))
        {
            result = dict_A2B2_MODBUS_BitRate[actualValue];
        }

        return result;
    }

    /// <summary>
    /// Get the B2_MODBUS_RS485_BitRate(Series:2)(485 interface).
    /// </summary>
    /// <param name="paraValueText">Current para value text
    /// E520:0000 ==> para value : 00.
    /// ===> The bitRate value is 4800
    /// ===> The Interface is RS485 interface.
    /// E520:0012 ==> para value : 12.
    /// ===> The bitRate value is 19200
    /// ===> The Interface is RS485 interface.
    /// </param>
    /// <returns>Bit Rate.</returns>
    public static string GetB2_MODBUS_RS485_BitRate(string paraValueText)
    {
        var result = string.Empty;

        // The B2 RS485 baud code is the second-to-last character. For "0012", '1' maps to 9600.
        var code = paraValueText.Substring(paraValueText.Length - 2, 1);
        var actualValue = -1;
        if (int.TryParse(code, out actualValue) && dict_A2B2_MODBUS_BitRate.ContainsKey(actualValue))
        {
            result = dict_A2B2_MODBUS_BitRate[actualValue];
        }

        return result;
    }

    /// <summary>
    /// Get the A2 properties of modbus baud rate value from the networkInfo.
    /// </summary>
    /// <param name="displayText">The networkInfo of baud rate.</param>
    /// <param name="oriParaValueText">Current para value text</param>
    /// <returns>The A2 properties of modbus baud rate value from the networkInfo.</returns>
    public static string GetA2B2_MODBUS_BitRate_ParaValue(string displayText, string oriParaValueText)
    {
        try
        {
            if (dict_A2B2_MODBUS_BitRate.ContainsValue(displayText))
            {
                ////modify comm parameter address value of E400.
                var paraActualValue = dict_A2B2_MODBUS_BitRate.FirstOrDefault(pair => pair.Value == displayText).Key.ToString();

                var newValue = oriParaValueText.ToCharArray();
                // Only the last character is overwritten with the baud key. For example, "9600"
                // over "0012" gives "0011". Convert.ToChar needs a one-character key, which holds
                // because every key is 0 to 5.
                newValue[oriParaValueText.Length - 1] = Convert.ToChar(paraActualValue);

                return new string(newValue);
            }
            return string.Empty;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Get the B2_MODBUS_RS485_BitRate(Series:2)(485 interface).
    /// </summary>
    /// <param name="displayText">The networkInfo of baud rate.</param>
    /// <param name="oriParaValueText">Current para value text</param>
    /// <returns>The A2 properties of modbus baud rate value from the networkInfo.</returns>
    public static string GetB2_MODBUS_RS485_BitRate_ParaValue(string displayText, string oriParaValueText)
    {
        try
        {
            if (dict_A2B2_MODBUS_BitRate.ContainsValue(displayText))
            {
                ////modify comm parameter address value of E400.
                var paraActualValue = dict_A2B2_MODBUS_BitRate.FirstOrDefault(pair => pair.Value == displayText).Key.ToString();

                var newValue = oriParaValueText.ToCharArray();
                // This writes the second-to-last character, matching the position that
                // GetB2_MODBUS_RS485_BitRate reads.
                newValue[oriParaValueText.Length - 2] = Convert.ToChar(paraActualValue);

                return new string(newValue);
            }
            return string.Empty;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Get the SOLRADEX_A2_CANopen_BitRate(Series:1)(485 interface).
    /// </summary>
    /// <param name="paraValueText">Current para value text
    /// E400:0000 ==> para value : 00.
    /// ===> The bitRate value is 4800
    /// ===> The Interface is PLC interface.
    /// E400:0002 ==> para value : 02.
    /// ===> The bitRate value is 19200
    /// ===> The Interface is PLC interface.
    /// E400:0012 ==> para value : 12.
    /// ===> The bitRate value is 19200
    /// ===> The Interface is Internal interface.
    /// </param>
    /// <returns>Bit Rate.</returns>
    public static string GetA2B2_CANopen_BitRate(string paraValueText)
    {
        var result = string.Empty;

        // The A2/B2 CANopen baud code is the third character from the end. For "0200", '2' maps to
        // 500k.
        var code = paraValueText.Substring(paraValueText.Length - 3, 1);
        var actualValue = -1;
        if (int.TryParse(code, out actualValue) && dict_A2B2_CANopen_BitRate.ContainsKey(actualValue))
        {
            result = dict_A2B2_CANopen_BitRate[actualValue];
        }

        return result;
    }

    /// <summary>
    /// Get the A2_CANopen Property Of bitRate value.
    /// </summary>
    /// <param name="displayText">The networkInfo of baud rate.</param>
    /// <param name="oriParaValueText">Current para value text</param>
    /// <returns>The A2 properties of CANopen baud rate value from the networkInfo.</returns>
    public static string GetA2B2_CANopen_BitRate_ParaValue(string displayText, string oriParaValueText)
    {
        try
        {
            if (dict_A2B2_CANopen_BitRate.Values.Contains(displayText))
            {
                ////modify comm parameter address value of E400.
                var paraActualValue = dict_A2B2_CANopen_BitRate.FirstOrDefault(pair => pair.Value == displayText).Key.ToString();

                var newValue = oriParaValueText.ToCharArray();
                newValue[oriParaValueText.Length - 3] = Convert.ToChar(paraActualValue);

                return new string(newValue);
            }
            // An unknown display text leaves the parameter text unchanged here, unlike the MODBUS
            // variants, which return empty.
            return oriParaValueText;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Gets the VFD-CANopen Property Of bitRate value.
    /// </summary>
    /// <param name="comboboxItem">Combobox item</param>
    /// <param name="displayText">The networkInfo of baud rate.</param>
    /// <param name="oriParaValueText">Current para value text</param>
    /// <returns>The A2 properties of VFD-CANopen baud rate value from the networkInfo.</returns>
    public static string GetPLC_CANopen_BitRate_ParaValue(Dictionary<string, object> comboboxItem, string displayText, string oriParaValueText)
    {
        if (comboboxItem is null)
        {
            return string.Empty;
        }

        if (displayText is null)
        {
            return oriParaValueText;
        }

        foreach (var key in comboboxItem.Keys)
        {
            // This returns the matching key itself, not its value. A hit only confirms that
            // displayText is a valid combobox entry.
            if (string.Equals(key, displayText))
            {
                return key;
            }
        }

        return oriParaValueText;
    }

    /// <summary>
    /// Get the VFD_CANopen_BitRate.
    /// </summary>
    /// <param name="paraValueText">Current para value text
    /// 20BA:0000 ==> para value : 0.
    /// ===> The bitRate value is 1000k
    /// </param>
    /// <returns>Bit Rate value.</returns>
    public static string GetVFD_CANopen_BitRate(string paraValueText)
    {
        string result = string.Empty;

        int actualValue = -1;
        if (int.TryParse(paraValueText, out actualValue) && Dict_VFD_CANopen_BitRate.ContainsKey(actualValue))
        {
            result = Dict_VFD_CANopen_BitRate[actualValue];
        }

        return result;
    }

    /// <summary>
    /// Get the VFD_CANopen Property Of bitRate value.
    /// </summary>
    /// <param name="displayText">The networkInfo of baud rate.</param>
    /// <param name="oriParaValueText">Current para value text.</param>
    /// <returns>The A2 properties of VFD_CANopen baud rate value from the networkInfo.</returns>
    public static string GetVFD_CANopen_BitRate_ParaValue(string displayText, string oriParaValueText)
    {
        try
        {
            if (dict_VFD_CANopen_BitRate.Values.Contains(displayText))
            {
                //modify comm parameter address value of 20BA
                string paraActualValue = dict_VFD_CANopen_BitRate.FirstOrDefault(pair => pair.Value == displayText).Key.ToString();

                // The VFD CANopen parameter is the whole dictionary key. For example, "500k" gives
                // "1".
                return paraActualValue;
            }
            return oriParaValueText;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Get ASDA_MODBUS_Interface format
    /// </summary>
    /// <param name="modbusInterfaceValue">modbusInterfaceValue</param>
    /// <returns>InterfaceType</returns>
    public static InterfaceType? GetASDA2MODBUSInterface(string modbusInterfaceValue)
    {
        InterfaceType? result;
        result = null;
        int actualValue;
        if (int.TryParse(modbusInterfaceValue, out actualValue))
        {
            if (actualValue == 0)
            {
                result = InterfaceType.Internal485_PLC485;
            }
            else if (actualValue == 1)
            {
                result = InterfaceType.Rs485;
            }
        }

        return result;
    }

    /// <summary>
    /// Get the VFDEL_MODBUS_BitRate.
    /// </summary>
    /// <param name="paraValueText">Current para value text
    /// 20BA:0000 ==> para value : 0.
    /// ===> The bitRate value is 4800
    /// </param>
    /// <returns>Bit Rate.</returns>
    public static string GetVFDEL_MODBUS_BitRate(string paraValueText)
    {
        var result = string.Empty;

        var actualValue = -1;
        if (int.TryParse(paraValueText, out actualValue) && dict_VFDEL_MODBUS_BitRate.ContainsKey(actualValue))
        {
            result = dict_VFDEL_MODBUS_BitRate[actualValue];
        }

        return result;
    }

    /// <summary>
    /// Get the VFDEL_MODBUS Property Of bitRate value.
    /// </summary>
    /// <param name="displayText">The networkInfo of baud rate.</param>
    /// <returns>The A2 properties of VFD_CANopen baud rate value from the networkInfo.</returns>
    public static string GetVFDEL_MODBUS_BitRate_ParaValue(string displayText)
    {
        try
        {
            if (dict_VFDEL_MODBUS_BitRate.ContainsValue(displayText))
            {
                //modify comm parameter address value of 20BA
                var paraActualValue = dict_VFDEL_MODBUS_BitRate.FirstOrDefault(pair => pair.Value == displayText).Key.ToString();

                return paraActualValue;
            }
            return string.Empty;
        }
        catch (Exception)
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Get communication enum language description
    /// </summary>
    /// <param name="devModel">Device model</param>
    /// <param name="oriStationSubInfoStr">Original sub-info</param>
    /// <param name="portIdStr">Port id</param>
    /// <param name="targetDevice">Device</param>
    /// <returns>Communication enum language string</returns>
    public static string GetCommunicationEnumLanguageDesc(NetworkNodeInfo devModel, string oriStationSubInfoStr, string? portIdStr = null, IDevice? targetDevice = null)
    {
        if (string.IsNullOrWhiteSpace(oriStationSubInfoStr))
        {
            return oriStationSubInfoStr;
        }

        // Only comma-separated sub-info is reformatted. Text without a comma is returned as it is.
        if (oriStationSubInfoStr.IndexOf(Convert.ToChar(44)) < 0)
        {
            return oriStationSubInfoStr;
        }

        if (devModel.ProductClass == ProductClassCode.HMI_PLC || devModel.ProductClass == ProductClassCode.AIOT)
        {
            if (portIdStr != null && targetDevice != null)
            {
                var para = NetworkParameterItemHelper.GetNWNeedParameter(targetDevice, portIdStr, devModel);
                var physicalNwInfo = NetworkDataAPI.GetNetworkInfoList(devModel, Convert.ToInt32(portIdStr), FieldbusType.Modbus).FirstOrDefault();
                if (physicalNwInfo != null)
                {
                    string[] newInfo = physicalNwInfo.StationSubInfo.Split(Convert.ToChar(44));

                    // The baud rate is copied only when the parameter text is all digits.
                    // Otherwise the stored baud text is kept. Fields 1 to 3 are always
                    // overwritten, so StationSubInfo must split into at least four parts.
                    if (!System.Text.RegularExpressions.Regex.IsMatch(para.BaudRate.BufferValueText, "[^0-9]"))
                    {
                        newInfo[0] = para.BaudRate.BufferValueText;
                    }
                    newInfo[1] = para.DataBit.BufferValueText;
                    newInfo[2] = para.ParityBit.BufferValueText;
                    newInfo[3] = para.StopBit.BufferValueText;

                    physicalNwInfo.StationSubInfo = NetworkDataAPI.CombineBaudrateFormate(newInfo);

                    oriStationSubInfoStr = physicalNwInfo.StationSubInfo;
                }
            }
            // Modules設備無法透過參數來顯示通訊設定，必須直接將原始stationSubInfo資料進行取代，取出後直接顯示
            else if (devModel != null && devModel.IsModelRightLeftSideOfMainRack)
            {
                oriStationSubInfoStr = GetSCMModbusStationSubInfoLanguageDesc(devModel, portIdStr);
            }

            return oriStationSubInfoStr;
        }
        else if (devModel.ProductClass == ProductClassCode.DCMotor || devModel.ProductClass == ProductClassCode.Vfd)
        {
            Enum? curComm = null;
            string[] stationSubInfo = oriStationSubInfoStr.Replace(" ", "").Split(Convert.ToChar(44));
            // This removes every field equal to the first one, not just the first position. A
            // later field with the same text is dropped as well.
            stationSubInfo = stationSubInfo.Where(w => w != stationSubInfo[0]).ToArray();
            string enumString = string.Join("_", stationSubInfo);
            if (devModel.ProductClass == ProductClassCode.DCMotor)
            {
                // The enum name is found by substring, and a match at index 0 is ignored because
                // of "> 0". If nothing matches, TryParse gets null, fails, and the original text
                // is returned.
                if (Enum.TryParse(Enum.GetNames(typeof(ASDACommunication)).FirstOrDefault(item => item.IndexOf(enumString) > 0),
                          out ASDACommunication comm) && Enum.IsDefined(typeof(ASDACommunication), comm))
                {
                    curComm = comm;
                }
            }
            else if (devModel.ProductClass == ProductClassCode.Vfd)
            {
                // VFD Subseries0 uses the EL communication enum. All other subseries use the Com1
                // enum.
                if (devModel.DeviceDescription.Product.ProdSubseries == EnumHelper.GetDescription(VFDSeriesName.Subseries0))
                {
                    //EL Communication
                    if (Enum.TryParse(Enum.GetNames(typeof(VFDELCommunication)).FirstOrDefault(item => item.IndexOf(enumString) > 0),
                          out VFDELCommunication comm) && Enum.IsDefined(typeof(VFDELCommunication), comm))
                    {
                        curComm = comm;
                    }
                }
                else
                {
                    //AC1-AC2-DC2-EL2-NP2 Communication
                    if (Enum.TryParse(Enum.GetNames(typeof(VFDCom1Communication)).FirstOrDefault(item => item.IndexOf(enumString) > 0),
                           out VFDCom1Communication comm) && Enum.IsDefined(typeof(VFDCom1Communication), comm))
                    {
                        curComm = comm;
                    }
                }
            }
            return GetCommunicationEnumLanguageDesc(curComm, oriStationSubInfoStr);
        }
        else if (devModel.ProductClass == ProductClassCode.Servo)
        {
            if (portIdStr != null && targetDevice != null)
            {
                var para = NetworkParameterItemHelper.GetNWNeedParameter(targetDevice, portIdStr, devModel);
                var physicalNwInfo = NetworkDataAPI.GetNetworkInfoList(devModel, Convert.ToInt32(portIdStr), FieldbusType.Modbus).FirstOrDefault();
                if (physicalNwInfo != null)
                {
                    string[] newInfo = physicalNwInfo.StationSubInfo.Split(Convert.ToChar(44));

                    newInfo[0] = NetworkParameterItemHelper.ConvertDtcDdfParameterTextToNetworkTableDisplayText(para.BaudRate, NwRelatedParasAddress.B2MODBUSBaudRate, para.BaudRate.BufferValueText);
                    newInfo[1] = NetworkParameterItemHelper.ConvertDtcDdfParameterTextToNetworkTableDisplayText(para.DataBit, NwRelatedParasAddress.B2MODBUSDataBits, para.DataBit.BufferValueText);
                    newInfo[2] = NetworkParameterItemHelper.ConvertDtcDdfParameterTextToNetworkTableDisplayText(para.ParityBit, NwRelatedParasAddress.B2MODBUSParityBit, para.ParityBit.BufferValueText);
                    newInfo[3] = NetworkParameterItemHelper.ConvertDtcDdfParameterTextToNetworkTableDisplayText(para.StopBit, NwRelatedParasAddress.B2MODBUSStopBit, para.StopBit.BufferValueText);

                    physicalNwInfo.StationSubInfo = NetworkDataAPI.CombineBaudrateFormate(newInfo);

                    oriStationSubInfoStr = physicalNwInfo.StationSubInfo;
                }
            }

            return oriStationSubInfoStr;
        }
        else
        {
            // Product classes not handled above give an empty string, not the original text.
            return string.Empty;
        }
    }

    /// <summary>
    /// Get communication enum language description
    /// </summary>
    /// <param name="curComm">Current communication</param>
    /// <param name="oriStationSubInfoStr">Original station sub-info</param>
    /// <returns>Communication enum language description</returns>
    public static string GetCommunicationEnumLanguageDesc(Enum? curComm, string oriStationSubInfoStr)
    {
        if (curComm == null)
        {
            return oriStationSubInfoStr;
        }

        // Splits the localized description on '_' and copies its third part over the third comma
        // field, which is the parity slot. Both strings need at least three parts.
        string[] newcurCommStationSubInfo = curComm.GetLanguageDescription().Split(Convert.ToChar(95));
        string[] stationSubInfo = oriStationSubInfoStr.Split(Convert.ToChar(44));
        stationSubInfo[2] = newcurCommStationSubInfo[2];

        return NetworkDataAPI.CombineBaudrateFormate(stationSubInfo);
    }

    /// <summary>
    /// Get PortId From Port Index
    /// </summary>
    /// <param name="networkNodeInfo">Network node info</param>
    /// <param name="portIndex">Port index</param>
    /// <param name="fieldbusType">Fieldbus type</param>
    /// <returns>Port Id</returns>
    public static MyResult<int> GetPortIdByPortIndex(NetworkNodeInfo networkNodeInfo, int portIndex, FieldbusType fieldbusType)
    {
        int currentPortIdIndex = 0;
        foreach (var keyValuePair in networkNodeInfo.NetworkInfoCollectionDict)
        {
            foreach (var item in keyValuePair.Value)
            {
                if (item.FieldbusType == fieldbusType)
                {
                    // portIndex counts only the entries of the given fieldbus type, in dictionary
                    // order and across ports. A port with two matching entries uses up two
                    // indexes.
                    if (currentPortIdIndex == portIndex)
                    {
                        return MyResult< int>.OK( keyValuePair.Key);
                    }
                    currentPortIdIndex++;
                }

            }
        }
        return MyResult<int>.Failure(string.Empty);
    }

    /// <summary>
    /// Get Port Index From Port Id
    /// </summary>
    /// <param name="networkNodeInfo">Network node info</param>
    /// <param name="portId">Port id</param>
    /// <param name="fieldbusType">Fieldbus type</param>
    /// <returns>Port index</returns>
    public static MyResult<int> GetPortIndexByPortId(NetworkNodeInfo networkNodeInfo, int portId, FieldbusType fieldbusType)
    {
        int currentPortIdIndex = 0;
        foreach (var keyValuePair in networkNodeInfo.NetworkInfoCollectionDict)
        {
            foreach (var item in keyValuePair.Value)
            {
                if (item.FieldbusType == fieldbusType)
                {
                    // Returns the index of the first matching entry on portId, counted over the
                    // fieldbus type's entries in dictionary order.
                    if (keyValuePair.Key == portId)
                    {
                        return MyResult<int>.OK(currentPortIdIndex);
                    }
                    currentPortIdIndex++;
                }

            }
        }
        return MyResult<int>.Failure(string.Empty);
    }


    /// <summary>
    /// Gets the port id of the plc function card model.
    /// it case use for when the PLC putting function cards to the middle of NetWorkNodeInfo collection.
    /// </summary>
    /// <param name="curCPU">Cpu model</param>
    /// <param name="curNwFcInfo">Network function card info</param>
    /// <returns>The port id of the plc function card model</returns>
    public static int GetPlcFunctionCardNonRepeatingPortId(NetworkNodeInfo curCPU, NetworkFunctionCardInfo curNwFcInfo)
    {
        int result = 0;

        if (curCPU != null && curNwFcInfo != null)
        {
            int fcMaxPortId = curCPU.NetworkInfoCollectionDict.Keys.AsEnumerable().Max();

            // The two sides reduce to fcMaxPortId compared with the port count. This branch runs
            // when the highest port ID is not equal to the number of ports, meaning the IDs are
            // not the contiguous range 1..N.
            if (fcMaxPortId - curCPU.NetworkFunctionCardInfoList.Count != (curCPU.NetworkInfoCollectionDict.Count - curCPU.NetworkFunctionCardInfoList.Count))
            {
                result = fcMaxPortId - 1;
            }
            else
            {
                if (curCPU.NetworkFunctionCardInfoList.Count <= 1)
                {
                    // With contiguous IDs 1..4 and slot 2, a single card gives port 4 + 2 + 1 = 7.
                    // With several cards it gives 6, bumped to 7 if 6 is taken. Max throws when
                    // the dictionary is empty.
                    result = fcMaxPortId + curNwFcInfo.SlotId + 1;
                }
                else
                {
                    result = fcMaxPortId + curNwFcInfo.SlotId;
                    if (curCPU.NetworkInfoCollectionDict.ContainsKey(result))
                    {
                        result += 1;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Check ASCANopen workingMode is remote.
    /// </summary>
    /// <param name="workingModeText">Working mode text</param>
    /// <returns>Remote or does not remote.</returns>
    public static bool CheckASCANopenWorkingModeIsRemote(object workingModeText)
    {
        var mode = -1;
        // Text modes 0, 1 and 3 count as remote. Non-numeric text is not remote.
        return int.TryParse(workingModeText.ToString(), out mode) && (mode == 0 || mode == 1 || mode == 3);
    }

    /// <summary>
    /// Check ASCANopen workingMode is remote.
    /// </summary>
    /// <param name="asCANopenMode">ASCANopen mode</param>
    /// <returns>Remote or does not remote.</returns>
    public static bool CheckASCANopenWorkingModeIsRemote(DeviceCommon.ASCANopenMode asCANopenMode)
    {
        switch (asCANopenMode)
        {
            case DeviceCommon.ASCANopenMode.RemoteMode:
            case DeviceCommon.ASCANopenMode.RemoteAndSpecialMode:
            case DeviceCommon.ASCANopenMode.DS301AndSpecialAndRemoteMode:
                return true;
            case DeviceCommon.ASCANopenMode.DS301Mode:
            default:
                return false;
        }
    }

    /// <summary>
    /// Check ASCANopen workingMode is DS301.
    /// </summary>
    /// <param name="workingModeText">Working mode text</param>
    /// <returns>DS301 or Not DS301</returns>
    public static bool CheckASCANopenWorkingModelIsDS301(object workingModeText)
    {
        var mode = -1;
        // Text modes 2 and 3 count as DS301.
        return int.TryParse(workingModeText.ToString(), out mode) && (mode == 2 || mode == 3);
    }

    /// <summary>
    /// Check ASCANopen workingMode is DS301.
    /// </summary>
    /// <param name="asCANopenMode">ASCANopen mode</param>
    /// <returns>DS301 or Not DS301</returns>
    public static bool CheckASCANopenWorkingModelIsDS301(DeviceCommon.ASCANopenMode asCANopenMode)
    {
        switch (asCANopenMode)
        {
            case DeviceCommon.ASCANopenMode.DS301Mode:
            case DeviceCommon.ASCANopenMode.DS301AndSpecialAndRemoteMode:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Update CANopen StationId And BitRate value
    /// </summary>
    /// <param name="productClassCode">Product class code</param>
    /// <param name="deviceParameterInfo">Device parameter info</param>
    /// <param name="stationId">Station Id value</param>
    /// <param name="bitRate">Bit Rate value</param>
    /// <returns>Result of update</returns>
    public static bool UpdateCANopenStationIdAndBitRate(ProductClassCode productClassCode, DeviceParameterInfo deviceParameterInfo, string stationId, string bitRate)
    {
        var isUpdateSuccess = true;
        if (deviceParameterInfo != null && deviceParameterInfo.StationIP is not null &&
            ((deviceParameterInfo.BitRate is not null && productClassCode == ProductClassCode.HMI_PLC) ||
            (deviceParameterInfo.BaudRate is not null && productClassCode == ProductClassCode.DCMotor)))
        {
            // Update bitRate value.
            if (!string.IsNullOrEmpty(bitRate))
            {
                // Update bitRate standard value.
                if (bitRate == NetworkDataAPI.CANOPEN_1000K_BITRATE)
                {
                    bitRate = NetworkDataAPI.PARAMETTER_1000K_BITRATE;
                }
                else if (bitRate == NetworkDataAPI.CANOPEN_25K_BITRATE)
                {
                    bitRate = NetworkDataAPI.PARAMETTER_25K_BITRATE;
                }

                // Update bitRate value by formate.
                if (productClassCode == ProductClassCode.HMI_PLC && deviceParameterInfo.BitRate.ComboboxItem != null && ((Dictionary<string, object>)deviceParameterInfo.BitRate.ComboboxItem).Count > 0)
                {

                    // Picks the combobox key whose value text matches the code. When there is no
                    // match, the key is null and that null is written into the buffer.
                    deviceParameterInfo.BitRate.BufferValueText = ((Dictionary<string, object>)deviceParameterInfo.BitRate.ComboboxItem).FirstOrDefault(s => s.Value.ToString() == bitRate).Key;
                }
                else if (productClassCode == ProductClassCode.DCMotor)
                {
                    //Update bitRate value is XML object model
                    var currentBitRateStr = NetworkDataAPI.GetA2B2_CANopen_BitRate_ParaValue(bitRate, deviceParameterInfo.BaudRate.BufferValueText);
                    deviceParameterInfo.BaudRate.BufferValueText = currentBitRateStr;
                }
                else if(productClassCode== ProductClassCode.Vfd)
                {
                    var currentBitRateStr = NetworkDataAPI.GetVFD_CANopen_BitRate_ParaValue(bitRate, deviceParameterInfo.BitRate.BufferValueText);
                    deviceParameterInfo.BitRate.BufferValueText = currentBitRateStr;
                }
            }

            // Update communication address value.
            if (!string.IsNullOrEmpty(stationId))
            {
                deviceParameterInfo.StationIP.BufferValueText = stationId;
            }
        }
        else
        {
            // Returns false when the parameter info, station parameter or class-specific baud
            // parameter is missing. Nothing is changed in that case.
            isUpdateSuccess = false;
        }
        return isUpdateSuccess;
    }

    /// <summary>
    /// Get SCM_Modbus StationSubInfo LanguageDesc
    /// </summary>
    /// <param name="devModel">Device model</param>
    /// <param name="portIdStr">Port Id</param>
    /// <returns>SCM Modbus StationSubInfo LanguageDesc</returns>
    public static string GetSCMModbusStationSubInfoLanguageDesc(NetworkNodeInfo devModel, string portIdStr)
    {
        var result = string.Empty;

        if (devModel != null && devModel.IsModelRightLeftSideOfMainRack && !string.IsNullOrEmpty(portIdStr))
        {
            result = GetSCMPortStationSubInfoLanguageDesc(NetworkDataAPI.GetNetworkInfoList(devModel, Convert.ToInt32(portIdStr), FieldbusType.Modbus).FirstOrDefault());
        }

        return result;
    }

    /// <summary>
    /// Get SCM PortStationSubInfo LanguageDesc
    /// </summary>
    /// <param name="eachNWInfo">Network info</param>
    /// <returns>SCM PortStationSubInfo LanguageDesc</returns>
    public static string GetSCMPortStationSubInfoLanguageDesc(NetworkInfo eachNWInfo)
    {
        var result = string.Empty;
        if (eachNWInfo != null)
        {
            if (eachNWInfo.FieldbusType == FieldbusType.NONE)
            {
                result = NON_VALUE_STR;
            }
            else if (eachNWInfo.FieldbusType == FieldbusType.Modbus)
            {
                result = eachNWInfo.StationSubInfo;
                string[] subItem = eachNWInfo.StationSubInfo.Split(COMMA);

                // Only two fields are required, yet index 2 is written. Parity letters are found
                // anywhere in the whole string, so the first of E, N or O found decides.
                if (subItem.Count() >= 2)
                {
                    if (eachNWInfo.StationSubInfo.Contains("E"))
                    {
                        subItem[2] = UIFrameworkManager.LanguageManager.GetString("NWC_MODBUS_EVEN");
                    }
                    else if (eachNWInfo.StationSubInfo.Contains("N"))
                    {
                        subItem[2] = UIFrameworkManager.LanguageManager.GetString("NWC_MODBUS_NONE");
                    }
                    else if (eachNWInfo.StationSubInfo.Contains("O"))
                    {
                        subItem[2] = UIFrameworkManager.LanguageManager.GetString("NWC_MODBUS_ODD");
                    }

                    result = NetworkDataAPI.CombineBaudrateFormate(subItem);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Get Scm Port Nw ParaButton Info Visible
    /// </summary>
    /// <param name="fieldbusType">Fieldbus type</param>
    /// <returns>It is visible or not.</returns>
    public static bool GetSCMPortNWParaButtonInfoVisible(FieldbusType fieldbusType)
    {
        var isVisible = true;
        if (fieldbusType == FieldbusType.NONE)
        {
            isVisible = false;
        }
        return isVisible;
    }

    /// <summary>
    /// Gets the port id of the scm function card model.
    /// it case use for when the Scan putting function cards to the middle of NetWorkNodeInfo collection.
    /// </summary>
    /// <param name="slotIndex">Slot index</param>
    /// <returns>The port id of the scm function card model</returns>
    public static int GetSCMFunctionCardNonRepeatingPortId(int slotIndex)
    {
        // SCM card port IDs are the slot index plus one. No check is made for collisions.
        return slotIndex + 1;
    }

    /// <summary>
    /// Get the EDS represent AS00-SCM-RTU is or not.
    /// </summary>
    /// <param name="slaveEdsFileName">Slave Eds file path</param>
    /// <returns>
    /// TRUE : Is AS00-SCM-RTU
    /// FALSE : Is not AS00-SCM-RTU
    /// </returns>
    public static bool IsAS00SCM_RTU_Module(string slaveEdsFileName)
    {
        bool result = false;

        try
        {
            ushort vendId = 0;
            ushort devType = 0;
            ushort productId = 0;
            
            var conDs = new ConnectionEds();
            string fileFullPath = EDSManager.GetEdsPathByName(slaveEdsFileName, FieldbusType.EtherNetIP);
            conDs.GetVendor(fileFullPath, ref vendId);
            conDs.GetDevType(fileFullPath, ref devType);
            conDs.GetCode(fileFullPath, ref productId);

            // The check needs this vendor ID and device type together with one of the two product
            // codes. Any read error leaves the result false.
            if (vendId == 0x31Fu && devType == 0x0Cu)
            {
                if (productId == 0x4101 || productId == 0x4100)
                {
                    result = true;
                }
            }
        }
        catch
        {
        }

        return result;
    }

    /// <summary>
    /// Gets the port id of the VFD function card model.
    /// </summary>
    /// <param name="networkNodeInfo">VFD Scan which put the function card</param>
    /// <param name="slotIndex">Function card slot index</param>
    /// <returns>Function card port id</returns>
    public static int GetVfdFunctionCardNonRepeatingPortId(NetworkNodeInfo networkNodeInfo, int slotIndex)
    {
        int portId = slotIndex + 1;

        // Starts at slotIndex + 1 and moves up past IDs already in use. For example, slot 0 with
        // ports {1, 2} gives 3.
        while (networkNodeInfo.NetworkInfoCollectionDict.ContainsKey(portId))
        {
            portId++;
        }

        return portId;
    }

    #endregion
}
