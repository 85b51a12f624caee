/*
 * Backs one row of the device list table: the node, its product type, port and fieldbus, an
 * editable network-info text, and flags for read-only state and button visibility. NetworkInfo
 * raises UpdateNetworkInfoEvent only when an existing value is replaced by a different one.
 * NetworkInfoEditMask chooses an input pattern from the fieldbus and the product type. Setting
 * ButtonInfoVisible to true also turns IsReadOnly on.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;

namespace PelreLin.DIAStudio.Configuration.NetworkTopology.Model
{
    // RowModel
    public class DeviceListTableRowModel : ViewModelBase
    {
        /// <summary>
        /// Backs ButtonInfoVisible directly instead of using the GetProperty store.
        /// </summary>
        private bool _isShow = false;

        public DeviceListTableRowModel()
        {
        }

        public NetworkNodeInfo DeviceModel
        {
            get;
            set;
        }

        public string ProductType
        {
            get;
            set;
        }

        public string PortID
        {
            get;
            set;
        }

        public FieldbusType? FieldBusType
        {
            get;
            set;
        }

        /// <summary>
        /// The first assignment from null stores the value without the callback. For example, null
        /// to "3" is silent, "3" to "5" fires UpdateNetworkInfoEvent, and "5" to "5" goes through
        /// the plain SetProperty branch.
        /// </summary>
        public string NetworkInfo
        {
            get
            { return this.GetProperty(() => NetworkInfo); }
            set
            {
                if (NetworkInfo != null && NetworkInfo != value)
                {
                    this.SetProperty(() => NetworkInfo, value, this.OnNetworkInfoChanged);
                }
                else
                {
                    this.SetProperty(() => NetworkInfo, value);
                }
            }
        }

        /// <summary>
        /// Recomputed on every read. DeviceModel must already be set, because its DeviceDescription
        /// is read first.
        /// </summary>
        public string NetworkInfoEditMask
        {
            get
            {
                // With no description or no fieldbus, the widest pattern is used: hex digits, x
                // and dots.
                if (null == this.DeviceModel.DeviceDescription || !this.FieldBusType.HasValue)
                {
                    return "[A-Fa-fXx0-9\\.]*";
                }
                FieldbusType type = this.FieldBusType.Value;

                if (type == FieldbusType.CC_Link || type == FieldbusType.EtherNetIP)
                {
                    return @"[0-9\.]*"; // 栈号:CC_Link, IP地址:EtherNetIP
                }

                // For example, a CANopen row whose ProdType begins with VFD gets the hex pattern,
                // while one beginning with anything else accepts decimal digits only.
                string model = this.DeviceModel.DeviceDescription.Product.ProdType;
                // ProdType must not be null. The prefix test is case-sensitive, so "solradex" does not
                // match.
                if (model.StartsWith("SOLRADEX") || model.StartsWith("VFD"))
                {
                    return @"[A-Fa-fx0-9]*"; // SOLRADEX:Hex VFD:Hex
                }
                else
                {
                    return @"[0-9]*"; // others: decimal
                }
            }
        }

        /// <summary>
        /// PDO和从站邻站选择情况：当前不支持PDO配置则显示“---”，
        /// 如果已经添加启用，则为“PDO Enabled”
        /// 如果更新了读写参数但未禁用，则显示“PDO Auto Setting”
        /// 否则显示“---”
        /// </summary>
        public string StationSubInfo
        {
            get
            {
                return this.GetProperty(() => StationSubInfo);
            }
            set
            {
                this.SetProperty(() => StationSubInfo, value);
            }
        }

        public bool TextColorForStationSubInfo
        {
            get
            {
                return this.GetProperty(() => TextColorForStationSubInfo);
            }
            set
            {
                this.SetProperty(() => TextColorForStationSubInfo, value);
            }
        }

        /// <summary>
        /// 是否使用主站端的数据交换
        /// </summary>
        public string DataExchangeSetting
        {
            get;
            set;
        }

        public bool IsReadOnly
        {
            get { return this.GetProperty(() => IsReadOnly); }
            set { this.SetProperty(() => IsReadOnly, value); }
        }

        /// <summary>
        /// Setting true also sets IsReadOnly through its notifying setter; setting false leaves
        /// IsReadOnly as it was.
        /// </summary>
        public bool ButtonInfoVisible
        {
            get
            {
                return this._isShow;
            }
            set
            {
                this._isShow = value;
                if (this._isShow)
                {
                    this.IsReadOnly = true;
                }
                // Raised by name because the value lives in _isShow, not in the GetProperty store.
                this.RaisePropertyChanged("ButtonInfoVisible");
            }
        }

        /// <summary>
        /// 按钮是否可见，当前ComCard 和 Minit 网口下设备始终可见，其他IP类型根据设置的IP地址类型，见IsIPCanBeSetting
        /// </summary>
        public bool NWParaButtonInfoVisible
        {
            get
            {
                return this.GetProperty(() => NWParaButtonInfoVisible);
            }
            set
            {
                this.SetProperty(() => NWParaButtonInfoVisible, value);
            }
        }

        /// <summary>
        /// Raised by OnNetworkInfoChanged with this row as the argument, so a handler can tell
        /// which row changed.
        /// </summary>
        public event Action<DeviceListTableRowModel> UpdateNetworkInfoEvent;
        private void OnNetworkInfoChanged()
        {
            this.UpdateNetworkInfoEvent?.Invoke(this);
        }
    }
}
