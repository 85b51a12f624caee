/*
 * Undoable move of the row selected at construction from the current worksheet into the first
 * global worksheet of the Default type. Execute adds a deep copy with VAR_GLOBAL scope, renamed if
 * its name is taken, and removes the original. Undo reinserts the original object at its old index
 * and removes the copy.
 */
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Undo.UndoableAction;
using System;
using System.Linq;

namespace PelreLin.DranoVel.VariableTable.Undo
{
    public class MoveToGlobalVarTableAction : AbstractUndoableAction
    {
        private VariableTableViewModel vm;
        private VariableModel varModel;
        private Variable oldVar;
        private int index;

        public MoveToGlobalVarTableAction(VariableTableViewModel vm)
        {
            this.vm = vm;
            // Without a selection varModel stays null and ExecuteCore does nothing.
            if (vm.SelectRow != null)
            {
                varModel = vm.SelectRow;
                index = vm.CurrentVarWorkSheet.VariableWorkSheet.IndexOf(varModel.Variable);
            }
        }

        protected override void ExecuteCore()
        {
            if (varModel != null)
            {
                vm.OnFocusView(null, null);
                var globalVarWorkSheetList = vm.GlobalVarManager.GlobalVarWorkSheetList
                .Where(varWorkSheet => varWorkSheet.Type == GlobalVarSheetType.Default);
                oldVar = varModel.Variable.DeepCopy();

                if (oldVar.VariableClass != VarScope.VAR_GLOBAL)
                {
                    oldVar.VariableClass = VarScope.VAR_GLOBAL;
                }

                // Runs before AddVariable, so the copy is added under its final name.
                CheckForDuplicated();

                (globalVarWorkSheetList.First()).AddVariable(oldVar);
                // Only the original object is removed; the copy stays referenced by oldVar for
                // undo.
                vm.CurrentVarWorkSheet.RemoveVariable(varModel.Variable);
                SetSelectRow();
            }
        }

        protected override void UnExecuteCore()
        {
            vm.OnFocusView(null, null);
            vm.CurrentVarWorkSheet.VariableWorkSheet.Insert(index, varModel.Variable);
            vm.SelectRow = vm.Variables[index];
            vm.CurrentItem = vm.Variables[index];

            // The copy is found through the reference kept in oldVar, so a rename made in
            // ExecuteCore does not matter here.
            var globalVarWorkSheetList = vm.GlobalVarManager.GlobalVarWorkSheetList
                .Where(varWorkSheet => varWorkSheet.Type == GlobalVarSheetType.Default);

            (globalVarWorkSheetList.First()).RemoveVariable(oldVar);
        }

        private void CheckForDuplicated()
        {
            // Tries suffixes _1, _2 and so on until a free name is found: if Speed and Speed_1 are
            // taken, the copy becomes Speed_2.
            if (vm.GlobalVarManager.CheckNameDuplicated(oldVar.Name))
            {
                int countNumber = 1;
                while (vm.GlobalVarManager.CheckNameDuplicated(GetDuplicatedVarNameNumber(oldVar.Name, countNumber.ToString())))
                {
                    countNumber++;
                }

                oldVar.Name = GetDuplicatedVarNameNumber(oldVar.Name, countNumber.ToString());
            }
        }

        private string GetDuplicatedVarNameNumber(string name, string countNumber)
        {
            return $"{name}_{countNumber}";
        }

        /// <summary>
        /// Selects the row now at the removed index, or the last row if that index is past the end;
        /// an empty table keeps the current selection.
        /// </summary>
        private void SetSelectRow()
        {
            if (vm.Variables.Count > 0 && vm.Variables.Count > index)
            {
                vm.SelectRow = vm.Variables[index];
                vm.CurrentItem = vm.Variables[index];
                return;
            }

            if (vm.Variables.Count > 0 && vm.Variables.Count <= index)
            {
                vm.SelectRow = vm.Variables.Last();
                vm.CurrentItem = vm.Variables.Last();
            }
        }
    }
}
