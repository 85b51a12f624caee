using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Programming.Project.Instance;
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

        /// <summary>The period of the Motion task; the Motion watchdogs are multiples of it.</summary>
        public Interval MotionTaskPeriod { get; set; }

        /// <summary>
        /// The task types of the motion controller: Cyclic tasks (at most 3, one per priority) with
        /// periods of 1 to 100 ms, one Motion task, one MotionMonitoring task, Event and MASTER tasks.
        /// </summary>
        public void InitialCollection()
        {
            TaskTypeCollection.Clear();
            TaskTypeCollection.Add(new QuamevikTypeViewModel { Type = nameof(TaskMode.Cyclic), MaxCount = 3, PeriodList = Periods("ms", 1, 2, 4, 8, 10, 20, 50, 100), IntervalIndex = 3, WatchDogIndex = 0, PriorityIndex = 0,
                CyclicTask = new ObservableCollection<QuamevikPriorityViewModel>(Enumerable.Range(1, 3).Select(i => new QuamevikPriorityViewModel { PriorityName = i.ToString(), PriorityKey = "Cyclic_" + i })) });
            TaskTypeCollection.Add(new QuamevikTypeViewModel { Type = nameof(TaskMode.Motion), PeriodList = Periods("ms", 1, 2, 4), IntervalIndex = 0, WatchDogIndex = 0, MaxCount = 1, CanDelete = false });
            TaskTypeCollection.Add(new QuamevikTypeViewModel { Type = nameof(TaskMode.MotionMonitoring), PeriodList = Periods("ms", 10), IntervalIndex = 0, WatchDogIndex = -1, MaxCount = 1, CanDetect = true });
            TaskTypeCollection.Add(new QuamevikTypeViewModel { Type = nameof(TaskMode.Event), MaxCount = 1, CanEditTimeout = false });
            TaskTypeCollection.Add(new QuamevikTypeViewModel { Type = nameof(TaskMode.MASTER), MaxCount = 1, MinCount = 1, CanDelete = false, CanEditTimeout = false });
        }

        private static ObservableCollection<Interval> Periods(string unit, params double[] times)
        {
            return new ObservableCollection<Interval>(times.Select(t => new Interval { Time = t, TimeUnit = unit }));
        }

        /// <summary>The priorities a task of the type may take (null for types without priorities).</summary>
        public ObservableCollection<QuamevikPriorityViewModel> GetBindingData(string type)
        {
            return TaskTypeCollection.FirstOrDefault(t => t.Type == type)?.CyclicTask;
        }

        /// <summary>The watchdog times allowed for a period: 1 to 10 times the period.</summary>
        public ObservableCollection<WatchDog> SetWatchDogData(Interval interval)
        {
            if (interval == null)
                return null;
            return new ObservableCollection<WatchDog>(Enumerable.Range(1, 10).Select(i => new WatchDog { Time = interval.Time * i, TimeUnit = interval.TimeUnit }));
        }

        /// <summary>Position of a period time in the Motion periods.</summary>
        public bool GetIntervalItemIndex(double time, out int index)
        {
            var list = TaskTypeCollection.FirstOrDefault(t => t.Type == nameof(TaskMode.Motion))?.PeriodList;
            index = list == null ? -1 : list.ToList().FindIndex(i => i.Time == time);
            return index >= 0;
        }

        /// <summary>The first name "type_N" that no task holds yet.</summary>
        public string GetDefaultName(string type)
        {
            return GetNewName(type + "_0");
        }

        /// <summary>The name of a pasted copy: "name_Copy", numbered when taken.</summary>
        public string GetDefaultNameByCopy(string type, string name)
        {
            return GetNewName((name ?? type) + "_Copy");
        }

        /// <summary>The name itself when free, else the name with the first free number behind it.</summary>
        public string GetNewName(string name)
        {
            bool taken(string n) => IecTaskViewModelList != null && IecTaskViewModelList.Any(t => t.Name == n);
            if (!taken(name))
                return name;
            string stem = name.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9').TrimEnd('_');
            int i = 1;
            while (taken(stem + "_" + i))
                i++;
            return stem + "_" + i;
        }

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

        /// <summary>Number of tasks of this type that may stand (0: any number).</summary>
        public int MaxCount { get; set; }

        public ObservableCollection<Interval> PeriodList { get; set; }

        /// <summary>The priorities of a Cyclic task; null for other types.</summary>
        public ObservableCollection<QuamevikPriorityViewModel> CyclicTask { get; set; }

        public int IntervalIndex { get; set; }

        public int WatchDogIndex { get; set; }

        public int PriorityIndex { get; set; }

        public int DetectIndex { get; set; }

        public bool CanDelete { get; set; } = true;

        public bool CanDetect { get; set; }

        public bool CanEditTimeout { get; set; } = true;

        /// <summary>Another task of this type may still be added.</summary>
        public bool IsVisable => MaxCount == 0 || usageCount < MaxCount;

        public void AddUsageCount() => SetUsageCount(usageCount + 1);

        public void ClearUsageCount() => SetUsageCount(0);

        public int GetUsageCount() => usageCount;

        public void SetUsageCount(int count)
        {
            usageCount = count;
            RaisePropertyChanged(nameof(GetUsageCount));
        }
    }
}
