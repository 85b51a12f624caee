using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// IIoT 的 InstallRestrictions 類別。
    /// </summary>
    sealed class InstallRestrictionsForCPU : IInstallRestrictionsForCPU
    {
        #region Public Constructors

        /// <summary>
        /// InstallRestrictions的建構式。
        /// </summary>
        public InstallRestrictionsForCPU()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// 此裝置實際的Slot數量，由右往左計數
        /// </summary>
        public long RSlotCount { get; set; }

        /// <summary>
        /// 此裝置實際的Slot數量，由左往右計數
        /// </summary>
        public long LSlotCount { get; set; }

        #endregion Public Properties
    }
}
