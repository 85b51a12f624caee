/*
 * Holds one IEC task row of a task editor: the task's name, period, watchdog, priority and detect
 * settings are exposed as bindable properties, and each change is written into the wrapped
 * iecTask. Choice lists and default indexes come from ItemData.TaskTypeCollection, looked up by
 * the task's Type string. UpdateLayout and UpdateItemSource fill those lists and selections in
 * different ways for Motion, Cyclic and MotionMonitoring tasks. Setters record undoable actions
 * through UndoActionManager unless IsExecuteUndoRedo is set, so replaying an action records
 * nothing new. For Motion and Cyclic tasks, selecting a period rebuilds the watchdog list, so the
 * period list must be in place before a watchdog is chosen.
 */
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Module.Task;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    /// <summary>
    /// Adds list-and-index selection state on top of IecTaskViewModel. Most "item source" members
    /// are typed object but are read back through as-casts to specific ObservableCollection types,
    /// so a list of any other type behaves like no list.
    /// </summary>
    public class QuamevikIecTaskViewModel : IecTaskViewModel
    {
        #region property
        /// <summary>
        /// Set at construction and copied by the copy constructor. The Name setter calls it through
        /// CheckNameVaild, and when it returns true the name is replaced with ItemData.GetNewName.
        /// </summary>
        public Func<string, bool> CheckNameDuplicated { get; set; }
        public bool IsInitialSettingName { get; set; }
        private IParameterItem parameter;

        /// <summary>
        /// While true, assigning CanDetect leaves DetectIndex alone. The copy constructor sets it
        /// to false, so there CanDetect also resyncs DetectIndex from iecTask.Detect.
        /// </summary>
        public bool IsInitial
        {
            get { return isInitial; }
            set { isInitial = value; }
        }

        /// <summary>
        /// Read everywhere as ObservableCollection&lt;Interval&gt;. SearchIntervalIndex, the undo
        /// lookup in IntervalSelectItem and UpdateLayout all depend on that cast.
        /// </summary>
        private object intervalItemSource;

        /// <summary>
        /// A value of -1 means no period is selected. Both constructors start from -1.
        /// </summary>
        private int intervalSelectIndex;

        private Interval intervalSelectItem;
        
        private Interval intervalEditValue;

        private object watchDogItemSource;

        /// <summary>
        /// Typed object because the two setter branches store different things. For
        /// MotionMonitoring it holds the clamped double, and for other types it holds the WatchDog
        /// taken from the list.
        /// </summary>
        private object watchDogSelectItem;

        private int watchDogSelectIndex;

        /// <summary>
        /// Read as ObservableCollection&lt;QuamevikPriorityViewModel&gt; by all of the priority
        /// lookups.
        /// </summary>
        private object priorityItemSource;

        private int prioritySelectIndex;

        private QuamevikPriorityViewModel prioritySelectItem;

        private int detectIndex;

        private bool isInitial;

        private bool canDelete;

        private bool canDetect;

        private bool canEditTimeout;

        /// <summary>
        /// Created fresh for every instance, copies included, so a copy never shares its source's
        /// Guid.
        /// </summary>
        private Guid guid;

        private string name;

        /// <summary>
        /// Display text for the priority. PrioritySelectItem writes PriorityKey into it and then
        /// PriorityName, so once that setter has run it holds the name.
        /// </summary>
        private string priorityView;

        private bool canDropDown;

        private DetectTypeData detect;

        /// <summary>
        /// Choices for Detect. Load and UpdateLayout pick from this list by position, using the
        /// integer detect value as the index, so the order of entries decides which mode each
        /// stored value selects.
        /// </summary>
        private ObservableCollection<DetectTypeData> selectedDetectMode;

        /// <summary>
        /// The model name is written at once, but the name field is assigned here only when no undo
        /// action is recorded. A null value changes nothing, yet PropertyChanged is still raised.
        /// </summary>
        public override string Name {
            get
            {
                return name;
            }

            set
            {
                if (value != null && name != value)
                {
                    string newvalue = value;
                    if (!IsExecuteUndoRedo)
                    {
                        // During undo/redo replay the duplicate check is skipped, so the recorded
                        // name comes back unchanged. Otherwise a name reported as taken is swapped
                        // for ItemData.GetNewName's result before it is stored.
                        newvalue = CheckNameVaild(value);
                    }
                    if(newvalue != null && name != newvalue)
                    {
                        // The name goes into iecTask before the undo action is recorded, so the
                        // model already carries the new name even when the name field is left
                        // untouched.
                        iecTask.Name = newvalue;

                        if (UndoActionManager != null && IsEanbleUndoRedo && !IsExecuteUndoRedo)
                        {
                            UndoActionManager.RecordAction(new SetTaskNameUndoableAction(this, newvalue));
                        }
                        else
                        {
                            name = newvalue;
                        }
                    }
                }

                // This is raised even when the value was rejected or renamed. Bindings then
                // re-read Name and show the name that was actually kept.
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// PLC Function Info - Type View
        /// </summary>
        public string QuamevikTypeView
        {
            get
            {
                // The base property value is read first and kept as the fallback text.
                string nameDefault = base.GetProperty<string>(() => this.QuamevikTypeView);

                // Text is looked up by the LanguageKey of the Type enum member, or by the member
                // name. A null or empty result keeps the fallback.
                var ret = UIFrameworkManager.LanguageManager.GetString(GetEnumDescription(Type));
                if (!string.IsNullOrEmpty(ret))
                {
                    nameDefault = ret;
                }

                return nameDefault;
            }
        }

        /// <summary>
        /// Interval itemsource
        /// </summary>
        public object IntervalItemSource {
            set {
                // The list is compared by reference, so assigning the same list again raises
                // nothing.
                if (value != intervalItemSource)
                {
                    intervalItemSource = value;
                    RaisePropertyChanged("IntervalItemSource");
                }
            }
            get {
                return intervalItemSource;
            }
        }

        /// <summary>
        /// Interval edit value
        /// </summary>
        public Interval IntervalEditValue
        {
            get
            { return intervalEditValue; }
            set
            {
                if (intervalEditValue != value)
                {
                    intervalEditValue = value;

                    RaisePropertyChanged("IntervalEditValue");
                }
            }
        }

        /// <summary>
        /// Interval selected item
        /// </summary>
        public Interval IntervalSelectItem
        {
            get
            { return intervalSelectItem; }
            set
            {
                // A null value, or the item already selected, is ignored with no notification.
                if (intervalSelectItem != value && value != null)
                {
                    // The old index is captured before SearchIntervalIndex moves it. It is needed
                    // afterwards to fetch the previous Interval for the undo record.
                    int oldintervalSelectIndex = IntervalSelectIndex;

                    intervalSelectItem = value;
                    //Save new value
                    IecTask.Interval = intervalSelectItem;

                    // SearchIntervalIndex matches by Time. When no entry matches, it returns the
                    // current index unchanged.
                    IntervalSelectIndex = SearchIntervalIndex(value);

                    // For Motion and Cyclic tasks the watchdog choices depend on the period, so a
                    // new list is built from ItemData.SetWatchDogData for the chosen Interval.
                    if (Type.ToString() == Enum.GetName(typeof(TaskMode), TaskMode.Motion) || Type.ToString() == Enum.GetName(typeof(TaskMode), TaskMode.Cyclic))
                    {
                        if (value != null)
                        {
                            var oldwatchdogSelectIndex = WatchDogSelectIndex;
                            // With no watchdog list yet, the old watchdog position is treated as
                            // none, so nothing is carried into the new list.
                            if (WatchDogItemSource == null)
                            {
                                oldwatchdogSelectIndex = -1;
                                WatchDogSelectIndex = -1;
                            }


                            ObservableCollection<WatchDog> watchdogDataList = ItemData.SetWatchDogData(intervalSelectItem);
                            WatchDogItemSource = watchdogDataList;
                            // The previous selection is carried over by position, not by time. For
                            // example, if the old index was 2, the entry at index 2 of the rebuilt
                            // list is selected.
                            if (watchdogDataList != null && oldwatchdogSelectIndex != -1)
                            {

                                WatchDogSelectItem = watchdogDataList.ElementAt<WatchDog>(oldwatchdogSelectIndex);
                            }
                            else
                            {
                                // A Motion task with no watchdog selected first tries its stored
                                // watchdog, matched by time against the rebuilt list. When the
                                // task has no stored watchdog, the type's default WatchDogIndex is
                                // used.
                                if(Type.ToString() == Enum.GetName(typeof(TaskMode), TaskMode.Motion) && WatchDogSelectIndex == -1)
                                {
                                    if (iecTask.WatchDog != null)
                                    {
                                        int storedWatchdogIndex = GetWatchdogIndex(iecTask.WatchDog);
                                        if (storedWatchdogIndex != -1)
                                        {
                                            WatchDogSelectItem = watchdogDataList.ElementAt<WatchDog>(storedWatchdogIndex);
                                        }
                                    }
                                    else
                                    {
                                        // Only the first TaskTypeCollection entry whose Type
                                        // string matches is used.
                                        IEnumerable<QuamevikTypeViewModel> query = ItemData.TaskTypeCollection.Where(stu => stu.Type == Type.ToString());
                                        if (query.Count() > 0)
                                        {
                                            WatchDogSelectIndex = query.First().WatchDogIndex;
                                            WatchDogSelectItem = watchdogDataList.ElementAt<WatchDog>(WatchDogSelectIndex);
                                        }
                                    }
                                } 
                            }
                        }
                    }

                    //Record Undoable Action
                    if(Type.ToString() == Enum.GetName(typeof(TaskMode), TaskMode.Motion))
                    {
                        // Motion tasks record SetMotionTaskPeriodUndoableAction, taking the
                        // previous Interval from the current list at the old index.
                        if (UndoActionManager != null && !IsExecuteUndoRedo)
                        {
                            // If the old index lies beyond the list, or nothing was selected, the
                            // new index is used in its place.
                            if (oldintervalSelectIndex < 0 || (IntervalItemSource as ObservableCollection<Interval>).Count <= oldintervalSelectIndex)
                            {
                                oldintervalSelectIndex = IntervalSelectIndex;
                            }
                            // For example, with three periods and an old index of 5, the new index
                            // is used instead, so the recorded old and new values are the same
                            // Interval.
                            Interval oldvalue = (IntervalItemSource as ObservableCollection<Interval>)[oldintervalSelectIndex];

                            UndoActionManager.RecordAction(new SetMotionTaskPeriodUndoableAction(this, value, oldvalue));
                        }
                    } else {
                        // Other task types record the change only when a period was selected
                        // before. The first selection made during setup, when the old index is
                        // still -1, therefore leaves no undo entry.
                        if (UndoActionManager != null && oldintervalSelectIndex != -1 && !IsExecuteUndoRedo)
                        {
                            if (Type.ToString() != Enum.GetName(typeof(TaskMode), TaskMode.Motion))
                            {
                                // The same out-of-range fallback as for Motion: the new index
                                // replaces an old index that lies past the end of the list.
                                if ((IntervalItemSource as ObservableCollection<Interval>).Count <= oldintervalSelectIndex)
                                {
                                    oldintervalSelectIndex = IntervalSelectIndex;
                                }
                                Interval oldvalue = (IntervalItemSource as ObservableCollection<Interval>)[oldintervalSelectIndex];

                                UndoActionManager.RecordAction(new SetPeriodUndoableAction(this, value, oldvalue));
                            }
                        }
                    }

                    RaisePropertyChanged("IntervalSelectItem");
                }
            }

        }

        /// <summary>
        /// 記錄舊的Interval Index
        /// </summary>
        public int OldIntervalSelectIndex { get; set; }

        public int IntervalSelectIndex
        {
            get
            { return intervalSelectIndex; }
            set
            {
                // OldIntervalSelectIndex is updated only on a real change, and no PropertyChanged
                // is raised here.
                if (IntervalSelectIndex != value)
                {
                    OldIntervalSelectIndex = intervalSelectIndex;
                    intervalSelectIndex = value;
                }
            }
        }

        /// <summary>
        /// Reads straight from the model, so a period set directly on iecTask shows up here.
        /// </summary>
        public override Interval Interval
        {
            get
            {
                return iecTask.Interval;
            }
        }

        /// <summary>
        /// Interval value
        /// </summary>
        public override double? IntervalTime
        {
            get
            {
                return iecTask.Interval?.Time;
            }
            // A null value falls back to the period's RangeLower when that is a boxed double. With
            // an UndoActionManager present, the time is not written here and is passed to the
            // recorded action instead.
            set
            {
                double? val = null;
                if (value == null)
                {
                    val = iecTask.Interval.RangeLower as double?;
                }
                else
                {
                    val = value;
                }

                if (iecTask.Interval?.Time != val)
                {
                    if (UndoActionManager != null)
                    {
                        UndoActionManager.RecordAction(new SetTaskIntervalUndoableAction(iecTask, val));
                    }
                    else
                    {
                        iecTask.Interval.Time = Convert.ToDouble(val);
                    }

                    RaisePropertyChanged("IntervalTime");
                }
            }
        }

        public object WatchDogItemSource {
            // Unlike IntervalItemSource, this raises PropertyChanged on every assignment, even
            // when the same list is assigned again.
            set {
                watchDogItemSource = value;
                RaisePropertyChanged("WatchDogItemSource");
            }
            get {
                return watchDogItemSource;
            }
        }

        public object WatchDogSelectItem {
            get { return watchDogSelectItem; }
            set {
                // MotionMonitoring takes a free value instead of a list entry. A WatchDog
                // contributes its Time; anything else is parsed from its ToString, as with the int
                // 100 used by UpdateLayout.
                if(Type.ToString() == Enum.GetName(typeof(TaskMode), TaskMode.MotionMonitoring))
                {
                    string input = string.Empty;
                    if (value is WatchDog)
                    {
                        input = (value as WatchDog).Time.ToString();
                    }
                    else
                    {
                        input = value.ToString();
                    }

                    if (double.TryParse(input, out double number))
                    {
                        // The value is clamped into 1 to 4000. For example, 0.5 becomes 1, 5000
                        // becomes 4000 and 250 stays 250. Input that does not parse changes
                        // nothing except the notification.
                        if (number < 1)
                            number = 1.0;
                        else if (number > 4000)
                            number = 4000;

                        watchDogSelectItem  = number;
                        WatchDog oldvalue = null;
                        WatchDog newvalue = null;
                        if(iecTask.WatchDog != null)
                        {
                            oldvalue = new WatchDog() { Time = iecTask.WatchDog.Time, TimeUnit = iecTask.WatchDog.TimeUnit};
                        }

                        // The model always gets a fresh WatchDog in "ms", separate from the copies
                        // used for the undo record.
                        iecTask.WatchDog = new WatchDog() { Time = number, TimeUnit = "ms" };

                        newvalue = new WatchDog() { Time = number, TimeUnit = "ms" };

                        // An undo entry is made only when the task already had a watchdog, so the
                        // first value given to a new task is not recorded. This branch records
                        // WatchDog objects, while the other branch records indexes.
                        if (UndoActionManager != null && !IsExecuteUndoRedo && oldvalue != null && newvalue != null)
                        {
                            UndoActionManager.RecordAction(new SetTaskWatchdogUndoableAction(this, newvalue, oldvalue));
                        }
                    }
                    
                }
                else
                {
                    // Other types compare by reference and ignore null. iecTask.WatchDog is
                    // written only when a watchdog list exists, and "as WatchDog" turns any
                    // non-WatchDog value into null.
                    if(watchDogSelectItem != value && value != null)
                    {
                        if(WatchDogItemSource != null)
                        {
                            iecTask.WatchDog = value as WatchDog;
                        }
                        // The old and new indexes both come from GetWatchdogIndex. Since that
                        // returns the current WatchDogSelectIndex when nothing matches, an
                        // unmatched old item records the current index.
                        var oldvalue = GetWatchdogIndex(watchDogSelectItem as WatchDog);
                        watchDogSelectItem = value;
                        var newvalue = GetWatchdogIndex(watchDogSelectItem as WatchDog);

                        WatchDogSelectIndex = newvalue;
                        //Record Undoable Action
                        if (UndoActionManager != null && !IsExecuteUndoRedo)
                        {
                            UndoActionManager.RecordAction(new SetTaskWatchdogUndoableAction(this, newvalue, oldvalue));
                        }
                    }
                }

                RaisePropertyChanged("WatchDogSelectItem");
            }
        }

        public int OldWatchDogSelectIndex { get; set; }

        public int WatchDogSelectIndex {
            get
            { return watchDogSelectIndex; }
            set
            {
                // This setter does not compare values, so the old index is saved and
                // PropertyChanged is raised even when the same value is assigned.
                OldWatchDogSelectIndex = watchDogSelectIndex;
                watchDogSelectIndex = value;
                RaisePropertyChanged("WatchDogSelectIndex");
            }
        }

        public object PriorityItemSource {
            set {
                 if(value != priorityItemSource)
                {
                    priorityItemSource = value;
                    // CanDropDown becomes true only when the list has more than one entry. A null
                    // list, or a list of another type, leaves CanDropDown as it was.
                    if (priorityItemSource != null && priorityItemSource is ObservableCollection<QuamevikPriorityViewModel>)
                    {
                        if ((priorityItemSource as ObservableCollection<QuamevikPriorityViewModel>).Count > 1)
                        {
                            CanDropDown = true;
                        }
                        else
                        {
                            CanDropDown = false;
                        }
                    }
                    RaisePropertyChanged("PriorityItemSource");
                }
            }
            get {
                return priorityItemSource;
            }
        }

        public QuamevikPriorityViewModel PrioritySelectItem {
            get { return prioritySelectItem; }
            set
            {
                // A null value or the current item skips the update, but the PriorityView refresh
                // and the notification below still run.
                if(prioritySelectItem != value && value != null)
                {
                    // The old index is taken before the field changes. SearchPriorityIndex matches
                    // by PriorityName and falls back to PrioritySelectIndex.
                    int oldIndex = SearchPriorityIndex(prioritySelectItem);

                    prioritySelectItem = value;
                    PriorityView = prioritySelectItem.PriorityKey;
                    int index = SearchPriorityIndex(prioritySelectItem);
                    PrioritySelectIndex = index;

                    if (prioritySelectItem != null)
                    {
                        // The model stores the PriorityName, which is also the key Load uses to
                        // find the item again.
                        iecTask.Priority = prioritySelectItem.PriorityName;
                    }

                    //Record Undoable Action
                    if (UndoActionManager != null && !IsExecuteUndoRedo)
                    {
                        // Motion tasks record no priority undo entry. Only other types get
                        // SetTaskPriorityUndoableAction with the new and old indexes.
                        if (Type.ToString() != Enum.GetName(typeof(TaskMode), TaskMode.Motion))
                        {
                            UndoActionManager.RecordAction(new SetTaskPriorityUndoableAction(this, index, oldIndex));
                        }
                    }
                }

                if(prioritySelectItem != null)
                {
                    // This runs even when the update above was skipped. It replaces the
                    // PriorityKey written earlier, so PriorityView ends up showing PriorityName.
                    PriorityView = prioritySelectItem.PriorityName;
                }
                RaisePropertyChanged("PrioritySelectItem"); }
        }

        public int PrioritySelectIndex {
            get {
                return prioritySelectIndex;
            }
            set { prioritySelectIndex = value; }
        }

        public string PriorityView {
            get { return priorityView; }
            set
            {
                // A null value is ignored, but bindings are still told to re-read.
                if(priorityView != value && value != null)
                {
                    priorityView = value;
                }

                RaisePropertyChanged("PriorityView");
            }
        }

        /// <summary>
        /// 是否可被刪除
        /// </summary>
        public bool CanDelete {
            get { return canDelete; }
            set {
                SetProperty<bool>(ref canDelete, value, "CanDelete");
            }
        }

        public DetectTypeData Detect
        {
            get { return detect; }
            set
            {
                // With no earlier Detect, the old value is taken as Do_Not_Detect. The model is
                // written before the field, so it already holds the new mode when SetProperty
                // notifies.
                if (detect != value && value != null)
                {
                    int oldvalue = detect == null ? (int)DetectMode.Do_Not_Detect : (int)detect.Value;
                    int newvalue = (int)value.Value;
                    if (iecTask.Detect != value.Value)
                    {
                        iecTask.Detect = value.Value;

                    }

                    // IsRecordUndoAction works as a one-shot flag. It is cleared after each change
                    // seen here, so a later change is recorded only if the flag is set again.
                    if (IsRecordUndoAction)
                    {
                        if (UndoActionManager != null && !IsExecuteUndoRedo)
                        {
                            UndoActionManager.RecordAction(new SetTaskDetectUndoableAction(this, newvalue, oldvalue));
                        }
                        IsRecordUndoAction = false;
                    }

                    SetProperty<DetectTypeData>(ref detect, value, "Detect");
                }
            }
        }

        public ObservableCollection<DetectTypeData> SelectedDetectMode
        {
            get { return selectedDetectMode; }
            set
            {
                selectedDetectMode = value;
                RaisePropertyChanged("SelectedDetectMode");
            }
        }
        public int DetectIndex
        {
            get
            {
                return detectIndex;
            }
            set
            {
                SetProperty<int>(ref detectIndex, value, "DetectIndex");
            }
        }

        public bool IsDetection { get; set; }


        public bool DetectionEnable { get; set; }

        /// <summary>
        /// 是否可偵測
        /// </summary>
        public bool CanDetect {
            get { return canDetect; }
            set {
                SetProperty<bool>(ref canDetect, value, "CanDetect");
                // After initialisation, every CanDetect assignment also resyncs DetectIndex from
                // the model's Detect value.
                if (!IsInitial)
                {
                    DetectIndex = (int)iecTask.Detect;
                }
            }
        }

        public bool CanEditTimeout {
            get { return canEditTimeout; }
            set { SetProperty<bool>(ref canEditTimeout, value, "CanEditTimeout"); }
        }

        public bool CanDropDown {
            get { return canDropDown; }
            set { SetProperty<bool>(ref canDropDown, value, "CanDropDown"); }
        }
        #endregion

        public Guid Guid {
            get { return guid; }
        }

        public QuamevikIecTaskViewModel(IecTask iecTask, ITaskOptionManager taskOptionManager, Func<string, bool> CheckNameDuplicated) : base(iecTask, taskOptionManager)
        {
            // The -1 values mean no period, watchdog or priority is selected yet. UpdateLayout and
            // Load fill these in later.
            intervalSelectIndex = -1;
            watchDogSelectIndex = -1;
            prioritySelectIndex = -1;
            isInitial = true;
            canDelete = true;
            canEditTimeout = true;
            guid = Guid.NewGuid();
            this.CheckNameDuplicated = CheckNameDuplicated;

            // Entries are ordered Do_Not_Detect then Before, because Detect selection picks from
            // this list by the integer detect value.
            if (SelectedDetectMode == null)
            {
                SelectedDetectMode = new ObservableCollection<DetectTypeData>
                {
                    new DetectTypeData(DetectMode.Do_Not_Detect),
                    new DetectTypeData(DetectMode.Before)

                };
            }

            // A missing Interval is created so that later period reads and writes have an object
            // to work on. Only an Interval created here gets the PropertyChanged handler attached.
            if (this.iecTask.Interval == null)
            {
                this.iecTask.Interval = new Interval();
                this.iecTask.Interval.PropertyChanged += this.IecTask_PropertyChanged;
            }

            // Language changes re-raise the localized properties. See LangManager_LanguageChanged.
            UIFrameworkManager.WeakEventHandlerManager.AddEventHandler<EventArgs>(UIFrameworkManager.LanguageManager, "LanguageChanged", LangManager_LanguageChanged);
        }

        /// <summary>
        /// Builds an independent row from an existing one. The model comes from iecTask.Copy,
        /// ItemData and the name callback are shared, and the new row always gets a new name and
        /// its own Guid.
        /// </summary>
        public QuamevikIecTaskViewModel(QuamevikIecTaskViewModel copy) : base(copy)
        {
            intervalSelectIndex = -1;
            watchDogSelectIndex = -1;
            prioritySelectIndex = -1;
            isInitial = true;
            canDelete = true;
            canEditTimeout = true;
            guid = Guid.NewGuid();

            // The copy counts as already set up, so the CanDetect assignment inside UpdateLayout
            // resyncs DetectIndex from the copied task.
            IsInitial = false;

            this.iecTask = copy.iecTask.Copy();
            ItemData = copy.ItemData;
            IsEanbleUndoRedo = true;
            this.CheckNameDuplicated = copy.CheckNameDuplicated;

            // The name goes through the Name setter, so the default copy name from ItemData is
            // checked again for duplicates. This happens before UpdateLayout, which depends on the
            // copied Type rather than on the name.
            Name = ItemData.GetDefaultNameByCopy(copy.Type.ToString(), copy.Name);
            // Runs the non-initial path, so period, watchdog and detect indexes are read from the
            // copied task instead of the type defaults.
            UpdateLayout(copy.Type.ToString(), IsInitial);
            pouInstanceViewModels = new ObservableCollection<PouInstanceViewModel>();

            // POU instance view models are rebuilt around the copied task's POUInstances, so they
            // do not refer to the source row's instances.
            foreach (var pou in iecTask.POUInstances)
            {
                pouInstanceViewModels.Add(new PouInstanceViewModel(pou, this));
            }

            // Both the task and its Interval are subscribed with the same handler.
            this.iecTask.PropertyChanged += new PropertyChangedEventHandler(new WeakEventHandler<PropertyChangedEventArgs>(IecTask_PropertyChanged).Handler);

            if(iecTask.Interval != null)
            {
                iecTask.Interval.PropertyChanged += new PropertyChangedEventHandler(new WeakEventHandler<PropertyChangedEventArgs>(IecTask_PropertyChanged).Handler);
            }

            if (SelectedDetectMode == null)
            {
                SelectedDetectMode = new ObservableCollection<DetectTypeData>
                {
                    new DetectTypeData(DetectMode.Do_Not_Detect),
                    new DetectTypeData(DetectMode.Before)

                };
            }

            UIFrameworkManager.WeakEventHandlerManager.AddEventHandler<EventArgs>(UIFrameworkManager.LanguageManager, "LanguageChanged", LangManager_LanguageChanged);
        }

        /// <summary>
        /// The order matters: the priority is matched by name first, which needs PriorityItemSource
        /// to be set already. If nothing matches, GetItembyPriorityName returns null and the setter
        /// ignores it.
        /// </summary>
        public void Load()
        {
            PrioritySelectItem = GetItembyPriorityName(iecTask.Priority);
            if (Type.ToString() == Enum.GetName(typeof(TaskMode), TaskMode.MotionMonitoring))
            {
                IEnumerable<QuamevikTypeViewModel> query = ItemData.TaskTypeCollection.Where(stu => stu.Type == Type.ToString());
                if (query.Count() > 0)
                {
                    // MotionMonitoring tasks take the first period of their type's PeriodList
                    // rather than the period stored on the task.
                    IntervalSelectItem = query.First().PeriodList?.ElementAt(0);
                }
                if (iecTask != null)
                {
                    DetectIndex = (int)iecTask.Detect;
                }
            }
            else
            {
                IntervalSelectItem = iecTask.Interval;
            }
            // For MotionMonitoring, GetWatchdogIndex also assigns WatchDogSelectItem from the
            // stored watchdog, which runs the clamp and writes the model.
            WatchDogSelectIndex = GetWatchdogIndex(iecTask.WatchDog);
            // The stored detect value is used as a position in SelectedDetectMode.
            Detect = SelectedDetectMode.ElementAt((int)iecTask.Detect);

            // Runs the non-initial refresh, which keeps the loaded selections where they match.
            UpdateItemSource(Type.ToString(), false);
        }

        /// <summary>
        /// Sets lists, flags and indexes for a task type. With IsInitial true, selections come from
        /// the type's defaults in TaskTypeCollection; otherwise they come from the stored task. An
        /// unknown type clears every list and index.
        /// </summary>
        public void UpdateLayout(string type, bool IsInitial = false)
        {
            IEnumerable<QuamevikTypeViewModel> query = ItemData.TaskTypeCollection.Where(stu => stu.Type == type);
            if (query.Count() > 0)
            {
                // The period and priority lists are set before any index below is used to pick
                // from them.
                IntervalItemSource = query.First().PeriodList;
                PriorityItemSource = ItemData.GetBindingData(type);

                CanDelete = query.First().CanDelete;
                CanDetect = query.First().CanDetect;
                CanEditTimeout = query.First().CanEditTimeout;

                // 初始前先把index都清為-1,避免drawing view Set_Focuse出現bug
                if (IntervalItemSource == null) {
                    IntervalSelectIndex = -1;
                    WatchDogSelectIndex = -1;
                }

                // 切換新的Task後.因為需要讓design view在UI 顯示每個Task 的預設設定,因此需初始化
                if (IsInitial)
                {
                    DetectIndex = query.First().DetectIndex;
                    IntervalSelectIndex = query.First().IntervalIndex;
                    WatchDogSelectIndex = query.First().WatchDogIndex;
                    PrioritySelectIndex = query.First().PriorityIndex;

                    if (type == Enum.GetName(typeof(TaskMode), TaskMode.Motion))
                    {
                        // ItemData.MotionTaskPeriod is taken from the period list of the first
                        // view model in ItemData.IecTaskViewModelList, not from this one, at this
                        // row's index.
                        var firstinterval = (ItemData.IecTaskViewModelList.First() as QuamevikIecTaskViewModel).IntervalItemSource as ObservableCollection<Interval>;
                        if (firstinterval != null)
                        {
                            ItemData.MotionTaskPeriod = firstinterval.ElementAt(IntervalSelectIndex);
                        }
                        IntervalSelectItem = query.First()?.PeriodList.ElementAt(IntervalSelectIndex);
                    }
                    else if (type == Enum.GetName(typeof(TaskMode), TaskMode.MotionMonitoring))
                    {
                        // With no stored watchdog, 100 is passed on, and the MotionMonitoring
                        // branch of WatchDogSelectItem clamps it and writes it to the model.
                        if (iecTask.WatchDog == null)
                        {
                            WatchDogSelectItem = 100;
                        }
                        else
                        {
                            WatchDogSelectItem = iecTask.WatchDog;
                        }
                        // The detect choice follows the default DetectIndex that was just set.
                        Detect = SelectedDetectMode.ElementAt(DetectIndex);
                    }
                }
                else
                {
                    if (type == Enum.GetName(typeof(TaskMode), TaskMode.Motion))
                    {
                        DetectIndex = (int)iecTask.Detect;
                        // SearchIntervalIndex returns the current index when nothing matches. So
                        // the fallback to the type default applies only when there was no
                        // selection before, and the same holds for the watchdog lookup below.
                        IntervalSelectIndex = SearchIntervalIndex(iecTask.Interval);

                        if (IntervalSelectIndex == -1)
                        {
                            IntervalSelectIndex = query.First().IntervalIndex;
                        }

                        WatchDogSelectIndex = GetWatchdogIndex(iecTask.WatchDog);
                        if (WatchDogSelectIndex == -1)
                        {
                            WatchDogSelectIndex = query.First().WatchDogIndex;
                        }

                        PrioritySelectIndex = query.First().PriorityIndex;

                        var iniQuamevikTecViewModels = ItemData.IecTaskViewModelList.OfType<QuamevikIecTaskViewModel>();
                        // The period list is taken from the first Tasks-list view model that has
                        // one, and MotionTaskPeriod and this row's period are both picked at this
                        // row's index.
                        var initaskviewmodel = iniQuamevikTecViewModels?.FirstOrDefault(x => x.IntervalItemSource != null);
                        var initinterval = (initaskviewmodel?.IntervalItemSource) as ObservableCollection<Interval>;
                        if(initinterval != null)
                        {
                            ItemData.MotionTaskPeriod = initinterval.ElementAt(IntervalSelectIndex);
                            IntervalSelectItem = query.First()?.PeriodList.ElementAt(IntervalSelectIndex);
                        }
                    }
                    else
                    {
                        // Other types keep their lists and only resync DetectIndex from the model.
                        DetectIndex = (int)iecTask.Detect;
                    }
                }

                // The per-type refresh runs only for a known type, after the indexes above are
                // set.
                UpdateItemSource(type, IsInitial);
            }
            else
            {
                IntervalItemSource = null;
                WatchDogItemSource = null;
                PriorityItemSource = null;

                IntervalSelectIndex = -1;
                WatchDogSelectIndex = -1;
                PrioritySelectIndex = -1;
            }

            if (type == string.Empty)
            {
                IsInitial = true;
            }
            if (IsInitial)
            {
                if (type != null && type != string.Empty)
                {
                    IsInitial = false;
                }
                else
                {
                    IsInitial = true;
                }
            }

        }

        /// <summary>
        /// Cyclic tasks get their period, priority and watchdog selections rebuilt. Other known
        /// types mainly refresh the priority list and selection.
        /// </summary>
        public override void UpdateItemSource(string type, bool IsInitial = false)
        {
            if (type == Enum.GetName(typeof(TaskMode), TaskMode.Cyclic))
            {
                IEnumerable<QuamevikTypeViewModel> query = ItemData.TaskTypeCollection.Where(stu => stu.Type == type);

                if (query.Count() > 0)
                {
                    var oldIntervalSelectIndex = IntervalSelectIndex;
                    double oldvalue = oldIntervalSelectIndex;
                    // GetIntervalItemIndex receives the selected period's Time when there is one,
                    // otherwise the old index converted to double.
                    if (IntervalSelectItem != null)
                    {
                        oldvalue = IntervalSelectItem.Time;
                    }
                    IntervalItemSource = query.First().PeriodList;
                    // After initialisation, a previous period is kept if its value is still found.
                    // If it is not found and something was selected, the type's default period is
                    // used.
                    if (!IsInitial)
                    {
                        if (ItemData.GetIntervalItemIndex(oldvalue, out int index))
                        {
                            IntervalSelectIndex = index;
                            IntervalSelectItem = query.First()?.PeriodList.ElementAt(index);
                        }
                        else
                        {
                            if (oldIntervalSelectIndex != -1)
                            {
                                IntervalSelectItem = query.First()?.PeriodList.ElementAt(query.First().IntervalIndex);
                            }
                        }

                        // The priority is found by the stored name, with the type default used
                        // when the search yields -1. The list is then reassigned and the item
                        // picked at that index.
                        PrioritySelectIndex = SearchPriorityIndex(iecTask.Priority);
                        if(PrioritySelectIndex == -1)
                        {
                            PrioritySelectIndex = query.First().PriorityIndex;
                        }

                        PriorityItemSource = ItemData.GetBindingData(type);
                        PrioritySelectItem = (PriorityItemSource as ObservableCollection<QuamevikPriorityViewModel>)?.ElementAt(PrioritySelectIndex);
                    }
                    else
                    {
                        // A newly set up Cyclic task gets the first visible cyclic priority, not a
                        // stored one.
                        PrioritySelectIndex = AutoSelectCyclicPriorityIndex();

                        PriorityItemSource = ItemData.GetBindingData(type);
                        PrioritySelectItem = (PriorityItemSource as ObservableCollection<QuamevikPriorityViewModel>)?.ElementAt(PrioritySelectIndex);

                        // The period at the index set by UpdateLayout is selected. The watchdog
                        // list is then rebuilt for it and defaulted when nothing is selected.
                        IntervalSelectItem = query.First().PeriodList?.ElementAt(IntervalSelectIndex);
                        WatchDogItemSource = ItemData.SetWatchDogData(IntervalSelectItem);
                        if(WatchDogSelectIndex == -1)
                        {
                            WatchDogSelectIndex = query.First().WatchDogIndex;
                        }
                        
                        WatchDogSelectItem = (WatchDogItemSource as ObservableCollection<WatchDog>).ElementAt(WatchDogSelectIndex);
                    }
                }
                else
                {
                    IntervalItemSource = null;
                }
            }
            else
            {
                if (type != string.Empty)
                {
                    IEnumerable<QuamevikTypeViewModel> query = ItemData.TaskTypeCollection.Where(stu => stu.Type == type);

                    if (query.Count() > 0)
                    {
                        if (!IsInitial)
                        {
                            // An existing priority selection is kept. Only a missing one is looked
                            // up by name and then by the type default.
                            if (PrioritySelectIndex == -1)
                            {
                                PrioritySelectIndex = SearchPriorityIndex(iecTask.Priority);
                                if (PrioritySelectIndex == -1)
                                {
                                    PrioritySelectIndex = query.First().PriorityIndex;
                                }
                            }
                            
                            PriorityItemSource = ItemData.GetBindingData(type);
                            PrioritySelectItem = (PriorityItemSource as ObservableCollection<QuamevikPriorityViewModel>)?.ElementAt(PrioritySelectIndex);

                        }
                        else
                        {
                            // A new MotionMonitoring task selects its period by the current index,
                            // and a new task of any of these types takes the type's default
                            // priority.
                            if (type == Enum.GetName(typeof(TaskMode), TaskMode.MotionMonitoring))
                            {
                                IntervalSelectItem = query.First().PeriodList?.ElementAt(IntervalSelectIndex);
                            }

                            if (type != null)
                            {
                                PrioritySelectItem = (PriorityItemSource as ObservableCollection<QuamevikPriorityViewModel>)?.ElementAt(query.First().PriorityIndex);
                            }

                            // Types that cannot detect have their watchdog list dropped on first
                            // setup.
                            if (!CanDetect)
                            {
                                WatchDogItemSource = null;
                            }

                        }

                    }
                }
            }


        }

        /// <summary>
        /// Public wrapper for the name-based priority search, with the same fallback to the current
        /// index.
        /// </summary>
        public int GetPriorityIndex(string selectItem)
        {
            return SearchPriorityIndex(selectItem);
        }

        #region 內部功能Function

        /// <summary>
        /// Matches periods by exact Time equality. For example, with times 1, 2 and 4, a Time of 4
        /// gives 2, while a Time of 3, a null item or no list returns the current
        /// IntervalSelectIndex unchanged.
        /// </summary>
        public int SearchIntervalIndex(Interval intervalSelectItem)
        {
            int index = IntervalSelectIndex;
            if (intervalItemSource != null && intervalSelectItem != null)
            {
                for (int i = 0; i < (intervalItemSource as ObservableCollection<Interval>).Count; i++)
                {
                    if (intervalSelectItem.Time == (intervalItemSource as ObservableCollection<Interval>)[i].Time)
                    {
                        index = i;
                        break;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Returns the first entry whose PriorityName equals the given name, or null when none
        /// matches or no list is set.
        /// </summary>
        public QuamevikPriorityViewModel GetItembyPriorityName(string priorityName)
        {
            if (priorityItemSource != null)
            {
                foreach (var item in priorityItemSource as ObservableCollection<QuamevikPriorityViewModel>)
                {
                    if (priorityName == item.PriorityName)
                    {
                        return item;
                    }
                }
                
            }
            return null;
        }

        /// <summary>
        /// An index past the end returns the first entry. For example, with three entries, index 5
        /// gives entry 0.
        /// </summary>
        public QuamevikPriorityViewModel GetItembyIndex(int selectIndex)
        {
            if (priorityItemSource != null && ((priorityItemSource as ObservableCollection<QuamevikPriorityViewModel>).Count) > selectIndex)
            {
                return (priorityItemSource as ObservableCollection<QuamevikPriorityViewModel>).ElementAt<QuamevikPriorityViewModel>(selectIndex);
            }

            return (priorityItemSource as ObservableCollection<QuamevikPriorityViewModel>).ElementAt<QuamevikPriorityViewModel>(0);
        }


        /// <summary>
        /// 搜尋 priority 在priorityItemSource 所在索引
        /// </summary>
        /// <param name="selectItem"></param>
        /// <returns>return -1 就是沒有搜尋到</returns>
        public int SearchPriorityIndex(QuamevikPriorityViewModel selectItem)
        {
            int index = PrioritySelectIndex;
            if (priorityItemSource != null && selectItem != null)
            {
                for (int i = 0; i < (priorityItemSource as ObservableCollection<QuamevikPriorityViewModel>).Count; i++)
                {
                    if (selectItem.PriorityName == (priorityItemSource as ObservableCollection<QuamevikPriorityViewModel>)[i].PriorityName)
                    {
                        index = i;
                        break;
                    }
                }

            }
            return index;
        }

        /// <summary>
        /// Same search by name string. A null name matches an entry whose PriorityName is null.
        /// </summary>
        public int SearchPriorityIndex(string selectItem)
        {
            int index = PrioritySelectIndex;
            if (priorityItemSource != null)
            {
                for (int i = 0; i < (priorityItemSource as ObservableCollection<QuamevikPriorityViewModel>).Count; i++)
                {
                    if (selectItem == (priorityItemSource as ObservableCollection<QuamevikPriorityViewModel>)[i].PriorityName)
                    {
                        index = i;
                        break;
                    }
                }

            }
            return index;
        }

        /// <summary>
        /// 取出Watchdog Index
        /// </summary>
        /// <param name="selectItem"></param>
        /// <returns></returns>
        public int GetWatchdogIndex(WatchDog selectItem)
        {
            int index = WatchDogSelectIndex;

            if (Type.ToString() == Enum.GetName(typeof(TaskMode), TaskMode.MotionMonitoring) && selectItem != null)
            {
                WatchDogSelectItem = selectItem;
            }
            else if (watchDogItemSource != null && selectItem != null)
            {
                for (int i = 0; i < (watchDogItemSource as ObservableCollection<WatchDog>).Count; i++)
                {
                    if (selectItem.Time == (watchDogItemSource as ObservableCollection<WatchDog>)[i].Time)
                    {
                        index = i;
                        break;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// 用來判斷是否可以刪除Task
        /// </summary>
        /// <param name="selectItem"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        private bool IsPriorityValid(string selectItem, ObservableCollection<QuamevikPriorityViewModel> list)
        {
            bool ret = true;
            if (!list.Where(stu => stu.PriorityName == selectItem).First().IsVisable)
            {
                ret = false;
            }
            return ret;
        }

        #endregion

        

        #region 私有的Function
        /// <summary>
        /// Returns the name unchanged unless CheckNameDuplicated reports it as taken. In that case
        /// ItemData.GetNewName supplies the replacement.
        /// </summary>
        private string CheckNameVaild(string name)
        {
            string newname = name;
            try
            {
                if (newname != null && CheckNameDuplicated.Invoke(newname))
                {
                    newname = ItemData.GetNewName(newname);
                }
            }
            catch (Exception)
            {
                throw;
            }

            return newname;
        }

        /// <summary>
        /// 讀enum註解
        /// </summary>
        /// <param name="enumObj"></param>
        /// <returns></returns>
        private string GetEnumDescription(Enum enumObj)
        {
            // The LanguageKey attribute gives the text key. Without the attribute, the enum name
            // is used, and QuamevikTypeView falls back to its base value when no text is found.
            LanguageKeyAttribute[] attrs = (enumObj.GetType().GetField(enumObj.ToString()).GetCustomAttributes(typeof(LanguageKeyAttribute), true) as LanguageKeyAttribute[]);

            if (attrs.Length == 0)
            {
                return enumObj.ToString();
            }

            return attrs[0].Key;
        }

        /// <summary>
        /// 自動切換Cyclic優先權
        /// </summary>
        /// <returns></returns>
        private int AutoSelectCyclicPriorityIndex()
        {
            ItemData.SearchTypeUsageCount(Type.ToString());
            var query = ItemData.TaskTypeCollection.Where(stu => stu.Type == "Cyclic");

            int index = query.First().PriorityIndex;
            for (int i = 0; i < query.First().CyclicTask.Count; i++)
            {
                if (query.First().CyclicTask[i].IsVisable)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }
        #endregion

        #region Event Triggered

        /// <summary>
        /// Re-raises the properties whose text depends on the language, so bindings read them again
        /// after the switch.
        /// </summary>
        private void LangManager_LanguageChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(nameof(QuamevikTypeView));
            RaisePropertyChanged(nameof(Detect));
            RaisePropertyChanged(nameof(SelectedDetectMode));
        }

        #endregion
    }
}
