using PelreLin.DranoVel.Undo.UndoableAction;
using System.Linq;
namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    /// <summary>
    /// 設定偵測Undo/Redo。
    /// </summary>
    public class SetTaskDetectUndoableAction : AbstractUndoableAction
    {
        /// <summary>
        /// 新偵測Index。
        /// </summary>
        private int newDetectIndex;

        /// <summary>
        /// 舊偵測Index。
        /// </summary>
        private int oldDetectIndex;

        /// <summary>
        /// 執行Undo/Redo的Msx Task。
        /// </summary>
        private QuamevikIecTaskViewModel item;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetTaskDetectUndoableAction"/>.
        /// </summary>
        /// <param name="item">設定偵測的Item。</param>
        /// <param name="newDetectIndex">新Detect選擇Index。</param>
        /// <param name="oldDetectIndex">舊Detect選擇index。</param>
        public SetTaskDetectUndoableAction(QuamevikIecTaskViewModel item, int newDetectIndex, int oldDetectIndex)
        {
            // Indexes are kept rather than the detect values, so they are only valid while
            // SelectedDetectMode keeps the same order.
            this.newDetectIndex = newDetectIndex;
            this.oldDetectIndex = oldDetectIndex;
            this.item = item;
        }

        /// <summary>
        /// Execute method.
        /// </summary>
        protected override void ExecuteCore()
        {
            // ElementAt throws ArgumentOutOfRangeException if the index is past the end of
            // SelectedDetectMode.
            this.item.Detect = item.SelectedDetectMode.ElementAt(newDetectIndex);
        }

        /// <summary>
        /// UnExecute method.
        /// </summary>
        protected override void UnExecuteCore()
        {
            // Undo uses the same index lookup as execute with the old index.
            this.item.Detect = item.SelectedDetectMode.ElementAt(oldDetectIndex);
        }
    }
}
