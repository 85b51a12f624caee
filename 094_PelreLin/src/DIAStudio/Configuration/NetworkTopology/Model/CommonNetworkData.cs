/*
 * Carries the network-topology state passed between the Designer and its sub-views: the selected
 * node, its line and port, the fieldbus, the connection info, the shared info managers and the
 * node collection. Dispose walks these members, disposes the nodes, the line and the managers they
 * hold, and then sets each member to null.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PelreLin.DIAStudio.Configuration.NetworkTopology.Model
{
    ///<summary>
    ///用 Designer
    ///AC Motor Drives，PLC才可以用
    ///NetworkNodeInfo内的东西几乎都放这了
    ///</summary>
    public class CommonNetworkData : IDisposable
    {
        private bool disposedValue;

        /// <summary>
        /// Keys are topology nodes; Dispose disposes only the keys, never the IDevice values.
        /// </summary>
        public Dictionary<NetworkNodeInfo, IDevice> NetworkModelMappedIDeviceDic
        {
            get;
            set;
        }

        /// <summary>
        /// （主机模式下）是不是被 支持数据交换的通信卡 或者 RTU(不包含模块)当做主机
        /// </summary>
        public bool IsUsedForDataExchange
        {
            get;
            set;
        }

        /// <summary>
        /// 总线
        /// </summary>
        public FieldbusType FieldbusParameter
        {
            get;
            set;
        }

        /// <summary>
        /// 数据交换,主机 选中时,把host line放进去
        /// 恒不为空
        /// </summary>
        public NetworkLineInfo NetworkLineModelOfSelectedDevice
        {
            get;
            set;
        }

        /// <summary>
        /// 数据交换,选中的是选中数据交换的主机,此时应有值
        /// 数据交换,选中的是连在主机上的从机,此时网线转口号放送过去
        /// 否则为空
        /// 反正这个参数代表端口号
        /// </summary>
        public int? SelectedPortId
        {
            get;
            set;
        }

        /// <summary>
        /// 选中的节点
        /// </summary>
        public NetworkNodeInfo SelectedDevModel
        {
            get;
            set;
        }

        /// <summary>
        /// 连接信息,主从站调用,供新建主站调用
        /// </summary>
        public IConnectionInfo NewConnectionInfo
        {
            get;
            set;
        }

        /// <summary>
        /// 用于传输共享的数据
        /// </summary>
        public virtual Dictionary<string, INetworkInfoManager> NetworkInfoManagerDict
        {
            get;
            set;
        }

        /// <summary>
        /// 用于Designer和子类之间的交互
        /// 需要的参数: 1、网络节点 (主数据结构)待识别产线
        /// 标准: 在新网络拓扑还没做的情况下,仅供Designer使用
        /// </summary>
        public ObservableCollection<NetworkNodeInfo> NetworkNodes
        {
            get;
            set;
        }
        #region Construct
        /// <summary>
        /// Only NetworkNodes is created here, so a new instance has an empty node collection while
        /// the dictionaries, the selection and the connection info stay null until assigned.
        /// </summary>
        public CommonNetworkData()
        {
            NetworkNodes = new ObservableCollection<NetworkNodeInfo>();
        }
        #endregion
        #region Dispose
        /// <summary>
        /// The disposedValue guard makes a second call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (NetworkModelMappedIDeviceDic != null)
                {
                    foreach (var item in NetworkModelMappedIDeviceDic)
                    {
                        // Each key node is disposed before the dictionary is cleared.
                        item.Key.Dispose();
                    }
                    NetworkModelMappedIDeviceDic.Clear();
                }
                NetworkModelMappedIDeviceDic = null;
                // Null-conditional calls let Dispose run even when no line or node was ever
                // selected.
                NetworkLineModelOfSelectedDevice?.Dispose();
                NetworkLineModelOfSelectedDevice = null;
                SelectedPortId = null;
                SelectedDevModel?.Dispose();
                SelectedDevModel = null;
                NewConnectionInfo = null;
                if (NetworkInfoManagerDict != null)
                {
                    // Only values whose runtime type is NetworkInfoManager are disposed; other
                    // INetworkInfoManager implementations are simply dropped when the dictionary
                    // is cleared.
                    foreach (var item in NetworkInfoManagerDict)
                    {
                        (item.Value as NetworkInfoManager)?.Dispose();
                    }
                    NetworkInfoManagerDict.Clear();
                }
                NetworkInfoManagerDict = null;
                // Each node is disposed, but the collection itself is not cleared, only released.
                if (NetworkNodes != null)
                {
                    foreach (var item in NetworkNodes)
                    {
                        item.Dispose();
                    }
                }
                NetworkNodes = null;
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(disposing: true);
        }
        #endregion
    }
}
