using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// IIoT 的 UserDefine 類別。
    /// </summary>
    public class UserDefine : IUserDefine
    {
        /// <summary>
        /// PLC and VFD both start null. Callers must check before reading their parameter lists.
        /// </summary>
        public UserDefine()
        {

        }

        #region Public Property
        /// <summary>
        /// PLC 參數檔(csv)。
        /// </summary>
        public IPLC PLC { get; set; }
        /// <summary>
        /// VFD 參數檔(csv)。
        /// </summary>
        public IVFD VFD { get; set; }

        #endregion Public Property

    }
}
