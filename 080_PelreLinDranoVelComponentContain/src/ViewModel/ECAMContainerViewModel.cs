/*
 * Hosts the ECAM component's form in a document panel. For commands the base container doesn't
 * handle, it builds a ContextMenuCommandHandler from the adapter's ContextMenu, so only undo and
 * redo are routed to it.
 */
using PelreLin.DranoVel.ComponentContainer.ViewModel;
using PelreLin.DranoVel.ECAMComponentAdapter;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.ComponentContainer.ViewModel
{
    public class ECAMContainerViewModel : ContainerViewModel
    {
        private readonly IECAMAdapter ecamAdapter = null;

        public ECAMContainerViewModel(IECAMAdapter ecamAdapter) : base(ecamAdapter)
        {
            this.ecamAdapter = ecamAdapter;
        }

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = base.GetCommandHandler(command);

            // When ContextMenu is null, every lookup returns null. Cut, copy, paste and delete are
            // never mapped here.
            if(commandHandler == null && ecamAdapter.ContextMenu != null)
            {
                // 因為Windows Form的Function會共用顯示在ECAM的CommandViewModel
                // 但UI端會認定此ECAM Form不是UIViewModelBase導致出Exception
                commandHandler = new ContextMenuCommandHandler(ecamAdapter.ContextMenu)?.GetCommandHandler(command);
            }

            return commandHandler;
        }
    }
}
