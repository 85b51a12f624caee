using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// Description file 的 FunctionCard屬性。
    /// </summary>
    sealed class FunctionCard : IFunctionCard
    {
        #region Public Constructors

        /// <summary>
        /// FunctionCard 的建構式。
        /// </summary>
        public FunctionCard()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// FunctionCard屬性 ,CardNo屬性
        /// </summary>
        public ushort CardNo { get; set; }

        /// <summary>
        /// FunctionCard屬性 ,模組Id
        /// </summary>
        public string ModuleID { get; set; }

        /// <summary>
        /// FunctionCard屬性 ,佔據槽數量
        /// </summary>
        public ushort OccupySlotCount { get; set; }

        #endregion Public Properties
    }
}
