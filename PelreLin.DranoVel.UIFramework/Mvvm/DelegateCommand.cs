using System;

namespace PelreLin.DranoVel.UIFramework.Mvvm
{
    /// <summary>A command without a parameter that runs a delegate; without canExecute it can always run.</summary>
    public class DelegateCommand : DelegateCommand<object>
    {
        public DelegateCommand(Action execute, Func<bool> canExecute = null)
            : base(parameter => execute(), canExecute == null ? null : parameter => canExecute())
        {
        }
    }
}
