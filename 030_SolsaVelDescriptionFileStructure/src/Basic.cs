using SolsaVel.Common.Interface.DescriptionFile;
using System.Drawing;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// Description file 的 Basic 類別。
    /// </summary>
    public class Basic : IBasic
    {
        #region Public Constructors

        /// <summary>
        /// 函式： Basic
        /// 功能：創建一個Basic的實例。
        /// </summary>
        public Basic()
        {
            // Device is created up front so readers can reach it before a loader fills it. The
            // icons and FWVer stay null until set.
            Device = new DdfDevice();
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Basic 的 Device 類別屬性。
        /// </summary>
        public IDdfDevice Device { get; set; }

        /// <summary>
        /// Basic 的 SimulateIcon 屬性。
        /// </summary>
        public Image SimulateIcon { get; set; }

        /// <summary>
        /// Basic 的 NetworkIcon 屬性。
        /// </summary>
        public Image NetworkIcon { get; set; }

        /// <summary>
        /// Basic 的 FWVer 屬性。
        /// </summary>
        public string FWVer { get; set; }

        #endregion Public Properties
    }
}
