/*
 * Command handler holding a view model passed at construction. Update enables the command on every
 * call, so its availability never depends on that view model's state.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Product.Commands
{
    public class SaveCommandHandler : ICommandHandler
    {
        private UIViewModelBase viewModel;

        public SaveCommandHandler(UIViewModelBase viewModel)
        {
            this.viewModel = viewModel;
        }
        public void Run(CommandViewModel command)
        {

        }
        public void Update(CommandViewModel command)
        {
            command.IsEnabled = true;
        }
    }
}
