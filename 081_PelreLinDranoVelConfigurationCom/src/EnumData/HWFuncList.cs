namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData
{
    /// <summary>
    /// 硬體模組相關功能的元件清單
    /// 例如：模組參數設定(Explorer)，IO對應表(DataContractDoc)
    /// </summary>
    public enum HWFuncList
    {
        /// <summary>
        /// 模組設定管理器
        /// </summary>
        MODULE_SETTING_MGR,

        /// <summary>
        /// IO對應表，管理器
        /// </summary>
        IO_MAPPING_TABLE_MGR,

        /// <summary>
        /// 暫存器分配管理器
        /// </summary>
        REGISTER_ALLOCATOR_MGR,

        /// <summary>
        /// IO_Mapping Data Model 
        /// </summary>
        IO_MAPPING_TABLE_MODEL,

        /// <summary>
        /// IO_Mapping View Model
        /// </summary>
        IO_MAPPING_TABLE_VM,

        /// <summary>
        /// 暫存器資訊(CPU Module沒有)
        /// </summary>
        REGISTER_DATA_INFO,

        /// <summary>
        /// 暫存器實體物件
        /// </summary>
        PHY_MODULE_MGR,

        /// <summary>
        /// 無對應功能
        /// </summary>
        NULL,
        // used by the PLC device (123)
        Parameter
    }
}
