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
    public class NetworkNodeInfo : PelreLin.DranoVel.UIFramework.Mvvm.NotifyPropertyChanged, IDisposable
    {
        private bool isDisposed;

        public NetworkNodeInfo()
        {
        }

        /// <summary>
        /// A copy of the node (the data exchange page and the designer's own collection show copies, 093/119):
        /// the same settings, with a connection list of its own.
        /// </summary>
        public NetworkNodeInfo(NetworkNodeInfo source)
        {
            foreach (var property in typeof(NetworkNodeInfo).GetProperties())
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(this, property.GetValue(source));
                }
            }
            ConnectionStatus = new ConnectionStatus { OnlineStatus = source.ConnectionStatus?.OnlineStatus };
            if (source.ConnectionStatus != null)
            {
                ConnectionStatus.Connections.AddRange(source.ConnectionStatus.Connections);
            }
        }

        /// <summary>Set while the node's diagram item is not yet generated; the view selects it once (093).</summary>
        public bool IsFirstCreated { get; set; }

        /// <summary>The communication card of a drive (slot 0); null while none is known (093, 119).</summary>
        public IHWModuleBase VfdCard { get; set; }

        /// <summary>Whether the drive carries a real communication card.</summary>
        public bool HasVfdCommCard => VfdCard != null && !VfdCard.IsDummyModule;

        /// <summary>Port of the master device (MasterIdOfModule) that this module node stands for (119).</summary>
        public int PortId { get; set; }

        /// <summary>Whether the comment of the node may not be edited, as on the data exchange page (119).</summary>
        public bool IsCommentReadOnly { get; set; }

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

        /// <summary>The connections of the function cards kept while the CPU's cards are re-read (hardware scan or upload; 093).</summary>
        public Dictionary<NetworkFunctionCardInfo, ConnectionInfo> ClonedFunctionCardConnectionInfos { get; } = new Dictionary<NetworkFunctionCardInfo, ConnectionInfo>();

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

        // Members below added for the network designer (093) and tree (119).
        /// <summary>Fieldbus settings of the node (EIP connections, CANopen master node id and slave settings).</summary>
        public FieldbusConfigInfoModel FieldbusConfigInfoModel { get; set; } = new FieldbusConfigInfoModel();

        /// <summary>Device id of the node this module node belongs to; null for a device of its own.</summary>
        public string MasterIdOfModule { get; set; }

        public bool IsOnline { get; set; }

        /// <summary>True for a node rebuilt from the data of an upload.</summary>
        public bool IsAddByUploadRecovered { get; set; }

        public bool IsCopyPaste { get; set; }

        public VirtualRack VirtualRack { get; set; }

        public string SerialNumber { get; set; }

        public string ToolTip { get; set; }

        public double Opacity { get; set; } = 1d;

        public ImageSource StatusImageSource { get; set; }

        public ImageSource LightImageSource { get; set; }

        public ImageSource MSLampImageSource { get; set; }

        public ImageSource NSLampImageSource { get; set; }

        private bool msLampImageBlink;
        private bool nsLampImageBlink;

        /// <summary>The lamp template selectors choose the template again when these change.</summary>
        public bool MSLampImageBlink { get => msLampImageBlink; set => Set(ref msLampImageBlink, value); }

        public bool NSLampImageBlink { get => nsLampImageBlink; set => Set(ref nsLampImageBlink, value); }

        public ImageSource DeviceNotSupportIconSource { get; set; }

        public Visibility WarningIconVisible { get; set; } = Visibility.Collapsed;

        /// <summary>The opacity and tool tip the node is drawn with.</summary>
        public void GetOpacityAndToolTipInfo(out double opacity, out string toolTip)
        {
            opacity = Opacity;
            toolTip = ToolTip;
        }

        /// <summary>The node's network settings of the fieldbus, with the port each stands on.</summary>
        public List<(int portId, NetworkInfo networkInfo)> GetNetworkInfoList(FieldbusType fieldbusType)
        {
            var list = new List<(int portId, NetworkInfo networkInfo)>();
            foreach (KeyValuePair<int, NetworkInfoCollection> pair in NetworkInfoCollectionDict)
            {
                foreach (NetworkInfo info in pair.Value)
                {
                    if (info.FieldbusType == fieldbusType)
                    {
                        list.Add((pair.Key, info));
                    }
                }
            }
            return list;
        }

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

        /// <summary>The master device id and its port on this line (093); default when the line has no master.</summary>
        public KeyValuePair<string, int> MasterDevicePort { get; set; }

        /// <summary>Whether the baud rates of the devices on this line are still to be checked against each other (093, 119).</summary>
        public bool IsNeedCheckBaudRateSetting { get; set; }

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

        /// <summary>Name of the EtherNet/IP EDS of the device (093).</summary>
        public string EdsFileName => networkNodeInfo?.EDSNetworkNodeInfo?.EdsName;

        public void Dispose()
        {
            networkNodeInfo = null;
        }
    }
}
