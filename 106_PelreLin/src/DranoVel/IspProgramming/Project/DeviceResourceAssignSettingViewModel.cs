/*
 * Holds the editable lower and upper allocation bounds for four device kinds, keyed by location
 * code D (word), M (bit), T (timer) and C (counter), for the settings view. The constructor copies
 * each AllocationUnit of the given manager into a fixed two-element range array, a display string
 * and current min/max properties. ConfirmCommand writes the min/max properties back onto the
 * units' CurrentLowerBound and CurrentUpperBound and then raises Confirmed; CancelCommand only
 * raises Cancel, so the units keep their earlier values. The view's editor handler indexes the
 * range arrays, so they are filled during construction.
 */
using PelreLin.DranoVel.Programming.Compilation.Function.Allocation;
using PelreLin.DranoVel.Programming.Project.Function.Allocation;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows.Input;

namespace PelreLin.DranoVel.IspProgramming.Project
{
    public class DeviceResourceAssignSettingViewModel : UIViewModelBase, IDisposable
    {
        /// <summary>
        /// 設定事件
        /// </summary>
        public event EventHandler Confirmed;
        /// <summary>
        /// 取消事件
        /// </summary>
        public event EventHandler Cancel;
        #region Public Property

        /// <summary>
        /// 編輯區間資源管理
        /// </summary>
        private PelreLin.DranoVel.Programming.Compilation.Function.Allocation.AllocationResourceManager allocationResource;

        #region Word Range Property

        /// <summary>
        /// Each bound setter raises change notification every time it is assigned, even when the
        /// value does not change, so a bound view refreshes after initialization.
        /// </summary>
        private int wordRangeMinValue;
        /// <summary>
        /// Word範圍下限值
        /// </summary>
        public int WordRangeMinValue
        {
            get
            { return wordRangeMinValue; }
            set
            {
                wordRangeMinValue = value;
                RaisePropertyChanged(nameof(WordRangeMinValue));
            }
        }

        private int wordRangeMaxValue;
        /// <summary>
        /// Word範圍上限值
        /// </summary>
        public int WordRangeMaxValue
        {
            get
            { return wordRangeMaxValue; }
            set
            {
                wordRangeMaxValue = value;
                RaisePropertyChanged(nameof(WordRangeMaxValue));
            }
        }

        /// <summary>
        /// Word範圍註解
        /// </summary>
        public string WordRangeComment { get; set; }

        /// <summary>
        /// Word資源範圍
        /// </summary>
        public int[] WordRange { get; set; }

        #endregion

        #region Bit Range Property

        private int bitRangeMinValue;
        /// <summary>
        /// Bit範圍下限值
        /// </summary>
        public int BitRangeMinValue
        {
            get
            { return bitRangeMinValue; }
            set
            {
                bitRangeMinValue = value;
                RaisePropertyChanged(nameof(BitRangeMinValue));
            }
        }

        private int bitRangeMaxValue;
        /// <summary>
        /// Bit範圍上限值
        /// </summary>
        public int BitRangeMaxValue
        {
            get
            { return bitRangeMaxValue; }
            set
            {
                bitRangeMaxValue = value;
                RaisePropertyChanged(nameof(BitRangeMaxValue));
            }
        }

        /// <summary>
        /// Bit範圍註解
        /// </summary>
        public string BitRangeComment { get; set; }

        /// <summary>
        /// Bit資源範圍
        /// </summary>
        public int[] BitRange { get; set; }

        #endregion

        #region Timer Range Property

        private int timerMinValue;
        /// <summary>
        /// Timer範圍下限值
        /// </summary>
        public int TimerMinValue
        {
            get
            { return timerMinValue; }
            set
            {
                timerMinValue = value;
                RaisePropertyChanged(nameof(TimerMinValue));
            }
        }

        private int timerMaxValue;
        /// <summary>
        /// Timer範圍上限值
        /// </summary>
        public int TimerMaxValue
        {
            get
            { return timerMaxValue; }
            set
            {
                timerMaxValue = value;
                RaisePropertyChanged(nameof(TimerMaxValue));
            }
        }

