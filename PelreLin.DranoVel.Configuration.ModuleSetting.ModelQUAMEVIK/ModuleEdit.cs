using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK
{
    /// <summary>
    /// Cut, copy, paste and delete of the modules of the racks. Copy and cut keep the module until a
    /// paste puts a copy of it (copy) or the module itself (cut) before the paste target; a cut
    /// module is shown half transparent until then. The CPU and the dummy slots are not edited.
    /// </summary>
    public class ModuleEdit : IModuleEdit
    {
        private IModule srcModule;
        private IRack cutRack;

        private MODULE_EDIT EditAction = MODULE_EDIT.NO_ACTION;

        public bool CanCopy(IModule module, IRack rack) => IsEditable(module, rack);

        public bool CanCut(IModule module, IRack rack) => IsEditable(module, rack);

        public bool CanDelete(IModule module, IRack rack) => IsEditable(module, rack);

        public bool CanPaste(IModule module, IRack rack)
        {
            if (srcModule == null || EditAction == MODULE_EDIT.NO_ACTION || module == null || rack == null || !rack.ModuleList.Contains(module))
            {
                return false;
            }
            return rack.CheckAllowToAddModuleResult(srcModule, rack.ModuleList.IndexOf(module)) == CheckRuleInfo.VALID;
        }

        public bool ExecuteCopy(IModule module)
        {
            CancelAction();
            srcModule = module;
            EditAction = MODULE_EDIT.COPY;
            return true;
        }

        public bool ExecuteCut(IModule module, IRack rack)
        {
            CancelAction();
            srcModule = module;
            cutRack = rack;
            EditAction = MODULE_EDIT.CUT;
            module.Transparency = 0.5;
            return true;
        }

        public bool ExecutePaste(IModule module, IRack rack)
        {
            if (!CanPaste(module, rack))
            {
                return false;
            }

            if (EditAction == MODULE_EDIT.COPY)
            {
                return rack.InsertModule((IModule)srcModule.Clone(), module);
            }

            int srcIndex = cutRack.ModuleList.IndexOf(srcModule);
            cutRack.RemoveModule(srcModule);
            if (!rack.InsertModule(srcModule, module))
            {
                cutRack.ModuleList.Insert(srcIndex, srcModule);
                return false;
            }
            CancelAction();
            return true;
        }

        public bool ExecuteDelete(IModule module, IRack rack)
        {
            if (!CanDelete(module, rack))
            {
                return false;
            }
            if (module == srcModule)
            {
                CancelAction();
            }
            return rack.RemoveModule(module);
        }

        public bool CancelAction()
        {
            if (srcModule != null && EditAction == MODULE_EDIT.CUT)
            {
                srcModule.Transparency = 1;
            }
            srcModule = null;
            cutRack = null;
            EditAction = MODULE_EDIT.NO_ACTION;
            return true;
        }

        private static bool IsEditable(IModule module, IRack rack)
        {
            return module != null && rack != null && !module.IsDummyModule && module.ModuleType != ModuleType.CPU_MODULE && rack.ModuleList.Contains(module);
        }
    }
}
