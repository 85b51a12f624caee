using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Define.Enum;

namespace SolsaVel.DescriptionFile.Structure
{   /// <summary>
    /// IIoT 的 InstallRestrictions 類別。
    /// </summary>
    sealed class InstallRestrictions : IInstallRestrictions
    {
        #region Public Constructors

        /// <summary>
        /// InstallRestrictions的建構式。
        /// </summary>
        public InstallRestrictions()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// InstallRestrictions的模組安裝類型。
        /// </summary>
        public ModulePosition Position { get; set; }

        /// <summary>
        /// InstallRestrictions的實際和機設計混用。
        /// </summary>
        public ModuleSupportGroup SupportGroup { get; set; }

        #endregion Public Properties

        // Members of the interface that the file does not set.
        public bool SupportRTUMode { get; set; }

        public bool SupportRack { get; set; }
    }
}