        /// <summary>
        /// Timer範圍註解
        /// </summary>
        public string TimerRangeComment { get; set; }

        /// <summary>
        /// Timer資源範圍
        /// </summary>
        public int[] TimerRange { get; set; }

        #endregion

        #region Counter Range Property

        private int counterMinValue;
        /// <summary>
        /// Counter範圍下限值
        /// </summary>
        public int CounterMinValue
        {
            get
            { return counterMinValue; }
            set
            {
                counterMinValue = value;
                RaisePropertyChanged(nameof(CounterMinValue));
            }
        }

        private int counterMaxValue;
        /// <summary>
        /// Counter範圍上限值
        /// </summary>
        public int CounterMaxValue
        {
            get
            { return counterMaxValue; }
            set
            {
                counterMaxValue = value;
                RaisePropertyChanged(nameof(CounterMaxValue));
            }
        }

        /// <summary>
        /// Counter範圍註解
        /// </summary>
        public string CounterRangeComment { get; set; }

        /// <summary>
        /// Counter資源範圍
        /// </summary>
        public int[] CounterRange { get; set; }


        #endregion
        #endregion

        /// <summary>
        /// 建構子
        /// </summary>
        public DeviceResourceAssignSettingViewModel(AllocationResourceManager allocationResource)
        {
            // Stored before InitialDeviceResourceItemRange runs, because that method reads it; a
            // null manager leaves every range array null and every bound at 0.
            this.allocationResource = allocationResource;

            //初始各種元件編輯區間
            InitialDeviceResourceItemRange();
        }

