/*
 * Gives addresses to project variables that have none, in the fixed order set by StartAllocation.
 * That order is: clear addresses beginning with 'W' in program POUs and global worksheets, blank
 * the VAR_INPUT addresses of every FB POU, generate FB instances, then visit program POUs of
 * active tasks and finally the global worksheets. A variable whose type is an FB gets no address
 * itself. Instead its FB instance is found by dotted path and its local variables are handled
 * recursively. Retained and non-retained variables take separate allocation calls. Type sizes come
 * from the IspVarTypeSizer passed to the constructor.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.IspProgramming.Project
{
    public class IspVarAddressAllocater : Programming.Compilation.Function.Allocation.VarAddressAllocater
    {
        IspVarTypeSizer ispVarTypeSizer;

        public IspVarAddressAllocater(Programming.Project.ProgrammingProject programmingProject, Programming.Address.AddressManager addressManager, IspVarTypeSizer ispVarTypeSizer, PelreLin.DranoVel.Programming.Compilation.Function.Allocation.AllocationResourceManager allocationResource) : base(programmingProject, addressManager, allocationResource)
        {
            this.ispVarTypeSizer = ispVarTypeSizer;
        }

        /// <summary>
        /// Only local variables without an address are visited. A nested FB instance is found by
        /// appending "." and the variable name to the parent's full path (for example "Main.fb1"
        /// plus "tmr" gives "Main.fb1.tmr"), so instances must already be generated.
        /// </summary>
        private bool TryAllocateFbInstance(PelreLin.DranoVel.Programming.Project.Instance.FbInstance fbInstance)
        {
            foreach (PelreLin.DranoVel.Tag.Variable lv in fbInstance.LocalVarWorkSheet.VariableWorkSheet)
            {
                if (string.IsNullOrEmpty(lv.Address))
                {
                    // 如果是功能塊類型，因為該功能塊尚未分配到 address，因此要遞迴分配
                    if (PouManager.IsFbDerivedType(lv.DataType))
                    {
                        PelreLin.DranoVel.Programming.Project.Instance.FbInstance instance;
                        if (FbInstanceManager.TryGetFbInstanceByPath(fbInstance.FullInstancePath + "." + lv.Name, out instance))
                        {
                            TryAllocateFbInstance(instance);
                        }
                    }
                    else
                    {
                        string address;
                        if (string.IsNullOrEmpty(lv.Address) && TryAllocateFbAddress(lv.DataType, out address))
                        {
                            lv.Address = address;
                        }
                    }
                }
            }
            return false;
        }

        public bool TryAllocateFbAddress(Tag.Type.BaseType type, out string address)
        {
            address = "";
            
            return false;
        }

        private bool TryAllocateAddress(Tag.Type.BaseType type, out string address)
        {
            ispVarTypeSizer.GetTypeSizeInWords(type);
            address = "";
            return false;
        }

        private bool TryAllocateRetainedAddress(Tag.Type.BaseType type, out string address)
        {
            ispVarTypeSizer.GetTypeSizeInWords(type);
            address = "";
            return false;
        }

        private void AllocateSfcPouSpecialAddress()
        {
            foreach (PelreLin.DranoVel.Programming.Project.Type.POU pou in PouManager.GetProgramPouList())
            {
                if (pou.CodeLanguage != Programming.Utility.Language.ProgrammingLanguage.ST)
                {
                    continue;
                }
            }
        }

        /// <summary>
        /// sourceName is the program POU name or the global worksheet name, so the lookup path is,
        /// for example, "Main.fb1". If no instance exists at that path, the variable is left
        /// without an address.
        /// </summary>
        private void AllocateVarAddress(string sourceName, Tag.Variable variable)
        {
            if (PouManager.IsFbDerivedType(variable.DataType))
            {
                PelreLin.DranoVel.Programming.Project.Instance.FbInstance instance;
                if (FbInstanceManager.TryGetFbInstanceByPath(sourceName + "." + variable.Name, out instance))
                {
                    TryAllocateFbInstance(instance);
                }
            }
            else
            {
                // The retain flag selects which allocation call is used; the address is written
                // back only when that call reports success.
                if (variable.IsRetain)
                {
                    string address;
                    if (TryAllocateRetainedAddress(variable.DataType, out address))
                    {
                        variable.Address = address;
                    }
                }
                else
                {
                    string address;
                    if (TryAllocateAddress(variable.DataType, out address))
                    {
                        variable.Address = address;
                    }
                }
            }
        }

        /// <summary>
        /// Variables that already have an address are skipped. POUs that appear only in inactive
        /// tasks are not visited here.
        /// </summary>
        private void AllocateVariablesOfProgramPouInTask()
        {
            foreach (PelreLin.DranoVel.Programming.Project.Type.POU pou in GetPousInActiveTask())
            {
                foreach (Tag.Variable v in pou.GetVarWorkSheet().VariableWorkSheet)
                {
                    if (string.IsNullOrEmpty(v.Address))
                    {
                        AllocateVarAddress(pou.Name, v);
                    }
                }
            }
        }

        private void AllocateForGlobalVariables()
        {
            foreach (PelreLin.DranoVel.Programming.Project.VariableWorkSheet.GlobalVarWorkSheet g in GlobalVarManager.GlobalVarWorkSheetList)
            {
                foreach (Tag.Variable v in g.VariableWorkSheet)
                {
                    if (string.IsNullOrEmpty(v.Address))
                    {
                        AllocateVarAddress(g.Name, v);
                    }
                }
            }
        }

        /// <summary>
        /// Task POU instances are matched to program POUs by name, and names with no match are
        /// dropped. A POU used by several instances or tasks is added once per use.
        /// </summary>
        private List<PelreLin.DranoVel.Programming.Project.Type.POU> GetPousInActiveTask()
        {
            List<PelreLin.DranoVel.Programming.Project.Type.POU> pouList = new List<PelreLin.DranoVel.Programming.Project.Type.POU>();
            foreach (var task in TaskManager.TaskList)
            {
                if (task.Active == true)
                {
                    foreach (var pouInstance in task.POUInstances)
                    {
                        PelreLin.DranoVel.Programming.Project.Type.POU pou;
                        if (PouManager.TryGetProgramPouByName(pouInstance.Name, out pou))
                        {
                            pouList.Add(pou);
                        }
                    }
                }
            }
            return pouList;
        }

        /// <summary>
        /// Clears the address of every VAR_INPUT in every FB POU, whatever its prefix.
        /// </summary>
        private void AllocateFbPointerVariable()
        {
            foreach (PelreLin.DranoVel.Programming.Project.Type.POU pou in PouManager.GetFbPouList())
            {
                foreach (Tag.Variable v in pou.GetVarWorkSheet().VariableWorkSheet)
                {
                    if (v.VariableClass == Tag.VarScope.VAR_INPUT)
                    {
                        v.Address = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Clearing must run before allocation so that previously auto-assigned addresses count as
        /// empty and are visited again. FB instances must be generated before the two allocation
        /// passes, because both look up instances by path.
        /// </summary>
        public void StartAllocation()
        {
            CleanAutoAllocatedVariableAddress();
            AllocateFbPointerVariable();
            AllocateSfcPouSpecialAddress();
            FbInstanceManager.GenerateFbInstances();
            AllocateVariablesOfProgramPouInTask();
            AllocateForGlobalVariables();
        }

        /// <summary>
        /// Only program POU worksheets and global worksheets are cleared here; FB instance local
        /// variables are left as they are.
        /// </summary>
        private void CleanAutoAllocatedVariableAddress()
        {
            foreach (PelreLin.DranoVel.Programming.Project.Type.POU pou in PouManager.GetProgramPouList())
            {
                foreach (Tag.Variable v in pou.GetVarWorkSheet().VariableWorkSheet)
                {
                    // The empty check guards the index; only an address whose first character is
                    // 'W' is cleared, and any other address is kept.
                    if (!string.IsNullOrEmpty(v.Address) && v.Address[0] == 'W')
                    {
                        v.Address = string.Empty;
                    }
                }
            }

            foreach (PelreLin.DranoVel.Programming.Project.VariableWorkSheet.GlobalVarWorkSheet g in GlobalVarManager.GlobalVarWorkSheetList)
            {
                foreach (Tag.Variable v in g.VariableWorkSheet)
                {
                    if (!string.IsNullOrEmpty(v.Address) && v.Address[0] == 'W')
                    {
                        v.Address = string.Empty;
                    }
                }
            }
        }
    }
}
