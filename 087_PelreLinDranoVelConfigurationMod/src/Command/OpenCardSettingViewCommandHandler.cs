/*
 * Enables and runs the card setting command against the selected rack's selected module, read
 * through the module setting manager passed to the constructor.
 */
namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.Command
{
    using PelreLin.DranoVel.UIFramework.Commands;
    using ModelVFD.Definition;

    public class OpenCardSettingViewCommandHandler : ICommandHandler
    {
        private IModuleSetting moduleSettingManager;
        public OpenCardSettingViewCommandHandler(IModuleSetting moduleMgr)
        {
            moduleSettingManager = moduleMgr;
        }

        public void Run(CommandViewModel command)
        {
            var model = moduleSettingManager?.SelectRack?.SelectModule;

            if (model != null && !model.IsDummyModule)
            {
                model.OpenCardSettingView?.Invoke();
            }
        }

        public void Update(CommandViewModel command)
        {
            bool isEnable = false;

            // A null anywhere in the chain yields false, so the second clause is never reached
            // with a missing rack or module; a module with zero cards also keeps the command
            // disabled.
            if (moduleSettingManager?.SelectRack?.SelectModule?.IsDummyModule == false
                && moduleSettingManager.SelectRack.SelectModule.CardAmount > 0)
            {
                isEnable = true;
            }
            command.IsEnabled = isEnable;
        }

    }
}
