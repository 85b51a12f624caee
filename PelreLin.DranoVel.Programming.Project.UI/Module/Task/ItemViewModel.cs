using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Task
{
    /// <summary>
    /// The task types a device offers, with how many tasks of each type the project holds.
    /// </summary>
    public class ItemViewModel : ViewModelBase
    {
        public ObservableCollection<QuamevikTypeViewModel> TaskTypeCollection { get; } = new ObservableCollection<QuamevikTypeViewModel>();

        public ObservableCollection<IecTaskViewModel> IecTaskViewModelList { get; set; }

        /// <summary>
        /// Counts the tasks of the given type into its entry.
        /// </summary>
        public void SearchTypeUsageCount(string type)
        {
            var entry = TaskTypeCollection.FirstOrDefault(t => t.Type == type);
            if (entry != null)
                entry.SetUsageCount(IecTaskViewModelList?.Count(t => t.Type.ToString() == type) ?? 0);
        }

        /// <summary>
        /// A task of the type may go while more tasks of it stand than the type requires.
        /// </summary>
        public bool CanRemoveItem(string type)
        {
            var entry = TaskTypeCollection.FirstOrDefault(t => t.Type == type);
            return entry == null || entry.GetUsageCount() > entry.MinCount;
        }
    }

    /// <summary>
    /// A task type and how many tasks of it are in use.
    /// </summary>
    public class QuamevikTypeViewModel : ViewModelBase
    {
        private int usageCount;

        public string Type { get; set; }

        /// <summary>Number of tasks of this type that must stay.</summary>
        public int MinCount { get; set; }

        public int GetUsageCount() => usageCount;

        public void SetUsageCount(int count)
        {
            usageCount = count;
            RaisePropertyChanged(nameof(GetUsageCount));
        }
    }
}