        /// <summary>
        /// 負責設定編輯區間
        /// </summary>
        private ICommand confirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                // Created on first read and cached, so every binding that reads ConfirmCommand
                // gets the same command instance.
                return confirmCommand
                       ?? (confirmCommand = DelegateCommandFactory.Create(OnConfirm, true));
            }
        }

        /// <summary>
        /// 負責取消編輯區間
        /// </summary>
        private ICommand cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                // Cached the same way as ConfirmCommand.
                return cancelCommand
                       ?? (cancelCommand = DelegateCommandFactory.Create(OnCancel, true));
            }
        }

        /// <summary>
        /// 設定編輯組件區間
        /// </summary>
        public void OnConfirm()
        {
            // With a null manager nothing is written back, but Confirmed is still raised.
            if (allocationResource != null)
            {
                foreach (var unit in allocationResource.AllocationUnitList)
                {
                    // Each unit receives the pair for its kind; two units with the same Location
                    // both get the same pair, and units with an unknown code are left as they
                    // were.
                    SaveItemRange(unit.Location, unit);
                }
            }

            // Raised after the write-back, so a listener already sees the updated units.
            Confirmed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 取消
        /// </summary>
        public void OnCancel()
        {
            // Raises Cancel without touching the units; the edited values remain only in this view
            // model.
            Cancel?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 初始組件編輯區間
        /// </summary>
        private void InitialDeviceResourceItemRange()
        {
            if (allocationResource != null)
            {
                foreach (var unit in allocationResource.AllocationUnitList)
                {
                    // Both reset flags are true here, so the min/max properties take the unit's
                    // current bounds while the range arrays take its fixed LowerBound/UpperBound.
                    // Example: LowerBound 0, UpperBound 7999, current 100 and 200 give WordRange
                    // {0, 7999}, comment "[0 - 7999]", min 100 and max 200.
                    SetItemRange(unit.Location, unit.LowerBound, unit.UpperBound, unit.CurrentLowerBound, unit.CurrentUpperBound, true, true);
                }
            }
        }

        /// <summary>
        /// 設定組件編輯區間
        /// </summary>
        /// <param name="Type">組件型態</param>
        /// <param name="lowerBound">預設下限值</param>
        /// <param name="upperBound">預設上限值</param>
        private void SetItemRange(string Type, int lowerBound, int upperBound, int lowerCurrentBound, int upperCurrentBound, bool IsResetLowerBound, bool IsResetUpBound)
        {
            // Each case allocates its array on first use and overwrites both slots on later calls;
            // an unknown code is ignored. The range arrays and comment strings raise no change
            // notification, and SetItemRange is only reached from the constructor, so they are set
            // before a view reads them.
            switch (Type)
            {
                case "D":

                    // Index 0 holds the allowed lower end and index 1 the upper end; the view's
                    // handler compares against exactly these slots.
                    if (WordRange == null) WordRange = new int[2];
                    WordRange[0] = lowerBound;
                    WordRange[1] = upperBound;
                    WordRangeComment = string.Format("[{0} - {1}]", WordRange[0], WordRange[1]);
                    // The max is assigned before the min when both flags are set; each assignment
                    // raises its own notification.
                    if (IsResetUpBound == true)
                    {
                        WordRangeMaxValue = upperCurrentBound;
                    }
                    if (IsResetLowerBound == true)
                    {
                        WordRangeMinValue = lowerCurrentBound;
                    }
                    break;

                case "M":

                    if (BitRange == null) BitRange = new int[2];
                    BitRange[0] = lowerBound;
                    BitRange[1] = upperBound;
                    BitRangeComment = string.Format("[{0} - {1}]", BitRange[0], BitRange[1]);
                    if (IsResetUpBound == true)
                    {
                        BitRangeMaxValue = upperCurrentBound;
                    }
                    if (IsResetLowerBound == true)
                    {
                        BitRangeMinValue = lowerCurrentBound;
                    }
                    break;

                case "T":

                    if (TimerRange == null) TimerRange = new int[2];
                    TimerRange[0] = lowerBound;
                    TimerRange[1] = upperBound;
                    TimerRangeComment = string.Format("[{0} - {1}]", TimerRange[0], TimerRange[1]);
                    if (IsResetUpBound == true)
                    {
                        TimerMaxValue = upperCurrentBound;
                    }
                    if (IsResetLowerBound == true)
                    {
                        TimerMinValue = lowerCurrentBound;
                    }
                    break;

                case "C":

                    if (CounterRange == null) CounterRange = new int[2];
                    CounterRange[0] = lowerBound;
                    CounterRange[1] = upperBound;
                    CounterRangeComment = string.Format("[{0} - {1}]", CounterRange[0], CounterRange[1]);
                    if (IsResetUpBound == true)
                    {
                        CounterMaxValue = upperCurrentBound;
                    }
                    if (IsResetLowerBound == true)
                    {
                        CounterMinValue = lowerCurrentBound;
                    }
                    break;
            }
        }

        /// <summary>
        /// 設定組件編輯區間
        /// </summary>
        /// <param name="Type">組件型態</param>
        /// <param name="unit">資源</param>
        private void SaveItemRange(string Type, AllocationUnit unit)
        {
            // Copies the edited pair for the unit's kind into its current bounds; an unknown code
            // leaves the unit unchanged.
            switch (Type)
            {
                case "D":

                    unit.CurrentLowerBound = WordRangeMinValue;
                    unit.CurrentUpperBound = WordRangeMaxValue;
                    break;

                case "M":

                    unit.CurrentLowerBound = BitRangeMinValue;
                    unit.CurrentUpperBound = BitRangeMaxValue;
                    break;

                case "T":

                    unit.CurrentLowerBound = TimerMinValue;
                    unit.CurrentUpperBound = TimerMaxValue;
                    break;

                case "C":

                    unit.CurrentLowerBound = CounterMinValue;
                    unit.CurrentUpperBound = CounterMaxValue;
                    break;
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Set by the first Dispose call; later calls, including the finalizer's, find it already
        /// set.
        /// </summary>
        private bool disposedValue = false;

        public virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        /// <summary>
        /// Run by the garbage collector; passes false to mark disposal that did not come from an
        /// explicit call.
        /// </summary>
        ~DeviceResourceAssignSettingViewModel()
        {
            Dispose(false);
        }

        /// <summary>
        /// 處置物件
        /// </summary>
        public void Dispose()
        {
            // Explicit disposal path; passes true to the overload.
            Dispose(true);
        }
        #endregion
    }
}
