namespace PelreLin.DranoVel.Configuration.CommonModelVFD.Definition
{
    using System;
    using System.Windows.Media.Imaging;
    using System.Xml.Linq;
    using PelreLin.DranoVel.Product.DDF;
    using PelreLin.DranoVel.ProjectFile.Latest;

    /// <summary>
    /// 虛擬機架卡片 介面
    /// </summary>
    public interface ICard : IDisposable
    {
        /// <summary>
        /// 取得Module的照片
        /// </summary>
        BitmapImage ModuleImage { get; }

        /// <summary>
        /// 取得此Module資訊
        /// </summary>
        IDeviceDescription DeviceDescription { get; }

        /// <summary>
        /// 取得卡片於Module 內的索引
        /// </summary>
        uint Index { get; }

        /// <summary>
        /// 取得卡號
        /// </summary>
        string ExtensionNo { get; }

        /// <summary>
        /// 取得是否為虛擬物件
        /// </summary>
        bool IsDummy { get; }

        /// <summary>
        /// 取得卡片類型
        /// </summary>
        HWProductFunction CardType { get; }

        /// <summary>
        /// 取得產品全碼
        /// </summary>
        string FullProductCode { get; }

        /// <summary>
        /// 取得產品名稱
        /// </summary>
        string ProductName { get; }

        /// <summary>
        /// 取得產品描述
        /// </summary>
        string ProductDescription { get; }

        /// <summary>
        /// 設定此卡片的真實資料
        /// </summary>
        /// <param name="ddf">DDF檔資訊</param>
        /// <returns>成功與否</returns>
        bool SetCardData(IDeviceDescription ddf);

        /// <summary>
        /// 傳出Xml資訊
        /// </summary>
        /// <param name="srcXml">Xml</param>
        void SaveXml(XElement srcXml);

        /// <summary>
        /// 讀取Xml資訊
        /// </summary>
        /// <param name="srcXml">Xml</param>
        void LoadXml(XElement srcXml);
    }
}
