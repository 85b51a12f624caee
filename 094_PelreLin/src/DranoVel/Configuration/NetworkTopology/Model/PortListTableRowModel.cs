/*
 * Holds one row of a network device's port table: the port name and type, the connected station's
 * address and network details, read-only and error-icon flags, and a pattern that limits what can
 * be typed as station info. Most properties keep their values in the base class store through
 * GetProperty and SetProperty, while the two fieldbus selection values use their own backing
 * fields. StationInfo and IPAddress raise UpdateNetworkInfoEvent for later edits but not for their
 * first value. StationInfoEditMask reads DeviceModel and PortType, so both should be set before
 * the mask is requested.
 */
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Common.Utility.Extension;
using System;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Model
{
    public class PortListTableRowModel : ViewModelBase
    {
        public static readonly string NON_VALUE_STR = "-";
        /// <summary>
        /// Backing fields for the fieldbus selection properties, which use the ref overload of
        /// SetProperty instead of the GetProperty store used by the other notifying properties.
        /// </summary>
        private string _selectedFiedlbusType;
        private int _selectedFieldbusIndex;

        public PortListTableRowModel()
        {
        }

        /// <summary>
        /// Raised from OnNetworkInfoChanged with this row as the argument, so one handler can serve
        /// every row and tell which one changed.
        /// </summary>
        public event Action<PortListTableRowModel> UpdateNetworkInfoEvent;

        /// <summary>
        /// Must be set before StationInfoEditMask is read, because that getter dereferences it
        /// without a null check.
        /// </summary>
        public NetworkNodeInfo DeviceModel { get; set; }

        /// <summary>
        /// 端口名称
        /// </summary>
        public string Name
        {
            get { return GetProperty(() => Name); }
            set { SetProperty(() => Name, value); }
        }

        /// <summary>
        /// 连接的设备类型
        /// </summary>
        public string PortType
        {
            get { return GetProperty(() => PortType); }
            set { SetProperty(() => PortType, value); }
        }

        /// <summary>
        /// A plain auto-property with no change notification, unlike PortType, so later assignments
        /// are not pushed to bindings.
        /// </summary>
        public string FieldbusType { get; set; }

        public string SelectedFiedlbusType
        {
            get { return _selectedFiedlbusType; }
            set { SetProperty(ref _selectedFiedlbusType, value, () => SelectedFiedlbusType); }
        }

        public int SelectedFieldbusIndex
        {
            get { return _selectedFieldbusIndex; }
            set { SetProperty(ref _selectedFieldbusIndex, value, () => SelectedFieldbusIndex); }
        }

        public string RackID { get; set; }

        public string SlotNumber { get; set; }

        public string PortID { get; set; }

        /// <summary>
        /// 连接设备网络信息
        /// </summary>
        public string StationInfo
        {
            get { return GetProperty(() => StationInfo); }
            set
            {
                // The callback is only passed when a value already exists and differs. Loading
                // null to "3" stores without it, "3" to "5" passes OnNetworkInfoChanged, and "5"
                // to "5" takes the plain path.
                if (StationInfo != null && StationInfo != value)
                {
                    SetProperty(() => StationInfo, value, OnNetworkInfoChanged);
                }
                else
                {
                    SetProperty(() => StationInfo, value);
                }
            }
        }

        /// <summary>
        /// IP地址
        /// </summary>
        public string IPAddress
        {
            get { return GetProperty(() => IPAddress); }
            set
            {
                // Same rule as StationInfo: the first assignment from null stores the address
                // without passing OnNetworkInfoChanged, and only a change to an existing address
                // does.
                if (IPAddress != null && IPAddress != value)
                {
                    SetProperty(() => IPAddress, value, OnNetworkInfoChanged);
                }
                else
                {
                    SetProperty(() => IPAddress, value);
                }
            }
        }

        /// <summary>
        /// 子站信息
        /// </summary>
        public string StationSubInfo
        {
            get { return GetProperty(() => StationSubInfo); }
            set { SetProperty(() => StationSubInfo, value); }
        }

        /// <summary>
        /// 网段名称
        /// </summary>
        public string NetworkName
        {
            get { return GetProperty(() => NetworkName); }
            set { SetProperty(() => NetworkName, value); }
        }

        /// <summary>
        /// 是否是主站
        /// </summary>
        public string IsMaster
        {
            get { return GetProperty(() => IsMaster); }
            set { SetProperty(() => IsMaster, value); }
        }

        /// <summary>
        /// 站号信息是否禁用编辑
        /// </summary>
        public bool IsStationIdReadOnly
        {
            get { return GetProperty(() => IsStationIdReadOnly); }
            set { SetProperty(() => IsStationIdReadOnly, value); }
        }

        /// <summary>
        /// IpAddress禁止编辑标识
        /// </summary>
        public bool IsIPAddressReadOnly
        {
            get { return GetProperty(() => IsIPAddressReadOnly); }
            set { SetProperty(() => IsIPAddressReadOnly, value); }
        }

        /// <summary>
        /// 连接的设备提示信息图标是否显示，主要针对站号冲突，IP主机冲突处理
        /// </summary>
        public bool ButtonInfoVisible
        {
            get { return GetProperty(() => ButtonInfoVisible); }
            set { SetProperty(() => ButtonInfoVisible, value); }
        }

        /// <summary>
        /// 网口参数资源错误的图标显示
        /// </summary>
        public bool NWParaButtonInfoVisible
        {
            get { return GetProperty(() => NWParaButtonInfoVisible); }
            set
            {
                SetProperty(() => NWParaButtonInfoVisible, value);
                // Also notifies StationSubInfo so anything bound to it is read again when this
                // error icon is shown or hidden.
                RaisePropertyChanged(() => StationSubInfo);
            }
        }

        public string StationInfoEditMask
        {
            get
            {
                // Checks run in order: no description, then an EthernetIP port, then the product
                // type prefix. An EthernetIP port on a VFD product therefore gets the
                // dotted-decimal pattern, not the hex one.
                if (this.DeviceModel.DeviceDescription == null)
                {
                    return @"[A-Fa-fXx0-9\.]*"; // 略宽，防止意外的数据
                }
                if (this.PortType == InterfaceType.EthernetIP.GetDescription())
                {
                    return @"[0-9\.]*";
                }

                // When a description exists, Product and ProdType must be non-null here, or the
                // StartsWith calls below throw.
                string prodType = this.DeviceModel.DeviceDescription.Product.ProdType;
                // Products whose type starts with SOLRADEX or VFD take hex station numbers.
                if (prodType.StartsWith("SOLRADEX") || prodType.StartsWith("VFD"))
                {
                    // Unlike the fallback pattern, this one allows only lowercase x and no dots.
                    return @"[A-Fa-fx0-9]*";  // e.g. 0x10, 0x003B
                }
                else
                {
                    return @"[0-9]*"; // 默认为10进制
                }
            }
        }


        private void OnNetworkInfoChanged()
        {
            UpdateNetworkInfoEvent?.Invoke(this);
        }
    }
}
