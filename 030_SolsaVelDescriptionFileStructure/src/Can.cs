using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// Description file 的 Basic Connection CAN 屬性。
    /// </summary>
    public class Can : ICan
    {
        #region Public Constructors

        /// <summary>
        /// Can 的建構式。
        /// </summary>
        public Can()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary> Can的輸入輸出 [20200128] </summary>
        public string InputAddr { get; set; }
        /// <summary>
        /// Address and count fields are kept as strings, so whoever reads them must parse them and
        /// handle empty or bad values.
        /// </summary>
        public string InputCount { get; set; }
        public string OutputAddr { get; set; }
        public string OutputCount { get; set; }

        #endregion Public Properties
    }
}
