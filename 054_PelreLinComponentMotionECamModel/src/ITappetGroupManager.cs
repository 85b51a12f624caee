using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// 表示Tappet Group管理介面
    /// </summary>
    public interface ITappetGroupManager
    {
        /// <summary>
        /// 取得所有Tappet Group資料
        /// </summary>
        IEnumerable<ITappetGroup> TappetGroupData { get; }
    }
}
