/*
 * Undoable step that inserts one variable into the current worksheet at a fixed index and removes
 * it again on undo. Both directions clear the optional sub-comment cache before they change the
 * list.
 */
using PelreLin.DranoVel.Undo.UndoableAction;
using PelreLin.DranoVel.Programming.Project.Function;
using PelreLin.DranoVel.Tag;
using System.Linq;

namespace PelreLin.DranoVel.VariableTable.Undo
{
    public class AddVarUndoableAction : AbstractUndoableAction
    {
        private VariableTableViewModel vm;
        private Variable var;
        private int index;

        public AddVarUndoableAction(VariableTableViewModel vm, Variable var, int index)
        {
            this.vm = vm;
            this.var = var;
            this.index = index;
        }

        public VarSubCmtManager VarSubCmtManager { get; set; }

        protected override void ExecuteCore()
        {
            vm.OnFocusView(null, null);
            VarSubCmtManager?.CleanVarSubCmtCache();
            vm.CurrentVarWorkSheet.VariableWorkSheet.Insert(index, var);
        }

        protected override void UnExecuteCore()
        {
            // After removal the row now at the old index is selected, or the last row when the
            // index is past the end; an empty table leaves selection unchanged and the view is not
            // focused.
            VarSubCmtManager?.CleanVarSubCmtCache();
            vm.CurrentVarWorkSheet.VariableWorkSheet.Remove(var);
            if (vm.Variables.Count > 0 && vm.Variables.Count > index)
            {
                vm.OnFocusView(null, null);
                vm.SelectRow = vm.Variables[index];
                vm.CurrentItem = vm.Variables[index];
                return;
            }

            if (vm.Variables.Count > 0 && vm.Variables.Count <= index)
            {
                vm.OnFocusView(null, null);
                vm.SelectRow = vm.Variables.Last();
                vm.CurrentItem = vm.Variables.Last();
            }
        }
    }
}
