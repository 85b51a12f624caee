using System.Drawing;

namespace SolsaVel.DescriptionFile.Manager
{
    /// <summary>
    /// 解除档案基础讯息
    /// </summary>
    public class UninstallInfoBase
    {
        /// <summary>
        /// 资料库ID
        /// </summary>
        public int DiaDeviceId { get; set; }

        /// <summary>
        /// 档名
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// 厂商名称
        /// </summary>
        public string VendorName { get; set; }

        /// <summary>
        /// 厂商图片
        /// </summary>
        public Bitmap VendorImage { get; set; }

        /// <summary>
        /// 产品系列
        /// </summary>
        public string ProdSeries { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProdName { get; set; }

        /// <summary>
        /// 产品图片
        /// </summary>
        public Bitmap ProdImage { get; set; }

        /// <summary>
        /// 该文件是否在使用
        /// </summary>
        public bool IsLock { get; set; }
    }
}
