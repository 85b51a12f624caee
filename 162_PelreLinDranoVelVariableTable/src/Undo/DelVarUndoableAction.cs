/*
 * Undoable deletion of a list of variables from the current worksheet. Execute removes them in
 * list order and records each one's index at the moment of its removal. Undo reinserts them in
 * reverse, so each index points into the list as it was at that moment. Example: deleting [B,D]
 * from rows A,B,C,D records 1 and then 2; undo inserts D at 2 and then B at 1, restoring A,B,C,D.
 */
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Undo.UndoableAction;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.VariableTable.Undo
{
    public class DelVarUndoableAction : AbstractUndoableAction
    {
        private VariableTableViewModel vm;
        private List<Variable> varList;
        private int index;
        private List<int> indexList;

        public DelVarUndoableAction(VariableTableViewModel vm, List<Variable> varList)
        {
            this.vm = vm;
            this.varList = varList;
            this.indexList = new List<int>();
        }

        public VarSubCmtManager VarSubCmtManager { get; set; }

        protected override void ExecuteCore()
        {
            vm.OnFocusView(null, null);
            VarSubCmtManager?.CleanVarSubCmtCache();
            var count = 0;
            // The static sync flag is set before each removal: SINGLE for a one-item delete,
            // otherwise START for the first, END for the last and MID for those in between.
            if (varList.Count == 1)
            {
                Variable.VAR_SYNC_FLAG = SynFlag.SINGLE;
            }

            foreach (var var in varList)
            {
                if (varList.Count != 1)
                {
                    if (count == 0)
                    {
                        Variable.VAR_SYNC_FLAG = SynFlag.START;
                    }
                    else if (count == (varList.Count - 1))
                    {
                        Variable.VAR_SYNC_FLAG = SynFlag.END;
                    }
                    else
                    {
                        Variable.VAR_SYNC_FLAG = SynFlag.MID;
                    }
                }
                indexList.Add(vm.CurrentVarWorkSheet.VariableWorkSheet.IndexOf(var));
                vm.CurrentVarWorkSheet.VariableWorkSheet.Remove(var);
                count++;
            }

            // After deletion the row now at the last recorded index is selected, or the last row
            // when that index is past the end.
            if (varList.Count > 0)
            {
                if (vm.Variables.Count > 0 && vm.Variables.Count > indexList[varList.Count - 1])
                {
                    vm.SelectRow = vm.Variables[indexList[varList.Count - 1]];
                    vm.CurrentItem = vm.Variables[indexList[varList.Count - 1]];
                    return;
                }

                if (vm.Variables.Count > 0 && vm.Variables.Count <= indexList[varList.Count - 1])
                {
                    vm.SelectRow = vm.Variables.Last();
                    vm.CurrentItem = vm.Variables.Last();
                }
            }
        }

        protected override void UnExecuteCore()
        {
            vm.OnFocusView(null, null);
            VarSubCmtManager?.CleanVarSubCmtCache();
            for (int i =  varList.Count - 1; i >= 0; i--)
            {
                vm.CurrentVarWorkSheet.VariableWorkSheet.Insert(indexList[i], varList[i]);
            }

            // After undo the selection goes to the first variable's restored index, or to the last
            // row if that index is past the end.
            if (varList.Count > 0)
            {
                if (vm.Variables.Count > 0 && vm.Variables.Count > indexList[0])
                {
                    vm.SelectRow = vm.Variables[indexList[0]];
                    vm.CurrentItem = vm.Variables[indexList[0]];
                    return;
                }

                if (vm.Variables.Count > 0 && vm.Variables.Count <= indexList[0])
                {
                    vm.SelectRow = vm.Variables.Last();
                    vm.CurrentItem = vm.Variables.Last();
                }
            }
        }
    }
}
