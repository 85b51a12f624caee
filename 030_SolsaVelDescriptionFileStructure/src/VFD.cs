/*
 * Holds a VFD's parameter read/write entries. The constructor starts ParamRWList as an empty list,
 * so it can be enumerated before another list is assigned.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using System.Collections.Generic;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// IIoT 的 VFD 類別。
    /// </summary>
    public class VFD : IVFD
    {
        public VFD()
        {
            ParamRWList = new List<IParamRW>();
        }

        #region Public Property
        /// <summary>
        /// 設定參數檔(csv)。
        /// </summary>
        public IEnumerable<IParamRW> ParamRWList { get; set; }
        #endregion Public Property
    }
}
