using CMEnums = PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Product.DDF;
using ProjFile_Latest = PelreLin.DranoVel.ProjectFile.Latest;

using System;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// Contract for a function card; it carries its own DDF, register ranges and images, and raises
    /// DdfVersionChanged with the new version string.
    /// </summary>
    public interface IFunctionCardBase : IDisposable
    {
        /// <summary>
        /// 功能卡DDF版本變更
        /// </summary>
        event EventHandler<string> DdfVersionChanged;

        /// <summary>
        /// 功能卡DDF資訊
        /// </summary>
        IDeviceDescription DDF { get; }

        /// <summary>
        /// 與PLC，SCM連線的Block Info
        /// </summary>
        NetworkInfoManager NetworkInfoManager { set; get; }

        //目前的IO table都是只有當成單點記錄起始位置及Length，以後方案進化到一個暫存器各個Bit MAP，再大IO等級的
        //Bit Address結構，我們再做架構深究，未來這些欄位並不打算套用到User Program端
        //若介面使用戶打算複寫IO table的位置時，是Host Machine程式先讀取，再透過一樣的Interface寫入
        /// <summary>
        /// 模組輸入Register類型
        /// </summary>
        CMEnums.RegisterType RegInputType { set; get; }

        /// <summary>
        /// 模組輸入Register起始位置
        /// </summary>
        int RegInputAddressStart { set; get; }

        /// <summary>
        /// 模組輸入Register長度
        /// </summary>
        int RegInputAddressLength { set; get; }

        /// <summary>
        /// 模組輸入Register結束位置
        /// </summary>
        int RegInputAddressEnd { set; get; }

        /// <summary>
        /// 模組輸入Register範圍文字
        /// </summary>
        String RegInputAddressRange { set; get; }

        /// <summary>
        /// 模組輸出Register類型
        /// </summary>
        CMEnums.RegisterType RegOutputType { set; get; }

        /// <summary>
        /// 模組輸出Register起始位置
        /// Address + SubAddress 屬於相同資訊
        /// </summary>
        int RegOutputAddressStart { get; set; }

        /// <summary>
        /// 模組輸出Register長度
        /// </summary>
        int RegOutputAddressLength { set; get; }

        /// <summary>
        /// 模組輸出Register結束位置
        /// </summary>
        int RegOutputAddressEnd { set; get; }

        /// <summary>
        /// 模組輸出Register範圍文字(Data及Status)
        /// </summary>
        String RegOutputAddressRange { set; get; }

        /// <summary>
        /// 功能卡設定檔中，Information > Image 值所讀取到的圖片資源木
        /// </summary>
        BitmapImage FuncCardImage { set; get; }

        /// <summary>
        /// 顯示卡片插槽圖片用
        /// </summary>
        BitmapImage SlotImage { set; get; }

        /// <summary>
        /// 備註_機構模組編號
        /// </summary>
        String ExtensionNo { set; get; }

        /// <summary>
        /// 是否為虛擬模組
        /// </summary>
        Boolean IsDummyModule { set; get; }

        /// <summary>
        /// 模組的代號名稱
        /// </summary>
        String Name_UserDefine { set; get; }

        /// <summary>
        /// function card設定檔中，Device Identity > Function Type  
        /// </summary>
        String FunctionTypeKey { set; get; }

        /// <summary>
        /// 模組類型名稱
        /// </summary>
        String ModuleTypeName { set; get; } //NO_DEVICE.ddf中便定義為  52 "DVPLIO_AC" DI:32 DO:32

        /// <summary>
        /// 模組名稱，EX:AS64,DVPACM01
        /// </summary>
        String ModuleName { set; get; }

        /// <summary>
        /// 模組韌體版本
        /// </summary>
        String FWVersion { set; get; }

        /// <summary>
        /// DDF描述檔版本
        /// </summary>
        string DDFversion { set; get; }

        /// <summary>
        /// 模組描述
        /// </summary>
        String ModuleDescription { set; get; }

        /// <summary>
        /// 備註
        /// </summary>
        String Comment { set; get; }

        /// <summary>
        /// class Id
        /// </summary>
        int ParameterID { set; get; }

        /// <summary>
        /// 描述此模組為何種型態，如DI_8等，可能會與ModuleTypeName要處理一起
        /// </summary>
        ProjFile_Latest.HWProductFunction ModuleType { set; get; }

        /// <summary>
        /// Width and the internal and external current draw, set from the card description, with
        /// the same meaning as on IControllerModuleBase.
        /// </summary>
        int ModuleWidth { set; get; }

        int CurrentConsumption { set; get; }

        int ExtCurrentConsumption { set; get; }
    }
}
