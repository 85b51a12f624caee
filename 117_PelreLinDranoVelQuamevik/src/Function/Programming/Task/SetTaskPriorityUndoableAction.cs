using PelreLin.DranoVel.Programming.Project.UI.Module.Task;
using PelreLin.DranoVel.Undo.UndoableAction;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    /// <summary>
    /// 設定優先權Undo/Redo。
    /// </summary>
    public class SetTaskPriorityUndoableAction : AbstractUndoableAction
    {
        /// <summary>
        /// 新Priority Index。
        /// </summary>
        private int newPriorityIndex;

        /// <summary>
        /// 舊Priority Index。
        /// </summary>
        private int oldPriorityIndex;

        /// <summary>
        /// 執行Undo/Redo的Msx Task。
        /// </summary>
        private QuamevikIecTaskViewModel item;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetTaskPriorityUndoableAction" /> class.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="newPriorityIndex">新的優先權。</param>
        /// <param name="oldPriorityIndex">舊的優先權。</param>
        public SetTaskPriorityUndoableAction(QuamevikIecTaskViewModel item, int newPriorityIndex, int oldPriorityIndex)
        {
            // Indexes refer to positions in PriorityItemSource, which must still hold the same
            // list when execute or undo runs.
            this.newPriorityIndex = newPriorityIndex;
            this.oldPriorityIndex = oldPriorityIndex;
            this.item = item;
        }

        /// <summary>
        /// Execute method.
        /// </summary>
        protected override void ExecuteCore()
        {
            // If PriorityItemSource is not an ObservableCollection of QuamevikPriorityViewModel, the
            // cast gives null and indexing throws.
            this.item.PrioritySelectItem = (this.item.PriorityItemSource as ObservableCollection<QuamevikPriorityViewModel>)[this.newPriorityIndex];
        }

        /// <summary>
        /// UnExecute method.
        /// </summary>
        protected override void UnExecuteCore()
        {
            // Undo selects the old entry from the same collection as execute.
            this.item.PrioritySelectItem = (this.item.PriorityItemSource as ObservableCollection<QuamevikPriorityViewModel>)[this.oldPriorityIndex];
        }
    }
}
