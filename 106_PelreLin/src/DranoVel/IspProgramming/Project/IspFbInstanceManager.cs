/*
 * Keeps the function-block instances for ISP projects. Each new instance gets two hidden system
 * variables, EN and ENO, at the front of its local variable sheet. Lookup by start address depends
 * on that layout: it compares against the variable at index 1.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.IspProgramming.Project
{
    public class IspFbInstanceManager :FbInstanceManager
    {
        public IspFbInstanceManager(int instancesStackLimit)
            : base(instancesStackLimit)
        {
        }

        /// <summary>
        /// 依起始位址尋找FBInstance
        /// </summary>
        public override bool TryFindFbInstanceByStartAddress(string address, out FbInstance instance)
        {
            //找到則暫時不清空舊的內容
            foreach (FbInstance fbInstance in this.FbInstanceList)
            {
                // Index 1 holds the ENO output that AddFbInstance inserts, so an instance matches
                // when that variable's address equals the given address, ignoring case. Instances
                // with an empty local sheet are skipped.
                if (fbInstance.LocalVarWorkSheet.VariableWorkSheet.Count != 0
                    && fbInstance.LocalVarWorkSheet.VariableWorkSheet[1].Address.EqualsIgnoreCase(address))
                {
                    instance = fbInstance;
                    return true;
                }
            }

            // When no instance matches, the out value is null and the caller gets false.
            instance = null;
            return false;
        }

        protected override void AddFbInstance(POU fbPou, List<string> sourceList)
        {
            FbInstance fbInstance = new FbInstance(fbPou, sourceList);

            // EN and ENO are both BOOL, hidden and marked as system defaults, so they are not
            // shown as user variables.
            Variable enVariable = new Variable("EN", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR_INPUT);
            enVariable.IsHidden = true;
            enVariable.IsSystemDefault = true;

            Variable eNOVariable = new Variable("ENO", new ElementaryType(ElementaryDataType.BOOL), VarScope.VAR_OUTPUT);
            eNOVariable.IsHidden = true;
            eNOVariable.IsSystemDefault = true;

            // The insert order matters. EN goes to index 0 and ENO to index 1, ahead of the
            // variables built from the POU, and the address lookup reads index 1.
            fbInstance.LocalVarWorkSheet.VariableWorkSheet.Insert(0, enVariable);
            fbInstance.LocalVarWorkSheet.VariableWorkSheet.Insert(1, eNOVariable);

            this.FbInstanceList.Add(fbInstance);
        }
    }
}
