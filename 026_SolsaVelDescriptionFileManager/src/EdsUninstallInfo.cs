using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Manager
{
    /// <summary>
    /// EDS解除安装信息
    /// </summary>
    public class EdsUninstallInfo : UninstallInfoBase
    {
        /// <summary>
        /// 装置信息
        /// </summary>
        public IEdsDevice EdsDevice { get; set; }

    }
}
