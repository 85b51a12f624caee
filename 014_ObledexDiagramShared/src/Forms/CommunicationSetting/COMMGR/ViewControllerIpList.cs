/*
 * Builds the bindable row list for a tree list of IP address entries, one row per entry, all
 * sharing the driver id of the given connector setting. The controller fills the list once at
 * construction and keeps the setting it was given. Each row reads its address and port straight
 * from its entry, and works out Label and Type through CommgrSetInfo calls on every read, using
 * the driver id and the entry.
 */
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Obledex.Diagram.Shared.Forms.CommunicationSetting.COMMGR
{
    /// <summary>
    /// 控制TreeList介面的Controller
    /// </summary>
    internal sealed class ViewControllerIpList : PropertyObservable
    {
        public ViewControllerIpList(CommgrConnectorSource commgrSetting, List<IpAddressInfo> ipAddressInfos)
        {
            this.CommgrSetting = commgrSetting;
            this.VM_ModelList = new BindingListEx<VM_TreeListIpRow>();
            // InitViewModel only appends, so calling it again later adds every entry a second time
            // rather than replacing the rows.
            InitViewModel(commgrSetting.DriverId, ipAddressInfos);
        }

        /// <summary>
        /// TreeList的ViewModel
        /// </summary>
        public BindingListEx<VM_TreeListIpRow> VM_ModelList { get; }

        /// <summary>
        /// 傳入設定(按下OK後會將設定檔回存到原File)
        /// </summary>
        public CommgrConnectorSource CommgrSetting { get; }

        /// <summary>
        /// 初始化TreeList的ViewModle
        /// </summary>
        /// <param name="driverId"></param>
        /// <param name="ipAddressInfos"></param>
        public void InitViewModel(Int32 driverId, List<IpAddressInfo> ipAddressInfos)
        {
            // An empty list leaves the tree with no rows; list order becomes row order.
            foreach (var ipAddress in ipAddressInfos)
            {
                this.VM_ModelList.Add(new VM_TreeListIpRow(driverId, ipAddress));
            }
        }
    }

    /// <summary>
    /// 控制TreeList每一行Row的Model
    /// </summary>
    internal sealed class VM_TreeListIpRow
    {
        /// <summary>
        /// Kept so that Label and Type can pass the driver id to the lookup calls on each read.
        /// </summary>
        private readonly Int32 _driverId;
        private IpAddressInfo _ipAddressInfo;

        public VM_TreeListIpRow(Int32 driverId, IpAddressInfo ipAddressInfo)
        {
            _ipAddressInfo = ipAddressInfo;
            _driverId = driverId;
        }
        public String IpAddress
        {
            get
            {
                return this._ipAddressInfo.IpAddress;
            }
        }
        public Int32 Port
        {
            get
            {
                return this._ipAddressInfo.Port;
            }
        }
        public String Label
        {
            get
            {
                // Nothing is cached; each read calls the lookup again.
                return CommgrSetInfo.GetRemoteComment(_driverId, _ipAddressInfo);
            }
        }
        public String Type
        {
            get
            {
                return CommgrSetInfo.GetRemoteDeviceTypeStr(_driverId, _ipAddressInfo);
            }
        }
    }
}
