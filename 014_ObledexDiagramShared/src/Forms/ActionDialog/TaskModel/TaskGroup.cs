/*
 * Groups task items under a name and rolls their per-item IsActive and Result flags up into
 * tri-state group values. Items are hooked as they are added to TaskItemList. Any item's IsActive
 * or Result change is re-raised as the group's own property change, so bindings on the group stay
 * current.
 */
using SolsaVel.Common.Interface;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using DevExpress.XtraEditors.Filtering;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace Obledex.Diagram.Shared.Forms.ActionDialog.TaskModel
{
    public sealed class TaskGroup : PropertyObservable
    {
        #region Ctor

        public TaskGroup(string name)
        {
            Name = name;
            TaskItemList = new BindingListEx<TaskItem>();

            // The handler is subscribed in the constructor, so every item added afterwards gets
            // its PropertyChanged handler attached.
            TaskItemList.ListChanged += this.TaskItemList_ListChanged;
        }
        #endregion Ctor

        #region Public Prop.

        public string Name { get; set; }

        public BindingListEx<TaskItem> TaskItemList { get; }

        /// <summary>
        /// <para>AND request, related to user's choice (perform/skip the task)</para>
        /// </summary>
        public bool? IsActive
        {
            get
            {
                Func<TaskItem, bool?> func = (x) => x.IsActive;

                // All is true on an empty list, so a group with no items reports true. Mixed
                // items, such as one true and one false, give null.
                if (TaskItemList.All(x => func(x) == true))
                {
                    return true;
                }
                if (TaskItemList.All(x => func(x) == false))
                {
                    return false;
                }
                return null;
            }
            set
            {
                // A null value leaves every item unchanged but still raises the change
                // notification.
                if (value != null)
                {
                    TaskItemList.ToList().ForEach(x => { x.IsActive = value; });
                }

                OnPropertyChanged(nameof(IsActive));
            }
        }

        /// <summary>
        /// <para>user's choice(perform/skip) AND Execution Task</para>
        /// </summary>
        public bool? Result
        {
            get
            {
                // Items with no result yet are ignored, and if none has a result the group is
                // null. For example, true, null, false gives false, and true, null gives true.
                if (TaskItemList.Count(x => x.Result.HasValue) != 0)
                {
                    if (TaskItemList.Where(x => x.Result.HasValue).All(x => x.Result.Value))
                    {
                        return true;
                    }
                    if (TaskItemList.Where(x => x.Result.HasValue).Any(x => !x.Result.Value))
                    {
                        return false;
                    }
                    return null;
                }
                return null;
            }
        }
        #endregion Public Prop.

        #region Private Function

        private void TaskItemList_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            if (e.ListChangedType == System.ComponentModel.ListChangedType.ItemAdded)
            {
                // NewIndex points at the item just inserted, which is read back from the list so
                // the handler can be attached to it.
                var newItem = (this.TaskItemList[e.NewIndex]);
                newItem.PropertyChanged += TaskItem_PropertyChanged;
            }
        }

        private void TaskItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(TaskItem.IsActive))
            {
                OnPropertyChanged(nameof(IsActive));
            }
            else if (e.PropertyName == nameof(TaskItem.Result))
            {
                OnPropertyChanged(nameof(Result));
            }
        }
        #endregion
    }
}
