using System.Linq;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// An imported global variable sheet whose name is taken: Rename gives it the first free name,
    /// Replace removes the existing sheet of that name. The caller then checks its variables.
    /// </summary>
    public class WarningDuplicatedVarWorkSheetNameViewModel : WarningDuplicatedNameViewModel
    {
        private readonly GlobalVarManager globalVarManager;

        private readonly GlobalVarWorkSheet varWorkSheet;

        public WarningDuplicatedVarWorkSheetNameViewModel(GlobalVarManager globalVarManager, GlobalVarWorkSheet varWorkSheet)
        {
            this.globalVarManager = globalVarManager;
            this.varWorkSheet = varWorkSheet;
        }

        protected override void Rename()
        {
            varWorkSheet.Name = FreeName(varWorkSheet.Name, globalVarManager.IsVarWorkSheetExist);
        }

        protected override void Replace()
        {
            var existing = globalVarManager.GlobalVarWorkSheetList.FirstOrDefault(s => s.Name == varWorkSheet.Name);
            if (existing != null)
            {
                globalVarManager.GlobalVarWorkSheetList.Remove(existing);
            }
        }
    }
}
