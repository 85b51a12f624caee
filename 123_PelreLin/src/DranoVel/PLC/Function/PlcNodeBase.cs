namespace PelreLin.DranoVel.Plc.Function
{
    using System.Xml.Linq;
    using PelreLin.DranoVel.PLC.Product;
    using PelreLin.DranoVel.Plc.Product;
    using PelreLin.DranoVel.Product.Device;
    using PelreLin.DranoVel.Product.Function;
    using PelreLin.DranoVel.Product.Modules.TreeNodes;
    using PelreLin.DranoVel.ProjectFile.Latest;
    using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
    using PelreLin.DranoVel.UIFramework.Modules.TreeView;
    using System.Windows;
    using System.Windows.Controls;
    using PelreLin.DranoVel.UIFramework.Mvvm;

    /// <summary>
    /// PlcNode 基底類別.
    /// </summary>
    public abstract class PlcNodeBase : NotifyPropertyChangedModel, IToolNode
    {
        /// <summary>
        /// PLC 資源.
        /// </summary>
        internal IPlcResource resource;

        /// <summary>
        /// 初始化 <see cref="PlcNodeBase"/> 類別的新執行個體.
        /// </summary>
        /// <param name="resource">PLC 資源.</param>
        public PlcNodeBase(IPlcResource resource)
        {
            // The resource may be null; Device and IsOnline allow for that, but IsConnected does
            // not.
            this.resource = resource;
            // The default name is the concrete subclass's type name, so two nodes of the same type
            // share one name.
            this.Name = this.GetType().Name;
        }

        /// <summary>
        /// Gets PLC 資源.
        /// </summary>
        internal IPlcResource PlcResource
        {
            get { return resource; }
        }

        /// <summary>
        /// Gets 取得裝置.
        /// </summary>
        public IDevice Device
        {
            get { return resource?.Device; }
        }

        /// <summary>
        /// Gets 取得 DeviceTreeNode.
        /// </summary>
        public DeviceTreeNode DeviceTreeNode { get; protected set; }

        /// <summary>
        /// Gets 下載的工具項目.
        /// </summary>
        public virtual DownloadItem DownloadItem
        {
            // The base offers no download, upload or find item; a subclass must override these to
            // take part.
            get { return null; }
        }

        /// <summary>
        /// Gets 上傳的工具項目.
        /// </summary>
        public virtual UploadItem UploadItem
        {
            get { return null; }
        }

        /// <summary>
        /// Gets a value indicating whether 是否啟用.
        /// </summary>
        public virtual bool Enable { get; protected set; }

        /// <summary>
        /// Gets 名稱.
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// Gets 密碼窗口.
        /// </summary>
        public virtual object PasswordWindows { get; protected set; }

        /// <summary>
        /// Gets 工具名稱.
        /// </summary>
        public virtual string ToolName { get; protected set; }

        /// <summary>
        /// Gets 搜尋與取代.
        /// </summary>
        public virtual IFindReplace FindReplace
        {
            get { return null; }
        }


        /// <summary>
        /// Gets 知道 Device 是否已連線的屬性值.
        /// </summary>
        public virtual bool IsConnected
        {
            get
            {
                // Connected only when a communication unit exists and reports a connection; this
                // throws if the resource is null.
                return this.PlcResource.Communication != null && this.PlcResource.Communication.IsConnected;
            }
        }

        /// <summary>
        /// Gets 有無保留區.
        /// </summary>
        public virtual bool HasToBeRetainData
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether 是否為Online.
        /// </summary>
        public virtual bool IsOnline
        {
            // Online state is read from the device, not from the communication unit used by
            // IsConnected, so the two can differ.
            get { return this.PlcResource != null && this.PlcResource.Device != null && this.PlcResource.Device.IsOnLine; }
        }

        /// <summary>
        /// 加入XML.
        /// </summary>
        /// <param name="source">XElement.</param>
        public virtual void AppendXml(XElement source)
        {
        }


        /// <summary>
        /// 解析XML.
        /// </summary>
        /// <param name="source">XElement.</param>
        public virtual void ParserXml(XElement source)
        {
        }

        /// <summary>
        /// 將專案資源加到樹狀目錄上.
        /// </summary>
        /// <param name="sourceNode">要接的ITreeNodeItem.</param>
        public virtual void AppendTreeNode(ITreeNodeItem sourceNode)
        {
        }

        /// <summary>
        /// 從裝置上傳.
        /// </summary>
        /// <param name="information">information.</param>
        public virtual void UploadFromDevice(object information)
        {
        }

        /// <summary>
        /// 下載到裝置.
        /// </summary>
        /// <param name="information">information.</param>
        public virtual void DownloadToDevice(object information)
        {
        }

        /// <summary>
        /// 下載 Start 事件.
        /// </summary>
        /// <param name="information">information.</param>
        public virtual void StartDownloadToDevice(object information)
        {
        }

        /// <summary>
        /// 下載 Stop 事件.
        /// </summary>
        /// <param name="information">information.</param>
        public virtual void StopDownloadToDevice(object information)
        {
        }

        /// <summary>
        /// 上傳 Start 事件.
        /// </summary>
        /// <param name="information">information.</param>
        public virtual void StartUploadFromDevice(object information)
        {
        }

        /// <summary>
        /// 上傳 Stop 事件.
        /// </summary>
        /// <param name="information">information.</param>
        public virtual void StopUploadFromDevice(object information)
        {
        }

        /// <summary>
        /// 取得 View.
        /// </summary>
        /// <returns>FrameworkElement.</returns>
        public virtual FrameworkElement GetView()
        {
            // No view by default; callers must handle a null view.
            return null;
        }

        /// <summary>
        /// 結束.
        /// </summary>
        public virtual void CleanBeforeRemoveToolNode()
        {
        }

        /// <summary>
        /// 讀取 ProjectStructure.
        /// </summary>
        /// <param name="projectDevice">ProjectStructure 讀取來源.</param>
        public virtual void LoadProjectStructure(Project_Device projectDevice)
        {
        }

        /// <summary>
        /// 取得 ProjectStructure; a node that saves nothing into the project structure returns null.
        /// </summary>
        public virtual object GetLatestProjectStructure()
        {
            return null;
        }
    }
}
