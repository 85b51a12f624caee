using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Define.Enum;
using System.Collections.Generic;

namespace SolsaVel.Network.DeviceBase
{
    /// <summary>
    /// 連接 UpdateHandler 的介面，UI 可以透過此介面查詢是否有型錄選單。
    /// 1. 現在架構是向 UpdateHander 拿已存在集合的資料，避免在每次查詢時
    ///    UpdateHandler 都要重新掃描檔案路徑 (需要 loop 找所有 Device 下的 path)，
    ///    估計 I/O 地一直存取時間會比較慢。
    /// 需求改變
    ///1. 型錄是每開一個專案就會重新從資料路徑上 Load，所以目前是把連同 Driver
    ///   的路徑一起傳進去，再透過 DriverID 反查是否有加入工具列中
    ///2. 此型錄是每開一個專案就會連同設備需要一起重新 Load 的資訊。
    ///3. 設定是不區分專案與否的，在SetUi，將資料集合(在product catalog中的entity model集合)，
    ///   用Driver ID比對以確認可以放在哪個下拉式選單，再把下拉式選單的集合內容放在該選單中。
    /// </summary>
    public interface IProductCatalog
    {
        /// <summary>
        /// 取得設備目錄集合。
        /// </summary>
        IEnumerable<IDeviceViewProductInfo> Catalogs { get; }

        /// <summary>
        /// 刷新型錄集合 (用於開、關專案時發生的事情)。
        /// </summary>
        void ReloadCatalogs();

        /// <summary>
        /// Products that may be installed at the given module position.
        /// </summary>
        IEnumerable<IDeviceViewProductInfo> GetProductListByInstallRestriction(ModulePosition position);
    }
}
