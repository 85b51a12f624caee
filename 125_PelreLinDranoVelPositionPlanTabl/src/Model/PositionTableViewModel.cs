/*
 * Backs a position-plan table editor, exposing four row lists held by the manager (single-axis,
 * multi-process, double-axis pairs, double-axis circle pairs) plus template rows that Add copies.
 * Every row has an ItemNumber step number shared across the lists; UniformId and
 * DoubleAxisUniformId find the lowest free number, or two consecutive ones for pairs, and write it
 * into the templates. Axis use is tracked through Selected on the axis definitions: locked when a
 * row takes an axis, released by UnLockCheck once no other step uses it. Collection and row
 * handlers hook new rows, re-sort lists, validate goal positions, sync pair rows and flag
 * modification.
 */
using PelreLin.DranoVel.PositionPlanTable.Resources;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Helpers;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    /// <summary>
    /// Implements ICheck, whose AxisLock and AxisUnLock forward to the same locking logic the
    /// handlers use; rows are constructed with a reference to this view model. Members that read
    /// the lists need a manager whose PositionItem and PositonItemInput are set, because the list
    /// getters return null otherwise and the code then dereferences them.
    /// </summary>
    public class PositionTableViewModel:ViewModelBase, ICheck
    {
        /// <summary>
        /// Caps the combined row count of all four lists in AddExecute, where each pair contributes
        /// two rows, and bounds the step-number search in UniformId and DoubleAxisUniformId to the
        /// numbers 1 through this value.
        /// </summary>
        private readonly int POSITIONITEMMAX = 200;//最大二百个步骤
        /// <summary>
        /// Last step number chosen by UniformId or DoubleAxisUniformId; it starts at 1 and keeps
        /// its previous value when no free number is found up to POSITIONITEMMAX. The same value is
        /// written into every template row, so the next added row or pair takes it.
        /// </summary>
        int count = 1;//当前符号
        /// <summary>
        /// Raised with no arguments by PrintDocument; handlers are attached from outside, and
        /// GetPrintPreviewEventCount reports how many are attached.
        /// </summary>
        public event DelegateFunction.PrintPreviewHandler PrintPreviewEvent;//打印预览事件

        //当有打印预览方法挂载上时大于0
        public int GetPrintPreviewEventCount
        {
            // Counts the delegates in the event's invocation list, so a handler attached twice
            // counts as two; zero when nothing is attached.
            get
            {
                if (this.PrintPreviewEvent == null)
                {
                    return 0;
                }
                return this.PrintPreviewEvent.GetInvocationList().Length;
            }
        }

        public DeviceInfoObject DeviceInfoObject{get;set;}

        /// <summary>
        /// Row index in the list that the drop methods edit. They index the list with it directly,
        /// so it must point at a valid row before any of them is called; for the pair lists its
        /// parity decides whether the first or second row of a pair is being edited.
        /// </summary>
        public int TargetRowHandle { get => GetProperty(() => TargetRowHandle); set => SetProperty(() => TargetRowHandle, value); }

        /// <summary>
        /// Variables dropped onto a cell. The drop methods read only the Name of the first element,
        /// so a null or empty sequence makes them throw. The setter skips SetProperty when the same
        /// reference is assigned again.
        /// </summary>
        public IEnumerable<Variable> DropVariable { get => GetProperty(() => DropVariable); set { if (value != DropVariable) { SetProperty(() => DropVariable, value); } } }

        /// <summary>
        /// Writes the dropped variable name into one cell of a single-axis row and upgrades the
        /// row's address mode so that cell is read as a variable. Column 3 is the goal position, 4
        /// the velocity, 6 the acceleration time and 7 the deceleration time; any other index
        /// changes nothing. Each upgrade only moves forward: a mode that already covers the dropped
        /// column is kept.
        /// </summary>
        public void SingleAxisDropVar2UpdatePosition(int columnIndex)
        {
            if (columnIndex == 3)
            {
                SingleAxisList[TargetRowHandle].GoalPositionString = DropVariable.ElementAt(0).Name;
                // A position variable needs an address-based mode, so Null and AbsolutePosition
                // become RelativePositionAddress, while AbsolutePositionAddress and every speed or
                // time mode stay as they are.
                if (SingleAxisList[TargetRowHandle].AddressModeChoies == AddressMode.Null || SingleAxisList[TargetRowHandle].AddressModeChoies == AddressMode.AbsolutePosition)
                {
                    SingleAxisList[TargetRowHandle].AddressModeChoies = AddressMode.RelativePositionAddress;
                }
            }
            if (columnIndex == 4)
            {
                SingleAxisList[TargetRowHandle].GoalVelocityString = DropVariable.ElementAt(0).Name;
                // Only the four position-only modes are upgraded. Example: a row in
                // AbsolutePositionAddress that receives a velocity variable moves to
                // RelativePositionAddress_Speed, while a row in either ACC_DEC_Time mode keeps its
                // mode because it is not among the four listed.
                if (SingleAxisList[TargetRowHandle].AddressModeChoies == AddressMode.Null ||
                    SingleAxisList[TargetRowHandle].AddressModeChoies == AddressMode.AbsolutePosition ||
                    SingleAxisList[TargetRowHandle].AddressModeChoies == AddressMode.RelativePositionAddress ||
                    SingleAxisList[TargetRowHandle].AddressModeChoies == AddressMode.AbsolutePositionAddress)
                {
                    SingleAxisList[TargetRowHandle].AddressModeChoies = AddressMode.RelativePositionAddress_Speed;
                }
            }
            if (columnIndex == 6)
            {
                SingleAxisList[TargetRowHandle].AccelerationTimeString = DropVariable.ElementAt(0).Name;

                // Any mode other than the two ACC_DEC_Time modes, the speed modes included, is
                // replaced by RelativePositionAddress_Velocity_ACC_DEC_Time. An absolute row
                // therefore keeps its absolute form only if it is already in
                // AbsolutePositionAddress_Velocity_ACC_DEC_Time.
                if ((SingleAxisList[TargetRowHandle].AddressModeChoies != AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time) && (SingleAxisList[TargetRowHandle].AddressModeChoies != AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time))
                {
                    SingleAxisList[TargetRowHandle].AddressModeChoies = AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time;
                }
            }
            if (columnIndex == 7)
            {
                SingleAxisList[TargetRowHandle].DecelerationTimeString = DropVariable.ElementAt(0).Name;
                // Handled exactly like the acceleration column, so dropping either time variable
                // leaves the row in one of the two ACC_DEC_Time modes.
                if ((SingleAxisList[TargetRowHandle].AddressModeChoies != AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time) && (SingleAxisList[TargetRowHandle].AddressModeChoies != AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time))
                {
                    SingleAxisList[TargetRowHandle].AddressModeChoies = AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time;
                }
            }

        }

        /// <summary>
        /// Same drop rules as SingleAxisDropVar2UpdatePosition, applied to the multi-process list.
        /// Columns 3 and 4 are again goal position and velocity, but this layout has one combined
        /// acceleration/deceleration column at index 5 instead of two separate time columns; other
        /// indexes change nothing.
        /// </summary>
        public void SingleAxisMutiDropVar2UpdatePosition(int columnIndex)
        {
            if (columnIndex == 3)
            {
                SingleAxisMutiList[TargetRowHandle].GoalPositionString = DropVariable.ElementAt(0).Name;
                if (SingleAxisMutiList[TargetRowHandle].AddressModeChoies == AddressMode.Null || SingleAxisMutiList[TargetRowHandle].AddressModeChoies == AddressMode.AbsolutePosition)
                {
                    SingleAxisMutiList[TargetRowHandle].AddressModeChoies = AddressMode.RelativePositionAddress;
                }
            }
            if (columnIndex == 4)
            {
                SingleAxisMutiList[TargetRowHandle].GoalVelocityString = DropVariable.ElementAt(0).Name;
                if (SingleAxisMutiList[TargetRowHandle].AddressModeChoies == AddressMode.Null ||
                    SingleAxisMutiList[TargetRowHandle].AddressModeChoies == AddressMode.AbsolutePosition ||
                    SingleAxisMutiList[TargetRowHandle].AddressModeChoies == AddressMode.RelativePositionAddress ||
                    SingleAxisMutiList[TargetRowHandle].AddressModeChoies == AddressMode.AbsolutePositionAddress)
                {
                    SingleAxisMutiList[TargetRowHandle].AddressModeChoies = AddressMode.RelativePositionAddress_Speed;
                }
            }
            if (columnIndex == 5)
            {
                SingleAxisMutiList[TargetRowHandle].AccelerationDecelerationTimeString = DropVariable.ElementAt(0).Name;
                // The combined time cell triggers the same switch to the time mode that either
                // separate time cell triggers in the single-axis table.
                if ((SingleAxisMutiList[TargetRowHandle].AddressModeChoies != AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time) && (SingleAxisMutiList[TargetRowHandle].AddressModeChoies != AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time))
                {
                    SingleAxisMutiList[TargetRowHandle].AddressModeChoies = AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time;
                }
            }
        }
        /// <summary>
        /// Drop handler for the double-axis list, where each pair occupies two adjacent rows that
        /// share one step number, the first at an even index. Velocity and time variables are
        /// accepted on the first row only, at columns 4 to 6, and the first row's address mode is
        /// the one that gets upgraded; DoubleAxis_PropertyChanged copies an X row's mode to its Y
        /// row.
        /// </summary>
        public void DoubleAxisDropVar2UpdatePosition(int columnIndex)
        {
            // An even index is the pair's first row as long as every pair has both rows and the
            // list is sorted by step number and then coordinate, which the collection handler does
            // on every Add.
            if (TargetRowHandle %2 == 0)
            {
                if (columnIndex == 4)
                {
                    // Column 4 on a first row is the goal position, upgraded from Null or
                    // AbsolutePosition to RelativePositionAddress, the same rule as in the
                    // single-axis table.
                    DoubleAxisList[TargetRowHandle].GoalPositionString = DropVariable.ElementAt(0).Name;
                    if (DoubleAxisList[TargetRowHandle].AddressModeChoies == AddressMode.Null || DoubleAxisList[TargetRowHandle].AddressModeChoies == AddressMode.AbsolutePosition)
                    {
                        DoubleAxisList[TargetRowHandle].AddressModeChoies = AddressMode.RelativePositionAddress;
                    }
                }
                if (columnIndex == 5)
                {
                    DoubleAxisList[TargetRowHandle].GoalVelocityString = DropVariable.ElementAt(0).Name;
                    // Same velocity rule as the single-axis table: the four position-only modes
                    // become RelativePositionAddress_Speed on the pair's first row.
                    if (DoubleAxisList[TargetRowHandle].AddressModeChoies == AddressMode.Null ||
                        DoubleAxisList[TargetRowHandle].AddressModeChoies == AddressMode.AbsolutePosition ||
                        DoubleAxisList[TargetRowHandle].AddressModeChoies == AddressMode.RelativePositionAddress ||
                        DoubleAxisList[TargetRowHandle].AddressModeChoies == AddressMode.AbsolutePositionAddress)
                    {
                        DoubleAxisList[TargetRowHandle].AddressModeChoies = AddressMode.RelativePositionAddress_Speed;
                    }
                }
                if (columnIndex == 6) {
                    // Pairs have one combined time cell at column 6; it forces
                    // RelativePositionAddress_Velocity_ACC_DEC_Time unless the row is already in
                    // one of the two ACC_DEC_Time modes.
                    DoubleAxisList[TargetRowHandle].AccelerationDecelerationTimeString = DropVariable.ElementAt(0).Name;
                    if (DoubleAxisList[TargetRowHandle].AddressModeChoies != AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time && 
                        DoubleAxisList[TargetRowHandle].AddressModeChoies != AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time) {
                        DoubleAxisList[TargetRowHandle].AddressModeChoies = AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time;
                    }
                }
            }
            else {
                // Second row of a pair: the column index is not consulted, the name always goes to
                // this row's goal position, and the mode upgrade is applied to the first row just
                // above. Example: a drop on index 3 sets index 3's goal position and, if index 2
                // is Null or AbsolutePosition, switches index 2 to RelativePositionAddress.
                DoubleAxisList[TargetRowHandle].GoalPositionString = DropVariable.ElementAt(0).Name;
                if (DoubleAxisList[TargetRowHandle-1].AddressModeChoies == AddressMode.Null || DoubleAxisList[TargetRowHandle-1].AddressModeChoies == AddressMode.AbsolutePosition)
                {
                    DoubleAxisList[TargetRowHandle-1].AddressModeChoies = AddressMode.RelativePositionAddress;
                }
            }
        }
        /// <summary>
        /// Drop handler for the circle pair list, laid out like the double-axis list. The first row
        /// accepts a goal position at column 4 and a tangential velocity at column 5; there is no
        /// time column, so other indexes on a first row change nothing.
        /// </summary>
        public void DoubleAxisCircleDropVar2UpdatePosition(int columnIndex)
        {
            if (TargetRowHandle % 2 == 0)
            {
                if (columnIndex == 4)
                {
                    DoubleAxisCircleList[TargetRowHandle].GoalPositionString = DropVariable.ElementAt(0).Name;
                    if (DoubleAxisCircleList[TargetRowHandle].AddressModeChoies == AddressMode.Null || DoubleAxisCircleList[TargetRowHandle].AddressModeChoies == AddressMode.AbsolutePosition)
                    {
                        DoubleAxisCircleList[TargetRowHandle].AddressModeChoies = AddressMode.RelativePositionAddress;
                    }
                }
                if (columnIndex == 5)
                {
                    // Tangential velocity follows the same upgrade as velocity in the other
                    // tables: the four position-only modes become RelativePositionAddress_Speed.
                    DoubleAxisCircleList[TargetRowHandle].TangentialVelocityString = DropVariable.ElementAt(0).Name;
                    if (DoubleAxisCircleList[TargetRowHandle].AddressModeChoies == AddressMode.Null ||
                        DoubleAxisCircleList[TargetRowHandle].AddressModeChoies == AddressMode.AbsolutePosition ||
                        DoubleAxisCircleList[TargetRowHandle].AddressModeChoies == AddressMode.RelativePositionAddress ||
                        DoubleAxisCircleList[TargetRowHandle].AddressModeChoies == AddressMode.AbsolutePositionAddress)
                    {
                        DoubleAxisCircleList[TargetRowHandle].AddressModeChoies = AddressMode.RelativePositionAddress_Speed;
                    }
                }
            }
            else
            {
                // As in the double-axis list, a second row always takes the name as its goal
                // position and upgrades the mode of the first row above it.
                DoubleAxisCircleList[TargetRowHandle].GoalPositionString = DropVariable.ElementAt(0).Name;
                if (DoubleAxisCircleList[TargetRowHandle-1].AddressModeChoies == AddressMode.Null || DoubleAxisCircleList[TargetRowHandle-1].AddressModeChoies == AddressMode.AbsolutePosition)
                {
                    DoubleAxisCircleList[TargetRowHandle-1].AddressModeChoies = AddressMode.RelativePositionAddress;
                }
            }
        }
        /// <summary>
        /// Setting the manager moves the Opened subscription: it is removed from the outgoing
        /// manager before SetProperty and added to the incoming one afterwards, so only the current
        /// manager can trigger a refresh. OnPositionPlanTableManagerChange is passed to SetProperty
        /// as its change callback.
        /// </summary>
        public PositionPlanTableManager PositionPlanTableManager
        {
            get => GetProperty(() => PositionPlanTableManager);
            set
            {
                if(this.PositionPlanTableManager != null)
                {
                    // The getter still returns the outgoing manager here because SetProperty has
                    // not run yet.
                    PositionPlanTableManager.Opened -= this.PositionPlanTableManager_Opened;
                }
                SetProperty(() => PositionPlanTableManager, value, this.OnPositionPlanTableManagerChange);
                if (value != null)
                {
                    PositionPlanTableManager.Opened+= this.PositionPlanTableManager_Opened;
                }
            }
        }
        public GlobalVarManager GlobalVarManager { get; set; }
        public AddressManager AddressManager { get; set; }

        /// <summary>
        /// When the manager reports Opened, the same refresh as a manager change runs, so data
        /// loaded into the existing manager updates the templates' step number and every binding.
        /// </summary>
        private void PositionPlanTableManager_Opened(object sender, System.EventArgs e)
        {
            OnPositionPlanTableManagerChange();
        }

        private void OnPositionPlanTableManagerChange()
        {
            // Recomputes the next free step number from the rows now present before the bindings
            // refresh, so the templates show it right away.
            UniformId();
            // An empty property name tells WPF bindings that every property changed, which makes
            // them re-read the list properties that forward to the manager's collections.
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// These forward to the manager and yield null while no manager is set. PositonItem holds
        /// the table rows; PositonItemInput holds the template rows that AddExecute copies.
        /// </summary>
        public AxisUnitItemManager AxisUnitItem => this.PositionPlanTableManager?.AxisUnitItem;
        public PositionItemManager PositonItem => this.PositionPlanTableManager?.PositionItem;
        public PositionItemManager PositonItemInput => this.PositionPlanTableManager?.PositonItemInput;

        /// <summary>
        /// Template lists: AddExecute copies element 0 for single rows and elements 0 and 1 for
        /// pairs, and the UniformId methods write the step number into those same elements, so each
        /// list must hold at least that many entries.
        /// </summary>
        public ObservableCollection<SingleAxis> SingleAxisInput => this.PositonItemInput?.AxisList;

        public ObservableCollection<SingleAxisMutiProcess> SingleAxisMutiProcessInput => this.PositonItemInput?.AxisListMuti;

        public ObservableCollection<DoubleAxis> DoubleAxisInput => this.PositonItemInput?.DoubleAxisList;

        public ObservableCollection<DoubleAxisCircle> DoubleAxisCircleInput => this.PositonItemInput?.DoubleAxisCircleList;

        /// <summary>
        /// The getter is null-safe but the setter writes into the manager's PositionItem and needs
        /// it to exist. The collection handlers use the setter to swap in a sorted copy, and the
        /// raised notification lets bindings follow the new instance.
        /// </summary>
        public ObservableCollection<SingleAxis> SingleAxisList
        {
            get => this.PositonItem?.AxisList;
            set
            {
                this.PositonItem.AxisList = value;
                RaisePropertyChanged(nameof(SingleAxisList));
            }
        }

        public ObservableCollection<SingleAxisMutiProcess> SingleAxisMutiList
        {
            get => this.PositonItem?.AxisListMuti;
            set
            {
                this.PositonItem.AxisListMuti = value;
                RaisePropertyChanged(nameof(SingleAxisMutiList));
            }
        }

        public ObservableCollection<DoubleAxis> DoubleAxisList
        {
            get => this.PositonItem?.DoubleAxisList;
            set
            {
                this.PositonItem.DoubleAxisList = value;
                RaisePropertyChanged(nameof(DoubleAxisList));
            }
        }

        public ObservableCollection<DoubleAxisCircle> DoubleAxisCircleList
        {
            get => this.PositonItem?.DoubleAxisCircleList;
            set
            {
                this.PositonItem.DoubleAxisCircleList = value;
                RaisePropertyChanged(nameof(DoubleAxisCircleList));
            }
        }
        /// <summary>
        /// Backing field for the table kind that every command switches on.
        /// </summary>
        AxisMode axisModeChoose;
        /// <summary>
        /// Only a real change switches the visible input panel and recomputes the template step
        /// number. Pair modes need two consecutive free numbers, so DoubleAxisUniformId runs for
        /// them and UniformId for the others. The notification is raised even when the value is
        /// unchanged.
        /// </summary>
        public AxisMode AxisModeChoose
        {
            get => axisModeChoose;
            set
            {
                if (axisModeChoose != value)
                {
                    axisModeChoose = value;

                    ChangInput(axisModeChoose);
                    if (axisModeChoose == AxisMode.DoubleAxis || axisModeChoose == AxisMode.DoubleAxisCircle)
                    {
                        DoubleAxisUniformId();
                    }
                    else
                    {
                        UniformId();
                    }

                }
                RaisePropertyChanged("AxisModeChoose");
            }
        }
        /// <summary>
        /// Bridges an integer bound in the UI to AxisModeChoose: the index is turned into text and
        /// parsed back as an AxisMode. Enum.Parse accepts numeric text, so index 2 yields the
        /// member whose value is 2; a number with no matching member still parses, and the switches
        /// on AxisModeChoose then match no case.
        /// </summary>
        public int AxisModeIndex { get => GetProperty(() => AxisModeIndex); set { SetProperty(() => AxisModeIndex, value); AxisModeChoose= (AxisMode)Enum.Parse(typeof(AxisMode), AxisModeIndex.ToString()); } }

        List<EnumToMultiLanguage<AxisMode>> axisModeList;
        /// <summary>
        /// Built on first read from every AxisMode value, ordered by value as Enum.GetValues
        /// returns them, each wrapped for localized display; the list is cached for later reads.
        /// </summary>
        public IEnumerable<EnumToMultiLanguage<AxisMode>> AxisModeList
        {
            get
            {
                if (axisModeList == null)
                {
                    axisModeList = new List<EnumToMultiLanguage<AxisMode>>();
                    foreach (var item in Enum.GetValues(typeof(AxisMode)).Cast<AxisMode>())  //将枚举类型值转换成列表显示
                    {
                        axisModeList.Add(new EnumToMultiLanguage<AxisMode>(item));
                    }
                }
                return axisModeList;
            }
        }
        /// <summary>
        /// The selected row of the active list. AddExecute points it at the new last row, and
        /// DelExecute, the move commands, GetFocusIndex and the per-row simulations read it. They
        /// compare by reference, so it must be one of the current list's row objects. The
        /// notification is raised only for a different reference.
        /// </summary>
        public object DelListItem { get { return delListItem; } set { if (delListItem != value) { delListItem = value; RaisePropertyChanged(() => DelListItem); } } }
        private object delListItem;

        /// <summary>
        /// ChangInput leaves exactly one of these four flags true for each of the four modes;
        /// before any mode is chosen the single-axis panel is shown.
        /// </summary>
        private bool showSingleInput = true;
        public bool ShowSingleInput { get => showSingleInput; set { showSingleInput = value; RaisePropertyChanged("ShowSingleInput"); } }
        bool showSingleMutiInput;
        public bool ShowSingleMutiInput { get => showSingleMutiInput; set { showSingleMutiInput = value; RaisePropertyChanged("ShowSingleMutiInput"); } }
        bool showDoubleInput;
        public bool ShowDoubleInput { get => showDoubleInput; set { showDoubleInput = value; RaisePropertyChanged("ShowDoubleInput"); } }
        bool showDoubleCircleInput;
        public bool ShowDoubleCircleInput { get => showDoubleCircleInput; set { showDoubleCircleInput = value; RaisePropertyChanged("ShowDoubleCircleInput"); } }

        /// <summary>
        /// Step numbers already visited while a per-row simulation check follows NextStep links;
        /// meeting a number twice ends the walk. It is cleared before each such check.
        /// </summary>
        List<int> nextStepList = new List<int>();//图形仿真中执行轴的下一条步骤列表

        /// <summary>
        /// Passed unchanged to every simulation view; set only by the constructor.
        /// </summary>
        string productAxisNum;
        public string ProductAxisNum { get => productAxisNum; }

        string inputPLCPassword = null;
        public string InputPLCPassword { get => inputPLCPassword; set { inputPLCPassword = value;RaisePropertyChanged("InputPLCPassword"); } }

        bool isNotActive = false;
        public bool IsNotActive { get => isNotActive; set { isNotActive = value;RaisePropertyChanged("IsNotActive"); } }

        /// <summary>
        /// Assigns the manager first because every later step reads the lists and templates through
        /// it, so the manager must already hold its PositionItem and PositonItemInput. The
        /// CollectionChanged subscriptions attach to the list instances current at this point.
        /// </summary>
        public PositionTableViewModel(PositionPlanTableManager positionPlanTableManager, GlobalVarManager globalVarManager, AddressManager addressManager, string productAxisNum)
        {
            // The PositionPlanTableManager setter also hooks the manager's Opened event, so later
            // reloads refresh the templates and bindings.
            PositionPlanTableManager = positionPlanTableManager;
            GlobalVarManager = globalVarManager;
            AddressManager = addressManager;
            // Derives the first free step number from the rows already loaded and writes it into
            // the templates, so the first Add does not reuse a number.
            UniformId();
            this.productAxisNum = productAxisNum;
            SingleAxisList.CollectionChanged += SingleAxisList_CollectionChanged;
            // Rows already loaded get AxisNumChange and PropertyChanged here, and rows added later
            // are wired by the collection handlers on Add. Each loaded row locks its axis so the
            // axis settings show it as in use.
            foreach (var item in SingleAxisList)
            {
                item.AxisNumChange += SingleAxis_AxisNumChange;
                item.PropertyChanged += SingleAxis_PropertyChanged;
                AxisLock(item.AxisNum);
            }

            SingleAxisMutiList.CollectionChanged += SingleAxisMutiList_CollectionChanged;
            foreach (var item in SingleAxisMutiList)
            {
                // Multi-process rows use their own AxisNumChange handler, which accepts any axis
                // without the pair check.
                item.AxisNumChange += SingleAxisMuti_AxisNumChange;
                item.PropertyChanged += SingleAxisMuti_PropertyChanged;
                AxisLock(item.AxisNum);
            }

            DoubleAxisList.CollectionChanged += DoubleAxisList_CollectionChanged;
            foreach (var item in DoubleAxisList)
            {
                // Each row of a pair is wired separately and locks its own axis, so a pair with
                // two different axes holds two locks.
                item.AxisNumChange += DoubleAxis_AxisNumChange;
                item.PropertyChanged += DoubleAxis_PropertyChanged;
                AxisLock(item.AxisNum);
            }

            DoubleAxisCircleList.CollectionChanged += DoubleAxisCircleList_CollectionChanged;
            foreach (var item in DoubleAxisCircleList)
            {
                item.AxisNumChange += DoubleAxisCircle_AxisNumChange;
                item.PropertyChanged += DoubleAxisCircle_PropertyChanged;
                AxisLock(item.AxisNum);
            }

        }

        /// <summary>
        /// Commands are created on first read and cached. Their can-execute delegates return true,
        /// so whether anything happens is decided inside each Execute method.
        /// </summary>
        ICommand addCommand;
        public ICommand AddCommand => addCommand ?? (addCommand = DelegateCommandFactory.Create(AddExecute, () =>
        {
            return true;
        }));

        ICommand delCommand;
        public ICommand DelCommand => delCommand ?? (delCommand = DelegateCommandFactory.Create(DelExecute, () =>
        {
            return true;
        }));

        ICommand moveUpCommand;
        public ICommand MoveUpCommand => moveUpCommand ?? (moveUpCommand = DelegateCommandFactory.Create(MoveUpExecute, () =>
        {
            return true;
        }));

        ICommand moveDownCommand;
        public ICommand MoveDownCommand => moveDownCommand ?? (moveDownCommand = DelegateCommandFactory.Create(MoveDownExecute, () =>
        {
            return true;
        }));

        ICommand axisChangedCheck1Command;
        public ICommand AxisChangedCheck1Command => axisChangedCheck1Command ?? (axisChangedCheck1Command = DelegateCommandFactory.Create(axisChangedCheck1Execute, () =>
        {
            return true;
        }));

        /// <summary>
        /// Unlike the other commands this one is not cached: a new command is built on every read,
        /// passing the result of IsSinleAxisPositionEmpty computed at that moment.
        /// </summary>
        public ICommand AddSingleAxisSimulationView
        {
            get
            {
                return DelegateCommandFactory.Create(AddSingleAxisSimulationViewExecute,IsSinleAxisPositionEmpty());
            }
        }

        ICommand addSingleAxisNumberSimulationView;
        public ICommand AddSingleAxisNumberSimulationView => addSingleAxisNumberSimulationView ?? (addSingleAxisNumberSimulationView = DelegateCommandFactory.Create(AddSingleAxisSimulationNumberViewExecute, () =>
        {
            return true;
        }));

        ICommand addSingleAxisMutiSimulationView;
        public ICommand AddSingleAxisMutiSimulationView => addSingleAxisMutiSimulationView ?? (addSingleAxisMutiSimulationView = DelegateCommandFactory.Create(AddSingleAxisMutiSimulationViewExecute, () =>
        {
            return true;
        }));

        ICommand addSingleAxisMutiNumberSimulationView;
        public ICommand AddSingleAxisMutiNumberSimulationView => addSingleAxisMutiNumberSimulationView ?? (addSingleAxisMutiNumberSimulationView = DelegateCommandFactory.Create(AddSingleAxisMutiSimulationNumberViewExecute, () =>
        {
            return true;
        }));

        ICommand addDoubleAxisSimulationView;
        public ICommand AddDoubleAxisSimulationView => addDoubleAxisSimulationView ?? (addDoubleAxisSimulationView = DelegateCommandFactory.Create(AddDoubleAxisSimulationViewExecute, () =>
        {
            return true;
        }));

        ICommand addDoubleAxisNumberSimulationView;
        public ICommand AddDoubleAxisNumberSimulationView => addDoubleAxisNumberSimulationView ?? (addDoubleAxisNumberSimulationView = DelegateCommandFactory.Create(AddDoubleAxisSimulationNumberViewExecute, () =>
        {
            return true;
        }));

        ICommand addDoubleAxisCircleSimulationView;
        public ICommand AddDoubleAxisCircleSimulationView => addDoubleAxisCircleSimulationView ?? (addDoubleAxisCircleSimulationView = DelegateCommandFactory.Create(AddDoubleAxisCircleSimulationViewExecute, () =>
        {
            return true;
        }));

        ICommand addDoubleAxisCircleNumberSimulationView;
        public ICommand AddDoubleAxisCircleNumberSimulationView => addDoubleAxisCircleNumberSimulationView ?? (addDoubleAxisCircleNumberSimulationView = DelegateCommandFactory.Create(AddDoubleAxisCircleSimulationNumberViewExecute, () =>
        {
            return true;
        }));

        #region 方法

        /// <summary>
        /// Shows the input panel of the chosen table kind; a value outside the four cases leaves
        /// all flags as they were.
        /// </summary>
        private void ChangInput(AxisMode index)
        {
            switch (index)
            {
                case AxisMode.SingleAxis:
                    ShowSingleInput = true;
                    ShowSingleMutiInput = false;
                    ShowDoubleInput = false;
                    ShowDoubleCircleInput = false;
                    break;
                case AxisMode.SingleAxisMutiProcess:
                    ShowSingleInput = false;
                    ShowSingleMutiInput = true;
                    ShowDoubleInput = false;
                    ShowDoubleCircleInput = false;
                    break;
                case AxisMode.DoubleAxis:
                    ShowSingleInput = false;
                    ShowSingleMutiInput = false;
                    ShowDoubleInput = true;
                    ShowDoubleCircleInput = false;
                    break;
                case AxisMode.DoubleAxisCircle:
                    ShowSingleInput = false;
                    ShowSingleMutiInput = false;
                    ShowDoubleInput = false;
                    ShowDoubleCircleInput = true;
                    break;
            }

        }

        /// <summary>
        /// Finds the first two axes, in order Axis1 to Axis6, whose output mode is not Null.
        /// findAxisIndex starts at 1; the first hit goes to axis1, the second to axis2, later hits
        /// are ignored, and true is returned only when both were filled. Example: with only Axis2
        /// and Axis5 configured, axis1 becomes Axis2, axis2 becomes Axis5 and the result is true;
        /// with only Axis3 configured, axis1 is overwritten with Axis3, axis2 keeps its value and
        /// the result is false.
        /// </summary>
        private bool FindCanUseAxis(ref Axis axis1, ref Axis axis2)
        {
            int findAxisIndex = 1;
            if (AxisUnitItem.Axis1Define.AxisOutput != OutputMode.Null)
            {
                if (findAxisIndex == 1)
                {
                    axis1 = Axis.Axis1;
                    findAxisIndex++;
                }
                else if (findAxisIndex == 2)
                {
                    if (axis1 != Axis.Axis1)
                    {
                        axis2 = Axis.Axis1;
                        findAxisIndex++;
                    }
                }
            }
            if (AxisUnitItem.Axis2Define.AxisOutput != OutputMode.Null)
            {
                if (findAxisIndex == 1)
                {
                    axis1 = Axis.Axis2;
                    findAxisIndex++;
                }
                else if (findAxisIndex == 2)
                {
                    if (axis1 != Axis.Axis2)
                    {
                        axis2 = Axis.Axis2;
                        findAxisIndex++;
                    }
                }
            }
            if (AxisUnitItem.Axis3Define.AxisOutput != OutputMode.Null)
            {
                if (findAxisIndex == 1)
                {
                    axis1 = Axis.Axis3;
                    findAxisIndex++;
                }
                else if (findAxisIndex == 2)
                {
                    if (axis1 != Axis.Axis3)
                    {
                        axis2 = Axis.Axis3;
                        findAxisIndex++;
                    }
                }
            }
            if (AxisUnitItem.Axis4Define.AxisOutput != OutputMode.Null)
            {
                if (findAxisIndex == 1)
                {
                    axis1 = Axis.Axis4;
                    findAxisIndex++;
                }
                else if (findAxisIndex == 2)
                {
                    if (axis1 != Axis.Axis4)
                    {
                        axis2 = Axis.Axis4;
                        findAxisIndex++;
                    }
                }

            }
            if (AxisUnitItem.Axis5Define.AxisOutput != OutputMode.Null)
            {
                if (findAxisIndex == 1)
                {
                    axis1 = Axis.Axis5;
                    findAxisIndex++;
                }
                else if (findAxisIndex == 2)
                {
                    if (axis1 != Axis.Axis5)
                    {
                        axis2 = Axis.Axis5;
                        findAxisIndex++;
                    }
                }
            }
            if (AxisUnitItem.Axis6Define.AxisOutput != OutputMode.Null)
            {
                if (findAxisIndex == 1)
                {
                    axis1 = Axis.Axis6;
                    findAxisIndex++;
                }
                else if (findAxisIndex == 2)
                {
                    if (axis1 != Axis.Axis6)
                    {
                        axis2 = Axis.Axis6;
                        findAxisIndex++;
                    }
                }
            }
            // findAxisIndex reaches 3 exactly when two configured axes were found.
            if (findAxisIndex > 2)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the output mode configured for the axis; any value outside Axis1 to Axis6 falls
        /// back to Axis1's setting.
        /// </summary>
        private OutputMode GetAxisOutputMode(Axis axis)
        {
            switch (axis)
            {
                case Axis.Axis1:
                    return AxisUnitItem.Axis1Define.AxisOutput;
                case Axis.Axis2:
                    return AxisUnitItem.Axis2Define.AxisOutput;
                case Axis.Axis3:
                    return AxisUnitItem.Axis3Define.AxisOutput;
                case Axis.Axis4:
                    return AxisUnitItem.Axis4Define.AxisOutput;
                case Axis.Axis5:
                    return AxisUnitItem.Axis5Define.AxisOutput;
                case Axis.Axis6:
                    return AxisUnitItem.Axis6Define.AxisOutput;
                default:
                    return AxisUnitItem.Axis1Define.AxisOutput;
            }
        }

        /// <summary>
        /// Adds one row, or one pair, built from the active table's template. Each Add goes through
        /// the collection handler, which hooks the row, locks its axis and replaces the list with a
        /// sorted copy, so the list is read again through its property after every Add. The step
        /// number is then recomputed for the next Add, and the selection moves to the last row of
        /// the sorted list, the row with the largest step number.
        /// </summary>
        private void AddExecute()
        {
            // The cap counts rows, not steps: 150 single rows plus 25 pairs (50 rows) make 200, so
            // the next Add is refused with an error that names the limit and nothing is added.
            if (SingleAxisList.Count +
                SingleAxisMutiList.Count +
                DoubleAxisList.Count +
                DoubleAxisCircleList.Count >= POSITIONITEMMAX)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_POSITIONTABLE_OVER") + " " + POSITIONITEMMAX.ToString(), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                return;
            }
            switch (AxisModeChoose)
            {
                case AxisMode.SingleAxis:
                    // The new row copies the template, which already carries the free step number
                    // written by UniformId, and receives this view model as its second argument.
                    SingleAxis singleAddItem = new SingleAxis(SingleAxisInput[0],this);

                    // The output mode is taken from the current axis configuration rather than
                    // from the template.
                    singleAddItem.OutPutMode = GetAxisOutputMode(singleAddItem.AxisNum);
                    SingleAxisList.Add(singleAddItem);
                    // Runs after the Add, so the number just used counts as taken and the template
                    // moves on to the next free one.
                    UniformId();
                    DelListItem = SingleAxisList.Last();
                    break;
                case AxisMode.SingleAxisMutiProcess:
                    SingleAxisMutiProcess singleAxisMutiAddItem = new SingleAxisMutiProcess(SingleAxisMutiProcessInput[0],this);

                    singleAxisMutiAddItem.OutPutMode = GetAxisOutputMode(singleAxisMutiAddItem.AxisNum);
                    SingleAxisMutiList.Add(singleAxisMutiAddItem);
                    UniformId();
                    DelListItem = SingleAxisMutiList.Last();
                    break;
                case AxisMode.DoubleAxis:
                    // A pair is two rows built from the two pair templates, which carry the same
                    // step number.
                    DoubleAxis firstAddItem = new DoubleAxis(DoubleAxisInput[0],this);
                    DoubleAxis lastAddItem = new DoubleAxis(DoubleAxisInput[1],this);


                    firstAddItem.OutPutMode = GetAxisOutputMode(firstAddItem.AxisNum);
                    lastAddItem.OutPutMode = GetAxisOutputMode(lastAddItem.AxisNum);
                    Axis tmp0 = firstAddItem.AxisNum;
                    Axis tmp1 = lastAddItem.AxisNum;
                    // When both template axes have an output mode that IsOutputIllegal accepts,
                    // the pair is added as is; otherwise the first two configured axes are tried,
                    // and if fewer than two exist the pair is refused with an error.
                    if (!PositionPlanTableChecker.IsOutputIllegal(firstAddItem.OutPutMode) && !PositionPlanTableChecker.IsOutputIllegal(lastAddItem.OutPutMode))
                    {
                        // The second Add lands in the sorted copy created by the first, because
                        // DoubleAxisList is read again, and each Add triggers one re-sort.
                        // DoubleAxisUniformId then reserves two consecutive free numbers for the
                        // next pair, and the selection becomes the pair's second row when it has
                        // the largest step.
                        DoubleAxisList.Add(firstAddItem);
                        DoubleAxisList.Add(lastAddItem);
                        DoubleAxisUniformId();
                        DelListItem = DoubleAxisList.Last();
                    }
                    else if (FindCanUseAxis(ref tmp0, ref tmp1))
                    {
                        // Both rows switch to the axes FindCanUseAxis found, and their output
                        // modes are re-read for those axes before the rows are added, so the
                        // collection handler locks the replacement axes.
                        firstAddItem.AxisNum = tmp0;
                        lastAddItem.AxisNum = tmp1;
                        firstAddItem.OutPutMode = GetAxisOutputMode(firstAddItem.AxisNum);
                        lastAddItem.OutPutMode = GetAxisOutputMode(lastAddItem.AxisNum);
                        DoubleAxisList.Add(firstAddItem);
                        DoubleAxisList.Add(lastAddItem);
                        DoubleAxisUniformId();
                        DelListItem = DoubleAxisList.Last();
                    }
                    else
                    {
                        // Neither the template axes nor two configured axes are usable, so no rows
                        // are added.
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_PairAxisAddError"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                    }

                    break;
                case AxisMode.DoubleAxisCircle:
                    // Same flow as the double-axis case, using the circle templates and the circle
                    // list.
                    DoubleAxisCircle firstCircleAddItem = new DoubleAxisCircle(DoubleAxisCircleInput[0],this);
                    DoubleAxisCircle lastCircleAddItem = new DoubleAxisCircle(DoubleAxisCircleInput[1],this);

                    firstCircleAddItem.OutPutMode = GetAxisOutputMode(firstCircleAddItem.AxisNum);
                    lastCircleAddItem.OutPutMode = GetAxisOutputMode(lastCircleAddItem.AxisNum);
                    Axis tmp2 = firstCircleAddItem.AxisNum;
                    Axis tmp3 = lastCircleAddItem.AxisNum;
                    if (!PositionPlanTableChecker.IsOutputIllegal(firstCircleAddItem.OutPutMode) && 
                        !PositionPlanTableChecker.IsOutputIllegal(lastCircleAddItem.OutPutMode)
                        ) {
                        DoubleAxisCircleList.Add(firstCircleAddItem);
                        DoubleAxisCircleList.Add(lastCircleAddItem);
                        DoubleAxisUniformId();
                        DelListItem = DoubleAxisCircleList.Last();
                    }
                    else if (FindCanUseAxis(ref tmp2, ref tmp3))
                    {
                        firstCircleAddItem.AxisNum = tmp2;
                        lastCircleAddItem.AxisNum = tmp3;
                        firstCircleAddItem.OutPutMode = GetAxisOutputMode(firstCircleAddItem.AxisNum);
                        lastCircleAddItem.OutPutMode = GetAxisOutputMode(lastCircleAddItem.AxisNum);
                        DoubleAxisCircleList.Add(firstCircleAddItem);
                        DoubleAxisCircleList.Add(lastCircleAddItem);
                        DoubleAxisUniformId();
                        DelListItem = DoubleAxisCircleList.Last();
                    }
                    else
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PositionPlanTable_PairAxisAddError"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                    }
                    break;
            }
        }

        /// <summary>
        /// Marks an axis as in use by setting Selected on its definition; values outside Axis1 to
        /// Axis6 are ignored. Selected is a flag, not a count, so locking an axis that is already
        /// selected changes nothing and one release clears it.
        /// </summary>
        private void AxisLock(Axis Axis)
        {
            switch (Axis)
            {
                case Axis.Axis1:
                    AxisUnitItem.Axis1Define.Selected = true;
                    break;
                case Axis.Axis2:
                    AxisUnitItem.Axis2Define.Selected = true;
                    break;
                case Axis.Axis3:
                    AxisUnitItem.Axis3Define.Selected = true;
                    break;
                case Axis.Axis4:
                    AxisUnitItem.Axis4Define.Selected = true;
                    break;
                case Axis.Axis5:
                    AxisUnitItem.Axis5Define.Selected = true;
                    break;
                case Axis.Axis6:
                    AxisUnitItem.Axis6Define.Selected = true;
                    break;
            }
        }

        /// <summary>
        /// Validates a new axis for a pair row before AxisNumChange accepts it. It fails, after
        /// showing an error, when another row with the same step number but a different coordinate
        /// already uses newAxis, searching both pair lists, or when newAxis has output mode Null.
        /// Example: if the X row of step 5 uses Axis1, choosing Axis1 for the Y row of step 5 is
        /// rejected. Values outside Axis1 to Axis6 pass the switch unchecked.
        /// </summary>
        public bool AxisCheck(Axis newAxis, Axis oldAxis, int id, string coordinate)
        {
            // The partner is found by step number and a different coordinate, so the row being
            // changed never matches itself.
            foreach (var score in DoubleAxisList.Where(score => score.ItemNumber == id && score.Coordinate != coordinate))
            {
                if (score.AxisNum == newAxis)
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_PAIR_AXIS_USE_THE_SAME_AXIS"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                    return false;
                }
            }
            foreach (var score in DoubleAxisCircleList.Where(score => score.ItemNumber == id && score.Coordinate != coordinate))
            {
                if (score.AxisNum == newAxis)
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_PAIR_AXIS_USE_THE_SAME_AXIS"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                    return false;
                }
            }
            switch (newAxis)
            {
                case Axis.Axis1:
                    if (AxisUnitItem.Axis1Define.AxisOutput == OutputMode.Null)
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_AXIS_OUTPUT_MODE_SETTING_X_INCORRECT"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                        return false;
                    }
                    break;
                case Axis.Axis2:
                    if (AxisUnitItem.Axis2Define.AxisOutput == OutputMode.Null)
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_AXIS_OUTPUT_MODE_SETTING_X_INCORRECT"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                        return false;
                    }
                    break;
                case Axis.Axis3:
                    if (AxisUnitItem.Axis3Define.AxisOutput == OutputMode.Null)
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_AXIS_OUTPUT_MODE_SETTING_X_INCORRECT"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                        return false;
                    }
                    break;
                case Axis.Axis4:
                    if (AxisUnitItem.Axis4Define.AxisOutput == OutputMode.Null)
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_AXIS_OUTPUT_MODE_SETTING_X_INCORRECT"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                        return false;
                    }
                    break;
                case Axis.Axis5:
                    if (AxisUnitItem.Axis5Define.AxisOutput == OutputMode.Null)
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_AXIS_OUTPUT_MODE_SETTING_X_INCORRECT"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                        return false;
                    }
                    break;
                case Axis.Axis6:
                    if (AxisUnitItem.Axis6Define.AxisOutput == OutputMode.Null)
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_AXIS_OUTPUT_MODE_SETTING_X_INCORRECT"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Returns the index of DelListItem in the active list, found by reference, or 0 when
        /// nothing matches; a selection of another row type also gives 0, because the as cast
        /// yields null. The simulation views receive this index.
        /// </summary>
        private int GetFocusIndex()
        {
            AxisMode axisMode = AxisModeChoose;
            switch (axisMode)
            {
                case AxisMode.SingleAxis:
                    SingleAxis singleAxisRow = DelListItem as SingleAxis;
                    for (int i = 0; i < SingleAxisList.Count; i++)
                    {
                        if (singleAxisRow == SingleAxisList[i])
                        {
                            return i;
                        }
                    }
                    break;
                case AxisMode.SingleAxisMutiProcess:
                    SingleAxisMutiProcess singleAxisMutiRow = DelListItem as SingleAxisMutiProcess;
                    for (int i = 0; i < SingleAxisMutiList.Count; i++)
                    {
                        if (singleAxisMutiRow == SingleAxisMutiList[i])
                        {
                            return i;
                        }
                    }
                    break;
                case AxisMode.DoubleAxis:
                    DoubleAxis doubleAxisRow = DelListItem as DoubleAxis;
                    for (int i = 0; i < DoubleAxisList.Count; i++)
                    {
                        if (doubleAxisRow == DoubleAxisList[i])
                        {
                            return i;
                        }
                    }
                    break;
                case AxisMode.DoubleAxisCircle:
                    DoubleAxisCircle doubleAxisCircleRow = DelListItem as DoubleAxisCircle;
                    for (int i = 0; i < DoubleAxisCircleList.Count; i++)
                    {
                        if (doubleAxisCircleRow == DoubleAxisCircleList[i])
                        {
                            return i;
                        }
                    }
                    break;
                default:
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Deletes the selected row, or the whole pair containing it, then releases axes that no
        /// other step uses and recomputes the template step number. Nothing happens when the
        /// selection is null or of a different row type than the active table.
        /// </summary>
        private void DelExecute()
        {
            switch (AxisModeChoose)
            {
                case AxisMode.SingleAxis:
                    if (DelListItem != null && DelListItem is SingleAxis)
                    {
                        SingleAxis row = DelListItem as SingleAxis;
                        // The row is removed before UnLockCheck, and UnLockCheck also skips rows
                        // with the deleted step number, so the deleted row cannot keep its own
                        // axis locked.
                        SingleAxisList.Remove(row);
                        UnLockCheck(row.AxisNum, row.ItemNumber);
                        // The lowest number now free, possibly the deleted one, is offered to the
                        // next Add.
                        UniformId();
                    }
                    break;
                case AxisMode.SingleAxisMutiProcess:
                    if (DelListItem != null && DelListItem is SingleAxisMutiProcess)
                    {
                        SingleAxisMutiProcess row = DelListItem as SingleAxisMutiProcess;
                        SingleAxisMutiList.Remove(row);
                        UnLockCheck(row.AxisNum, row.ItemNumber);
                        UniformId();
                    }
                    break;
                case AxisMode.DoubleAxis:
                    if (DelListItem != null && DelListItem is DoubleAxis)
                    {
                        DoubleAxis doubleAxisRow = DelListItem as DoubleAxis;
                        // Both rows of the pair are collected into a separate list first, because
                        // removing them while enumerating a query over DoubleAxisList would change
                        // the collection during enumeration. Example: with the Y row of step 7
                        // selected, both step-7 rows are removed.
                        List<DoubleAxis> temporaryDoubleAxisPosition_DelCommand = new List<DoubleAxis>(DoubleAxisList.Where(item => doubleAxisRow.ItemNumber == item.ItemNumber));
                        foreach (DoubleAxis item in temporaryDoubleAxisPosition_DelCommand)
                        {
                            // Releasing before removal works because UnLockCheck ignores every row
                            // with the deleted step number, so the pair's own rows never keep
                            // their axes locked.
                            UnLockCheck(item.AxisNum, item.ItemNumber);
                            DoubleAxisList.Remove(item);
                        }
                        UniformId();
                    }
                    break;
                case AxisMode.DoubleAxisCircle:
                    if (DelListItem != null && DelListItem is DoubleAxisCircle)
                    {
                        DoubleAxisCircle doubleAxisCircleRow = DelListItem as DoubleAxisCircle;
                        List<DoubleAxisCircle> temporaryDoubleAxisCirclePosition_DelCommand = new List<DoubleAxisCircle>(DoubleAxisCircleList.Where(item => doubleAxisCircleRow.ItemNumber == item.ItemNumber));
                        foreach (DoubleAxisCircle item in temporaryDoubleAxisCirclePosition_DelCommand)
                        {
                            UnLockCheck(item.AxisNum, item.ItemNumber);
                            DoubleAxisCircleList.Remove(item);
                        }
                        UniformId();
                    }
                    break;
            }
        }

        /// <summary>
        /// Clears Selected on the axis definition; it is reached only through UnLockCheck, after no
        /// row of another step was found using the axis.
        /// </summary>
        private void AxisUnLock(Axis Axis)
        {
            switch (Axis)
            {
                case Axis.Axis1:
                    AxisUnitItem.Axis1Define.Selected = false;
                    break;
                case Axis.Axis2:
                    AxisUnitItem.Axis2Define.Selected = false;
                    break;
                case Axis.Axis3:
                    AxisUnitItem.Axis3Define.Selected = false;
                    break;
                case Axis.Axis4:
                    AxisUnitItem.Axis4Define.Selected = false;
                    break;
                case Axis.Axis5:
                    AxisUnitItem.Axis5Define.Selected = false;
                    break;
                case Axis.Axis6:
                    AxisUnitItem.Axis6Define.Selected = false;
                    break;
            }
        }
        /// <summary>
        /// Moves the selected row, or its pair, one step up. The guards refuse an empty list, a
        /// missing selection and a selection already in the first row or first pair. After
        /// swapping, the selected row's current index is looked up and DelListItem is set to the
        /// row just above it, or two rows above for pairs. The swaps replace elements in place,
        /// which the collection handlers only record as a modification.
        /// </summary>
        private void MoveUpExecute()
        {
            switch (AxisModeChoose)
            {
                case AxisMode.SingleAxis:
                    if (SingleAxisList.Count != 0 && DelListItem != SingleAxisList[0] && DelListItem != null)
                    {
                        SwapUpItem(DelListItem as SingleAxis);
                        int delItem = 0;
                        for (int i = 0; i < SingleAxisList.Count; i++)
                        {
                            if (SingleAxisList[i] == DelListItem)
                            {
                                delItem = i;
                            }
                        }
                        if (delItem > 0)
                        {
                            //删除上移后，变换选中对象
                            DelListItem = SingleAxisList[delItem - 1];
                        }
                    }
                    break;
                case AxisMode.SingleAxisMutiProcess:
                    if (SingleAxisMutiList.Count != 0 && DelListItem != SingleAxisMutiList[0] && DelListItem != null)
                    {
                        SwapUpItem(DelListItem as SingleAxisMutiProcess);
                        int delItem = 0;
                        for (int i = 0; i < SingleAxisMutiList.Count; i++)
                        {
                            if (SingleAxisMutiList[i] == DelListItem)
                            {
                                delItem = i;
                            }
                        }
                        if (delItem > 0)
                        {
                            //删除上移后，变换选中对象
                            DelListItem = SingleAxisMutiList[delItem - 1];
                        }
                    }
                    break;
                case AxisMode.DoubleAxis:
                    // Both rows of the first pair are excluded, since a pair needs another pair
                    // above it to swap with.
                    if (DoubleAxisList.Count != 0 && DelListItem != DoubleAxisList[0] && DelListItem != DoubleAxisList[1] && DelListItem != null)
                    {
                        SwapUpItem(DelListItem as DoubleAxis);
                        int delItem = 0;
                        for (int i = 0; i < DoubleAxisList.Count; i++)
                        {
                            if (DoubleAxisList[i] == DelListItem)
                            {
                                delItem = i;
                            }
                        }
                        if (delItem > 1)
                        {
                            //删除上移后，变换选中对象
                            DelListItem = DoubleAxisList[delItem - 2];
                        }
                    }
                    break;
                case AxisMode.DoubleAxisCircle:
                    if (DoubleAxisCircleList.Count != 0 && DelListItem != DoubleAxisCircleList[0] && DelListItem != DoubleAxisCircleList[1] && DelListItem != null)
                    {
                        SwapUpItem(DelListItem as DoubleAxisCircle);
                        int delItem = 0;
                        for (int i = 0; i < DoubleAxisCircleList.Count; i++)
                        {
                            if (DoubleAxisCircleList[i] == DelListItem)
                            {
                                delItem = i;
                            }
                        }
                        if (delItem > 1)
                        {
                            //删除上移后，变换选中对象
                            DelListItem = DoubleAxisCircleList[delItem - 2];
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Mirror of MoveUpExecute: the last row, or either row of the last pair, cannot move down,
        /// and afterwards DelListItem is set to the row one below the selected row's new index, or
        /// two below for pairs, when such a row exists.
        /// </summary>
        private void MoveDownExecute()
        {
            switch (AxisModeChoose)
            {
                case AxisMode.SingleAxis:
                    if (SingleAxisList.Count != 0 && DelListItem != SingleAxisList[SingleAxisList.Count - 1] && DelListItem != null)
                    {
                        SwapDownItem(DelListItem as SingleAxis);
                        int delItem = 0;
                        for (int i = 0; i < SingleAxisList.Count; i++)
                        {
                            if (SingleAxisList[i] == DelListItem)
                            {
                                delItem = i;
                            }
                        }
                        if (delItem < SingleAxisList.Count - 1)
                        {
                            DelListItem = SingleAxisList[delItem + 1];
                        }
                    }
                    break;
                case AxisMode.SingleAxisMutiProcess:
                    if (SingleAxisMutiList.Count != 0 && DelListItem != SingleAxisMutiList[SingleAxisMutiList.Count - 1] && DelListItem != null)
                    {
                        SwapDownItem(DelListItem as SingleAxisMutiProcess);
                        int delItem = 0;
                        for (int i = 0; i < SingleAxisMutiList.Count; i++)
                        {
                            if (SingleAxisMutiList[i] == DelListItem)
                            {
                                delItem = i;
                            }
                        }
                        if (delItem < SingleAxisMutiList.Count - 1)
                        {
                            DelListItem = SingleAxisMutiList[delItem + 1];
                        }
                    }
                    break;
                case AxisMode.DoubleAxis:
                    // Both rows of the last pair are excluded, since a pair needs another pair
                    // below it to swap with.
                    if (DoubleAxisList.Count != 0 && DelListItem != DoubleAxisList[DoubleAxisList.Count - 2] && DelListItem != DoubleAxisList[DoubleAxisList.Count - 1] && DelListItem != null)
                    {
                        SwapDownItem(DelListItem as DoubleAxis);
                        int delItem = 0;
                        for (int i = 0; i < DoubleAxisList.Count; i++)
                        {
                            if (DoubleAxisList[i] == DelListItem)
                            {
                                delItem = i;
                            }
                        }
                        if (delItem < DoubleAxisList.Count - 2)
                        {
                            DelListItem = DoubleAxisList[delItem + 2];
                        }
                    }
                    break;
                case AxisMode.DoubleAxisCircle:
                    if (DoubleAxisCircleList.Count != 0 && DelListItem != DoubleAxisCircleList[DoubleAxisCircleList.Count - 1] && DelListItem != DoubleAxisCircleList[DoubleAxisCircleList.Count - 2] && DelListItem != null)
                    {
                        SwapDownItem(DelListItem as DoubleAxisCircle);
                        int delItem = 0;
                        for (int i = 0; i < DoubleAxisCircleList.Count; i++)
                        {
                            if (DoubleAxisCircleList[i] == DelListItem)
                            {
                                delItem = i;
                            }
                        }
                        if (delItem < DoubleAxisCircleList.Count - 2)
                        {
                            DelListItem = DoubleAxisCircleList[delItem + 2];
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Swaps the row with the one above it, then exchanges ItemNumber, NextStep, AfterAction
        /// and CompleteFlag between the two positions, so those four values stay with their
        /// positions while the rest of the row moves. Example: step 1 is row A and step 2 is row B;
        /// moving B up puts B first with ItemNumber 1 and A second with ItemNumber 2, each taking
        /// over the NextStep, AfterAction and CompleteFlag of its new position. A row at index 0 is
        /// left in place.
        /// </summary>
        private void SwapUpItem(SingleAxis item)
        {
            SingleAxis temporarySingleAxis = new SingleAxis();
            int temporarySingleAxisIndex = 0;
            bool isNullData = false;
            for (int findFocusIndex = 0; findFocusIndex < SingleAxisList.Count; findFocusIndex++)
            {
                if (SingleAxisList[findFocusIndex] == item)
                {
                    if (findFocusIndex != 0)
                    {
                        temporarySingleAxisIndex = findFocusIndex;
                        isNullData = false;
                        break;
                    }
                    else
                    {
                        isNullData = true;
                    }
                }
            }

            if (!isNullData)
            {
                //位置调换
                temporarySingleAxis = SingleAxisList[temporarySingleAxisIndex];
                // The two indexer assignments raise Replace notifications, not Add or Remove, so
                // no re-sort or re-hooking happens.
                SingleAxisList[temporarySingleAxisIndex] = SingleAxisList[temporarySingleAxisIndex - 1];
                SingleAxisList[temporarySingleAxisIndex - 1] = temporarySingleAxis;
                //运动编号调换
                int itemNumberSwap = SingleAxisList[temporarySingleAxisIndex].ItemNumber;
                SingleAxisList[temporarySingleAxisIndex].ItemNumber = SingleAxisList[temporarySingleAxisIndex - 1].ItemNumber;
                SingleAxisList[temporarySingleAxisIndex - 1].ItemNumber = itemNumberSwap;
                //下一步调换
                int nextStepSwap = SingleAxisList[temporarySingleAxisIndex].NextStep;
                SingleAxisList[temporarySingleAxisIndex].NextStep = SingleAxisList[temporarySingleAxisIndex - 1].NextStep;
                SingleAxisList[temporarySingleAxisIndex - 1].NextStep = nextStepSwap;
                //动作结束条件调换
                ActionEnd afterActionSwap = SingleAxisList[temporarySingleAxisIndex].AfterAction;
                SingleAxisList[temporarySingleAxisIndex].AfterAction = SingleAxisList[temporarySingleAxisIndex - 1].AfterAction;
                SingleAxisList[temporarySingleAxisIndex - 1].AfterAction = afterActionSwap;
                //完成标志调换
                string completeFlagSwap = SingleAxisList[temporarySingleAxisIndex].CompleteFlag;
                SingleAxisList[temporarySingleAxisIndex].CompleteFlag = SingleAxisList[temporarySingleAxisIndex - 1].CompleteFlag;
                SingleAxisList[temporarySingleAxisIndex - 1].CompleteFlag = completeFlagSwap;
            }
        }
        /// <summary>
        /// Same as the single-axis SwapUpItem, for the multi-process list.
        /// </summary>
        private void SwapUpItem(SingleAxisMutiProcess item)
        {
            SingleAxisMutiProcess temporarySingleAxis = new SingleAxisMutiProcess();
            int temporarySingleAxisIndex = 0;
            bool isNullData = false;
            for (int findFocusIndex = 0; findFocusIndex < SingleAxisMutiList.Count; findFocusIndex++)
            {
                if (SingleAxisMutiList[findFocusIndex] == item)
                {
                    if (findFocusIndex != 0)
                    {
                        temporarySingleAxisIndex = findFocusIndex;
                        isNullData = false;
                        break;
                    }
                    else
                    {
                        isNullData = true;
                    }
                }
            }

            if (!isNullData)
            {
                //位置调换
                temporarySingleAxis = SingleAxisMutiList[temporarySingleAxisIndex];
                SingleAxisMutiList[temporarySingleAxisIndex] = SingleAxisMutiList[temporarySingleAxisIndex - 1];
                SingleAxisMutiList[temporarySingleAxisIndex - 1] = temporarySingleAxis;
                //运动编号调换
                int itemNumberSwap = SingleAxisMutiList[temporarySingleAxisIndex].ItemNumber;
                SingleAxisMutiList[temporarySingleAxisIndex].ItemNumber = SingleAxisMutiList[temporarySingleAxisIndex - 1].ItemNumber;
                SingleAxisMutiList[temporarySingleAxisIndex - 1].ItemNumber = itemNumberSwap;
                //下一步调换
                int nextStepSwap = SingleAxisMutiList[temporarySingleAxisIndex].NextStep;
                SingleAxisMutiList[temporarySingleAxisIndex].NextStep = SingleAxisMutiList[temporarySingleAxisIndex - 1].NextStep;
                SingleAxisMutiList[temporarySingleAxisIndex - 1].NextStep = nextStepSwap;
                //动作结束条件调换
                ActionEnd afterActionSwap = SingleAxisMutiList[temporarySingleAxisIndex].AfterAction;
                SingleAxisMutiList[temporarySingleAxisIndex].AfterAction = SingleAxisMutiList[temporarySingleAxisIndex - 1].AfterAction;
                SingleAxisMutiList[temporarySingleAxisIndex - 1].AfterAction = afterActionSwap;
                //完成标志调换
                string completeFlagSwap = SingleAxisMutiList[temporarySingleAxisIndex].CompleteFlag;
                SingleAxisMutiList[temporarySingleAxisIndex].CompleteFlag = SingleAxisMutiList[temporarySingleAxisIndex - 1].CompleteFlag;
                SingleAxisMutiList[temporarySingleAxisIndex - 1].CompleteFlag = completeFlagSwap;
            }
        }
        /// <summary>
        /// Moves a pair up by one step. Pairs occupy indexes 2k and 2k+1, and the selected row must
        /// lie beyond the first pair (index above 1). Both branches move the whole pair: for a
        /// first row its partner below is swapped with the previous pair's second row, for a second
        /// row its partner above with the previous pair's first row. The four step fields are then
        /// exchanged back per position, as for single rows.
        /// </summary>
        private void SwapUpItem(DoubleAxis item)
        {
            DoubleAxis firstTemporaryDoubleAxisItem = new DoubleAxis();
            DoubleAxis lastTemporaryDoubleAxisItem = new DoubleAxis();
            int temporaryDoubleAxisItemIndex = 0;
            bool isNullData = false;
            for (int findFocusIndex = 0; findFocusIndex < DoubleAxisList.Count; findFocusIndex++)
            {
                if (DoubleAxisList[findFocusIndex] == item)
                {
                    //如果大于1则可以移动1步
                    if (findFocusIndex > 1)
                    {
                        temporaryDoubleAxisItemIndex = findFocusIndex;
                        isNullData = false;
                        break;
                    }
                    else
                    {
                        isNullData = true;
                    }
                }
            }
            if (!isNullData)
            {
                //数据下标判断，如果是偶数则需要多移动一行移动步骤，奇数则向上移动一行
                if (temporaryDoubleAxisItemIndex % 2 == 0)
                {
                    //位置调换
                    lastTemporaryDoubleAxisItem = DoubleAxisList[temporaryDoubleAxisItemIndex+1];
                    // Even index, a first row. Example: index 2 swaps 3 with 1 and then 2 with 0,
                    // so the second pair becomes the first.
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 1] = DoubleAxisList[temporaryDoubleAxisItemIndex - 1];
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 1] = lastTemporaryDoubleAxisItem;
                    //位置调换
                    firstTemporaryDoubleAxisItem = DoubleAxisList[temporaryDoubleAxisItemIndex];
                    DoubleAxisList[temporaryDoubleAxisItemIndex] = DoubleAxisList[temporaryDoubleAxisItemIndex - 2];
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 2] = firstTemporaryDoubleAxisItem;
                    //运动编号调换
                    int itemNumberSwap = DoubleAxisList[temporaryDoubleAxisItemIndex].ItemNumber;
                    DoubleAxisList[temporaryDoubleAxisItemIndex].ItemNumber = DoubleAxisList[temporaryDoubleAxisItemIndex - 2].ItemNumber;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 2].ItemNumber = itemNumberSwap;
                    //下一步调换
                    int nextStepSwap = DoubleAxisList[temporaryDoubleAxisItemIndex].NextStep;
                    DoubleAxisList[temporaryDoubleAxisItemIndex].NextStep = DoubleAxisList[temporaryDoubleAxisItemIndex - 2].NextStep;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 2].NextStep = nextStepSwap;
                    //动作结束条件调换
                    ActionEnd afterActionSwap = DoubleAxisList[temporaryDoubleAxisItemIndex].AfterAction;
                    DoubleAxisList[temporaryDoubleAxisItemIndex].AfterAction = DoubleAxisList[temporaryDoubleAxisItemIndex - 2].AfterAction;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 2].AfterAction = afterActionSwap;
                    //完成标志调换
                    string completeFlagSwap = DoubleAxisList[temporaryDoubleAxisItemIndex].CompleteFlag;
                    DoubleAxisList[temporaryDoubleAxisItemIndex].CompleteFlag = DoubleAxisList[temporaryDoubleAxisItemIndex - 2].CompleteFlag;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 2].CompleteFlag = completeFlagSwap;
                    //运动编号调换
                    itemNumberSwap = DoubleAxisList[temporaryDoubleAxisItemIndex + 1].ItemNumber;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 1].ItemNumber = DoubleAxisList[temporaryDoubleAxisItemIndex - 1].ItemNumber;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 1].ItemNumber = itemNumberSwap;
                    //下一步调换
                    nextStepSwap = DoubleAxisList[temporaryDoubleAxisItemIndex + 1].NextStep;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 1].NextStep = DoubleAxisList[temporaryDoubleAxisItemIndex - 1].NextStep;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 1].NextStep = nextStepSwap;
                    //动作结束条件调换
                    afterActionSwap = DoubleAxisList[temporaryDoubleAxisItemIndex + 1].AfterAction;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 1].AfterAction = DoubleAxisList[temporaryDoubleAxisItemIndex - 1].AfterAction;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 1].AfterAction = afterActionSwap;
                    //完成标志调换
                    completeFlagSwap = DoubleAxisList[temporaryDoubleAxisItemIndex + 1].CompleteFlag;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 1].CompleteFlag = DoubleAxisList[temporaryDoubleAxisItemIndex - 1].CompleteFlag;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 1].CompleteFlag = completeFlagSwap;
                }
                else
                {
                    //位置调换
                    firstTemporaryDoubleAxisItem = DoubleAxisList[temporaryDoubleAxisItemIndex];
                    // Odd index, a second row. Example: index 3 swaps 3 with 1 and then 2 with 0,
                    // the same pair move as selecting index 2.
                    DoubleAxisList[temporaryDoubleAxisItemIndex] = DoubleAxisList[temporaryDoubleAxisItemIndex - 2];
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 2] = firstTemporaryDoubleAxisItem;
                    //运动编号调换
                    int itemNumberSwap = DoubleAxisList[temporaryDoubleAxisItemIndex].ItemNumber;
                    DoubleAxisList[temporaryDoubleAxisItemIndex].ItemNumber = DoubleAxisList[temporaryDoubleAxisItemIndex - 2].ItemNumber;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 2].ItemNumber = itemNumberSwap;
                    //下一步调换
                    int nextStepSwap = DoubleAxisList[temporaryDoubleAxisItemIndex].NextStep;
                    DoubleAxisList[temporaryDoubleAxisItemIndex].NextStep = DoubleAxisList[temporaryDoubleAxisItemIndex - 2].NextStep;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 2].NextStep = nextStepSwap;
                    //动作结束条件调换
                    ActionEnd afterActionSwap = DoubleAxisList[temporaryDoubleAxisItemIndex].AfterAction;
                    DoubleAxisList[temporaryDoubleAxisItemIndex].AfterAction = DoubleAxisList[temporaryDoubleAxisItemIndex - 2].AfterAction;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 2].AfterAction = afterActionSwap;
                    //完成标志调换
                    string completeFlagSwap = DoubleAxisList[temporaryDoubleAxisItemIndex].CompleteFlag;
                    DoubleAxisList[temporaryDoubleAxisItemIndex].CompleteFlag = DoubleAxisList[temporaryDoubleAxisItemIndex - 2].CompleteFlag;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 2].CompleteFlag = completeFlagSwap;
                    //位置调换
                    lastTemporaryDoubleAxisItem = DoubleAxisList[temporaryDoubleAxisItemIndex - 1];
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 1] = DoubleAxisList[temporaryDoubleAxisItemIndex - 3];
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 3] = lastTemporaryDoubleAxisItem;
                    //运动编号调换
                    itemNumberSwap = DoubleAxisList[temporaryDoubleAxisItemIndex - 1].ItemNumber;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 1].ItemNumber = DoubleAxisList[temporaryDoubleAxisItemIndex - 3].ItemNumber;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 3].ItemNumber = itemNumberSwap;
                    //下一步调换
                    nextStepSwap = DoubleAxisList[temporaryDoubleAxisItemIndex - 1].NextStep;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 1].NextStep = DoubleAxisList[temporaryDoubleAxisItemIndex - 3].NextStep;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 3].NextStep = nextStepSwap;
                    //动作结束条件调换
                    afterActionSwap = DoubleAxisList[temporaryDoubleAxisItemIndex - 1].AfterAction;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 1].AfterAction = DoubleAxisList[temporaryDoubleAxisItemIndex - 3].AfterAction;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 3].AfterAction = afterActionSwap;
                    //完成标志调换
                    completeFlagSwap = DoubleAxisList[temporaryDoubleAxisItemIndex - 1].CompleteFlag;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 1].CompleteFlag = DoubleAxisList[temporaryDoubleAxisItemIndex - 3].CompleteFlag;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 3].CompleteFlag = completeFlagSwap;
                }
            }
        }
        /// <summary>
        /// Same pair move for the circle list.
        /// </summary>
        private void SwapUpItem(DoubleAxisCircle item)
        {
            DoubleAxisCircle firstTemporaryDoubleAxisItem = new DoubleAxisCircle();
            DoubleAxisCircle lastTemporaryDoubleAxisItem = new DoubleAxisCircle();
            int temporaryDoubleAxisItemIndex = 0;
            bool isNullData = false;
            for (int findFocusIndex = 0; findFocusIndex < DoubleAxisCircleList.Count; findFocusIndex++)
            {
                if (DoubleAxisCircleList[findFocusIndex] == item)
                {
                    //如果大于1则可以移动1步
                    if (findFocusIndex > 1)
                    {
                        temporaryDoubleAxisItemIndex = findFocusIndex;
                        isNullData = false;
                        break;
                    }
                    else
                    {
                        isNullData = true;
                    }
                }
            }
            if (!isNullData)
            {
                //数据下标判断，如果是偶数则需要多移动一行移动步骤，奇数则向上移动一行
                if (temporaryDoubleAxisItemIndex % 2 == 0)
                {
                    //位置调换
                    lastTemporaryDoubleAxisItem = DoubleAxisCircleList[temporaryDoubleAxisItemIndex+1];
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1] = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1];
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1] = lastTemporaryDoubleAxisItem;
                    //位置调换
                    firstTemporaryDoubleAxisItem = DoubleAxisCircleList[temporaryDoubleAxisItemIndex];
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex] = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2];
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2] = firstTemporaryDoubleAxisItem;
                    //运动编号调换
                    int itemNumberSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex].ItemNumber;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex].ItemNumber = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2].ItemNumber;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2].ItemNumber = itemNumberSwap;
                    //下一步调换
                    int nextStepSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex].NextStep;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex].NextStep = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2].NextStep;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2].NextStep = nextStepSwap;
                    //动作结束条件调换
                    ActionEnd afterActionSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex].AfterAction;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex].AfterAction = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2].AfterAction;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2].AfterAction = afterActionSwap;
                    //完成标志调换
                    string completeFlagSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex].CompleteFlag;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex].CompleteFlag = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2].CompleteFlag;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2].CompleteFlag = completeFlagSwap;
                    //运动编号调换
                    itemNumberSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].ItemNumber;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].ItemNumber = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].ItemNumber;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].ItemNumber = itemNumberSwap;
                    //下一步调换
                    nextStepSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].NextStep;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].NextStep = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].NextStep;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].NextStep = nextStepSwap;
                    //动作结束条件调换
                    afterActionSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].AfterAction;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].AfterAction = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].AfterAction;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].AfterAction = afterActionSwap;
                    //完成标志调换
                    completeFlagSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].CompleteFlag;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].CompleteFlag = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].CompleteFlag;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].CompleteFlag = completeFlagSwap;
                }
                else
                {
                    //位置调换
                    firstTemporaryDoubleAxisItem = DoubleAxisCircleList[temporaryDoubleAxisItemIndex];
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex] = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2];
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2] = firstTemporaryDoubleAxisItem;
                    //运动编号调换
                    int itemNumberSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex].ItemNumber;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex].ItemNumber = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2].ItemNumber;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2].ItemNumber = itemNumberSwap;
                    //下一步调换
                    int nextStepSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex].NextStep;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex].NextStep = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2].NextStep;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2].NextStep = nextStepSwap;
                    //动作结束条件调换
                    ActionEnd afterActionSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex].AfterAction;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex].AfterAction = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2].AfterAction;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2].AfterAction = afterActionSwap;
                    //完成标志调换
                    string completeFlagSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex].CompleteFlag;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex].CompleteFlag = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2].CompleteFlag;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 2].CompleteFlag = completeFlagSwap;
                    //位置调换
                    lastTemporaryDoubleAxisItem = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1];
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1] = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 3];
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 3] = lastTemporaryDoubleAxisItem;
                    //运动编号调换
                    itemNumberSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].ItemNumber;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].ItemNumber = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 3].ItemNumber;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 3].ItemNumber = itemNumberSwap;
                    //下一步调换
                    nextStepSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].NextStep;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].NextStep = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 3].NextStep;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 3].NextStep = nextStepSwap;
                    //动作结束条件调换
                    afterActionSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].AfterAction;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].AfterAction = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 3].AfterAction;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 3].AfterAction = afterActionSwap;
                    //完成标志调换
                    completeFlagSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].CompleteFlag;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].CompleteFlag = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 3].CompleteFlag;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 3].CompleteFlag = completeFlagSwap;
                }
            }
        }
        /// <summary>
        /// Swaps the row with the one below it and exchanges the same four step fields back, so
        /// step numbers and chaining stay with their positions. Example: rows at indexes 2 and 3
        /// carry steps 3 and 4; moving index 2 down leaves the moved row at index 3 with step 4.
        /// The last row is left in place.
        /// </summary>
        private void SwapDownItem(SingleAxis item)
        {
            SingleAxis temporarySingleAxis = new SingleAxis();
            int temporarySingleAxisIndex = 0;
            bool isNullData = false;
            for (int findFocusIndex = 0; findFocusIndex < SingleAxisList.Count; findFocusIndex++)
            {
                if (SingleAxisList[findFocusIndex] == item)
                {
                    if (findFocusIndex != SingleAxisList.Count - 1)
                    {
                        temporarySingleAxisIndex = findFocusIndex;
                        isNullData = false;
                        break;
                    }
                    else
                    {
                        isNullData = true;
                    }
                }
            }

            if (!isNullData)
            {
                //位置调换
                temporarySingleAxis = SingleAxisList[temporarySingleAxisIndex];
                SingleAxisList[temporarySingleAxisIndex] = SingleAxisList[temporarySingleAxisIndex + 1];
                SingleAxisList[temporarySingleAxisIndex + 1] = temporarySingleAxis;
                //运动编号调换
                int itemNumberSwap = SingleAxisList[temporarySingleAxisIndex].ItemNumber;
                SingleAxisList[temporarySingleAxisIndex].ItemNumber = SingleAxisList[temporarySingleAxisIndex + 1].ItemNumber;
                SingleAxisList[temporarySingleAxisIndex + 1].ItemNumber = itemNumberSwap;
                //下一步调换
                int nextStepSwap = SingleAxisList[temporarySingleAxisIndex].NextStep;
                SingleAxisList[temporarySingleAxisIndex].NextStep = SingleAxisList[temporarySingleAxisIndex + 1].NextStep;
                SingleAxisList[temporarySingleAxisIndex + 1].NextStep = nextStepSwap;
                //动作结束条件调换
                ActionEnd afterActionSwap = SingleAxisList[temporarySingleAxisIndex].AfterAction;
                SingleAxisList[temporarySingleAxisIndex].AfterAction = SingleAxisList[temporarySingleAxisIndex + 1].AfterAction;
                SingleAxisList[temporarySingleAxisIndex + 1].AfterAction = afterActionSwap;
                //完成标志调换
                string completeFlagSwap = SingleAxisList[temporarySingleAxisIndex].CompleteFlag;
                SingleAxisList[temporarySingleAxisIndex].CompleteFlag = SingleAxisList[temporarySingleAxisIndex + 1].CompleteFlag;
                SingleAxisList[temporarySingleAxisIndex + 1].CompleteFlag = completeFlagSwap;
            }
        }
        /// <summary>
        /// Same as the single-axis SwapDownItem, for the multi-process list.
        /// </summary>
        private void SwapDownItem(SingleAxisMutiProcess item)
        {
            SingleAxisMutiProcess temporarySingleAxis = new SingleAxisMutiProcess();
            int temporarySingleAxisIndex = 0;
            bool isNullData = false;
            for (int findFocusIndex = 0; findFocusIndex < SingleAxisMutiList.Count; findFocusIndex++)
            {
                if (SingleAxisMutiList[findFocusIndex] == item)
                {
                    if (findFocusIndex != SingleAxisMutiList.Count - 1)
                    {
                        temporarySingleAxisIndex = findFocusIndex;
                        isNullData = false;
                        break;
                    }
                    else
                    {
                        isNullData = true;
                    }
                }
            }

            if (!isNullData)
            {
                //位置调换
                temporarySingleAxis = SingleAxisMutiList[temporarySingleAxisIndex];
                SingleAxisMutiList[temporarySingleAxisIndex] = SingleAxisMutiList[temporarySingleAxisIndex + 1];
                SingleAxisMutiList[temporarySingleAxisIndex + 1] = temporarySingleAxis;
                //运动编号调换
                int itemNumberSwap = SingleAxisMutiList[temporarySingleAxisIndex].ItemNumber;
                SingleAxisMutiList[temporarySingleAxisIndex].ItemNumber = SingleAxisMutiList[temporarySingleAxisIndex + 1].ItemNumber;
                SingleAxisMutiList[temporarySingleAxisIndex + 1].ItemNumber = itemNumberSwap;
                //下一步调换
                int nextStepSwap = SingleAxisMutiList[temporarySingleAxisIndex].NextStep;
                SingleAxisMutiList[temporarySingleAxisIndex].NextStep = SingleAxisMutiList[temporarySingleAxisIndex + 1].NextStep;
                SingleAxisMutiList[temporarySingleAxisIndex + 1].NextStep = nextStepSwap;
                //动作结束条件调换
                ActionEnd afterActionSwap = SingleAxisMutiList[temporarySingleAxisIndex].AfterAction;
                SingleAxisMutiList[temporarySingleAxisIndex].AfterAction = SingleAxisMutiList[temporarySingleAxisIndex + 1].AfterAction;
                SingleAxisMutiList[temporarySingleAxisIndex + 1].AfterAction = afterActionSwap;
                //完成标志调换
                string completeFlagSwap = SingleAxisMutiList[temporarySingleAxisIndex].CompleteFlag;
                SingleAxisMutiList[temporarySingleAxisIndex].CompleteFlag = SingleAxisMutiList[temporarySingleAxisIndex + 1].CompleteFlag;
                SingleAxisMutiList[temporarySingleAxisIndex + 1].CompleteFlag = completeFlagSwap;
            }
        }

        /// <summary>
        /// Moves a pair down by one step. The selected index must be below Count - 2, that is
        /// outside the last pair; the whole pair swaps with the next pair, and the step fields are
        /// exchanged back per position as in SwapUpItem.
        /// </summary>
        private void SwapDownItem(DoubleAxis item)
        {
            DoubleAxis firstTemporaryDoubleAxisItem = new DoubleAxis();
            DoubleAxis lastTemporaryDoubleAxisItem = new DoubleAxis();
            int temporaryDoubleAxisItemIndex = 0;
            bool isNullData = false;
            for (int findFocusIndex = 0; findFocusIndex < DoubleAxisList.Count; findFocusIndex++)
            {
                if (DoubleAxisList[findFocusIndex] == item)
                {
                    if ((findFocusIndex < DoubleAxisList.Count - 2))
                    {
                        temporaryDoubleAxisItemIndex = findFocusIndex;
                        isNullData = false;
                        break;
                    }
                    else
                    {
                        isNullData = true;
                    }
                }
            }

            if (!isNullData)
            {
                if (temporaryDoubleAxisItemIndex % 2 == 0)
                {
                    //位置调换
                    firstTemporaryDoubleAxisItem = DoubleAxisList[temporaryDoubleAxisItemIndex];
                    // Even index, a first row. Example with six rows and index 2: 2 swaps with 4
                    // and 3 with 5, so the second pair becomes the third.
                    DoubleAxisList[temporaryDoubleAxisItemIndex] = DoubleAxisList[temporaryDoubleAxisItemIndex + 2];
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 2] = firstTemporaryDoubleAxisItem;
                    //运动编号调换
                    int itemNumberSwap = DoubleAxisList[temporaryDoubleAxisItemIndex].ItemNumber;
                    DoubleAxisList[temporaryDoubleAxisItemIndex].ItemNumber = DoubleAxisList[temporaryDoubleAxisItemIndex + 2].ItemNumber;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 2].ItemNumber = itemNumberSwap;
                    //下一步调换
                    int nextStepSwap = DoubleAxisList[temporaryDoubleAxisItemIndex].NextStep;
                    DoubleAxisList[temporaryDoubleAxisItemIndex].NextStep = DoubleAxisList[temporaryDoubleAxisItemIndex + 2].NextStep;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 2].NextStep = nextStepSwap;
                    //动作结束条件调换
                    ActionEnd afterActionSwap = DoubleAxisList[temporaryDoubleAxisItemIndex].AfterAction;
                    DoubleAxisList[temporaryDoubleAxisItemIndex].AfterAction = DoubleAxisList[temporaryDoubleAxisItemIndex + 2].AfterAction;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 2].AfterAction = afterActionSwap;
                    //完成标志调换
                    string completeFlagSwap = DoubleAxisList[temporaryDoubleAxisItemIndex].CompleteFlag;
                    DoubleAxisList[temporaryDoubleAxisItemIndex].CompleteFlag = DoubleAxisList[temporaryDoubleAxisItemIndex + 2].CompleteFlag;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 2].CompleteFlag = completeFlagSwap;
                    //位置调换
                    lastTemporaryDoubleAxisItem = DoubleAxisList[temporaryDoubleAxisItemIndex + 1];
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 1] = DoubleAxisList[temporaryDoubleAxisItemIndex + 3];
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 3] = lastTemporaryDoubleAxisItem;
                    //运动编号调换
                    itemNumberSwap = DoubleAxisList[temporaryDoubleAxisItemIndex + 1].ItemNumber;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 1].ItemNumber = DoubleAxisList[temporaryDoubleAxisItemIndex + 3].ItemNumber;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 3].ItemNumber = itemNumberSwap;
                    //下一步调换
                    nextStepSwap = DoubleAxisList[temporaryDoubleAxisItemIndex + 1].NextStep;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 1].NextStep = DoubleAxisList[temporaryDoubleAxisItemIndex + 3].NextStep;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 3].NextStep = nextStepSwap;
                    //动作结束条件调换
                    afterActionSwap = DoubleAxisList[temporaryDoubleAxisItemIndex + 1].AfterAction;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 1].AfterAction = DoubleAxisList[temporaryDoubleAxisItemIndex + 3].AfterAction;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 3].AfterAction = afterActionSwap;
                    //完成标志调换
                    completeFlagSwap = DoubleAxisList[temporaryDoubleAxisItemIndex + 1].CompleteFlag;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 1].CompleteFlag = DoubleAxisList[temporaryDoubleAxisItemIndex + 3].CompleteFlag;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 3].CompleteFlag = completeFlagSwap;
                }
                else
                {
                    //位置调换
                    firstTemporaryDoubleAxisItem = DoubleAxisList[temporaryDoubleAxisItemIndex];
                    // Odd index, a second row. Example with six rows and index 3: 3 swaps with 5
                    // and then 2 with 4, the same pair move as selecting index 2.
                    DoubleAxisList[temporaryDoubleAxisItemIndex] = DoubleAxisList[temporaryDoubleAxisItemIndex + 2];
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 2] = firstTemporaryDoubleAxisItem;
                    //运动编号调换
                    int itemNumberSwap = DoubleAxisList[temporaryDoubleAxisItemIndex].ItemNumber;
                    DoubleAxisList[temporaryDoubleAxisItemIndex].ItemNumber = DoubleAxisList[temporaryDoubleAxisItemIndex + 2].ItemNumber;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 2].ItemNumber = itemNumberSwap;
                    //下一步调换
                    int nextStepSwap = DoubleAxisList[temporaryDoubleAxisItemIndex].NextStep;
                    DoubleAxisList[temporaryDoubleAxisItemIndex].NextStep = DoubleAxisList[temporaryDoubleAxisItemIndex + 2].NextStep;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 2].NextStep = nextStepSwap;
                    //动作结束条件调换
                    ActionEnd afterActionSwap = DoubleAxisList[temporaryDoubleAxisItemIndex].AfterAction;
                    DoubleAxisList[temporaryDoubleAxisItemIndex].AfterAction = DoubleAxisList[temporaryDoubleAxisItemIndex + 2].AfterAction;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 2].AfterAction = afterActionSwap;
                    //完成标志调换
                    string completeFlagSwap = DoubleAxisList[temporaryDoubleAxisItemIndex].CompleteFlag;
                    DoubleAxisList[temporaryDoubleAxisItemIndex].CompleteFlag = DoubleAxisList[temporaryDoubleAxisItemIndex + 2].CompleteFlag;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 2].CompleteFlag = completeFlagSwap;
                    //位置调换
                    lastTemporaryDoubleAxisItem = DoubleAxisList[temporaryDoubleAxisItemIndex - 1];
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 1] = DoubleAxisList[temporaryDoubleAxisItemIndex + 1];
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 1] = lastTemporaryDoubleAxisItem;
                    //运动编号调换
                    itemNumberSwap = DoubleAxisList[temporaryDoubleAxisItemIndex - 1].ItemNumber;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 1].ItemNumber = DoubleAxisList[temporaryDoubleAxisItemIndex + 1].ItemNumber;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 1].ItemNumber = itemNumberSwap;
                    //下一步调换
                    nextStepSwap = DoubleAxisList[temporaryDoubleAxisItemIndex - 1].NextStep;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 1].NextStep = DoubleAxisList[temporaryDoubleAxisItemIndex + 1].NextStep;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 1].NextStep = nextStepSwap;
                    //动作结束条件调换
                    afterActionSwap = DoubleAxisList[temporaryDoubleAxisItemIndex - 1].AfterAction;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 1].AfterAction = DoubleAxisList[temporaryDoubleAxisItemIndex + 1].AfterAction;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 1].AfterAction = afterActionSwap;
                    //完成标志调换
                    completeFlagSwap = DoubleAxisList[temporaryDoubleAxisItemIndex - 1].CompleteFlag;
                    DoubleAxisList[temporaryDoubleAxisItemIndex - 1].CompleteFlag = DoubleAxisList[temporaryDoubleAxisItemIndex + 1].CompleteFlag;
                    DoubleAxisList[temporaryDoubleAxisItemIndex + 1].CompleteFlag = completeFlagSwap;
                }
            }
        }

        /// <summary>
        /// Same pair move for the circle list.
        /// </summary>
        private void SwapDownItem(DoubleAxisCircle item)
        {
            DoubleAxisCircle firstTemporaryDoubleAxisItem = new DoubleAxisCircle();
            DoubleAxisCircle lastTemporaryDoubleAxisItem = new DoubleAxisCircle();
            int temporaryDoubleAxisItemIndex = 0;
            bool isNullData = false;
            for (int findFocusIndex = 0; findFocusIndex < DoubleAxisCircleList.Count; findFocusIndex++)
            {
                if (DoubleAxisCircleList[findFocusIndex] == item)
                {
                    if ((findFocusIndex < DoubleAxisCircleList.Count - 2))
                    {
                        temporaryDoubleAxisItemIndex = findFocusIndex;
                        isNullData = false;
                        break;
                    }
                    else
                    {
                        isNullData = true;
                    }
                }
            }

            if (!isNullData)
            {
                if (temporaryDoubleAxisItemIndex % 2 == 0)
                {
                    //位置调换
                    firstTemporaryDoubleAxisItem = DoubleAxisCircleList[temporaryDoubleAxisItemIndex];
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex] = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2];
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2] = firstTemporaryDoubleAxisItem;
                    //运动编号调换
                    int itemNumberSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex].ItemNumber;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex].ItemNumber = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2].ItemNumber;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2].ItemNumber = itemNumberSwap;
                    //下一步调换
                    int nextStepSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex].NextStep;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex].NextStep = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2].NextStep;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2].NextStep = nextStepSwap;
                    //动作结束条件调换
                    ActionEnd afterActionSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex].AfterAction;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex].AfterAction = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2].AfterAction;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2].AfterAction = afterActionSwap;
                    //完成标志调换
                    string completeFlagSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex].CompleteFlag;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex].CompleteFlag = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2].CompleteFlag;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2].CompleteFlag = completeFlagSwap;
                    //位置调换
                    lastTemporaryDoubleAxisItem = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1];
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1] = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 3];
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 3] = lastTemporaryDoubleAxisItem;
                    //运动编号调换
                    itemNumberSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].ItemNumber;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].ItemNumber = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 3].ItemNumber;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 3].ItemNumber = itemNumberSwap;
                    //下一步调换
                    nextStepSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].NextStep;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].NextStep = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 3].NextStep;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 3].NextStep = nextStepSwap;
                    //动作结束条件调换
                    afterActionSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].AfterAction;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].AfterAction = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 3].AfterAction;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 3].AfterAction = afterActionSwap;
                    //完成标志调换
                    completeFlagSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].CompleteFlag;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].CompleteFlag = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 3].CompleteFlag;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 3].CompleteFlag = completeFlagSwap;
                }
                else
                {
                    //位置调换
                    firstTemporaryDoubleAxisItem = DoubleAxisCircleList[temporaryDoubleAxisItemIndex];
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex] = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2];
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2] = firstTemporaryDoubleAxisItem;
                    //运动编号调换
                    int itemNumberSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex].ItemNumber;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex].ItemNumber = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2].ItemNumber;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2].ItemNumber = itemNumberSwap;
                    //下一步调换
                    int nextStepSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex].NextStep;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex].NextStep = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2].NextStep;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2].NextStep = nextStepSwap;
                    //动作结束条件调换
                    ActionEnd afterActionSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex].AfterAction;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex].AfterAction = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2].AfterAction;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2].AfterAction = afterActionSwap;
                    //完成标志调换
                    string completeFlagSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex].CompleteFlag;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex].CompleteFlag = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2].CompleteFlag;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 2].CompleteFlag = completeFlagSwap;
                    //位置调换
                    lastTemporaryDoubleAxisItem = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1];
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1] = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1];
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1] = lastTemporaryDoubleAxisItem;
                    //运动编号调换
                    itemNumberSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].ItemNumber;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].ItemNumber = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].ItemNumber;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].ItemNumber = itemNumberSwap;
                    //下一步调换
                    nextStepSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].NextStep;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].NextStep = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].NextStep;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].NextStep = nextStepSwap;
                    //动作结束条件调换
                    afterActionSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].AfterAction;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].AfterAction = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].AfterAction;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].AfterAction = afterActionSwap;
                    //完成标志调换
                    completeFlagSwap = DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].CompleteFlag;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex - 1].CompleteFlag = DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].CompleteFlag;
                    DoubleAxisCircleList[temporaryDoubleAxisItemIndex + 1].CompleteFlag = completeFlagSwap;
                }
            }
        }

        /// <summary>
        /// Finds the lowest step number from 1 up to POSITIONITEMMAX that no row uses, searching
        /// single rows, multi-process rows and both pair lists, and writes it into every template
        /// row. A pair is treated as holding its number and the next one. Example: a single row
        /// with step 1 and a pair with step 2 give i = 1 taken, 2 taken with 3 skipped, 4 free, so
        /// the templates get 4. When nothing is free, count keeps its previous value.
        /// </summary>
        private void UniformId()
        {
            #region//tmp
            int tempCount = count;//临时变量符号
            bool isBreak = false;
            // isBreak records a match for the current i and stops the later lists from being
            // searched for it; it is reset before the next i.
            for (int i = 1; i <= POSITIONITEMMAX; i++)
            {
                //单轴运动-专属
                if (SingleAxisList.Count != 0 && isBreak == false)
                {
                    foreach (var item in SingleAxisList)
                    {
                        if (item.ItemNumber == i)
                        {
                            isBreak = true;
                            break;
                        }
                    }
                }

                //单轴运动-专属-速度曲线设置公用 
                if (SingleAxisMutiList.Count != 0 && isBreak == false)
                {
                    foreach (var item in SingleAxisMutiList)
                    {
                        if (item.ItemNumber == i)
                        {
                            isBreak = true;
                            break;
                        }
                    }
                }
                //双轴/双轴圆弧
                if (DoubleAxisList.Count != 0 && isBreak == false)
                {
                    foreach (var item in DoubleAxisList)
                    {
                        if (item.ItemNumber == i)
                        {
                            // This extra increment adds to the loop's own, so the number after a
                            // pair's step is never tested.
                            i++;
                            isBreak = true;
                            break;
                        }
                    }
                }
                if (DoubleAxisCircleList.Count != 0 && isBreak == false)
                {
                    foreach (var item in DoubleAxisCircleList)
                    {
                        if (item.ItemNumber == i)
                        {
                            i++;
                            isBreak = true;
                            break;
                        }
                    }
                }

                if (isBreak == true)
                {
                    isBreak = false;
                }
                else
                {
                    // First i with no match in any list; it ends the search.
                    tempCount = i;
                    break;
                }
            }

            // Stored so a later search falls back to it when every number up to the cap is taken.
            count = tempCount;
            #endregion

            // Every template gets the same number, and both pair templates share it because the
            // two rows of a pair share one step number.
            SingleAxisInput[0].ItemNumber = count;
            SingleAxisMutiProcessInput[0].ItemNumber = count;
            DoubleAxisInput[0].ItemNumber = count;
            DoubleAxisCircleInput[0].ItemNumber = count;
            DoubleAxisInput[1].ItemNumber = count;
            DoubleAxisCircleInput[1].ItemNumber = count;
        }

        /// <summary>
        /// Like UniformId, but the chosen number i must also leave i+1 unused by any row, so the
        /// next pair can take two consecutive numbers. Example: single rows with steps 1 and 3 give
        /// i = 1 taken, i = 2 free but 3 taken, i = 3 taken, i = 4 with 5 free, so the templates
        /// get 4. A match on a pair row skips the following number exactly as in UniformId.
        /// </summary>
        private void DoubleAxisUniformId()
        {
            #region//tmp
            int tempCount = count;//临时变量符号
            bool isBreak = false;
            for (int i = 1; i <= POSITIONITEMMAX; i++)
            {
                //单轴运动-专属
                if (SingleAxisList.Count != 0 && isBreak == false)
                {
                    foreach (var item in SingleAxisList)
                    {
                        if (item.ItemNumber == i)
                        {
                            isBreak = true;
                            break;
                        }
                    }
                }

                //单轴运动-专属-速度曲线设置公用 
                if (SingleAxisMutiList.Count != 0 && isBreak == false)
                {
                    foreach (var item in SingleAxisMutiList)
                    {
                        if (item.ItemNumber == i)
                        {
                            isBreak = true;
                            break;
                        }
                    }
                }

                //双轴/双轴圆弧
                if (DoubleAxisList.Count != 0 && isBreak == false)
                {
                    foreach (var item in DoubleAxisList)
                    {
                        if (item.ItemNumber == i)
                        {
                            i++;
                            isBreak = true;
                            break;
                        }
                    }
                }
                if (DoubleAxisCircleList.Count != 0 && isBreak == false)
                {
                    foreach (var item in DoubleAxisCircleList)
                    {
                        if (item.ItemNumber == i)
                        {
                            i++;
                            isBreak = true;
                            break;
                        }
                    }
                }

                if (isBreak == true)
                {
                    isBreak = false;
                }
                else
                {
                    //判断i+1的运动步骤是否被占用
                    //单轴运动-专属
                    if (SingleAxisList.Count != 0 && isBreak == false)
                    {
                        // Check of i+1: any match resets isBreak, and the loop moves on to i+1 as
                        // the next candidate.
                        foreach (var item in SingleAxisList)
                        {
                            if (item.ItemNumber == i + 1)
                            {
                                isBreak = true;
                                break;
                            }
                        }
                    }
                    //速度曲线设置-专属
                    if (SingleAxisMutiList.Count != 0 && isBreak == false)
                    {
                        foreach (var item in SingleAxisMutiList)
                        {
                            if (item.ItemNumber == i + 1)
                            {
                                isBreak = true;
                                break;
                            }
                        }
                    }

                    //双轴/双轴圆弧
                    if (DoubleAxisList.Count != 0 && isBreak == false)
                    {
                        foreach (var item in DoubleAxisList)
                        {
                            if (item.ItemNumber == i + 1)
                            {
                                isBreak = true;
                                break;
                            }
                        }
                    }
                    if (DoubleAxisCircleList.Count != 0 && isBreak == false)
                    {
                        foreach (var item in DoubleAxisCircleList)
                        {
                            if (item.ItemNumber == i + 1)
                            {
                                isBreak = true;
                                break;
                            }
                        }
                    }

                    if (isBreak == true)
                    {
                        isBreak = false;
                    }
                    else
                    {
                        tempCount = i;
                        break;
                    }
                }
            }

            count = tempCount;
            #endregion

            SingleAxisInput[0].ItemNumber = count;
            SingleAxisMutiProcessInput[0].ItemNumber = count;
            DoubleAxisInput[0].ItemNumber = count;
            DoubleAxisCircleInput[0].ItemNumber = count;
            DoubleAxisInput[1].ItemNumber = count;
            DoubleAxisCircleInput[1].ItemNumber = count;
        }

        /// <summary>
        /// Copies each Y row's address mode from the row directly above it in both pair lists; that
        /// row is its X partner as long as each pair's X row comes first. The row handlers do the
        /// same whenever an X row's mode changes.
        /// </summary>
        private void axisChangedCheck1Execute()
        {
            for (int i = 0; i < DoubleAxisList.Count; i++)
            {
                if (DoubleAxisList[i].Coordinate == "Y")
                {
                    DoubleAxisList[i].AddressModeChoies = DoubleAxisList[i - 1].AddressModeChoies;
                }
            }
            for (int i = 0; i < DoubleAxisCircleList.Count; i++)
            {
                if (DoubleAxisCircleList[i].Coordinate == "Y")
                {
                    DoubleAxisCircleList[i].AddressModeChoies = DoubleAxisCircleList[i - 1].AddressModeChoies;
                }
            }
        }

        /// <summary>
        /// Opens the single-axis simulation as a modal dialog after checking every row. Nothing
        /// happens on an empty list, and a warning is shown instead when a row in an address mode
        /// lacks its goal-position variable. The second argument to SingleAxisSimulationView is 1
        /// to 4, matching the type codes in MoveToComment; the boolean is true in the commands that
        /// check every row and false in those that check from the selected row.
        /// </summary>
        private void AddSingleAxisSimulationViewExecute()
        {
            if (SingleAxisList.Count() == 0)
            {
                return;
            }

            if (IsSinleAxisPositionEmpty())
            {
                SingleAxisSimulationView view = new SingleAxisSimulationView(this.PositionPlanTableManager, 1, true, GetFocusIndex(),productAxisNum);
                PopupWindowView window = new PopupWindowView { Title = UIFrameworkManager.LanguageManager.GetString("MOT_POSITIONTABLE_SINGLE_AXIS_SIMULATOR"), CustomContent = view, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                window.ShowIcon = false;
                window.ResizeMode = ResizeMode.NoResize;
                // ShowDialog blocks until the simulation window closes.
                window.ShowDialog();
            }

            else
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OBJPOS_IS_EMPTY"), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Per-row variant: it needs a selected single-axis row, clears nextStepList and checks the
        /// selected row plus every row reached through Continue links before opening the simulator
        /// with the selection's index.
        /// </summary>
        private void AddSingleAxisSimulationNumberViewExecute()
        {
            if (SingleAxisList.Count() == 0)
            {
                return;
            }

            // The chain check casts the selection to SingleAxis, so any other selection, null
            // included, returns here.
            if (!(DelListItem is SingleAxis))
            {
                return;
            }

            // Cleared so the walk sees only the steps visited in this check.
            nextStepList.Clear();

            if (IsSinleAxisPositionEmpty(DelListItem))
            {
                SingleAxisSimulationView view = new SingleAxisSimulationView(this.PositionPlanTableManager, 1, false, GetFocusIndex(), productAxisNum);
                PopupWindowView window = new PopupWindowView { Title = UIFrameworkManager.LanguageManager.GetString("MOT_POSITIONTABLE_SINGLE_AXIS_SIMULATOR"), CustomContent = view, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                window.ShowIcon = false;
                window.ResizeMode = ResizeMode.NoResize;
                window.ShowDialog();
            }

            else
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OBJPOS_IS_EMPTY"), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Multi-process counterpart of the single-axis simulation that checks every row, using
        /// code 2.
        /// </summary>
        private void AddSingleAxisMutiSimulationViewExecute()
        {
            if (SingleAxisMutiList.Count() == 0)
            {
                return;
            }

            if (IsSinleAxisMutiPositionEmpty())
            {
                SingleAxisSimulationView view = new SingleAxisSimulationView(this.PositionPlanTableManager, 2, true, GetFocusIndex(), productAxisNum);
                PopupWindowView window = new PopupWindowView { Title = UIFrameworkManager.LanguageManager.GetString("MOT_POSITIONTABLE_SINGLE_AXIS_SIMULATOR"), CustomContent = view, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                window.ShowIcon = false;
                window.ResizeMode = ResizeMode.NoResize;
                window.ShowDialog();
            }
            else
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OBJPOS_IS_EMPTY"), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Multi-process counterpart of the per-row simulation, following Continue links within the
        /// multi-process list.
        /// </summary>
        private void AddSingleAxisMutiSimulationNumberViewExecute()
        {
            if (SingleAxisMutiList.Count() == 0)
            {
                return;
            }

            if (!(DelListItem is SingleAxisMutiProcess))
            {
                return;
            }

            nextStepList.Clear();

            if (IsSinleAxisMutiPositionEmpty(DelListItem))
            {
                SingleAxisSimulationView view = new SingleAxisSimulationView(this.PositionPlanTableManager, 2, false, GetFocusIndex(), productAxisNum);
                PopupWindowView window = new PopupWindowView { Title = UIFrameworkManager.LanguageManager.GetString("MOT_POSITIONTABLE_SINGLE_AXIS_SIMULATOR"), CustomContent = view, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                window.ShowIcon = false;
                window.ResizeMode = ResizeMode.NoResize;
                window.ShowDialog();
            }
            else
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OBJPOS_IS_EMPTY"), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Pair simulation that checks every row; it runs when either pair list has rows and checks
        /// both lists before opening the simulator with code 3.
        /// </summary>
        private void AddDoubleAxisSimulationViewExecute()
        {
            if (DoubleAxisList.Count() == 0 && DoubleAxisCircleList.Count() == 0)
            {
                return;
            }

            if (IsDoubleAxisPositionEmpty())
            {
                SingleAxisSimulationView view = new SingleAxisSimulationView(this.PositionPlanTableManager, 3, true, GetFocusIndex(), productAxisNum);
                PopupWindowView window = new PopupWindowView { Title = UIFrameworkManager.LanguageManager.GetString("MOT_POSITIONTABLE_2_AXIS_SIMULATOR"), CustomContent = view, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                window.ShowIcon = false;
                window.ResizeMode = ResizeMode.NoResize;
                window.ShowDialog();
            }
            else
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OBJPOS_IS_EMPTY"), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Per-row pair simulation for the double-axis list; the chain check covers both rows of
        /// each visited step.
        /// </summary>
        private void AddDoubleAxisSimulationNumberViewExecute()
        {
            if (DoubleAxisList.Count() == 0)
            {
                return;
            }

            if (!(DelListItem is DoubleAxis))
            {
                return;
            }

            nextStepList.Clear();

            if (IsDoubleAxisPositionEmpty(DelListItem))
            {
                SingleAxisSimulationView view = new SingleAxisSimulationView(this.PositionPlanTableManager, 3, false, GetFocusIndex(), productAxisNum);
                PopupWindowView window = new PopupWindowView { Title = UIFrameworkManager.LanguageManager.GetString("MOT_POSITIONTABLE_2_AXIS_SIMULATOR"), CustomContent = view, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                window.ShowIcon = false;
                window.ResizeMode = ResizeMode.NoResize;
                window.ShowDialog();
            }
            else
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OBJPOS_IS_EMPTY"), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Same checks over both pair lists as the double-axis simulation, but the simulator opens
        /// with code 4.
        /// </summary>
        private void AddDoubleAxisCircleSimulationViewExecute()
        {
            if (DoubleAxisList.Count() == 0 && DoubleAxisCircleList.Count() == 0)
            {
                return;
            }

            if (IsDoubleAxisPositionEmpty())
            {
                SingleAxisSimulationView view = new SingleAxisSimulationView(this.PositionPlanTableManager, 4, true, GetFocusIndex(), productAxisNum);
                PopupWindowView window = new PopupWindowView { Title = UIFrameworkManager.LanguageManager.GetString("MOT_POSITIONTABLE_2_AXIS_SIMULATOR"), CustomContent = view, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                window.ShowIcon = false;
                window.ResizeMode = ResizeMode.NoResize;
                window.ShowDialog();
            }
            else
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OBJPOS_IS_EMPTY"), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// Per-row simulation for the circle list, walking circle rows only.
        /// </summary>
        private void AddDoubleAxisCircleSimulationNumberViewExecute()
        {
            if (DoubleAxisCircleList.Count() == 0)
            {
                return;
            }

            if (!(DelListItem is DoubleAxisCircle))
            {
                return;
            }

            nextStepList.Clear();

            if (IsDoubleAxisCirclePositionEmpty(DelListItem))
            {
                SingleAxisSimulationView view = new SingleAxisSimulationView(this.PositionPlanTableManager, 4, false, GetFocusIndex(), productAxisNum);
                PopupWindowView window = new PopupWindowView { Title = UIFrameworkManager.LanguageManager.GetString("MOT_POSITIONTABLE_2_AXIS_SIMULATOR"), CustomContent = view, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                window.ShowIcon = false;
                window.ResizeMode = ResizeMode.NoResize;
                window.ShowDialog();
            }
            else
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_OBJPOS_IS_EMPTY"), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning);
            }
        }

        /// <summary>
        /// ICheck entry point; locks the axis exactly as the collection handlers do.
        /// </summary>
        void ICheck.AxisLock(Axis newAxis)
        {
            AxisLock(newAxis);
        }
        /// <summary>
        /// Releases requested through ICheck go through UnLockCheck, so an axis stays locked while
        /// a row with a different step number still uses it.
        /// </summary>
        void ICheck.AxisUnLock(Axis oldAxis, int id)
        {
            UnLockCheck(oldAxis, id);
        }

        /// <summary>
        /// Releases an axis only when no row in any of the four lists with a step number other than
        /// id uses it. Rows sharing id are ignored, which excludes the row being changed or deleted
        /// and its pair partner. Example: Axis3 is used by steps 4 and 9; a call with Axis3 and 4
        /// leaves it locked because step 9 still uses it.
        /// </summary>
        private void UnLockCheck(Axis oldAxis, int id)
        {
            bool isunlock = true;
            foreach (var item in SingleAxisList)
            {
                // One match is enough to keep the lock; the loops run on but nothing sets the flag
                // back to true.
                if (item.ItemNumber != id && item.AxisNum == oldAxis)
                {
                    isunlock = false;
                }
            }
            foreach (var item in SingleAxisMutiList)
            {
                if (item.ItemNumber != id && item.AxisNum == oldAxis)
                {
                    isunlock = false;
                }
            }
            foreach (var item in DoubleAxisList)
            {
                if (item.ItemNumber != id && item.AxisNum == oldAxis)
                {
                    isunlock = false;
                }
            }
            foreach (var item in DoubleAxisCircleList)
            {
                if (item.ItemNumber != id && item.AxisNum == oldAxis)
                {
                    isunlock = false;
                }
            }
            if (isunlock)
            {
                AxisUnLock(oldAxis);
            }
        }

        /// <summary>
        /// Returns false at the first single row in AbsolutePositionAddress or
        /// RelativePositionAddress whose goal-position variable is the empty string, and true
        /// otherwise, an empty list included. Rows in other address modes are not checked, and a
        /// null string does not equal string.Empty.
        /// </summary>
        private bool IsSinleAxisPositionEmpty()
        {
            foreach (var item in SingleAxisList)
            {
                if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress || item.AddressModeChoies == AddressMode.RelativePositionAddress)
                {
                    if (item.GoalPositionString == string.Empty)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same test over the multi-process list.
        /// </summary>
        private bool IsSinleAxisMutiPositionEmpty()
        {
            foreach (var item in SingleAxisMutiList)
            {
                if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress || item.AddressModeChoies == AddressMode.RelativePositionAddress)
                {
                    if (item.GoalPositionString == string.Empty)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same test over both pair lists row by row, so either row of a pair can fail it.
        /// </summary>
        private bool IsDoubleAxisPositionEmpty()
        {
            foreach (var item in DoubleAxisList)
            {
                if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress || item.AddressModeChoies == AddressMode.RelativePositionAddress)
                {
                    if (item.GoalPositionString == string.Empty)
                    {
                        return false;
                    }
                }
            }
            foreach (var item in DoubleAxisCircleList)
            {
                if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress || item.AddressModeChoies == AddressMode.RelativePositionAddress)
                {
                    if (item.GoalPositionString == string.Empty)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same test applied to the circle list alone.
        /// </summary>
        private bool IsDoubleAxisCirclePositionEmpty()
        {
            foreach (var item in DoubleAxisCircleList)
            {
                if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress || item.AddressModeChoies == AddressMode.RelativePositionAddress)
                {
                    if (item.GoalPositionString == string.Empty)
                    {
                        return false;
                    }
                }
            }
            foreach (var item in DoubleAxisCircleList)
            {
                if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress || item.AddressModeChoies == AddressMode.RelativePositionAddress)
                {
                    if (item.GoalPositionString == string.Empty)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Checks the given single row, then follows its chain: when AfterAction is Continue, the
        /// row's step is recorded and the row whose ItemNumber equals NextStep is checked the same
        /// way. The walk returns true when NextStep was already visited, when no row has that step
        /// or when a row does not continue, and false at the first address-mode row with an empty
        /// goal-position variable. Example: step 3 continues to 5 and step 5 back to 3; both are
        /// checked, then 3 is found visited and the walk stops.
        /// </summary>
        private bool IsSinleAxisPositionEmpty(object DelListItem)
        {
            // The parameter hides the DelListItem property; recursive calls pass the next row, and
            // the cast throws for another row type, which the callers rule out with a type test
            // first.
            SingleAxis selectedItem = (SingleAxis)DelListItem;
            if (selectedItem.AddressModeChoies == AddressMode.AbsolutePositionAddress || selectedItem.AddressModeChoies == AddressMode.RelativePositionAddress)
            {
                if (selectedItem.GoalPositionString == string.Empty)
                {
                    return false;
                }
            }

            if (selectedItem.AfterAction == ActionEnd.Continue)
            {
                nextStepList.Add(selectedItem.ItemNumber);
                // Recording before the test lets a row that continues to itself end the walk at
                // once.
                if (nextStepList.Contains(selectedItem.NextStep))
                {
                    return true;
                }
                else
                {
                    // If several rows share that step, the first in list order is followed.
                    var nextStepData = SingleAxisList.Where(x => x.ItemNumber == selectedItem.NextStep);
                    if (nextStepData.Any())
                    {
                        return IsSinleAxisPositionEmpty(nextStepData.First());
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same chain walk over the multi-process list.
        /// </summary>
        private bool IsSinleAxisMutiPositionEmpty(object DelListItem)
        {
            SingleAxisMutiProcess selectedItem = (SingleAxisMutiProcess)DelListItem;
            if (selectedItem.AddressModeChoies == AddressMode.AbsolutePositionAddress || selectedItem.AddressModeChoies == AddressMode.RelativePositionAddress)
            {
                if (selectedItem.GoalPositionString == string.Empty)
                {
                    return false;
                }
            }

            if (selectedItem.AfterAction == ActionEnd.Continue)
            {
                nextStepList.Add(selectedItem.ItemNumber);
                if (nextStepList.Contains(selectedItem.NextStep))
                {
                    return true;
                }
                else
                {
                    var nextStepData = SingleAxisMutiList.Where(x => x.ItemNumber == selectedItem.NextStep);
                    if (nextStepData.Any())
                    {
                        return IsSinleAxisMutiPositionEmpty(nextStepData.First());
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Chain walk for pairs: every row sharing the current row's step number is checked, so
        /// both rows of the pair need their goal-position variables. The link is taken from the row
        /// passed in, and the next step is entered through its first row in list order.
        /// </summary>
        private bool IsDoubleAxisPositionEmpty(object DelListItem)
        {
            DoubleAxis selectedItem = (DoubleAxis)DelListItem;
            var selectedItemList = DoubleAxisList.Where(x => x.ItemNumber == selectedItem.ItemNumber);
            if (selectedItemList.Any())
            {
                foreach (var item in selectedItemList)
                {
                    if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress || item.AddressModeChoies == AddressMode.RelativePositionAddress)
                    {
                        if (item.GoalPositionString == string.Empty)
                        {
                            return false;
                        }
                    }
                }
            }

            // The row handlers keep a Y row's NextStep and AfterAction equal to its X row's, so
            // either row gives the same link.
            if (selectedItem.AfterAction == ActionEnd.Continue)
            {
                nextStepList.Add(selectedItem.ItemNumber);
                if (nextStepList.Contains(selectedItem.NextStep))
                {
                    return true;
                }
                else
                {
                    var nextStepData = DoubleAxisList.Where(x => x.ItemNumber == selectedItem.NextStep);
                    if (nextStepData.Any())
                    {
                        return IsDoubleAxisPositionEmpty(nextStepData.First());
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same chain walk over the circle list.
        /// </summary>
        private bool IsDoubleAxisCirclePositionEmpty(object DelListItem)
        {
            DoubleAxisCircle selectedItem = (DoubleAxisCircle)DelListItem;
            var selectedItemList = DoubleAxisCircleList.Where(x => x.ItemNumber == selectedItem.ItemNumber);
            if (selectedItemList.Any())
            {
                foreach (var item in selectedItemList)
                {
                    if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress || item.AddressModeChoies == AddressMode.RelativePositionAddress)
                    {
                        if (item.GoalPositionString == string.Empty)
                        {
                            return false;
                        }
                    }
                }
            }

            if (selectedItem.AfterAction == ActionEnd.Continue)
            {
                nextStepList.Add(selectedItem.ItemNumber);
                if (nextStepList.Contains(selectedItem.NextStep))
                {
                    return true;
                }
                else
                {
                    var nextStepData = DoubleAxisCircleList.Where(x => x.ItemNumber == selectedItem.NextStep);
                    if (nextStepData.Any())
                    {
                        return IsDoubleAxisCirclePositionEmpty(nextStepData.First());
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Switches to the table given by type (1 single, 2 multi-process, 3 double-axis, 4 circle)
        /// and selects a row there; any other type does nothing. For pairs, groupIndex 0 selects
        /// the row at index and any other value the row after it, which is the pair's second row
        /// when index points at its first. Setting AxisModeChoose first swaps panels and, on a real
        /// change, recomputes the template step number.
        /// </summary>
        public void MoveToComment(int type, int index, int groupIndex)
        {
            switch (type)
            {
                case 1:
                    AxisModeChoose = AxisMode.SingleAxis;
                    DelListItem = SingleAxisList[index];
                    break;
                case 2:
                    AxisModeChoose = AxisMode.SingleAxisMutiProcess;
                    DelListItem = SingleAxisMutiList[index];
                    break;
                case 3:
                    AxisModeChoose = AxisMode.DoubleAxis;
                    if (groupIndex == 0)
                    {
                        DelListItem = DoubleAxisList[index];
                    }
                    else
                    {
                        DelListItem = DoubleAxisList[index + 1];
                    }
                    break;
                case 4:
                    AxisModeChoose = AxisMode.DoubleAxisCircle;
                    if (groupIndex == 0)
                    {
                        DelListItem = DoubleAxisCircleList[index];
                    }
                    else
                    {
                        DelListItem = DoubleAxisCircleList[index + 1];
                    }
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// Reports the table as modified through the manager; every collection and row handler in
        /// this class calls it with true.
        /// </summary>
        private void ModifiedInvoke(bool state)
        {
            this.PositionPlanTableManager.ModifiedInvoke(state);
        }
        #region 通知方法
        /// <summary>
        /// On Add, hooks each new row, locks its axis and replaces the list with a copy sorted by
        /// step number and then coordinate. On Remove, AxisNumChange is detached from the removed
        /// rows. Every change, including the Replace actions raised by the swap methods, marks the
        /// table as modified.
        /// </summary>
        private void DoubleAxisCircleList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {


            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (DoubleAxisCircle item in e.NewItems)
                {
                    // The sorted copy holds the same row objects, so subscriptions made here carry
                    // over to it.
                    item.AxisNumChange += DoubleAxisCircle_AxisNumChange;
                    item.PropertyChanged += DoubleAxisCircle_PropertyChanged;
                    AxisLock(item.AxisNum);
                }
                DoubleAxisCircleList = new ObservableCollection<DoubleAxisCircle>(DoubleAxisCircleList.OrderBy(x => x.ItemNumber).ThenBy(x => x.Coordinate));
                // The copy is a new collection instance, so the handler must be attached to it
                // again for later Adds and Removes to be seen.
                DoubleAxisCircleList.CollectionChanged += DoubleAxisCircleList_CollectionChanged;
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (DoubleAxisCircle item in e.OldItems)
                {
                    item.AxisNumChange -= DoubleAxisCircle_AxisNumChange;
                }
            }
            ModifiedInvoke(true);
        }

        /// <summary>
        /// For GoalPosition or AxisNum changes the goal is validated for the row's axis. For
        /// address mode, NextStep or AfterAction changes on an X row, the values are copied to the
        /// Y row with the same step, keeping both rows of a pair in one mode and one chain; a
        /// change on a Y row is not copied back. Every property change marks the table as modified.
        /// </summary>
        private void DoubleAxisCircle_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var item = sender as DoubleAxisCircle;
            if (e.PropertyName == "GoalPosition" || e.PropertyName == "AxisNum")
            {
                string falseReason = string.Empty;
                // When IsAxisIniStatus holds for the axis, only whole numbers are kept:
                // int.TryParse fails on the text of a fractional value, so after a warning 12.5 is
                // floored to 12 and -2.5 to -3.
                if (PositionPlanTableChecker.IsAxisIniStatus((int)item.AxisNum, this.PositionPlanTableManager))
                {
                    if (!int.TryParse(item.GoalPosition.ToString(), out _))
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PositionTable_ByUserDefine") + " " + (Math.Floor(item.GoalPosition)).ToString(), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning);
                        item.GoalPosition = (Math.Floor(item.GoalPosition));
                    }
                }
                else if (!PositionPlanTableChecker.IsPositionIllegal(((int)item.AxisNum + 1), item.GoalPosition.ToString(), ref falseReason, this.PositionPlanTableManager))
                {
                    // Otherwise IsPositionIllegal receives the axis enum value plus one; when it
                    // returns false, falseReason carries the replacement value as text, which is
                    // shown in the warning and then parsed into GoalPosition, so it has to be
                    // numeric text.
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PositionTable_ByUserDefine") + falseReason, UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning);
                    item.GoalPosition = double.Parse(falseReason);
                }
                if (e.PropertyName == "AxisNum")
                {
                    // After an axis change, a row whose OutPutMode is Null gets a non-negative
                    // goal, so -40 becomes 40.
                    if (item.OutPutMode == OutputMode.Null)
                    {
                        item.GoalPosition = Math.Abs(item.GoalPosition);
                    }
                }
            }
            else if (e.PropertyName == "AddressModeChoies" || e.PropertyName == "NextStep" || e.PropertyName == "AfterAction")
            {
                if (item.Coordinate == "X")
                {
                    // The Y row is found by step number and coordinate; any change this raises on
                    // it is not forwarded again, because the Y row fails the coordinate test.
                    var data = DoubleAxisCircleList.Where(x => x.Coordinate == "Y" && x.ItemNumber == item.ItemNumber);
                    if (data.Any())
                    {
                        data.First().AddressModeChoies = item.AddressModeChoies;
                        data.First().AfterAction = item.AfterAction;
                        data.First().NextStep = item.NextStep;
                    }
                }
            }
            //记录软件修改
            ModifiedInvoke(true);
        }

        /// <summary>
        /// Vetoable axis change for a circle row: AxisCheck decides, and only on success is the new
        /// axis locked, the old one released unless a row of another step uses it, and the row's
        /// output mode refreshed. The boolean goes back to the row that raised the event.
        /// </summary>
        private bool DoubleAxisCircle_AxisNumChange(object sender, AxisNumChangeEventArgs e)
        {
            DoubleAxisCircle dataRow = sender as DoubleAxisCircle;
            if (AxisCheck(e.NewValue, e.OldValue, dataRow.ItemNumber, dataRow.Coordinate))
            {
                AxisLock(e.NewValue);
                // The old axis is tested with the row's own step number, so this row cannot keep
                // it locked.
                UnLockCheck(e.OldValue, dataRow.ItemNumber);
                dataRow.OutPutMode = GetAxisOutputMode(e.NewValue);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same handling as the circle list: hook and lock new rows, replace the list with a copy
        /// sorted by step and then coordinate and subscribe to it, detach AxisNumChange from
        /// removed rows, and mark the table modified.
        /// </summary>
        private void DoubleAxisList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (DoubleAxis item in e.NewItems)
                {
                    item.AxisNumChange += DoubleAxis_AxisNumChange;
                    item.PropertyChanged += DoubleAxis_PropertyChanged;
                    AxisLock(item.AxisNum);
                }
                // ThenBy on Coordinate puts each pair's X row before its Y row, the order that the
                // parity logic in the drop and move methods and axisChangedCheck1Execute rely on.
                DoubleAxisList = new ObservableCollection<DoubleAxis>(DoubleAxisList.OrderBy(x => x.ItemNumber).ThenBy(x => x.Coordinate));
                DoubleAxisList.CollectionChanged += DoubleAxisList_CollectionChanged;
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (DoubleAxis item in e.OldItems)
                {
                    item.AxisNumChange -= DoubleAxis_AxisNumChange;
                }
            }
            ModifiedInvoke(true);
        }

        /// <summary>
        /// Same goal validation and X-to-Y synchronization as the circle handler, for the
        /// double-axis list.
        /// </summary>
        private void DoubleAxis_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var item = sender as DoubleAxis;
            if (e.PropertyName == "GoalPosition" || e.PropertyName == "AxisNum")
            {
                string falseReason = string.Empty;
                if (PositionPlanTableChecker.IsAxisIniStatus((int)item.AxisNum, this.PositionPlanTableManager))
                {
                    if (!int.TryParse(item.GoalPosition.ToString(), out _))
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PositionTable_ByUserDefine") + " " + (Math.Floor(item.GoalPosition)).ToString(), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning);
                        item.GoalPosition = (Math.Floor(item.GoalPosition));
                    }
                }
                else if (!PositionPlanTableChecker.IsPositionIllegal(((int)item.AxisNum + 1), item.GoalPosition.ToString(), ref falseReason, this.PositionPlanTableManager))
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PositionTable_ByUserDefine") + falseReason, UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning);
                    item.GoalPosition = double.Parse(falseReason);
                }
                if (e.PropertyName == "AxisNum")
                {
                    if (item.OutPutMode == OutputMode.Null)
                    {
                        item.GoalPosition = Math.Abs(item.GoalPosition);
                    }
                }
            }
            else if (e.PropertyName == "AddressModeChoies" || e.PropertyName == "NextStep" || e.PropertyName == "AfterAction")
            {
                if (item.Coordinate == "X")
                {
                    var data = DoubleAxisList.Where(x => x.Coordinate == "Y" && x.ItemNumber == item.ItemNumber);
                    if (data.Any())
                    {
                        data.First().AddressModeChoies = item.AddressModeChoies;
                        data.First().NextStep = item.NextStep;
                        data.First().AfterAction = item.AfterAction;
                    }
                }
            }
            //记录软件修改
            ModifiedInvoke(true);
        }

        /// <summary>
        /// Same vetoable axis change as for circle rows, using AxisCheck before any lock moves.
        /// </summary>
        private bool DoubleAxis_AxisNumChange(object sender, AxisNumChangeEventArgs e)
        {
            DoubleAxis dataRow = sender as DoubleAxis;
            if (AxisCheck(e.NewValue, e.OldValue, dataRow.ItemNumber, dataRow.Coordinate))
            {
                AxisLock(e.NewValue);
                UnLockCheck(e.OldValue, dataRow.ItemNumber);
                dataRow.OutPutMode = GetAxisOutputMode(e.NewValue);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Multi-process rows are hooked and locked like the others, then re-sorted by step number
        /// only, since each step has one row.
        /// </summary>
        private void SingleAxisMutiList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (SingleAxisMutiProcess item in e.NewItems)
                {
                    item.AxisNumChange += SingleAxisMuti_AxisNumChange;
                    item.PropertyChanged += SingleAxisMuti_PropertyChanged;
                    AxisLock(item.AxisNum);
                }
                // The swap methods keep ItemNumber with each position, so the list stays in this
                // ascending order after a move.
                SingleAxisMutiList = new ObservableCollection<SingleAxisMutiProcess>(SingleAxisMutiList.OrderBy(x => x.ItemNumber));
                SingleAxisMutiList.CollectionChanged += SingleAxisMutiList_CollectionChanged;
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (SingleAxisMutiProcess item in e.OldItems)
                {
                    item.AxisNumChange -= SingleAxisMuti_AxisNumChange;
                }
            }
            ModifiedInvoke(true);
        }

        /// <summary>
        /// Goal validation as in the pair handlers; multi-process rows have no partner, so no other
        /// property is propagated.
        /// </summary>
        private void SingleAxisMuti_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "GoalPosition" || e.PropertyName == "AxisNum")
            {
                string falseReason = string.Empty;
                SingleAxisMutiProcess item = sender as SingleAxisMutiProcess;
                if (PositionPlanTableChecker.IsAxisIniStatus((int)item.AxisNum, this.PositionPlanTableManager))
                {
                    if (!int.TryParse(item.GoalPosition.ToString(), out _))
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PositionTable_ByUserDefine") + " " + (Math.Floor(item.GoalPosition)).ToString(), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning);
                        item.GoalPosition = (Math.Floor(item.GoalPosition));
                    }
                }
                else if (!PositionPlanTableChecker.IsPositionIllegal(((int)item.AxisNum + 1), item.GoalPosition.ToString(), ref falseReason, this.PositionPlanTableManager))
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PositionTable_ByUserDefine") + " " + falseReason, UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning);
                    item.GoalPosition = double.Parse(falseReason);
                }
                if (e.PropertyName == "AxisNum")
                {
                    if (item.OutPutMode == OutputMode.Null)
                    {
                        item.GoalPosition = Math.Abs(item.GoalPosition);
                    }
                }
            }
            //记录软件修改
            ModifiedInvoke(true);
        }

        /// <summary>
        /// A multi-process row's axis change is not vetted: the new axis is locked, the old one
        /// released if no row of another step uses it, and the output mode refreshed from the new
        /// axis.
        /// </summary>
        private void SingleAxisMuti_AxisNumChange(object sender, AxisNumChangeEventArgs e)
        {
            SingleAxisMutiProcess dataRow = sender as SingleAxisMutiProcess;
            AxisLock(e.NewValue);
            UnLockCheck(e.OldValue, dataRow.ItemNumber);
            dataRow.OutPutMode = GetAxisOutputMode(e.NewValue);
        }

        /// <summary>
        /// Single rows are hooked, locked and re-sorted by step number on Add, with the new
        /// collection subscribed again, like the multi-process list.
        /// </summary>
        private void SingleAxisList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (SingleAxis item in e.NewItems)
                {
                    item.AxisNumChange += SingleAxis_AxisNumChange;
                    item.PropertyChanged += SingleAxis_PropertyChanged;
                    AxisLock(item.AxisNum);
                }
                SingleAxisList = new ObservableCollection<SingleAxis>(SingleAxisList.OrderBy(x => x.ItemNumber));
                SingleAxisList.CollectionChanged += SingleAxisList_CollectionChanged;
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (SingleAxis item in e.OldItems)
                {
                    item.AxisNumChange -= SingleAxis_AxisNumChange;
                }
            }
            ModifiedInvoke(true);
        }

        /// <summary>
        /// Goal validation for single rows, identical to the multi-process handler.
        /// </summary>
        private void SingleAxis_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "GoalPosition" || e.PropertyName == "AxisNum")
            {
                string falseReason = string.Empty;
                SingleAxis item = sender as SingleAxis;
                if (PositionPlanTableChecker.IsAxisIniStatus((int)item.AxisNum, this.PositionPlanTableManager))
                {
                    if (!int.TryParse(item.GoalPosition.ToString(), out _))
                    {
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PositionTable_ByUserDefine") + " " + (Math.Floor(item.GoalPosition)).ToString(), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning);
                        item.GoalPosition = (Math.Floor(item.GoalPosition));
                    }
                }
                else if (!PositionPlanTableChecker.IsPositionIllegal(((int)item.AxisNum + 1), item.GoalPosition.ToString(), ref falseReason, this.PositionPlanTableManager))
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PositionTable_ByUserDefine") + " " + falseReason, UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning);
                    item.GoalPosition = double.Parse(falseReason);
                }
                if (e.PropertyName == "AxisNum")
                {
                    if (item.OutPutMode == OutputMode.Null)
                    {
                        item.GoalPosition = Math.Abs(item.GoalPosition);
                    }
                }
            }
            //记录软件修改
            ModifiedInvoke(true);
        }

        /// <summary>
        /// Single-row axis change without a check, handled as for multi-process rows.
        /// </summary>
        private void SingleAxis_AxisNumChange(object sender, AxisNumChangeEventArgs e)
        {
            SingleAxis dataRow = sender as SingleAxis;
            AxisLock(e.NewValue);
            UnLockCheck(e.OldValue, dataRow.ItemNumber);
            dataRow.OutPutMode = GetAxisOutputMode(e.NewValue);
        }
        #endregion

        #region 打印预览
        /// <summary>
        /// Raises the print-preview event when a handler is attached and returns true whether or
        /// not one was.
        /// </summary>
        public bool PrintDocument(object sender)
        {
            if (this.PrintPreviewEvent!=null)
            {
                // Each attached handler runs in subscription order; an exception from one stops
                // the ones after it.
                this.PrintPreviewEvent();
            }
            return true;
        }
        #endregion

        #region 释放对象
        /// <summary>
        /// Detaches the CollectionChanged handlers from the list instances current at this moment,
        /// which after any Add are the sorted copies, and AxisNumChange from the rows they hold.
        /// </summary>
        public void MethodDispose()
        {
            SingleAxisList.CollectionChanged -= SingleAxisList_CollectionChanged;
            foreach (var item in SingleAxisList)
            {
                item.AxisNumChange -= SingleAxis_AxisNumChange;
            }
            SingleAxisMutiList.CollectionChanged -= SingleAxisMutiList_CollectionChanged;
            foreach (var item in SingleAxisMutiList)
            {
                item.AxisNumChange -= SingleAxisMuti_AxisNumChange;
            }

            DoubleAxisList.CollectionChanged -= DoubleAxisList_CollectionChanged;
            foreach (var item in DoubleAxisList)
            {
                item.AxisNumChange -= DoubleAxis_AxisNumChange;
            }

            DoubleAxisCircleList.CollectionChanged -= DoubleAxisCircleList_CollectionChanged;
            foreach (var item in DoubleAxisCircleList)
            {
                item.AxisNumChange -= DoubleAxisCircle_AxisNumChange;
            }



        }
        #endregion
        #endregion

    }
}
