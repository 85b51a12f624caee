using SolsaVel.Common.Interface.DescriptionFile;
using System.Collections.Generic;
using System.Drawing;

namespace SolsaVel.DescriptionFile.Manager
{
    /// <summary>
    /// 解除安装IO设备讯息
    /// </summary>
    public class IoddUninstallInfo : UninstallInfoBase
    {

        /// <summary>
        /// IODD讯息
        /// </summary>
        public IIoddDevice IoddDevice { get; set; }

        /// <summary>
        /// 产品列表(图片，文字)
        /// </summary>
        public List<(Image, string)> ProductIdList { get; set; }
    }
}
