using PelreLin.DranoVel.Solradex.Product;

namespace PelreLin.DranoVel.Solradex.Device
{
    /// <summary>
    /// 設備資訊
    /// </summary>
    internal struct SolradexDeviceInfor
    {
        /// <summary>
        /// 模組ID(SOLRADEX8910)
        /// </summary>
        internal SolradexDeviceTypeCode DeviceTypeCode;

        /// <summary>
        /// 設備ID(SOLRADEX8911)
        /// </summary>
        internal SolradexDeviceIdCode DeviceIdCode;

        /// <summary>
        /// 主要版本
        /// </summary>
        internal long MainVersion;

        /// <summary>
        /// 次要版本
        /// </summary>
        internal long SubVersion;

        /// <summary>
        /// ddf 版本
        /// </summary>
        internal string DDF_CurrentVersion;

        /// <summary>
        /// ddf 的產品代碼
        /// </summary>
        internal string DDF_ProductCode;

        /// <summary>
        /// ddf 的 產品種類
        /// </summary>
        internal string DDF_ProductClass;

        /// <summary>
        /// ddf 的產品類別
        /// </summary>
        internal string DDF_ProductCategory;

        /// <summary>
        /// ddf 的產品系列
        /// </summary>
        internal string DDF_ProductSeries;

        /// <summary>
        /// ddf 的子系列
        /// </summary>
        internal string DDF_ProductSubseries;

        /// <summary>
        /// ddf 的產品類型
        /// </summary>
        internal string DDF_ProductType;
    }
}
