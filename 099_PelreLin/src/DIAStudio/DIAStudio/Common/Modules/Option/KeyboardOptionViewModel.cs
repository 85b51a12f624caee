/*
 * Backs the keyboard-shortcut options page. Each command from the command manager that allows its
 * gesture to change is wrapped in a CommandTemp holding an editable KeyGesture, and these are
 * grouped by GroupKey into Categories. Assign and remove edit only the CommandTemp gestures and
 * record each touched temp; SaveChanges later writes the recorded gestures back to the commands.
 * Whenever AssignedCommandKeyGesture changes, the commands already holding that gesture are
 * gathered into SameKeyGestureCommands. Assigning the gesture to the selected command then strips
 * it from those others.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;
using System.Xml.Linq;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DIAStudio.DIAStudio.Common.Modules.Option
{
    public class KeyboardOptionViewModel : ViewModelBase
    {
        #region Field

        private ICommandManager commandManager;
        /// <summary>
        /// Temps edited since the last SaveChanges; AddEditCommandTemp keeps each one listed once,
        /// and SaveChanges empties the list.
        /// </summary>
        private List<CommandTemp> editCommandTemp = new List<CommandTemp>();
        /// <summary>
        /// Built once in the constructor and read by CategoryCommands.
        /// </summary>
        private Dictionary<CategoriesTemp, List<CommandTemp>> commandCategories;
        /// <summary>
        /// Every editable temp, the pool searched for commands that share a gesture.
        /// </summary>
        private List<CommandTemp> commandTemps;

        private ObservableCollection<KeyGesture> selectedCommandKeyGestures;
        private ICommand keyGestureRemoveCommand;
        private ICommand keyGestureAssignCommand;
        private ObservableCollection<CommandTemp> sameKeyGestureCommands;

        #endregion Field

        #region ViewModelInfo

        public string PageName { get { return "SET_HOTKEY"; } }

        public string PagePath { get { return "SET_ENVIRONMENT"; } }

        public IEnumerable<CommandBases> Commands
        {
            // Only entries of type CommandBases are kept from the manager's command list.
            get { return commandManager.Commands.OfType<CommandBases>(); }
        }

        #endregion ViewModelInfo

        #region Categorys

        public CategoriesTemp SelectCategory
        {
            get { return GetProperty(() => SelectCategory); }
            set
            {
                SetProperty(() => SelectCategory, value);
                // CategoryCommands is computed from SelectCategory, so the view is told to re-read
                // it whenever the selection changes.
                RaisePropertyChanged(() => CategoryCommands);
            }
        }

        public ObservableCollection<CategoriesTemp> Categories { get; }

        public ObservableCollection<CommandTemp> CategoryCommands
        {
            get
            {
                if (SelectCategory == null || !commandCategories.ContainsKey(SelectCategory)) { return null; }
                // A new collection is built on every read; it is null when no category is selected
                // or the selection has no entry.
                return new ObservableCollection<CommandTemp>(commandCategories[SelectCategory]);
            }
        }

        #endregion Categorys

        public ObservableCollection<CommandTemp> SameKeyGestureCommands
        {
            get { return GetProperty(() => SameKeyGestureCommands); }
            set { SetProperty(() => SameKeyGestureCommands, value); }
        }

        public CommandTemp SelectedCommand
        {
            get { return GetProperty(() => SelectedCommand); }
            set { SetProperty(() => SelectedCommand, value); }
        }

        public KeyGesture SelectedCommandKeyGesture
        {
            get { return GetProperty(() => SelectedCommandKeyGesture); }
            set { SetProperty(() => SelectedCommandKeyGesture, value); }
        }

        public KeyGesture AssignedCommandKeyGesture
        {
            get { return GetProperty(() => AssignedCommandKeyGesture); }
            // OnAssignedKeyGestureChanged runs on each set, so the conflict list follows the
            // gesture being typed.
            set { SetProperty(() => AssignedCommandKeyGesture, value, OnAssignedKeyGestureChanged); }
        }

        public ICommand KeyGestureRemoveCommand
        {
            get
            {
                // Created on first access and cached, so bindings always get the same command
                // instance.
                return keyGestureRemoveCommand ?? (keyGestureRemoveCommand = DelegateCommandFactory.Create(
                  OnKeyGestureRemoved, CanExecuteKeyGestureRemoved));
            }
        }

        public ICommand KeyGestureAssignCommand
        {
            get
            {
                return keyGestureAssignCommand ?? (keyGestureAssignCommand = DelegateCommandFactory.Create(
                  OnKeyGestureAssigned, CanExecuteKeyGestureAssigned));
            }
        }

        [ImportingConstructor]
        public KeyboardOptionViewModel(ICommandManager commandManager)
        {
            this.commandManager = commandManager;
            // Categories must exist before GetCategories runs, because GetCategories clears and
            // refills it; commandTemps must be built before it is grouped.
            Categories = new ObservableCollection<CategoriesTemp>();
            commandTemps = ChangeToCommandTemp(Commands);
            commandCategories = GetCategories(commandTemps);
        }

        #region Method
        public void SaveChanges()
        {
            if (editCommandTemp.Count > 0)
            {
                foreach (var temp in editCommandTemp)
                {
                    // An empty MultiKeyGesture is saved as null, and a non-empty one is saved as a
                    // new MultiKeyGesture built from its gestures. The cast means every edited
                    // command must be a CommandViewModel.
                    if (temp.KeyGesture is MultiKeyGesture)
                    {
                        var multiKeyGesture = temp.KeyGesture as MultiKeyGesture;

                        if (multiKeyGesture.KeyGestures.Count > 0)
                        {
                            ((CommandViewModel)temp.Command).KeyGesture = new MultiKeyGesture(multiKeyGesture.KeyGestures);
                        }
                        else
                        {
                            ((CommandViewModel)temp.Command).KeyGesture = null;
                        }
                    }
                    else
                    {
                        ((CommandViewModel)temp.Command).KeyGesture = temp.KeyGesture;
                    }
                }
                editCommandTemp.Clear();
            }
        }

        private void AddEditCommandTemp(CommandTemp commandTemp)
        {
            if (!editCommandTemp.Contains(commandTemp))
            {
                editCommandTemp.Add(commandTemp);
            }
        }

        #endregion Method

        #region Logic

        /// <summary>
        /// A MultiKeyGesture is changed on a copy, and the temp is set to null once its last gesture
        /// is gone. A plain gesture is cleared only if it matches. The temp is recorded as edited
        /// even when nothing matched.
        /// </summary>
        public void RemoveKeyGesture(CommandTemp commandTemp, KeyGesture keygesture)
        {
            if (commandTemp.KeyGesture != null)
            {
                if (commandTemp.KeyGesture is MultiKeyGesture)
                {
                    // A new MultiKeyGesture is built from the old one's gestures and becomes the
                    // temp's gesture before the removal is applied to it.
                    var commandGesture = new MultiKeyGesture((commandTemp.KeyGesture as MultiKeyGesture).KeyGestures);
                    commandTemp.KeyGesture = commandGesture;
                    commandGesture.RemoveKeyGesture(keygesture);
                    if (commandGesture.KeyGestures.Count <= 0)
                    {
                        commandTemp.KeyGesture = null;
                    }
                }
                else if (commandTemp.KeyGesture.IsHaveKeyGesture(keygesture))
                {
                    commandTemp.KeyGesture = null;
                }

                // Temps whose gesture is already null are neither changed nor recorded.
                AddEditCommandTemp(commandTemp);
            }
        }

        public void AssignKeyGesture(CommandTemp commandTemp, KeyGesture keygesture)
        {
            if (commandTemp.KeyGesture != null)
            {
                if (commandTemp.KeyGesture is MultiKeyGesture)
                {
                    var commandGesture = commandTemp.KeyGesture as MultiKeyGesture;
                    // A gesture the command already holds is not added twice. A new one is
                    // inserted at index 0, ahead of the existing gestures.
                    if (commandGesture.KeyGestures.FirstOrDefault(item => item.IsHaveKeyGesture(keygesture)) == null)
                    {
                        var keyGestures = new List<KeyGesture>(commandGesture.KeyGestures);
                        keyGestures.Insert(0, keygesture);
                        MultiKeyGesture multiKeyGestures = new MultiKeyGesture(keyGestures);
                        commandTemp.KeyGesture = multiKeyGestures;
                    }
                }
                else if(!commandTemp.KeyGesture.IsHaveKeyGesture(keygesture))
                {
                    // A single gesture becomes a two-entry MultiKeyGesture with the old gesture
                    // first; for example, Ctrl+S plus Ctrl+Shift+S gives {Ctrl+S, Ctrl+Shift+S}.
                    commandTemp.KeyGesture = new MultiKeyGesture(new List<KeyGesture>() { commandTemp.KeyGesture, keygesture });
                }
            }
            else if (keygesture is MultiKeyGesture)
            {
                commandTemp.KeyGesture = keygesture;
            }
            else
            {
                // With no current gesture, a plain gesture is wrapped so the temp always ends up
                // holding a MultiKeyGesture.
                commandTemp.KeyGesture = new MultiKeyGesture(new KeyGesture[] { keygesture });
            }

            AddEditCommandTemp(commandTemp);
            // Runs even when the gesture was already present, so any other command holding it
            // loses it and is recorded as edited.
            RemoveSameKeyGestureCommand(SameKeyGestureCommands, keygesture);
        }

        private void RemoveSameKeyGestureCommand(IEnumerable<CommandTemp> commandTemps, KeyGesture keygesture)
        {
            foreach (var commandTemp in commandTemps)
            {
                // Skips SelectedCommand, not the commandTemp argument; OnKeyGestureAssigned passes
                // SelectedCommand, so the two are the same there.
                if (commandTemp != SelectedCommand)
                {
                    RemoveKeyGesture(commandTemp, keygesture);
                }
            }
        }

        protected void OnKeyGestureRemoved()
        {
            RemoveKeyGesture(SelectedCommand, SelectedCommandKeyGesture);
            // Raising SelectedCommand makes bindings re-read its gesture, and the conflict list is
            // then rebuilt from the new state.
            RaisePropertyChanged(() => SelectedCommand);
            OnAssignedKeyGestureChanged();
        }

        protected bool CanExecuteKeyGestureRemoved()
        {
            bool bValue = false;
            if (SelectedCommandKeyGesture != null)
            {
                if (SelectedCommandKeyGesture is MultiKeyGesture)
                {
                    var keygestureColection = SelectedCommandKeyGesture as MultiKeyGesture;
                    // An empty MultiKeyGesture has nothing to remove, so the command stays
                    // disabled.
                    if (keygestureColection.KeyGestures.Count > 0)
                    {
                        bValue = true;
                    }
                }
                else
                {
                    bValue = true;
                }
            }

            return bValue;
        }

        protected void OnKeyGestureAssigned()
        {
            AssignKeyGesture(SelectedCommand, AssignedCommandKeyGesture);
            RaisePropertyChanged(() => SelectedCommand);
            OnAssignedKeyGestureChanged();
        }

        protected bool CanExecuteKeyGestureAssigned()
        {
            bool bValue = false;
            // Both a gesture and a target command are needed before AssignKeyGesture can run.
            if (AssignedCommandKeyGesture != null &&
                SelectedCommand != null)
            {
                bValue = true;
            }

            return bValue;
        }

        protected void OnAssignedKeyGestureChanged()
        {
            var commands = GetSameKeyGestureCommand(commandTemps, AssignedCommandKeyGesture);
            // A null gesture gives a null list rather than an empty one.
            SameKeyGestureCommands = commands == null ? null : new ObservableCollection<CommandTemp>(commands);
        }
        #endregion Logic

        private Dictionary<CategoriesTemp, List<CommandTemp>> GetCategories(IEnumerable<CommandTemp> commandTemps)
        {
            Dictionary<CategoriesTemp, List<CommandTemp>> commandCategories = new Dictionary<CategoriesTemp, List<CommandTemp>>();
            // Categories is emptied first so it ends up matching the dictionary being built.
            Categories.Clear();

            foreach (var commandTemp in commandTemps)
            {
                var groupKey = commandTemp.Command.GroupKey;
                // Keys are matched on their Key value with a linear scan. For example, commands
                // with GroupKey A, B, A give Categories [A, B], and A holds two commands.
                var categories = commandCategories.Keys.Where(x => x.Key.Equals(groupKey));

                if (categories.Any())
                {
                    foreach (CategoriesTemp category in categories)
                    {
                        commandCategories[category].Add(commandTemp);
                    }
                }
                else
                {
                    CategoriesTemp categoriesTemp = new CategoriesTemp(groupKey);
                    commandCategories.Add(categoriesTemp, new List<CommandTemp>() { commandTemp });
                    // Categories keeps the order in which each GroupKey first appears.
                    Categories.Add(categoriesTemp);
                }
            }
            return commandCategories;
        }

        public List<CommandTemp> ChangeToCommandTemp(IEnumerable<CommandBases> commands)
        {
            List<CommandTemp> commandTemps = new List<CommandTemp>();

            foreach (CommandBases command in commands)
            {
                // Commands that do not allow their gesture to be changed never get a temp, so they
                // never show up on the page or in conflict lists.
                if (command.IsCanChangeKeyGesture)
                {
                    commandTemps.Add(new CommandTemp(command));
                }
            }

            return commandTemps;
        }

        public IEnumerable<CommandTemp> GetSameKeyGestureCommand(IEnumerable<CommandTemp> commands, KeyGesture keygesture)
        {
            // A null gesture matches nothing, and null is returned instead of an empty list.
            if (keygesture == null)
            {
                return null;
            }

            List<CommandTemp> sameKeyGestureCommands = new List<CommandTemp>();
            foreach (CommandTemp commandTemp in commands)
            {
                if (commandTemp.KeyGesture != null)
                {
                    if (commandTemp.KeyGesture is MultiKeyGesture)
                    {
                        foreach (var gesture in (commandTemp.KeyGesture as MultiKeyGesture).KeyGestures)
                        {
                            if (gesture.IsHaveKeyGesture(keygesture))
                            {
                                // A command is added once for each of its gestures that matches.
                                sameKeyGestureCommands.Add(commandTemp);
                            }
                        }
                    }
                    else if (commandTemp.KeyGesture.IsHaveKeyGesture(keygesture))
                    {
                        sameKeyGestureCommands.Add(commandTemp);
                    }
                }
            }

            return sameKeyGestureCommands;
        }

        public void AppendXml(XElement source)
        {
            // Goes through the static UIFrameworkManager.CommandManager, not the injected
            // commandManager field.
            UIFrameworkManager.CommandManager.AppendXml(source);
        }

        public void LoadXml(XElement source)
        {
            UIFrameworkManager.CommandManager.LoadXml(source);
        }
    }

    /// <summary>
    /// Editable copy of one command's gesture; changes stay here until SaveChanges writes them
    /// back.
    /// </summary>
    public class CommandTemp
    {
        public KeyGesture KeyGesture { get; set; }

        public CommandBases Command { get; protected set; }

        public CommandTemp(CommandBases command)
        {
            Command = command;
            // Takes the gesture as the command holds it at construction; the cast requires the
            // command to be a CommandViewModel.
            KeyGesture = ((CommandViewModel)Command).KeyGesture;
        }
    }

    /// <summary>
    /// Category entry keyed by a command GroupKey; Key is a member of UIViewModelBase.
    /// </summary>
    public class CategoriesTemp : UIViewModelBase
    {
        public CategoriesTemp(string key)
        {
            Key = key;
        }
    }
}
