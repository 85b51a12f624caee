using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.UIFramework.Modules.Layout
{
    /// <summary>
    /// 提供工具層佈介面的行為與資料。
    /// </summary>
    public interface ILayoutPanel : ILayout
    {
        /// <summary>
        /// 取得或設定層佈是否為預覽狀態。
        /// </summary>
        /// <remarks>true為預覽狀態；否則，為false。</remarks>
        bool IsPreview { get; set; }

        /// <summary>
        /// 取得或設定層佈是否為釘選狀態。
        /// </summary>
        /// <remarks>true為釘選狀態；否則，為false。</remarks>
        bool Pinned { get; set; }

        /// <summary>
        /// 取得或設定層佈是否顯示釘選狀態。
        /// </summary>
        /// <remarks>true為顯示；否則，為false。</remarks>
        bool ShowPinButton { get; set; }

        /// <summary>
        /// 取得或設定層佈跟其他層佈合拼時可合併的目標層佈名稱。
        /// </summary>
        string TargetName { get; set; }

        /// <summary>
        /// 重置層佈設定為預設。
        /// </summary>
        void Reset();
    }
}
