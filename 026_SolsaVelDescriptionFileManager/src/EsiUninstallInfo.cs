using SolsaVel.Common.Interface.DescriptionFile.ESI;
using System.Drawing;

namespace SolsaVel.DescriptionFile.Manager
{
    /// <summary>
    /// ESI解除安装信息
    /// </summary>
    public class EsiUninstallInfo : UninstallInfoBase
    {
        /// <summary>
        /// 显示系列的图片
        /// </summary>
        public Bitmap SeriesImage { get; set; }

        /// <summary>
        /// 基本信息
        /// </summary>
        public IEsiDevice Basic { get; set; }

        /// <summary>
        /// 产品描述(source option)
        /// </summary>
        public string ProdDesc { get; set; }

    }
}
