using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    /// Network classification keywords; each enum value is matched to the keyword given in its
    /// attribute.
    /// </summary>
    public enum ClassificationField
    {
        /// <summary>
        /// 總是為數值 1完整ODVA貨號（Product Catalog）類別（userID）的分類碼（Category code）。當分類碼（Category code）有效時，可讀取准。
        /// </summary>
        [EnumExtension.PrimaryKeyword("CompoNet")] CompoNet = 0,
        /// <summary>
        /// 規範文件內沒有分類說明
        /// </summary>
        [EnumExtension.PrimaryKeyword("ControlNet")] ControlNet,
        /// <summary>
        /// 規範文件內沒有分類說明
        /// </summary>
        [EnumExtension.PrimaryKeyword("DeviceNet")] DeviceNet,
        /// <summary>
        /// 規範文件內沒有分類說明
        /// </summary>
        [EnumExtension.PrimaryKeyword("EtherNetIP")] EtherNetIP,
        /// <summary>
        /// 規範文件內細節未定義：為讀取ODVA目錄編號，EDS檔可以包含提供一個Modbus連線的ODVA目錄編號（規範文件內造型為大寫）。如果目錄編號有效，通用的EDS讀取工具應從ODVA網頁讀取EDS檔
        /// </summary>
        [EnumExtension.PrimaryKeyword("ModbusSL")] ModbusSL,
        /// <summary>
        /// 類似上方但EDS造型為小寫
        /// </summary>
        [EnumExtension.PrimaryKeyword("ModbusTCP")] ModbusTCP,
        /// <summary>
        /// 規範文件內沒有分類說明
        /// </summary>
        [EnumExtension.PrimaryKeyword("Safety")] Safety,
        /// <summary>
        /// 規範文件內沒有分類說明
        /// </summary>
        [EnumExtension.PrimaryKeyword("HART")] HART,
        /// <summary>
        /// 解構後為["ODVA","IOLink", string deviceRootID]
        /// </summary>
        [EnumExtension.PrimaryKeyword("IOLink")] IOLink,
        /// <summary>
        /// Marks a classification owned by a vendor; its content is in
        /// VendorID_VendorSpecificField.
        /// </summary>
        [EnumExtension.PrimaryKeyword("Vendor_Specific")] Vendor_Specific,
        // Name that the parser uses for the same value.
        VendorSpecific = Vendor_Specific
    }
}
