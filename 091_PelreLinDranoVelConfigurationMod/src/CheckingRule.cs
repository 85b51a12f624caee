/*
 * Hooks into the main rack's module-add check so that each request to add a module to that rack is
 * answered by AllowAddModule, which accepts every placement. The hook is set up once, in the
 * constructor, and only when the module setting supplies a main rack; with no main rack, nothing
 * is attached.
 */
using PelreLin.DranoVel.Configuration.CommonModelVFD.Definition;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD.Definition;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD
{
    public class CheckingRule : ICheckingRule
    {
        /// <summary>
        /// Taken from the module setting at construction; stays null when that setting had no main
        /// rack.
        /// </summary>
        private readonly IRack mainRack;

        public CheckingRule(
            IModuleSetting moduleSetting)
        {
            mainRack = moduleSetting.MainRack;
            if (mainRack != null)
            {
                // The += combines this handler with any already on AddModuleRuleResult rather than
                // replacing them.
                mainRack.AddModuleRuleResult += AllowAddModule;
            }
        }

        /// <summary>
        /// 確認模組是否可被新增
        /// </summary>
        public CheckRuleInfo AllowAddModule(IModule module, IRack rack, int index)
        {
            // Discards mark the parameters as deliberately unused; every request currently returns
            // VALID.
            _ = module;
            _ = rack;
            _ = index;
            return CheckRuleInfo.VALID;
        }

        private bool IsModulePositionOverSlot()
        {
            bool result = false;

            return result;
        }

        private bool IsAxesOverLimit()
        {
            bool result = false;

            return result;
        }

        private bool IsConsumptionOverPower()
        {
            bool result = false;

            return result;
        }
    }
}
