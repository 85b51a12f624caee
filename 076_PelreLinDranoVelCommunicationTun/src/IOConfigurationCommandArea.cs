namespace PelreLin.DranoVel.Communication.Tunnel.AS
{
    /// <summary>
    /// 表 IO 設定指令讀取時的資料區域類別。
    /// </summary>
    public enum IOConfigurationReadArea : short
    {
        #region 公開列舉

        /// <summary>
        /// 代表 Local IO 設定表 > 參數標題區。
        /// </summary>
        LocalIOTableHeader = 0,

        /// <summary>
        /// 代表 Local IO 設定表 V2 > 參數標題區。
        /// </summary>
        LocalIOTableHeaderV2 = 0x0010,

        /// <summary>
        /// 代表 Local IO 設定表 > 參數資料區。
        /// </summary>
        LocalIOTableData = 1,

        /// <summary>
        /// 代表 Local IO 設定表 > IO 設定標示區。
        /// </summary>
        LocalIOConfigurationHeader = 2,

        /// <summary>
        /// 代表 Local IO 設定表 V2 > IO 設定標示區。
        /// </summary>
        LocalIOConfigurationHeaderV2 = 0x0012,

        /// <summary>
        /// 代表 Local IO 設定表 > IO 設定區。
        /// </summary>
        LocalIOConfiguration = 3,

        /// <summary>
        /// 代表 IOLink 設備配置表。
        /// </summary>
        IOLinkDeviceSetting = 4,

        /// <summary>
        /// 代表 「IO 設定表」寫入代碼。
        /// </summary>
        IOTableCode = 6,

        /// <summary>
        /// 代表 「IO 設定表」V2 寫入代碼。
        /// </summary>
        IOTableCodeV2 = 0x0016,
        
        /// <summary>
        /// 代表 「IO 設定表」寫入方式。
        /// </summary>
        IOTableConfigurationWay = 7,

        /// <summary>
        /// 代表 IOLink 設備對應表。
        /// </summary>
        IOLinkDeviceMappingTable = 8,

        #endregion
    }

    /// <summary>
    /// 表 IO 設定指令寫入時的資料區域類別。
    /// </summary>
    public enum  IOConfigurationWriteArea : short
    {
        #region 公開列舉

        /// <summary>
        /// 代表 Local IO 設定表 > 參數標題區。
        /// </summary>
        LocalIOTableHeader = 0,

        /// <summary>
        /// 代表 Local IO 設定表 V2 > 參數標題區。
        /// </summary>
        LocalIOTableHeaderV2 = 0x0010,

        /// <summary>
        /// 代表 Local IO 設定表 > 參數資料區。
        /// </summary>
        LocalIOTableData = 1,

        /// <summary>
        /// 代表 Local IO 設定表 > IO 設定標示區。
        /// </summary>
        LocalIOConfigurationHeader = 2,

        /// <summary>
        /// 代表 Local IO 設定表 V2 > IO 設定標示區。
        /// </summary>
        LocalIOConfigurationHeaderV2 = 0x0012,

        /// <summary>
        /// 代表 Local IO 設定表 > IO 設定區。
        /// </summary>
        LocalIOConfiguration = 3,

        /// <summary>
        /// 代表 IOLink 設備配置表。
        /// </summary>
        IOLinkDeviceSetting = 4,

        /// <summary>
        /// 代表 「IO 設定表」寫入代碼。
        /// </summary>
        IOTableCode = 6,

        /// <summary>
        /// 代表 「IO 設定表」V2 寫入代碼。
        /// </summary>
        IOTableCodeV2 = 0x0016,

        /// <summary>
        /// 代表 IOLink 設備對應表。
        /// </summary>
        IOLinkDeviceMappingTable = 8,

        /// <summary>
        /// 代表 表 IO 設定寫入命令執行狀態。
        /// </summary>
        DownloadingStatus = 0x0100,

        /// <summary>
        /// 代表 表 IO 設定寫入命令執行狀態 V2。
        /// </summary>
        DownloadingStatusV2 = 0x0200,

        #endregion
    }
}
