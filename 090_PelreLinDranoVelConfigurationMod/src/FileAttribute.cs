namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK
{
    /// <summary>
    /// These strings are the element and attribute names written into saved project files, so
    /// renaming one stops older files from loading. The value of BUILDINAXIS is spelled
    /// "BuidInAxis" and must stay that way to keep matching files already saved.
    /// </summary>
    public static class FileAttribute {
        /// <summary>
        /// 專案的屬性資訊
        /// </summary>
        public const string PROJ_INFO = "ProjectInfo";

        /// <summary>
        /// 專案中模組設定的屬性資訊
        /// </summary>
        public const string HWFILE_INFO = "HWFileInfo";

        /// <summary>
        /// 模組設定的檔案格式版次
        /// </summary>
        public const string FORMAT_VERSION = "FormatVersion";

        /// <summary>
        /// 機架的列表
        /// </summary>
        public const string RACK_LIST = "RackList";

        /// <summary>
        /// 主機架
        /// </summary>
        public const string MAIN_RACK = "MainRack";

        /// <summary>
        /// 擴充機架
        /// </summary>
        public const string EX_RACK = "ExtensionRack";

        /// <summary>
        /// 模組的列表
        /// </summary>
        public const string MODULE_LIST = "ModuleList";

        /// <summary>
        /// 模組
        /// </summary>
        public const string MODULE = "Module";

        /// <summary>
        /// 軸模組所設定的複數誕生軸
        /// </summary>
        public const string AXIS = "Axis";

        /// <summary>
        /// 產品說明檔編號
        /// </summary>
        public const string PART_NUMBER = "PartNumber";

        /// <summary>
        /// 產品說明檔版次
        /// </summary>
        public const string DDF_VER = "DDFVersion";

        /// <summary>
        /// 用來儲存註解
        /// </summary>
        public const string COMMENT = "Comment";

        /// <summary>
        /// 模組ID
        /// </summary>
        public const string MODULE_ID = "ModuleID";

        /// <summary>
        /// 在plc中的變數名稱
        /// </summary>
        public const string PLC_VAR = "PLCVarName";

        /// <summary>
        /// 列表項目
        /// </summary>
        public const string ITEM = "Item";

        /// <summary>
        /// file の attribute
        /// </summary>
        public const string BUILDINAXIS = "BuidInAxis";
    } //class_end
} //namespace_end
