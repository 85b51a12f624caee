namespace PelreLin.DranoVel.Configuration.CommonModelVFD.Definition
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Xml.Linq;
    using PelreLin.DranoVel.Product.DDF;
    using PelreLin.DranoVel.UIFramework.Modules.ToolBox;

    /// <summary>
    /// 機架資訊 介面
    /// </summary>
    public interface IRack
    {
        /// <summary>
        /// 取得ProdType
        /// </summary>
        string ProdType { get; }

        /// <summary>
        /// Modules集合
        /// </summary>
        ObservableCollection<IModule> ModuleList { get; set; }

        /// <summary>
        /// 選取的Module
        /// </summary>
        IModule SelectModule { get; set; }

        /// <summary>
        /// 機架型式
        /// </summary>
        RackType RackType { get; }

        /// <summary>
        /// 機架上限安裝的數量
        /// </summary>
        uint MaxSlot { get; }

        /// <summary>
        /// 增加Module條件驗證事件
        /// </summary>
        event Func<IModule, IRack, int, CheckRuleInfo> AddModuleRuleResult;

        /// <summary>
        /// 初始化Slot資訊
        /// </summary>
        /// <param name="mainDeviceSlotIdx">主設備位於機架上的Slot編號</param>
        /// <param name="totalSlot">以主設備為主延伸的全部Slot數量</param>
        void InitialRackSlots(uint mainDeviceSlotIdx, uint totalSlot);

        /// <summary>
        /// 確認是否能夠安裝模組
        /// </summary>
        /// <param name="module">欲添加的模組</param>
        /// <param name="index">欲添加模組的Index，預設值是-1，用此值來判斷是正向添加還是反向添加</param>
        /// <returns>確認結果</returns>
        CheckRuleInfo CheckAllowToAddModuleResult(IModule module, int index);

        /// <summary>
        /// 機架雙擊動作
        /// </summary>
        void DoubleClick();

        /// <summary>
        /// Get tree model toolbox items.
        /// </summary>
        /// <returns>tree model toolbox items.</returns>
        IEnumerable<IToolBoxItem> GetToolboxItems();

        /// <summary>
        /// 重設機架的Module集合
        /// </summary>
        /// <param name="mainDeviceddf">主設備的 Dev</param>
        void ResetRackModules(IDeviceDescription mainDeviceddf);

        /// <summary>
        /// 傳出Xml
        /// </summary>
        /// <param name="srcXml">Xml</param>
        void SaveXml(XElement srcXml);

        /// <summary>
        /// 讀取Xml
        /// </summary>
        /// <param name="srcXml">Xml</param>
        void LoadXml(XElement srcXml);
    }
}
