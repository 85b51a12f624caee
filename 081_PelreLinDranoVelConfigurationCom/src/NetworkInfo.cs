using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Configuration.CommonModel
{
    /// <summary>
    /// useful in the case that there are both CAN0 and CAN1 for one single slave device.
    /// </summary>
    public class NetworkInfo
    {
        /// <summary>
        /// Backing field for StationSubInfo, read and written only through that property.
        /// </summary>
        private string _stationSubInfo;

        public NetworkInfo()
        {
            
        }

        /// <summary>
        /// 网路类型
        /// </summary>
        public InterfaceType InterfaceType { get; set; }
        /// <summary>
        /// 现场总线类型
        /// </summary>
        public FieldbusType FieldbusType { get; set; }
        /// <summary>
        /// 数据交换结构体版本
        /// </summary>
        public int DataExchStructVersion { get; set; }
        /// <summary>
        /// 单元站点
        /// ==SLOT 1
        /// </summary>
        public string StationInfo { get; set; }
        /// <summary>
        /// 默认单元站点
        /// </summary>
        public string DefaultStationInfo { get; set; }
        /// <summary>
        /// IP地址
        /// </summary>
        public string IPAddress { get; set; }
        /// <summary>
        /// 默认IP地址
        /// </summary>
        public string DefaultIPAddress { get; set; }
        /// <summary>
        /// CAN0/CAN1 for one slave device
        /// </summary>
        public string StationSubInfo
        {
            get => _stationSubInfo;
            set => _stationSubInfo = value;
        }
        /// <summary>
        /// 是否为主站或将被当作主站的从站
        /// </summary>
        public bool IsMaster { get; set; }
        /// <summary>
        /// 工程资料已损坏提示信息
        /// </summary>
        public bool IsInvalidData { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// 簡單用於區分因為複寫Network產生複本時使用
    /// </summary>
    public class ClonedNetworkInfo : NetworkInfo
    {
        /// <summary>
        /// Adds no members; the distinct type alone marks an instance as a copy made while
        /// duplicating a network.
        /// </summary>
        public ClonedNetworkInfo():base()
        {

        }
    }

    /// <summary>
    /// 簡單NetworkInfo集合類別
    /// </summary>
    public class NetworkInfoCollection : IEnumerable<NetworkInfo>, IDisposable
    {
        private List<NetworkInfo> networkInfos;

        /// <summary>
        /// 初始化集合物件
        /// </summary>
        public NetworkInfoCollection()
        {
            networkInfos = new List<NetworkInfo>();
        }

        /// <summary>
        /// 取得集合物件的指示巡覽用GetEnumerator
        /// </summary>
        /// <returns></returns>
        public IEnumerator<NetworkInfo> GetEnumerator()
        {
            // Returns null instead of an enumerator once Dispose has run, so a foreach over a
            // disposed collection fails on the null enumerator rather than on a null list.
            IEnumerator<NetworkInfo> result = null;
            if (null != networkInfos)
            {
                result = networkInfos.GetEnumerator();
            }
            return result;
        }

        /// <summary>
        /// implement IEnumerable.GetEnumerator
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Unlike the generic overload, this has no null check, so after Dispose it throws a
            // NullReferenceException.
            return networkInfos.GetEnumerator();
        }

        /// <summary>
        /// 加入NetworkInfo物件
        /// </summary>
        /// <param name="networkInfo"></param>
        public void Add(NetworkInfo networkInfo)
        {
            // No check for null or duplicates, so the same instance can appear twice; it is never
            // cloned, so callers share the stored object.
            networkInfos.Add(networkInfo);
        }

        /// <summary>
        /// 移除曾加入的特定NetworkInfo物件
        /// </summary>
        /// <param name="networkInfo"></param>
        /// <returns></returns>
        public bool Remove(NetworkInfo networkInfo)
        {
            bool result = false;
            // Contains and Remove both use NetworkInfo's reference equality, since it does not
            // override Equals. Only the first matching entry is removed, so a duplicate added
            // twice stays once.
            if (networkInfos.Contains(networkInfo))
            {
                networkInfos.Remove(networkInfo);
                result = true;
            }
            return result;
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Runs only once; a second call finds disposedValue set and does nothing. The disposing
        /// flag is ignored, so both paths clear the same state.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Clears the string fields on every contained item, not only the list. Any caller
                // still holding one of these NetworkInfo objects sees null addresses and station
                // values afterwards.
                networkInfos?.ForEach(nwInfo => 
                {
                    nwInfo.IPAddress = null;
                    nwInfo.DefaultIPAddress = null;
                    nwInfo.StationInfo = null;
                    nwInfo.DefaultStationInfo = null;
                    nwInfo.StationSubInfo = null;
                });
                networkInfos?.Clear();
                // After this, Add and Remove throw NullReferenceException, because neither one
                // checks for a disposed collection.
                networkInfos = null;
                disposedValue = true;
            }
        }
        /// <summary>
        /// 放棄集合物件，一同放棄內部集合的參考
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
