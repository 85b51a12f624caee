/*
 * Hosts the EtherCAT component's form in a document panel titled "EtherCAT". It sends cut, copy,
 * paste and delete to the adapter's Editor. It also re-queries command states whenever the diagram
 * selection changes.
 */
using PelreLin.DranoVel.ComponentContainer.ViewModel;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.ComponentContainer.ViewModel
{
    public class EtherCATContainerViewModel : ContainerViewModel
    {
        private readonly IEtherCATAdapter etherCATAdapter = null;

        public EtherCATContainerViewModel(IEtherCATAdapter etherCatEx)
            :base(etherCatEx) 
        {
            etherCATAdapter = etherCatEx;
            this.DisplayName = "EtherCAT";

            // Subscribed for the panel's lifetime and removed in OnDispose.
            etherCATAdapter.OnDiagramControlSelectionChanged += ForceUIRefresh;
        }

        private void ForceUIRefresh()
        {
            // Makes WPF ask every command again whether it can run, so the Update methods
            // recompute IsEnabled for the new selection.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = base.GetCommandHandler(command);

            if (commandHandler == null)
            {
                // Unlike the other containers, this path does not check the adapter's Editor for
                // null before building the handler.
                commandHandler = new EditCommandHandler(etherCATAdapter.Editor).GetCommandHandler(command);
            }

            return commandHandler;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            // Removing the handler stops the adapter from refreshing commands for a disposed
            // panel.
            etherCATAdapter.OnDiagramControlSelectionChanged -= ForceUIRefresh;
        }

    }
}
