using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// Imported local variables of a POU whose names are taken there. The caller adds them to the
    /// POU after OK.
    /// </summary>
    public class WarningDuplicatedLocalVariableNameViewModel : WarningDuplicatedNameViewModel
    {
        private readonly POU pou;

        private readonly List<Variable> duplicatedVarList;

        public WarningDuplicatedLocalVariableNameViewModel(POU pou, List<Variable> duplicatedVarList)
        {
            this.pou = pou;
            this.duplicatedVarList = duplicatedVarList;
        }

        protected override void Rename()
        {
            foreach (var variable in duplicatedVarList)
            {
                variable.Name = FreeName(variable.Name, pou.CheckVarNameDuplicated);
            }
        }

        protected override void Replace()
        {
            var sheet = pou.GetVarWorkSheet();
            foreach (var variable in duplicatedVarList)
            {
                if (pou.TryGetVariableByName(variable.Name, out Variable existing))
                {
                    sheet.VariableWorkSheet.Remove(existing);
                }
            }
        }
    }
}
