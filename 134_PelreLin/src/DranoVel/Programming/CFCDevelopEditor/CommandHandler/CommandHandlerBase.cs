/*
 * Shared base for the editor's command handlers: it keeps the view model passed at construction,
 * exposes it read-only as VM, and leaves Run and Update to each subclass.
 */
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CommandHandler
{
    abstract class CommandHandlerBase : ICommandHandler
    {
        public abstract void Run(CommandViewModel command);
        public abstract void Update(CommandViewModel command);

        private CFCEditViewModel _vm;

        internal CommandHandlerBase(CFCEditViewModel vm)
        {
            this._vm = vm;
        }

        protected CFCEditViewModel VM
        {
            get { return _vm; }
        }
    }
}
