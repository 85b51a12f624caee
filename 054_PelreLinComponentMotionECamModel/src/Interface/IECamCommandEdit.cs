using PelreLin.Component.Common.UI;

namespace PelreLin.Component.Motion.ECam.Model.Interface
{
    /// <summary>
    /// 表示E-Cam編輯動作的基礎介面
    /// </summary>
    public interface IEcamCommandEdit : IUndoRedoEdit
    {
        /// <summary>
        /// 能否進入編輯狀態
        /// </summary>
        bool CanEdit { get; }

        /// <summary>
        /// 是否能刪除所屬物件的Point
        /// </summary>
        bool CanDeletePoint { get; }

        /// <summary>
        /// 刪除所屬物件的Point
        /// </summary>
        void DeletePoint();
    }
}
