/*
 * Hosts the axis component's form in a document panel titled "Axis". It answers command lookups by
 * first asking the base container. When that gives nothing, it sends cut, copy, paste and delete
 * to the adapter's ContextMenu through EditCommandHandler.
 */
using PelreLin.DranoVel.AxisComponentAdapter;
using PelreLin.DranoVel.ComponentContainer.ViewModel;
using PelreLin.DranoVel.UIFramework.Commands;
using System;

namespace PelreLin.DranoVel.ComponentContainer.ViewModel
{
    public class AxisContainerViewModel : ContainerViewModel
    {
        private readonly IAxisAdapter axisAdapter = null;

        public AxisContainerViewModel(IAxisAdapter axisEx)
            :base(axisEx) 
        {
            axisAdapter = axisEx;
            // The title is a fixed literal and is not passed through the language manager.
            this.DisplayName = "Axis";
        }
        private void ForceUIRefresh()
        {
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler commandHandler = base.GetCommandHandler(command);

            // When ContextMenu is null, every command the base class doesn't handle resolves to
            // null. Undo and redo are not among the commands EditCommandHandler maps.
            if (commandHandler == null && axisAdapter.ContextMenu != null)
            {
                // For Windows Form, the Function will common display CommandViewModel on ECAM.
                // But, ECAM Form UI-End does not belod as UIViewModelBase, then we fire Exception.
                commandHandler = new EditCommandHandler(axisAdapter.ContextMenu)?.GetCommandHandler(command);
            }

            return commandHandler;
        }
        /// <summary>
        /// Only the base cleanup runs, which removes the language-change subscription.
        /// </summary>
        protected override void OnDispose()
        {
            base.OnDispose();
        }
    }
}
