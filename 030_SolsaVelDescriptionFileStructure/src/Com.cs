using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// Description file 的 Basic Connection COM 屬性。
    /// </summary>
    public class Com : ICom
    {
        #region Public Constructors

        /// <summary>
        /// COM 的建構式。
        /// </summary>
        public Com()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Serial port settings stay as text exactly as read, including baud rate and station
        /// number, and are not checked here.
        /// </summary>
        public string Interface { set; get; }

        public string BaudRate { get; set; }

        public string DataFormat { get; set; }

        public string StationNum { get; set; }

        public string Mode { get; set; }

        #endregion Public Properties
    }
}
