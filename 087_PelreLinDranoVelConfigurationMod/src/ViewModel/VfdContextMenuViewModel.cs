/*
 * Context menu model for the VFD designer that lists the parameter editor command, fetched from
 * the framework's command manager, and leaves handler lookup to the base context menu.
 */
using System;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.ViewModel
{
    public class VfdContextMenuViewModel : ContextMenuViewModel
    {
        public Action OpenParameterSettingView;
        public Action OpenCardSettingView;

        public VfdContextMenuViewModel()
        {
            // Only this one command is added to the menu.
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(Command.OpenParameterViewCommand)));
        }

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            return base.GetCommandHandler(command);
        }
    }
}
