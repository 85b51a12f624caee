/*
 * An implementer's UpdateLoadState has the sender plus LoadStateEventArgs handler signature, so it
 * can subscribe directly to an event of that shape.
 */
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.DranoVel.Common.Modules.Interface
{
    /// <summary>
    /// 讀取狀態更新的介面。
    /// </summary>
    public interface ILoadStateUpdate
    {
        void UpdateLoadState(object sender, LoadStateEventArgs e);
    }
}
