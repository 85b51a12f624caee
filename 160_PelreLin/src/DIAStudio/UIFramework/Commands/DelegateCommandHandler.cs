/*
 * Adapts two delegates to ICommandHandler: Run invokes the action, and Update writes the
 * predicate's result into the command's IsEnabled.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System;

namespace PelreLin.DIAStudio.UIFramework.Commands
{
    public class DelegateCommandHandler : ICommandHandler
    {
        private Action execute;

        private Func<bool> canExecute;

        /// <summary>
        /// Both delegates are stored as given; a null one throws when Run or Update calls it.
        /// </summary>
        public DelegateCommandHandler(Action execute, Func<bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public void Run(CommandViewModel command)
        {
            this.execute();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = this.canExecute();
        }
    }
}
