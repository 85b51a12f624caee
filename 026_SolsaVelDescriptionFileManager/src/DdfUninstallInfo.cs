using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Manager
{
    /// <summary>
    /// DDF解除安装信息
    /// </summary>
    public class DdfUninstallInfo : UninstallInfoBase
    {
        /// <summary>
        /// Ddf装置基本信息
        /// </summary>
        public IDdfDevice DdfDevice { get; set; }

        /// <summary>
        /// 版本讯息
        /// </summary>
        public string Version { get; set; }

    }
}
