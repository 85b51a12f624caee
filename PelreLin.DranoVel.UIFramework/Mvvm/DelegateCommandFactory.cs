using System;
using System.Windows.Input;

namespace PelreLin.DranoVel.UIFramework.Mvvm
{
    /// <summary>Creates commands that run the given delegates.</summary>
    public static class DelegateCommandFactory
    {
        public static ICommand<object> Create(Action execute, Func<bool> canExecute = null)
        {
            return new DelegateCommand<object>(parameter => execute(), canExecute == null ? null : parameter => canExecute());
        }

        /// <summary>A command that can always run; WPF requeries it with the command manager either way.</summary>
        public static ICommand<object> Create(Action execute, bool useCommandManager)
        {
            return Create(execute);
        }

        public static ICommand<T> Create<T>(Action<T> execute, Func<T, bool> canExecute = null)
        {
            return new DelegateCommand<T>(execute, canExecute);
        }

        /// <summary>A command of a parameter that can always run; WPF requeries it with the command manager either way.</summary>
        public static ICommand<T> Create<T>(Action<T> execute, bool useCommandManager)
        {
            return Create(execute);
        }
    }

    /// <summary>
    /// A command that runs a delegate. Without a canExecute delegate it can always run. WPF asks
    /// again whether it can run whenever the command manager suggests a requery.
    /// </summary>
    public class DelegateCommand<T> : ICommand<T>
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(T param)
        {
            return canExecute == null || canExecute(param);
        }

        public void Execute(T param)
        {
            execute(param);
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute(ConvertParameter(parameter));
        }

        void ICommand.Execute(object parameter)
        {
            Execute(ConvertParameter(parameter));
        }

        private static T ConvertParameter(object parameter)
        {
            return parameter == null ? default(T) : (T)parameter;
        }
    }
}
