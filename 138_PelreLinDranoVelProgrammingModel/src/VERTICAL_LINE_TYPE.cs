/*
 * Kinds of vertical lines: VL_ members take 0 to 2, CLOSE is pinned at 3, and the rest run 4 to 6.
 */
using System.Windows;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 垂直線條的類別
    /// </summary>
    public enum VERTICAL_LINE_TYPE : int
    {
        VL_CONNECTION = 0,

        VL_OPEN_BRANCH,

        VL_CLOSE_BRANCH,
        CLOSE = 3,
        kCloseBranch,
        kNoConnectBefore,
        kOpenBranch,
    }
}
