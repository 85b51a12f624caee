namespace PelreLin.DranoVel.NetworkView.EcatProjectTreeManager
{
    /// <summary>
    /// Command tags carried by context-menu items and sent in BarButtonEventArgs; the slave node
    /// handles only some of them and ignores the rest.
    /// </summary>
    public enum BarButtonActionType
    {
        Remove_Network,

        HardwareConfiguration,

        /// <summary>
        /// 開啟 EtherCAT 編輯區。
        /// </summary>
        EtherCAT_EditArea,

        /// <summary>
        /// 插入站號
        /// </summary>
        Insert_Device,

        Add_Group,

        Remove_Group,

        /// <summary>
        /// 複製
        /// </summary>
        Copy,

        /// <summary>
        /// 刪除
        /// </summary>
        Delete,

        /// <summary>
        /// 貼上
        /// </summary>
        Paste,

        /// <summary>
        /// 開啟 EtherCAT 主站的 General 分頁
        /// </summary>
        EditArea_Master_General,

        /// <summary>
        /// 開啟 EtherCAT 主站的 IO 映射分頁
        /// </summary>
        EditArea_Master_IOMapping,

        /// <summary>
        /// 開啟 EtherCAT 主站的 選項設定分頁
        /// </summary>
        EditArea_Master_AdvancedOption,

        /// <summary>
        /// 開啟 EtherCAT 主站的 參數 分頁。
        /// </summary>
        EditArea_Master_Parameter,
        
        /// <summary>
        /// 開啟 EtherCAT 從站的 General 分頁。
        /// </summary>
        EditArea_Slave_General,

        /// <summary>
        /// 開啟 EtherCAT 從站的 模組 分頁。
        /// </summary>
        EditArea_Slave_Modules,
        
        /// <summary>
        /// 開啟 EtherCAT 從站的 Pdo 映射 分頁。
        /// </summary>
        EditArea_Slave_PdoMapping,

        /// <summary>
        /// 開啟 EtherCAT 從站的 IO 映射 分頁。
        /// </summary>
        EditArea_Slave_IOMapping,

        /// <summary>
        /// 開啟 EtherCAT 從站的 選項設定 分頁。
        /// </summary>
        EditArea_Slave_AdvancedOption,

        /// <summary>
        /// 開啟 EtherCAT 從站的 分散式時鐘 分頁。
        /// </summary>
        EditArea_Slave_DistributedClocks,

        /// <summary>
        /// 開啟 EtherCAT 從站的 指令初始化 分頁。
        /// </summary>
        EditArea_Slave_InitCommands,

        /// <summary>
        /// 開啟 EtherCAT 從站的 參數 分頁。
        /// </summary>
        EditArea_Slave_Parameter,

        AttachGroup,

        DetachGroup
    }
}
