using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;

namespace PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable
{
    /// <summary>
    /// 資料交換表資訊介面
    /// </summary>
    public interface IDataExTableInfo
    {
        /// <summary>
        /// 上線檢查資訊
        /// </summary>
        OnlineCheckInfo OnlineCheckInfo { get; }

        /// <summary>
        /// 依指定目標設備 ID 把當前的交換表資料封裝成 Document
        /// </summary>
        /// <param name="inTargetDeviceID">指定目標設備 ID</param>
        /// <returns>當前的交換表 Document</returns>
        XElement AppendDataExchangeTable(object inTargetDeviceID);

        /// <summary>
        /// 依指定目標設備 ID 解析要寫入的交換表資料 Document
        /// </summary>
        /// <param name="inTargetDeviceID">指定目標設備 ID</param>
        /// <param name="xElement">要寫入的交換表 Document</param>
        void ParseDataExchangeTable(object inTargetDeviceID, XElement xElement);


        /// <summary>
        /// 專案上傳：透過 NetworkTreeNodeManager 上傳交換表
        /// </summary>
        Task NetworkTreeNodeManager_DataExTableUploadFromDeviceEventForProjectUploadAsync(IDevice inTargetDevice, UploadItem dataExchangeTable, bool labelDifferentStillExecuteIsChecked, CancellationToken cancellationToken = default);

        /// <summary>
        /// 專案下載：透過 NetworkTreeNodeManager 更新交換表資訊
        /// </summary>
        /// <remarks>
        /// true:   表示兩邊版本相同
        /// false:  表示兩邊版本不相同
        /// null:   表示在同步過程中發生例外
        /// </remarks>
        System.Tuple<bool?, string> NetworkTreeNodeManager_SyncDataExTableInfoForProjectDownload(object inTargetDeviceID);

        /// <summary>
        /// 專案下載：透過 NetworkTreeNodeManager 下載交換表
        /// </summary>
        Task NetworkTreeNodeManager_DataExTableDownloadToDeviceEventForProjectDownloadAsync(IDevice inTargetDevice, DownloadItem dataExchangeTable, bool labelDifferentStillExecuteIsChecked, CancellationToken cancellationToken = default);

        /// <summary>
        /// 同步更新IO表時間資訊
        /// </summary>
        IDataExTableInfo NetworkTreeNodeManager_SyncDataExTableOnlineInfoFromNW(object inTargetDeviceID);

        /// <summary>
        /// Downloads the exchange table for an EtherNet/IP target. The target is typed as object,
        /// so callers may pass either a device or an ID, and the implementation decides which it
        /// accepts. The bool result reports the outcome. Unlike the project-download path, this
        /// call is synchronous, has no cancellation token, and takes no flag for going on when
        /// labels differ, so callers block until it returns.
        /// </summary>
        bool NetworkTreeNodeManager_DataExTableDownloadToDeviceEventForEIP(object inTargetDevice);
    }
}
