using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.ProjectFile.Latest;
using FieldbusType = PelreLin.DranoVel.ProjectFile.Latest.FieldbusType;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Model
{
    /// <summary>
    /// One device (node) of the network topology: what the topology file stores of it
    /// (FileFormatRepositoy writes and reads these members) and what the diagram shows.
    /// </summary>
    public class NetworkNodeInfo : IDisposable
    {
        private bool isDisposed;

        public string DeviceId { get; set; }

        public string DeviceName { get; set; }

        /// <summary>Whether the node is the master of the data exchange being set up (the topology designer marks it).</summary>
        public bool IsMaster { get; set; }

        /// <summary>Same text as the product class (the topology file does not store it).</summary>
        public string DeviceType { get; set; }

        /// <summary>Part number shown under the device.</summary>
        public string ProductType { get; set; }

        public string ProductClassCode { get; set; }

        public string ProductCode { get; set; }

        public ProductClassCode ProductClass { get; set; }

        /// <summary>Annotation of the device.</summary>
        public string Comment { get; set; }

        /// <summary>Place of the device in the diagram.</summary>
        public Point Position { get; set; }

        public bool CanMove { get; set; }

        /// <summary>Set for a device added from a network scan.</summary>
        public bool IsAddByScan { get; set; }

        /// <summary>The device's description file (null for a device known only by its EDS).</summary>
        public IDeviceDescription DeviceDescription { get; set; }

        /// <summary>EtherNet/IP EDS of a device without a description file.</summary>
        public EDSNetworkNodeInfo EDSNetworkNodeInfo { get; set; }

        /// <summary>CANopen EDS of a device without a description file.</summary>
        public EDSNetworkNodeInfo EDSNetworkNodeCANopenInfo { get; set; }

        /// <summary>Network settings of each port, by port id.</summary>
        public Dictionary<int, NetworkInfoCollection> NetworkInfoCollectionDict { get; set; } = new Dictionary<int, NetworkInfoCollection>();

        /// <summary>Function cards of the device with their ports.</summary>
        public List<NetworkFunctionCardInfo> NetworkFunctionCardInfoList { get; set; } = new List<NetworkFunctionCardInfo>();

        /// <summary>Controller module of a PLC whose rack carries network modules.</summary>
        public ControllerModuleBase ControllerModule { get; set; }

        /// <summary>Set when the node is a module on the left or right side of the main rack.</summary>
        public bool IsModelRightLeftSideOfMainRack { get; set; }

        /// <summary>Connections of the device's ports to network lines.</summary>
        public ConnectionStatus ConnectionStatus { get; set; } = new ConnectionStatus();

        public ImageSource DeviceImageSource { get; set; }

        /// <summary>EtherNet/IP parameter group kept in the project.</summary>
        public Project_EIPParameterGroup EIPParaGroup { get; set; }

        public Visibility LightImageVisible { get; set; }

        public Visibility StatusImageVisible { get; set; }

        public Visibility MSLampImageVisible { get; set; }

        public Visibility NSLampImageVisible { get; set; }

        public void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            foreach (NetworkInfoCollection collection in NetworkInfoCollectionDict?.Values ?? new Dictionary<int, NetworkInfoCollection>().Values)
            {
                collection?.Dispose();
            }
            NetworkInfoCollectionDict?.Clear();
            NetworkFunctionCardInfoList?.Clear();
            ConnectionStatus?.Connections.Clear();
            DeviceDescription = null;
            ControllerModule = null;
            isDisposed = true;
        }
    }

    /// <summary>
    /// One network line of the topology: the devices it joins (device id to port id) and its fieldbus.
    /// </summary>
    public class NetworkLineInfo : IDisposable
    {
        public string NetworkLineID { get; set; }

        public string NetworkLineName { get; set; }

        public FieldbusType? FieldbusType { get; set; }

        public InterfaceType? InterfaceType { get; set; }

        public Brush FieldbusColor { get; set; }

        /// <summary>Connected device id to the port id it is connected by.</summary>
        public Dictionary<string, int> DeviceIndexDictionary { get; set; } = new Dictionary<string, int>();

        public void Dispose()
        {
            DeviceIndexDictionary?.Clear();
        }
    }

    /// <summary>
    /// EtherNet/IP settings of one device, made when its settings are first opened
    /// (FieldbusConfigInfoModel.InitialEIPConfigInfoModel).
    /// </summary>
    public class EIPConfigInfoModel : IDisposable
    {
        public EIPConfigInfoModel(NetworkNodeInfo networkNodeInfo)
        {
            this.networkNodeInfo = networkNodeInfo;
        }

        private NetworkNodeInfo networkNodeInfo;

        public void Dispose()
        {
            networkNodeInfo = null;
        }
    }
}
