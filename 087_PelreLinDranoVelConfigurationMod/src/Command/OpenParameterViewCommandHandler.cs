/*
 * Enables and runs the parameter editor command for the selected rack's selected module, obtained
 * through the module setting manager passed to the constructor.
 */
namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.Command
{
    using PelreLin.DranoVel.UIFramework.Commands;
    using ModelVFD.Definition;
    using ProjectFile.Latest;

    public class OpenParameterViewCommandHandler : ICommandHandler
    {
        private IModuleSetting moduleSettingManager;
        public OpenParameterViewCommandHandler(IModuleSetting moduleMgr)
        {
            moduleSettingManager = moduleMgr;
        }

        public void Run(CommandViewModel command)
        {
            var model = moduleSettingManager?.SelectRack?.SelectModule;
            // Missing and dummy modules are skipped, so nothing opens for them.
            if (model != null && !model.IsDummyModule)
            {
                model.OpenParameterView?.Invoke();
            }
        }

        public void Update(CommandViewModel command)
        {
            bool isEnable = false;

            // A null rack or module makes the first clause false, so the second never dereferences
            // it; blank card modules and dummy modules leave the command disabled.
            if (moduleSettingManager?.SelectRack?.SelectModule?.IsDummyModule == false
                && moduleSettingManager.SelectRack.SelectModule.ModuleType != HWProductFunction.VFD_BLANK_CARD)
            {
                isEnable = true;
            }
            command.IsEnabled = isEnable;
        }

    }

}
