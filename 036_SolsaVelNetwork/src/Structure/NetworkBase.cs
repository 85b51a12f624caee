using SolsaVel.Common.Utility;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Define.Enum;
using System;
using System.Collections.Specialized;

namespace SolsaVel.Network.Structure
{
    /// <summary>
    /// 網路基底類別，表示一個通訊網路
    /// </summary>
    public abstract class NetworkBase : IDisposable
    {
        /// <summary>
        /// 訊息視窗服務
        /// </summary>
        protected readonly IMessageBoxService MessageBoxService;

        /// <summary>
        /// 取得站號工作目錄路徑的委派
        /// </summary>
        protected readonly Func<bool, (string executableDirectory, string projectDirectory)> _GetStationDirectoryPath;

        /// <summary>
        /// Gets or sets the network identifier / 設定網路 Id
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// 子節點集合
        /// </summary>
        public ObservableCollectionEx<IFieldBusNode> Nodes { get; }

        /// <summary>
        /// Gets the copycut source / 共用資源
        /// </summary>
        protected CopyCutSource CopyCutSourceElement { get; set; }

        /// <summary>
        /// Gets the protocol / 通訊協定
        /// </summary>
        public abstract ProtocolType Protocol { get; }

        #region Event declaration / 事件宣告

        /// <summary>
        /// Nodes 集合異動事件
        /// </summary>
        public event NotifyCollectionChangedEventHandler NodesCollectionChanged;

        #endregion

        /// <summary>
        /// 網路基底類別
        /// </summary>
        /// <param name="networkId">網路 Id</param>
        /// <param name="messageBoxService">訊息視窗服務</param>
        /// <param name="getStationDirectoryPath">取得站號工作目錄路徑的委派</param>
        protected NetworkBase(Guid networkId, IMessageBoxService messageBoxService, Func<bool, (string executableDirectory, string projectDirectory)> getStationDirectoryPath)
        {
            Id = networkId;
            MessageBoxService = messageBoxService;
            _GetStationDirectoryPath = getStationDirectoryPath;

            Nodes = new ObservableCollectionEx<IFieldBusNode>();
            // Subscribed right after the collection is created, so every later change to Nodes,
            // including from derived constructors, is passed on.
            Nodes.CollectionChanged += Nodes_CollectionChanged;

            CopyCutSourceElement = new CopyCutSource();
            // Marks copied or cut items from this network as coming from the node list.
            CopyCutSourceElement.DataSourceFrom = CopyCutSource.SourceFrom.Node;
        }

        /// <summary>
        /// Clears the structure / 清除結構
        /// </summary>
        public abstract void Clear();

        #region Private member function / 私有成員函式

        /// <summary>
        /// Handles the Nodes collection changed event / 處理 Nodes 集合異動事件
        /// </summary>
        /// <param name="sender">The event source /事件來源</param>
        /// <param name="e">The event data /事件參數</param>
        private void Nodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Re-raises each change with this network as sender and the same event args, so
            // listeners can tell which network's nodes changed. With no subscribers nothing
            // happens.
            NodesCollectionChanged?.Invoke(this, e);
        }

        #endregion

        #region IDisposable Support / 實作 IDisposable

        /// <summary>
        /// 已經完成釋放資源標記
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// 處置 (Dispose) 資源
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 處置 (Dispose) 資源
        /// </summary>
        /// <param name="disposing">資源是否處置中</param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes any second Dispose call do nothing, so the handler is never removed
            // twice.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Only an explicit Dispose detaches the handler. After that, node list changes
                    // no longer reach NodesCollectionChanged, though the collection itself stays
                    // usable.
                    Nodes.CollectionChanged -= Nodes_CollectionChanged;
                }

                disposedValue = true;
            }
        }

        #endregion
    }
}
