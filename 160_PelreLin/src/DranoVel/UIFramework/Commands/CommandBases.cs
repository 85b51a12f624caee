/*
 * Base class for the application's commands. The constructor calls the virtual
 * OnInitializeCommand, which subclasses extend to set Key, Glyph and KeyGesture, and which wires
 * Command to CanExecute and Execute. Both methods ask the main window, through Caliburn's IoC, for
 * a handler. CanExecute lets that handler refresh this object and then reads IsEnabled. Execute
 * lends the invocation parameter to CommandParameter for the length of the run.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using Caliburn.Micro;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>
    /// MEF exports every subclass as CommandViewModel, so no subclass needs an export attribute of
    /// its own.
    /// </summary>
    [System.ComponentModel.Composition.InheritedExport(typeof(CommandViewModel))]
    public abstract class CommandBases : CommandViewModel
    {
        public abstract string GroupKey { get; }

        public bool IsCanChangeKeyGesture { set; get; }

        protected CommandBases()
        {
            // This is a virtual call, so a subclass override runs here, before that subclass's
            // constructor body.
            OnInitializeCommand();
        }

        protected virtual void OnInitializeCommand()
        {
            IsEnabled = true;
            IsCanChangeKeyGesture = true;
            Command = DelegateCommandFactory.Create<object>(Execute, CanExecute);
        }

        protected virtual bool CanExecute(object parameter)
        {
            bool result = false;

            var handler = GetHandler();
            // If there is no main window or no handler, the result stays false and the command
            // stays disabled.
            if (handler != null)
            {
                handler.Update(this);
                result = IsEnabled;
            }
            return result;
        }

        protected virtual void Execute(object parameter)
        {
            var handler = GetHandler();

            if (handler != null)
            {
                // The invocation parameter goes into CommandParameter while the handler runs, and
                // the earlier value is put back afterwards.
                var temp = CommandParameter;
                if (CommandParameter != parameter)
                {
                    CommandParameter = parameter;
                }
                handler.Run(this);

                if (CommandParameter != temp)
                {
                    CommandParameter = temp;
                }
            }
        }
        private ICommandHandler GetHandler()
        {
            return IoC.Get<IMainWindow>()?.GetCommandHandlerMethod(this);
        }

    }
}
