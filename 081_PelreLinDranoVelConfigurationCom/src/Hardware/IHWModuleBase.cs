using PelreLin.DranoVel.Product.DDF;
using System;
using System.ComponentModel;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// Rack之間互相影響的資料(e.g. IO Table) 
    /// Rack與Rack之間交集的資料(e.g. 裝置DDF)
    /// </summary>
    public interface IHWModuleBase : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// 判斷是否為虛擬模組
        /// </summary>
        bool IsDummyModule { get; }

        /// <summary>
        /// 裝置服務檔資訊
        /// </summary>
        IDeviceDescription DDF { get; }

        /// <summary>
        /// 與Remote站台進行連線的Block Info，第一個block會是與LocalRack的底座Block
        /// </summary>
        NetworkInfoManager NetworkInfoManager { set; get; }

        /// <summary>
        /// 根據DDF的Model Name
        /// </summary>
        String ModuleName { get; }

        /// <summary>
        /// 根據DDF的Description
        /// </summary>
        String ModuleDescription { get; }
    }
}
