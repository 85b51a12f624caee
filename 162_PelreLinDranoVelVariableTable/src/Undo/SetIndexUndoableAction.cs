/*
 * Undoable reordering of variables, built from matching source and target index lists for one
 * edit. Redo replays each Move in list order. Undo applies the inverse moves in reverse order, so
 * each one sees the collection exactly as its forward move left it. After each move, the view
 * model's CurrentItem is set from its Variables collection.
 */
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Undo.UndoableAction;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.VariableTable.Undo
{
    /// <summary>
    /// 一次编辑动作产生的改变索引的撤销重做。
    /// </summary>
    public class SetIndexUndoableAction : AbstractUndoableAction
    {
        private Func<bool> focusView;
        private ObservableCollection<Variable> varList;
        /// <summary>
        /// Only its Count is read. It sets how many index pairs are replayed, so both index lists
        /// need at least that many entries.
        /// </summary>
        private List<Variable> moveList;
        private List<int> oldIndexList;
        private List<int> newIndexList;
        private VariableTableViewModel vm;

        public SetIndexUndoableAction(Func<bool> focusView, ObservableCollection<Variable> varList, List<Variable> moveList, List<int> oldIndexList, List<int> newIndexList, VariableTableViewModel vm)
        {
            this.focusView = focusView;
            this.varList = varList;
            this.moveList = moveList;
            this.oldIndexList = oldIndexList;
            this.newIndexList = newIndexList;
            this.vm = vm;
        }

        protected override void ExecuteCore()
        {
            focusView();
            for (var i = 0; i < moveList.Count; i++)
            {
                varList.Move(oldIndexList[i], newIndexList[i]);
                // Selects the item that now sits at the move's source index in vm.Variables, not
                // the item that was moved.
                vm.CurrentItem = vm.Variables[oldIndexList[i]];
            }
        }

        protected override void UnExecuteCore()
        {
            focusView();
            // Example with [a,b,c] and pairs 0→2 then 0→1. Redo gives [b,c,a], then [c,b,a]. Undo
            // moves 1→0, giving [b,c,a], then 2→0, giving [a,b,c].
            for (var i = moveList.Count - 1; i >= 0; i--)
            {
                varList.Move(newIndexList[i], oldIndexList[i]);
                vm.CurrentItem = vm.Variables[newIndexList[i]];
            }
        }
    }
}
