/*
 * Backs a dialog for picking one unassigned POU to attach to a task. The view binds to POUList and
 * SelectedItem. The add command wraps the selection in a new PouInstance for the given task,
 * records an undoable assignment against the task manager's current item, and then raises
 * AddPOUInstance so the owner can react. The cancel command only raises Cancel, so closing the
 * dialog is left to subscribers.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Undo;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Task
{
    public class AddPOUInstanceViewModel : ViewModelBase
    {
        #region public events
        /// <summary>
        /// Occurs when cancel button clickd.
        /// </summary>
        public event Action Cancel;

        /// <summary>
        /// Occurs when AddPOUInstance button clicked.
        /// </summary>
        public event Action<PouInstance> AddPOUInstance;
        #endregion

        #region public commands
        private ICommand cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                // Created on first read and cached, so every binding gets the same command
                // instance; the second argument keeps it executable at all times.
                return cancelCommand
                   ?? (cancelCommand = DelegateCommandFactory.Create(OnCancel, true));
            }
        }

        private ICommand addPOUInstanceCommand;
        public ICommand AddPOUInstanceCommand
        {
            get
            {
                return addPOUInstanceCommand
                   ?? (addPOUInstanceCommand = DelegateCommandFactory.Create(OnAddPOUInstance, true));
            }
        }
        #endregion

        #region private members
        private IecTask parentTask;
        private int selectedIndex;
        private object taskManagerCurrentItem;
        private object selectedItem;
        private bool? canAddTask;
        private ObservableCollection<UnassignedPOU> pouList = new ObservableCollection<UnassignedPOU>();
        private ObservableCollection<UnassignedPOU> unassignedPOUList;
        private UndoableActionManager undoActionManager;
        #endregion

        /// <summary>
        /// Constructor for the AddPOUInstanceViewModel.
        /// </summary>
        public AddPOUInstanceViewModel(ObservableCollection<UnassignedPOU> unassignedPOUList,
            ObservableCollection<UnassignedPOU> filteredPOUList, 
            object currentItem, 
            IecTask parentTask, 
            bool? canAddTask,
            UndoableActionManager undoActionManager)
        {
            this.unassignedPOUList = unassignedPOUList;
            this.parentTask = parentTask;
            this.canAddTask = canAddTask;
            this.taskManagerCurrentItem = currentItem;
            // Replaces the empty collection from the field initializer, so POUList exposes the
            // caller's filtered collection itself rather than a copy.
            this.pouList = filteredPOUList;
            this.undoActionManager = undoActionManager; 
        }

        private void OnCancel()
        {
            // Skips raising the event when nobody has subscribed.
            if (Cancel != null)
            {
                Cancel();
            }
        }

        private void OnAddPOUInstance()
        {
            // Does nothing if nothing is selected, because the OK command can
            // always execute.
            UnassignedPOU selectedPOU = this.selectedItem as UnassignedPOU;
            if (selectedPOU == null)
            {
                return;
            }
            PouInstance pouInstance = new PouInstance(selectedPOU.POUBase, parentTask);
            // The undo record is written before subscribers are notified, so the assignment is
            // already undoable by the time AddPOUInstance handlers run.
            undoActionManager.RecordAction(new AssignPOUInstanceUndoableAction(pouInstance, taskManagerCurrentItem));
            if (AddPOUInstance != null)
            {
                AddPOUInstance(pouInstance);
            }
        }

        #region public properties
        public int SelectedIndex
        {
            get
            {
                return selectedIndex;
            }
            set
            {
                SetProperty(ref selectedIndex, value, () => SelectedIndex);
            }
        }

        public object SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                // OnAddPOUInstance later reads this field and ignores any value that is not an
                // UnassignedPOU, including null.
                SetProperty(ref selectedItem, value, () => SelectedItem);
            }
        }

        public ObservableCollection<UnassignedPOU> POUList { get { return pouList; } }
        #endregion
    }
}
