using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// The action settings dialog of a step: it edits a copy of the step's action list (add,
    /// insert, delete rows); OK writes the changes back to the step through its undo manager,
    /// Cancel drops them.
    /// </summary>
    public class ActionEditorViewModel : ViewModelBase
    {
        private readonly StepViewModel step;
        private ActionAdapterItem selectedItem;

        public ActionEditorViewModel(StepViewModel step, ActionManager actionManager, List<ActionQualifier> qualifiers)
        {
            this.step = step;
            ActionManager = actionManager;
            Qualifiers = qualifiers ?? new List<ActionQualifier>();
            Items = new ObservableCollection<ActionAdapterItem>(step.ActionItems);
            OkCommand = DelegateCommandFactory.Create(Ok);
            CancelCommand = DelegateCommandFactory.Create(() => CancelClick?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler OkClick;

        public event EventHandler CancelClick;

        /// <summary>The POU's actions the rows may name.</summary>
        public ActionManager ActionManager { get; }

        /// <summary>The qualifiers offered.</summary>
        public List<ActionQualifier> Qualifiers { get; }

        /// <summary>The rows as edited.</summary>
        public ObservableCollection<ActionAdapterItem> Items { get; }

        public ActionAdapterItem SelectedItem
        {
            get => selectedItem;
            set => SetProperty(ref selectedItem, value, "SelectedItem");
        }

        /// <summary>Makes the row of a POU action with its qualifier and time (set by the canvas).</summary>
        public Func<SfcAction, ActionQualifier, int?, ActionAdapterItem> GetActionAdapterItem { get; set; }

        /// <summary>Selects every row (set by the view).</summary>
        public Action SelectAll { get; set; }

        public ICommand OkCommand { get; }

        public ICommand CancelCommand { get; }

        public void Add()
        {
            var item = new ActionAdapterItem();
            Items.Add(item);
            SelectedItem = item;
        }

        public bool CanInsert() => SelectedItem != null;

        /// <summary>A new row before the selected one.</summary>
        public void Insert()
        {
            if (!CanInsert()) return;
            var item = new ActionAdapterItem();
            Items.Insert(Items.IndexOf(SelectedItem), item);
            SelectedItem = item;
        }

        public bool CanDelete() => SelectedItem != null;

        public void Delete()
        {
            if (!CanDelete()) return;
            Items.Remove(SelectedItem);
            SelectedItem = null;
        }

        /// <summary>Rows gone are removed from the step, new rows added at their place.</summary>
        private void Ok()
        {
            foreach (var item in step.ActionItems.Except(Items).ToList())
            {
                step.RemoveActionItem(item);
            }

            for (int i = 0; i < Items.Count; i++)
            {
                var item = Items[i];
                if (step.ActionItems.Contains(item) || string.IsNullOrEmpty(item.Name)) continue;
                if (step.undoActionManager != null)
                {
                    step.undoActionManager.RecordAction(new AddSFCActionItemUndoableAction(step, item, i));
                }
                else
                {
                    step.AddItem(item, i);
                }
            }
            OkClick?.Invoke(this, EventArgs.Empty);
        }
    }
}
