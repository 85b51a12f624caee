using System.Collections.Generic;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Extension;

namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>A menu, toolbar or context menu entry: its text (from Key), glyph, gesture and command.</summary>
    public class CommandViewModel : UIViewModelBase, ICommandModel
    {
        private ICommand command;
        private object commandParameter;
        private KeyGesture keyGesture;
        private bool isEnabled = true;
        private object toolTip;

        public CommandViewModel()
        {
        }

        /// <summary>An entry of the display name that runs the command.</summary>
        public CommandViewModel(string displayName, ICommand command)
        {
            DisplayName = displayName;
            this.command = command;
        }

        /// <summary>An entry of the display name that runs the command with the parameter.</summary>
        public CommandViewModel(string displayName, ICommand command, object commandParameter)
            : this(displayName, command)
        {
            this.commandParameter = commandParameter;
        }

        /// <summary>A submenu entry of the display name that holds the commands.</summary>
        /// <summary>
        /// A command whose item is shown and enabled as the owner says; the owner's name is the item's name.
        /// </summary>
        public CommandViewModel(PelreLin.DranoVel.UIFramework.Modules.Bar.IBarVisibleModel owner, ICommand command)
            : this((owner as UIViewModelBase)?.DisplayName, command)
        {
            Owner = owner;
            IsEnabled = owner.IsEnabled;
            if (owner is System.ComponentModel.INotifyPropertyChanged notify)
            {
                notify.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "IsEnabled")
                    {
                        IsEnabled = owner.IsEnabled;
                    }
                };
            }
        }

        /// <summary>An entry named by the owner (a language, a bar group item, a panel), run with the parameter (182's shell).</summary>
        public CommandViewModel(IDisplayModel owner, ICommand command, object commandParameter)
            : this(owner?.DisplayName, command, commandParameter)
        {
            Owner = owner;
        }

        public CommandViewModel(string displayName, IList<ICommandModel> commands)
        {
            DisplayName = displayName;
            Commands = commands;
        }

        public ICommand Command
        {
            get { return command; }
            set { Set(ref command, value); }
        }

        public object CommandParameter
        {
            get { return commandParameter; }
            set { Set(ref commandParameter, value); }
        }

        public KeyGesture KeyGesture
        {
            get { return keyGesture; }
            set { Set(ref keyGesture, value); }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set { Set(ref isEnabled, value); }
        }

        public object ToolTip
        {
            get { return toolTip; }
            set { Set(ref toolTip, value); }
        }

        public object Owner { get; set; }

        public ICommandExtension Extension { get; set; }

        public IList<ICommandModel> Commands { get; set; }

        public bool IsSubItem { get; set; }

        public bool IsSeparator { get; set; }

        public bool IsToolbarItem { get; set; }

        /// <summary>Whether the entry is shown; a handler hides what cannot run for the selection.</summary>
        public bool IsVisible
        {
            get { return isVisible; }
            set { Set(ref isVisible, value); }
        }

        private bool isVisible = true;
    }
}
