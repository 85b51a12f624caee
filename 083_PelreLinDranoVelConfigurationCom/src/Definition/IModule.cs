namespace PelreLin.DranoVel.Configuration.CommonModelVFD.Definition
{
    using System;
    using System.Collections.Generic;
    using PelreLin.DranoVel.Product.DDF;
    using PelreLin.DranoVel.Product.Function;
    using PelreLin.DranoVel.ProjectFile.Latest;

    /// <summary>
    /// 虛擬機架的模組 介面
    /// </summary>
    public interface IModule : IDisposable
    {
        /// <summary>
        /// 取得或設定模組的Id (建立的時候，給一個Id，Rack針對該Id做比較)
        /// </summary>
        Guid ID { get; set; }

        /// <summary>
        /// 取得此Module資訊
        /// </summary>
        IDeviceDescription DeviceDescription { get; }

        /// <summary>
        /// 取得Main Device 的Index
        /// </summary>
        uint SlotIndex { get; }

        /// <summary>
        /// 取得卡號
        /// </summary>
        string ExtensionNo { get; }

        /// <summary>
        /// 取得Module 的類型
        /// </summary>
        HWProductFunction ModuleType { get; }

        /// <summary>
        /// 取得產品名稱
        /// </summary>
        string ProductName { get; }

        /// <summary>
        /// 取得協議版本
        /// </summary>
        string DDFVersion { get; }

        /// <summary>
        /// 取得產品描述
        /// </summary>
        string ProductDescription { get; }

        /// <summary>
        /// 此Module是否為虛擬物件
        /// </summary>
        bool IsDummyModule { get; }

        /// <summary>
        /// 取得使用軸數
        /// </summary>
        uint AxisAmount { get; }

        /// <summary>
        /// 取得軸數集合
        /// </summary>
        IEnumerable<IAxis> AxisList { get; }

        /// <summary>
        /// 取得卡數
        /// </summary>
        uint CardAmount { get; }

        /// <summary>
        /// 取得卡片集合
        /// </summary>
        IEnumerable<ICard> CardList { get; }

        /// <summary>
        /// 取得或設定Transparency值
        /// </summary>
        double Transparency { get; set; }

        /// <summary>
        /// 開啟Module參數設定的動作
        /// </summary>
        Action OpenParameterView { get; set; }

        /// <summary>
        /// 開啟卡片設定的動作
        /// </summary>
        Action OpenCardSettingView { get; set; }

        /// <summary>
        /// 在實現實體物件時，因為屬性不同，呼叫加入機架的方法
        /// </summary>
        event Func<IModule, bool> AddRealModuleEvent;

        /// <summary>
        /// 設定成實體物件
        /// </summary>
        /// <param name="ddf">實體物件資訊</param>
        /// <returns>成功與否</returns>
        bool SetRealModule(IDeviceDescription ddf);

        /// <summary>
        /// 卡片全部重新設定
        /// </summary>
        void ResetCards();
    }
}
