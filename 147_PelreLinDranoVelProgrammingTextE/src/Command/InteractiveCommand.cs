/*
 * A trigger action that runs a command when its trigger fires. The command comes from the bound
 * Command property if that is set. Otherwise it is looked up by name among the public ICommand
 * properties of the element the action is attached to. The command runs only if CanExecute allows
 * it for the trigger's parameter.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Reflection;
using System.Windows.Interactivity;

namespace PelreLin.DranoVel.Programming.TextEditor.Command
{
    public class InteractiveCommand : TriggerAction<DependencyObject>
    {
        /// <summary>
        /// A plain field wrapped in the Freezable read and write preambles rather than a dependency
        /// property, so it cannot be data bound and is set as a literal name.
        /// </summary>
        public string CommandName
        {
            get
            {
                ReadPreamble();
                return commandName;
            }
            set
            {
                // Skips the write and its change notification when the value is unchanged.
                if (CommandName != value)
                {
                    this.WritePreamble();
                    this.commandName = value;
                    this.WritePostscript();
                }
            }
        }
        private string commandName;
        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }
        public static readonly DependencyProperty CommandProperty =
           DependencyProperty.Register("Command", typeof(ICommand), typeof(InteractiveCommand), new UIPropertyMetadata(null));

        protected override void Invoke(object parameter)
        {
            if (AssociatedObject != null)
            {
                ICommand command = ResolveCommand();
                if (command != null && command.CanExecute(parameter))
                {
                    command.Execute(parameter);
                }
            }
        }

        private ICommand ResolveCommand()
        {
            ICommand command = null;
            if (Command != null)
            {
                return Command;
            }
            if (AssociatedObject != null)
            {
                // The loop does not stop at the first hit, so the last matching property wins;
                // names compare case-sensitively, and the getter runs on each invocation, so the
                // property's current value is used.
                foreach (PropertyInfo prop in AssociatedObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (typeof(ICommand).IsAssignableFrom(prop.PropertyType)
                        && string.Equals(prop.Name, CommandName, StringComparison.Ordinal))
                    {
                        command = (ICommand)prop.GetValue(AssociatedObject, null);
                    }
                }
            }
            return command;
        }
    }
}
