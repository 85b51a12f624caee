/*
 * Base for restorable forms that produce a MyResult; each subclass decides how GetResult builds
 * that result.
 */
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms
{
#pragma warning disable 1591

    internal abstract class MyResultForm : MyRestoreXtraForm
    {
        #region "  method  "
        /// <summary>
        /// 取得處理結果
        /// </summary>
        /// <returns></returns>
        public abstract MyResult GetResult();
        #endregion
    }


#pragma warning restore 1591
}
