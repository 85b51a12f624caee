/*
 * Builds and drives an oscilloscope-based simulation view of a position plan table. The
 * constructor does the work in order. It collects plan steps by controlMode: mode 1 reads
 * AxisList, mode 2 reads AxisListMuti, and modes 3 and 4 read the double-axis and circle lists.
 * With isShow it takes every qualifying step; otherwise it follows the NextStep chain from the
 * focused row. Each step becomes one or more editable AxisSimulationModel rows, its item numbers
 * are filed into six per-axis ID slots, and PositioningPlanTableSolver draws everything onto a
 * 200-channel XyOscilloscope. Row values are pushed back into the plan items by
 * SetPositionStrValue before each draw, and DrawCommand repeats clear, push and solve. Choosing an
 * ID through IDListItem highlights the channel whose Name equals it, and that step does nothing
 * until Oscilloscope has been created.
 */
using PelreLin.DranoVel.SignalIO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using System.Drawing;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Threading;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.SignalIO.Channel;
using System.Collections;
using PelreLin.DranoVel.SignalIO.Sequence;
using System.Collections.Specialized;
using PelreLin.DranoVel.PositionPlanTable;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    public class SingleAxisSimulationViewModel : ViewModelBase, ICanvasControlViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Number of channels the oscilloscope is built with. The constructor gives every one of
        /// these channels a fresh XyPointSequence, while AddRealData sets colour and flags only on
        /// the first 8.
        /// </summary>
        private int capacity = 200;
        private ICommand clearCommand;
        private ICommand drawCommand;
        /// <summary>
        /// Source of the plan lists, the unit definitions and the output modes. It is also written
        /// to, because SetPositionStrValue hands rows to its items through SetAxisSimulation.
        /// </summary>
        public PositionPlanTableManager PositionPlanTableManager { get; set; }

        private Axis simulatedAxis;

        private ObservableCollection<AxisSimulationModel> axisSimulationItemList;

        /// <summary>
        /// Holds the editable rows. The constructor subscribes CollectionChanged on the collection
        /// stored in the field, so a collection assigned here later gets no PropertyChanged hooks
        /// on its rows.
        /// </summary>
        public ObservableCollection<AxisSimulationModel> AxisSimulationItemList
        {
            get => axisSimulationItemList;
            set
            {
                if (axisSimulationItemList != value)
                {
                    axisSimulationItemList = value;
                    this.RaisePropertyChanged(() => AxisSimulationItemList);
                }
            }
        }

        /// <summary>
        /// Integer front end for SimulatedAxis. The setter stores the index and then converts it
        /// into the enum, which starts the chain of ID list refresh and redraw.
        /// </summary>
        public int SimulatedAxisIndex
        {
            get => this.GetProperty(() => SimulatedAxisIndex);
            set
            {
                this.SetProperty(() => SimulatedAxisIndex, value);
                // Enum.Parse accepts a numeric string and returns the Axis with that underlying
                // value. For example, 2 becomes the member whose value is 2, and a number with no
                // named member still parses.
                SimulatedAxis = (Axis)Enum.Parse(typeof(Axis), SimulatedAxisIndex.ToString());
            }
        }

        /// <summary>
        /// Switching axis replaces the ID list with that axis's IDs, resets the index and redraws.
        /// Setting the same value again does nothing at all.
        /// </summary>
        public Axis SimulatedAxis
        {
            get => simulatedAxis;
            set
            {
                if (simulatedAxis != value)
                {
                    simulatedAxis = value;
                    // Clear and Add change the existing IDList collection in place instead of
                    // calling the IDList setter, so IDListItem and the channel highlight are not
                    // moved here.
                    IDList.Clear();
                    // Convert.ToByte gives the enum's underlying number, which indexes the
                    // six-slot axisIDList array. These IDs are added in slot order and are not
                    // sorted, unlike the IsShowAllAxis path.
                    foreach (string ID in axisIDList[Convert.ToByte(simulatedAxis)])
                    {
                        IDList.Add(ID);
                    }
                    if (IDList.Count > 0)
                    {
                        IDListIndex = 0;
                    }
                    RaisePropertyChanged("SimulatedAxis");

                    RaisePropertyChanged("IDListIndex");
                    // Redraws the chart, because AddRealData passes the new SimulatedAxis to the
                    // solver.
                    ChangeAxisSimulate();
                }
            }
        }

        private List<EnumToMultiLanguage<Axis>> simulatedAxisList;

        /// <summary>
        /// Built lazily on first read and cached afterwards, so a later change to productAxisNum
        /// does not affect it.
        /// </summary>
        public IEnumerable<EnumToMultiLanguage<Axis>> SimulatedAxisList
        {
            get
            {
                if (simulatedAxisList == null)
                {
                    simulatedAxisList = new List<EnumToMultiLanguage<Axis>>();
                    foreach (var item in SupportAxisNumByProduct(productAxisNum))
                    {
                        simulatedAxisList.Add(new EnumToMultiLanguage<Axis>(item));
                    }
                }
                return simulatedAxisList;
            }
        }


        private string productAxisNum;

        /// <summary>
        /// Assigning a non-empty collection also selects its first entry through IDListItem, which
        /// highlights the matching channel once Oscilloscope exists.
        /// </summary>
        public ObservableCollection<string> IDList
        {
            get => this.GetProperty(() => IDList);
            set
            {
                this.SetProperty(() => IDList, value);
                if (IDList != null && IDList.Any())
                {
                    IDListItem = IDList?.First();
                }
            }
        }


        public int IDListIndex
        {
            get => this.GetProperty(() => IDListIndex);
            set
            {
                // Negative values are dropped and the previous index is kept. For example, -1
                // leaves the index at 0.
                if (value >= 0)
                {
                    this.SetProperty(() => IDListIndex, value);
                }
            }
        }

        /// <summary>
        /// Starts empty, and it stays empty until IDListItem is set while Oscilloscope exists.
        /// SetColor treats an empty name as a request for channel 0.
        /// </summary>
        private string iDListItem = string.Empty;

        /// <summary>
        /// Moves the highlight to the channel named by value. The new channel is drawn thick,
        /// selected and given an arrow, while the channel named by the previous value is returned
        /// to thin and unselected.
        /// </summary>
        public string IDListItem
        {
            get
            {
                return iDListItem;
            }
            set
            {
                // Before the oscilloscope is created, the whole setter is skipped, including
                // storing the value, and no change is raised.
                if (Oscilloscope != null)
                {
                    string old_iDListItem = iDListItem;
                    iDListItem = value;
                    // These queries are lazy and are evaluated again at each use, so they always
                    // see the current channel names.
                    var selectList = Oscilloscope.Channels.Where(x => x.Name == value);
                    if (selectList.Any())
                    {
                        // Both branches break, so only the first channel with this name is styled
                        // and described.
                        foreach (var item in selectList)
                        {
                            item.LineThickness = 5;
                            item.IsSelected = true;
                            // Writes the backing field directly, so the colour shown follows the
                            // selected channel without SetColor recolouring it.
                            chanelColor = item.Color;
                            item.IsShowArrow = true;
                            // A comma in the sequence description is read as two axis names. For
                            // example, "Axis1,Axis2" produces
                            // "decimals,val1,pulses1,unit1,val2,pulses2,unit2".
                            if (item.Sequence.Description.Contains(","))
                            {
                                var descStr = item.Sequence.Description.Split(',');
                                item.Description = (int)PositionPlanTableManager.AxisUnitItem.decimalNumber + "," + getDistanceData(descStr[0],descStr[1]);
                                break;
                            }
                            else
                            {
                                item.Description = (int)PositionPlanTableManager.AxisUnitItem.decimalNumber + "," + getDistanceData(item.Sequence.Description);
                                break;
                            }
                        }
                    }
                    // The old name is looked up after the new one has been styled. If both names
                    // lead to the same first channel, which happens when the same ID is selected
                    // again, the loop leaves that channel highlighted.
                    var unSelectList = Oscilloscope.Channels.Where(x => x.Name == old_iDListItem);
                    if (unSelectList.Any())
                    {
                        foreach (var item in unSelectList)
                        {
                            // Compares channel references, and FirstOrDefault is null when the new
                            // name matched no channel. In that case every channel with the old
                            // name is reset.
                            if(selectList.FirstOrDefault() != unSelectList.First())
                            {
                                item.LineThickness = 1;
                                item.IsSelected = true;
                                item.IsSelected = false;
                                item.IsShowArrow = false;
                            }
                        }
                    }
                  

                    // Both notifications are raised by hand, because this setter does not go
                    // through SetProperty.
                    RaisePropertyChanged("ChanelColor");
                    RaisePropertyChanged("IDListItem");
                }
            }
        }

        public ObservableCollection<String> SelectRowList
        {
            get => this.GetProperty(() => SelectRowList);
            set
            {
                this.SetProperty(() => SelectRowList, value);
            }
        }

        public string ProductAxisNum => productAxisNum;

        /// <summary>
        /// Created in the constructor after the ID lists are built. The members that test it for
        /// null do nothing before that point.
        /// </summary>
        public XyOscilloscope Oscilloscope
        {
            get => this.GetProperty(() => Oscilloscope);
            set
            {
                this.SetProperty(() => Oscilloscope, value);
            }
        }
        public string XTitle
        {
            get => this.GetProperty(() => XTitle);
            set => this.SetProperty(() => XTitle, value);
        }

        public string YTitle
        {
            get => this.GetProperty(() => YTitle);
            set => this.SetProperty(() => YTitle, value);
        }

        public AutoRangeType XAutoRange
        {
            get => this.GetProperty(() => XAutoRange);
            set => this.SetProperty(() => XAutoRange, value);
        }

        public AutoRangeType YAutoRange
        {
            get => this.GetProperty(() => YAutoRange);
            set => this.SetProperty(() => YAutoRange, value);
        }

        public CenterAxesPanelMode CenterAxesPanel { get; set; }

        public bool IsEnableWheelZoom
        {
            get => this.GetProperty(() => IsEnableWheelZoom);
            set => this.SetProperty(() => IsEnableWheelZoom, value);
        }

        public bool IsEnableZoomFit
        {
            get => this.GetProperty(() => IsEnableZoomFit);
            set => this.SetProperty(() => IsEnableZoomFit, value);
        }

        public bool IsEnablePan
        {
            get => this.GetProperty(() => IsEnablePan);
            set => this.SetProperty(() => IsEnablePan, value);
        }

        public bool IsEnableXDrag
        {
            get => this.GetProperty(() => IsEnableXDrag);
            set => this.SetProperty(() => IsEnableXDrag, value);
        }

        public bool IsEnableYDrag
        {
            get => this.GetProperty(() => IsEnableYDrag);
            set => this.SetProperty(() => IsEnableYDrag, value);
        }

        public bool IsEnableZoomBox
        {
            get => this.GetProperty(() => IsEnableZoomBox);
            set => this.SetProperty(() => IsEnableZoomBox, value);
        }

        public bool IsEnableVerticalSlice
        {
            get => this.GetProperty(() => IsEnableVerticalSlice);
            set => this.SetProperty(() => IsEnableVerticalSlice, value);
        }


        public bool IsEnableSeriesSelect { get; set; }

        public bool IsEnableCursorLine { get; set; }

        public object VerticalSlicePos
        {
            get => this.GetProperty(() => VerticalSlicePos);
            set
            {
                // Because the property is typed as object, != compares references. A newly boxed
                // number equal to the current one still counts as a change.
                if (VerticalSlicePos != value)
                {
                    this.SetProperty(() => VerticalSlicePos, value);
                }
            }
        }

        /// <summary>
        /// Lists the axes offered for this product. Convert.ToByte parses productAxisNum, so a
        /// non-numeric string throws, and exactly 3 trims the list.
        /// </summary>
        List<Axis> SupportAxisNumByProduct(string productAxisNum)
        {
            byte axisNum = Convert.ToByte(productAxisNum);
            // Enum.GetValues returns members ordered by underlying value, so the removal below
            // acts on the fourth to sixth values in that order.
            List<Axis> axis = Enum.GetValues(typeof(Axis)).Cast<Axis>().ToList();
            if (axisNum == 3)
            {
                // Removes three entries starting at index 3. For example, with six members only
                // the first three remain, and with fewer than six the call throws.
                axis.RemoveRange(3, 3);
            }
            return axis;
        }

        /// <summary>
        /// One slot per axis index 0 to 5, each holding item numbers as strings. The array starts
        /// with null slots until the constructor fills them, and SetIDList relies on that to bail
        /// out early.
        /// </summary>
        private ObservableCollection<string>[] axisIDList = new ObservableCollection<string>[6];
        private ObservableCollection<string>[] axisMutiIDList = new ObservableCollection<string>[6];
        private ObservableCollection<string>[] doubleAxisIDList = new ObservableCollection<string>[6];
        private ObservableCollection<string>[] doubleAxisCircleIDList = new ObservableCollection<string>[6];
        public Color chanelColor;
        /// <summary>
        /// Setting this recolours the channel named by IDListItem, or channel 0 when no ID is
        /// selected.
        /// </summary>
        public Color ChanelColor
        {
            get
            {
                return chanelColor;
            }
            set
            {
                chanelColor = value;
                SetColor(chanelColor, IDListItem);
                RaisePropertyChanged("ChanelColor");
            }
        }

        /// <summary>
        /// True shows the IDs of all axes in numeric order, and it also disables the per-axis
        /// settings through IsEnableSetting.
        /// </summary>
        public bool IsShowAllAxis
        {
            get => this.GetProperty(() => IsShowAllAxis);
            set
            {
                this.SetProperty(() => IsShowAllAxis, value);
                IsEnableSetting = !IsShowAllAxis;
                // The redraw runs before IDList is rebuilt, and it passes the new IsShowAllAxis
                // value to the solver.
                ChangeAxisSimulate();
                if (IsShowAllAxis)
                {
                    SetIDList();
                }
                else
                {
                    // This branch sorts as strings, so "10" comes before "9", whereas SetIDList
                    // sorts numerically. It assumes the axisIDList slots already exist.
                    IDList = new ObservableCollection<string>(axisIDList[Convert.ToByte(SimulatedAxis)].OrderBy(x => x));
                }
                RaisePropertyChanged("IDList");
            }
        }

        public bool IsEnableSetting
        {
            get => this.GetProperty(() => IsEnableSetting);
            set
            {
                this.SetProperty(() => IsEnableSetting, value);
            }
        }

        /// <summary>
        /// Set false by the constructor for modes 3 and 4, whose IDs all sit in slot 0, and true
        /// otherwise.
        /// </summary>
        public bool IsEnableShowAllAxis
        {
            get => this.GetProperty(() => IsEnableShowAllAxis);
            set
            {
                this.SetProperty(() => IsEnableShowAllAxis, value);
            }
        }

        public bool IsEnablePointMarker { get; set; }

        /// <summary>
        /// Item numbers of steps already passed by FindStream, shared by all four overloads and
        /// never cleared. A NextStep found here ends the walk, so a looping chain terminates.
        /// </summary>
        private List<int> nextStepList = new List<int>();

        /// <summary>
        /// mode selects the plan list, Show chooses between all steps and the chain from row focus,
        /// and productAxisNum filters the axis choices. The order of the steps below matters,
        /// because several setters do nothing until Oscilloscope exists.
        /// </summary>
        public SingleAxisSimulationViewModel(PositionPlanTableManager positionPlanTableManager, int mode, bool Show, int focus, string productAxisNum)
        {
            axisSimulationItemList = new ObservableCollection<AxisSimulationModel>();
            PositionPlanTableManager = positionPlanTableManager;
            this.controlMode = mode;
            this.isShow = Show;
            this.focusRowIndex = focus;
            this.productAxisNum = productAxisNum;

            XTitle = "";
            YTitle = "";
            XAutoRange = AutoRangeType.FitToAll;
            YAutoRange = AutoRangeType.FitToAll;
            IsEnableWheelZoom = true;
            IsEnableZoomFit = true;
            IsEnablePan = true;
            IsEnableXDrag = true;
            IsEnableYDrag = true;
            IsEnableZoomBox = true;
            IsEnableVerticalSlice = false;
            // This runs while the axisIDList slots are still null and Oscilloscope is unset. As a
            // result the redraw is skipped and SetIDList returns with an empty list.
            IsShowAllAxis = true;

            IDList = new ObservableCollection<string>();
            if (mode == 3 || mode == 4)
            {
                IsEnableShowAllAxis = false;
            }
            else
            {
                IsEnableShowAllAxis = true;
            }
            // The slots must exist before AddSelectIDList, which appends into them. AddIDList
            // replaces them instead.
            for (int i = 0; i < 6; i++)
            {
                axisIDList[i] = new ObservableCollection<string>();
            }
            if (isShow)
            {
                AddIDList();
            }
            else
            {
                AddSelectIDList();
            }
            // Flattens the slots into a numerically sorted IDList. Its first entry cannot be
            // highlighted yet, because the IDListItem setter is inert without an oscilloscope.
            SetIDList();
            Oscilloscope = new XyOscilloscope("", this.capacity, false);
            for (int eachChannelIndex = 0; eachChannelIndex < capacity; eachChannelIndex++)
            {
                // Each of the capacity channels receives its own sequence before the solver writes
                // any points.
                Oscilloscope.Channels.ElementAt(eachChannelIndex).Sequence = new XyPointSequence("", 10000);
            }
            InvokeHelper.Initialize();
            // Subscribed before DisplayTable adds rows, so every added row gets its Value hook for
            // position checking.
            AxisSimulationItemList.CollectionChanged += AxisSimulationItemList_CollectionChanged;
            DisplayTable();
            // The rows are pushed into the plan items before the solver reads the manager in
            // AddRealData, the same order that DrawExecute uses.
            SetPositionStrValue();
            AddRealData();
            // At this point IDListItem is still empty, so SetColor targets channel 0 and reapplies
            // its own colour.
            ChanelColor = Oscilloscope.GetChannel(0).Color;
            XAutoRange = AutoRangeType.AutoRoll;
            YAutoRange = AutoRangeType.AutoRoll;
            // Highlights channel 0 and writes its unit description, now that the oscilloscope
            // exists.
            IDListItem = Oscilloscope.GetChannel(0).Name;
            // Every listed ID's first matching channel is marked selected and described, but only
            // the channel named by IDListItem is drawn thick.
            foreach (var index in IDList)
            {
                var selectList = Oscilloscope.Channels.Where(x => x.Name == index);
                if (selectList.Any())
                {
                    selectList.First().IsSelected = true;
                   
                    if (selectList.First().Sequence.Description.Contains(","))
                    {
                        var descStr = selectList.First().Sequence.Description.Split(',');
                        selectList.First().Description = (int)PositionPlanTableManager.AxisUnitItem.decimalNumber + "," + getDistanceData(descStr[0], descStr[1]);
                    }
                    else
                    {
                        selectList.First().Description = (int)PositionPlanTableManager.AxisUnitItem.decimalNumber + "," + getDistanceData(selectList.First().Sequence.Description);
                    }
                }
            }
        }



        /// <summary>
        /// Passes only the four known plan item types on to AddAxistoList. Any other object adds no
        /// rows.
        /// </summary>
        void CreateAxisSimulationList(object Axis, ObservableCollection<AxisSimulationModel> AxisList)
        {
            if (Axis is SingleAxis)
            {
                var axis = Axis as SingleAxis;
                AddAxistoList(axis, AxisList);
            }
            else if (Axis is SingleAxisMutiProcess)
            {
                var axis = Axis as SingleAxisMutiProcess;
                AddAxistoList(axis, AxisList);
            }
            else if (Axis is DoubleAxis)
            {
                var axis = Axis as DoubleAxis;
                AddAxistoList(axis, AxisList);
            }
            else if (Axis is DoubleAxisCircle)
            {
                var axis = Axis as DoubleAxisCircle;
                AddAxistoList(axis, AxisList);
            }
        }

        /// <summary>
        /// Declared dynamic so one body can read the same-named members of all four types. The
        /// is-checks are evaluated on the runtime type.
        /// </summary>
        void AddAxistoList(dynamic axis, ObservableCollection<AxisSimulationModel> AxisList)
        {
            // Each address mode family adds a position row and, for single-axis types only,
            // further rows. For example, a SingleAxis in the Velocity_ACC_DEC_Time mode yields
            // four rows: position, velocity, acceleration time and deceleration time.
            if (axis.AddressModeChoies == AddressMode.AbsolutePositionAddress ||                            // 絕對定位@Position
                axis.AddressModeChoies == AddressMode.RelativePositionAddress)                              // 相對定位@Position
            {
                // The third argument is the literal that ClearExecute and
                // AxisSimulationModel_PropertyChanged later compare with Owner, so these strings
                // must stay in step with those checks.
                AxisSimulationModel axisSimulationY = new AxisSimulationModel(axis, axis.GoalPositionString, "GoalPositionString");
                axisSimulationY.OutputMode = PositionPlanTableManager.GetAxisOutput(axisSimulationY.Axis);
                AxisList.Add(axisSimulationY);
            }
            else if (axis.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed ||                 // 絕對定位@Position + 速度@Velocity
                axis.AddressModeChoies == AddressMode.RelativePositionAddress_Speed)                        // 相對定位@Position + 速度@Velocity
            {
                AxisSimulationModel axisSimulationY = new AxisSimulationModel(axis, axis.GoalPositionString, "GoalPositionString");
                axisSimulationY.OutputMode = PositionPlanTableManager.GetAxisOutput(axisSimulationY.Axis);
                AxisList.Add(axisSimulationY);
                // Double-axis and circle steps contribute their position row only.
                if (!(axis is DoubleAxisCircle) && !(axis is DoubleAxis))
                {
                    AxisSimulationModel axisSimulationV = new AxisSimulationModel(axis, axis.GoalVelocityString, "GoalVelocityString");
                    axisSimulationV.OutputMode = PositionPlanTableManager.GetAxisOutput(axisSimulationV.Axis);
                    if (axis is SingleAxis)          //若為單軸，起始初速不為0
                    {
                        axisSimulationV.InitialVelocity = axis.InitialVelocity;
                    }
                    AxisList.Add(axisSimulationV);
                }
            }
            else if (axis.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time     // 絕對定位@Position + 速度@Velocity + 加速時間@AccelerationTime + 減速時間@DecelerationTime
                || axis.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)     // 相對定位@Position + 速度@Velocity + 加速時間@AccelerationTime + 減速時間@DecelerationTime
            {
                AxisSimulationModel axisSimulationY = new AxisSimulationModel(axis, axis.GoalPositionString, "GoalPositionString");
                axisSimulationY.OutputMode = PositionPlanTableManager.GetAxisOutput(axisSimulationY.Axis);
                AxisList.Add(axisSimulationY);
                if (!(axis is DoubleAxisCircle) && !(axis is DoubleAxis))
                {
                    AxisSimulationModel axisSimulationV = new AxisSimulationModel(axis, axis.GoalVelocityString, "GoalVelocityString");
                    axisSimulationV.OutputMode = PositionPlanTableManager.GetAxisOutput(axisSimulationV.Axis);
                    if (axis is SingleAxis)          //若為單軸，起始初速不為0
                    {
                        axisSimulationV.InitialVelocity = axis.InitialVelocity;
                    }
                    AxisList.Add(axisSimulationV);

                    if (axis is SingleAxis)          //若為單軸
                    {
                        AxisSimulationModel axisSimulationAT = new AxisSimulationModel(axis, axis.AccelerationTimeString, "AccelerationTimeString");
                        axisSimulationAT.OutputMode = PositionPlanTableManager.GetAxisOutput(axisSimulationAT.Axis);
                        AxisList.Add(axisSimulationAT);
                        AxisSimulationModel axisSimulationDT = new AxisSimulationModel(axis, axis.DecelerationTimeString, "DecelerationTimeString");
                        axisSimulationDT.OutputMode = PositionPlanTableManager.GetAxisOutput(axisSimulationDT.Axis);
                        AxisList.Add(axisSimulationDT);
                    }
                    else if (axis is SingleAxisMutiProcess)      //若為多行程
                    {
                        AxisSimulationModel axisSimulationADT = new AxisSimulationModel(axis, axis.AccelerationDecelerationTimeString, "AccelerationDecelerationTimeString");
                        axisSimulationADT.OutputMode = PositionPlanTableManager.GetAxisOutput(axisSimulationADT.Axis);
                        AxisList.Add(axisSimulationADT);
                    }
                }
            }
        }



        private int controlMode;
        private bool isShow;
        private int focusRowIndex;

        /// <summary>
        /// Fills AxisSimulationItemList once, from the lists chosen by controlMode. Any controlMode
        /// other than 1 to 4 leaves the list empty.
        /// </summary>
        private void DisplayTable()
        {
            ObservableCollection<AxisSimulationModel> axisList = new ObservableCollection<AxisSimulationModel>();

            if (controlMode == 1)
            {
                if (isShow)
                {
                    // This filter admits the same six address modes that AddAxistoList handles, so
                    // steps in other modes never produce rows.
                    foreach (var item in this.PositionPlanTableManager.PositionItem.AxisList.Where(data => data.AddressModeChoies == AddressMode.AbsolutePositionAddress ||
                        data.AddressModeChoies == AddressMode.RelativePositionAddress ||
                        data.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed ||
                        data.AddressModeChoies == AddressMode.RelativePositionAddress_Speed ||
                        data.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                        data.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time))
                    {
                        CreateAxisSimulationList(item, axisList);

                    }
                }
                else
                {
                    // Follows the NextStep chain from the focused row. An index outside the list
                    // throws.
                    var list = FindStream(this.PositionPlanTableManager.PositionItem.AxisList[focusRowIndex]);
                    if (list.Any())
                    {
                        foreach (var item in list)
                        {
                            axisList.Add(item);
                        }
                    }
                }
            }
            else if (controlMode == 2)
            {

                if (isShow)
                {
                    foreach (var item in this.PositionPlanTableManager.PositionItem.AxisListMuti.Where(data => data.AddressModeChoies == AddressMode.AbsolutePositionAddress ||
                        data.AddressModeChoies == AddressMode.RelativePositionAddress ||
                        data.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed ||
                        data.AddressModeChoies == AddressMode.RelativePositionAddress_Speed ||
                        data.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                        data.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time))
                    {
                        CreateAxisSimulationList(item, axisList);

                    }
                }
                else
                {
                    var list = FindStream(this.PositionPlanTableManager.PositionItem.AxisListMuti[focusRowIndex]);
                    if (list.Any())
                    {
                        foreach (var item in list)
                        {
                            axisList.Add(item);
                        }
                    }
                }
            }
            else if (controlMode == 3)
            {
                if (isShow)
                {
                    // With isShow, modes 3 and 4 behave identically and take both the double-axis
                    // and the circle lists.
                    foreach (var item in this.PositionPlanTableManager.PositionItem.DoubleAxisList.Where(data => data.AddressModeChoies == AddressMode.AbsolutePositionAddress ||
                        data.AddressModeChoies == AddressMode.RelativePositionAddress ||
                        data.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed ||
                        data.AddressModeChoies == AddressMode.RelativePositionAddress_Speed ||
                        data.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                        data.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time))
                    {
                        CreateAxisSimulationList(item, axisList);

                    }

                    foreach (var item in this.PositionPlanTableManager.PositionItem.DoubleAxisCircleList.Where(data => data.AddressModeChoies == AddressMode.AbsolutePositionAddress ||
                        data.AddressModeChoies == AddressMode.RelativePositionAddress ||
                        data.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed ||
                        data.AddressModeChoies == AddressMode.RelativePositionAddress_Speed ||
                        data.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                        data.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time))
                    {
                        CreateAxisSimulationList(item, axisList);

                    }
                }
                else
                {
                    var list = FindStream(this.PositionPlanTableManager.PositionItem.DoubleAxisList[focusRowIndex]);
                    if (list.Any())
                    {
                        foreach (var item in list)
                        {
                            axisList.Add(item);
                        }
                    }
                }
            }
            else if (controlMode == 4)
            {

                if (isShow)
                {
                    foreach (var item in this.PositionPlanTableManager.PositionItem.DoubleAxisList.Where(data => data.AddressModeChoies == AddressMode.AbsolutePositionAddress ||
                        data.AddressModeChoies == AddressMode.RelativePositionAddress ||
                        data.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed ||
                        data.AddressModeChoies == AddressMode.RelativePositionAddress_Speed ||
                        data.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                        data.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time))
                    {
                        CreateAxisSimulationList(item, axisList);

                    }

                    foreach (var item in this.PositionPlanTableManager.PositionItem.DoubleAxisCircleList.Where(data => data.AddressModeChoies == AddressMode.AbsolutePositionAddress ||
                        data.AddressModeChoies == AddressMode.RelativePositionAddress ||
                        data.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed ||
                        data.AddressModeChoies == AddressMode.RelativePositionAddress_Speed ||
                        data.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time ||
                        data.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time))
                    {
                        CreateAxisSimulationList(item, axisList);

                    }

                }
                else
                {
                    // Without isShow, mode 4 starts its chain from the circle list, while mode 3
                    // starts from the double-axis list.
                    var list = FindStream(this.PositionPlanTableManager.PositionItem.DoubleAxisCircleList[focusRowIndex]);
                    if (list.Any())
                    {
                        foreach (var item in list)
                        {
                            axisList.Add(item);
                        }
                    }
                }
            }
            // OrderBy is stable, so rows that share an ID keep their position, velocity and time
            // order.
            var oAxisSimulationList = axisList.OrderBy(x => x.ID);
            foreach (var item in oAxisSimulationList)
            {
                this.AxisSimulationItemList.Add(item);
            }
        }


        /// <summary>
        /// Returns the rows for item followed by the rows of each later step, reached through
        /// NextStep in AxisList. Any AfterAction other than Stop counts as continuing.
        /// </summary>
        private ObservableCollection<AxisSimulationModel> FindStream(SingleAxis item)
        {
            ObservableCollection<AxisSimulationModel> axisList = new ObservableCollection<AxisSimulationModel>();
            CreateAxisSimulationList(item, axisList);

            if (item.AfterAction == ActionEnd.Stop)
            {
                return axisList;
            }
            else
            {
                nextStepList.Add(item.ItemNumber);
                // Works as the cycle guard. For example, in the chain 1→2→1, the walk records 1
                // and then 2, finds 1 already recorded, and stops with the rows of 1 and 2 only.
                if (nextStepList.Contains(item.NextStep))
                {
                    return axisList;
                }

                // Only the first step with that number is followed. A missing number ends the
                // chain.
                var nextItem = this.PositionPlanTableManager.PositionItem.AxisList.Where(x => x.ItemNumber == item.NextStep);
                if (nextItem.Any())
                {
                    var nextlist = FindStream(nextItem.First());
                    foreach (var next in nextlist)
                    {
                        axisList.Add(next);
                    }
                    return axisList;
                }
                else
                {
                    return axisList;
                }
            }
        }

        private ObservableCollection<AxisSimulationModel> FindStream(SingleAxisMutiProcess item)
        {
            ObservableCollection<AxisSimulationModel> axisList = new ObservableCollection<AxisSimulationModel>();
            CreateAxisSimulationList(item, axisList);
            if (item.AfterAction == ActionEnd.Stop)
            {
                return axisList;
            }
            else
            {
                nextStepList.Add(item.ItemNumber);
                if (nextStepList.Contains(item.NextStep))
                {
                    return axisList;
                }

                var nextItem = this.PositionPlanTableManager.PositionItem.AxisListMuti.Where(x => x.ItemNumber == item.NextStep);
                if (nextItem.Any())
                {
                    var nextlist = FindStream(nextItem.First());
                    foreach (var next in nextlist)
                    {
                        axisList.Add(next);
                    }
                    return axisList;
                }
                else
                {
                    return axisList;
                }
            }
        }

        /// <summary>
        /// A double-axis step can appear as several entries sharing one ItemNumber, so rows are
        /// built from every entry with this number. AfterAction and NextStep are read from the
        /// entry that was passed in.
        /// </summary>
        private ObservableCollection<AxisSimulationModel> FindStream(DoubleAxis item)
        {
            ObservableCollection<AxisSimulationModel> axisList = new ObservableCollection<AxisSimulationModel>();
            var nowItems = this.PositionPlanTableManager.PositionItem.DoubleAxisList.Where(x => x.ItemNumber == item.ItemNumber);
            if (nowItems.Any())
            {
                foreach (var nowitem in nowItems)
                {
                    CreateAxisSimulationList(nowitem, axisList);
                }
            }
            if (item.AfterAction == ActionEnd.Stop)
            {
                return axisList;
            }
            else
            {
                nextStepList.Add(item.ItemNumber);
                if (nextStepList.Contains(item.NextStep))
                {
                    return axisList;
                }

                // The next step's first entry is passed on, and the recursive call again collects
                // all entries with its number.
                var nextItems = this.PositionPlanTableManager.PositionItem.DoubleAxisList.Where(x => x.ItemNumber == item.NextStep);
                if (nextItems.Any())
                {
                    var nextlist = FindStream(nextItems.First());
                    foreach (var next in nextlist)
                    {
                        axisList.Add(next);
                    }
                    return axisList;
                }
                else
                {
                    return axisList;
                }
            }
        }

        /// <summary>
        /// Same walk as the DoubleAxis overload, but reading DoubleAxisCircleList.
        /// </summary>
        private ObservableCollection<AxisSimulationModel> FindStream(DoubleAxisCircle item)
        {
            ObservableCollection<AxisSimulationModel> axisList = new ObservableCollection<AxisSimulationModel>();
            var nowItems = this.PositionPlanTableManager.PositionItem.DoubleAxisCircleList.Where(x => x.ItemNumber == item.ItemNumber);
            if (nowItems.Any())
            {
                foreach (var nowitem in nowItems)
                {
                    CreateAxisSimulationList(nowitem, axisList);
                }
            }
            if (item.AfterAction == ActionEnd.Stop)
            {
                return axisList;
            }
            else
            {
                nextStepList.Add(item.ItemNumber);
                if (nextStepList.Contains(item.NextStep))
                {
                    return axisList;
                }

                var nextItems = this.PositionPlanTableManager.PositionItem.DoubleAxisCircleList.Where(x => x.ItemNumber == item.NextStep);
                if (nextItems.Any())
                {
                    var nextlist = FindStream(nextItems.First());
                    foreach (var next in nextlist)
                    {
                        axisList.Add(next);
                    }
                    return axisList;
                }
                else
                {
                    return axisList;
                }
            }
        }

        /// <summary>
        /// Hands each row to the plan items whose ItemNumber equals the row's ID, so that the
        /// edited values reach the manager.
        /// </summary>
        private void SetPositionStrValue()
        {
            foreach (var simulation in AxisSimulationItemList)
            {
                // The single-axis lists match on ID alone, so every row of a step, whether
                // position, velocity or time, is handed over. This happens in any list with that
                // number.
                foreach (var item in this.PositionPlanTableManager.PositionItem.AxisList)
                {
                    if (simulation.ID == item.ItemNumber)
                    {
                        item.SetAxisSimulation(simulation);
                    }
                }

                foreach (var item in this.PositionPlanTableManager.PositionItem.AxisListMuti)
                {
                    if (simulation.ID == item.ItemNumber)
                    {
                        item.SetAxisSimulation(simulation);
                    }
                }
                // Double-axis lists also require Name to equal the item's GoalPositionString,
                // which singles out the entry for one axis among those sharing the number.
                foreach (var item in this.PositionPlanTableManager.PositionItem.DoubleAxisList)
                {
                    if (simulation.ID == item.ItemNumber && simulation.Name == item.GoalPositionString)
                    {
                        item.SetAxisSimulation(simulation);
                    }
                }
                foreach (var item in this.PositionPlanTableManager.PositionItem.DoubleAxisCircleList)
                {
                    if (simulation.ID == item.ItemNumber && simulation.Name == item.GoalPositionString)
                    {
                        item.SetAxisSimulation(simulation);
                    }
                }
            }
        }

        /// <summary>
        /// Prepares the first eight channels and then lets the solver plot the current plan, using
        /// the same mode, focus and axis choices as the ID lists.
        /// </summary>
        private void AddRealData()
        {
            for (byte index = 0; index < 8; index++)
            {
                var channel = Oscilloscope.GetChannel(index);
                // Points are accepted out of order, because XY traces need not be monotonic in X.
                channel.Sequence.AcceptsUnsortedData = true;
                channel.Color = SetIniColor(index);
                channel.IsEnable = true;
            }


            PositioningPlanTableSolver algorithmManager
                   = new PositioningPlanTableSolver(this.PositionPlanTableManager, Oscilloscope, 0, 0, false);

            // IsShowAllAxis and SimulatedAxis are passed at call time, which is why their setters
            // call ChangeAxisSimulate to redraw.
            algorithmManager.DecidedDrawingAlgorithm(controlMode, isShow, focusRowIndex, IsShowAllAxis, SimulatedAxis);

            // Set to fit all data here. Every caller then switches both axes to AutoRoll.
            XAutoRange = AutoRangeType.FitToAll;
            YAutoRange = AutoRangeType.FitToAll;
        }

        /// <summary>
        /// Returns "UserInputVal,PLCActPulseNum,UserInputUnit" from the definition for the named
        /// axis. Any name outside "Axis1" to "Axis6" gives an empty string.
        /// </summary>
        private string getDistanceData(string axis)
        {
            switch (axis)
            {
                case "Axis1":
                    return this.PositionPlanTableManager.AxisUnitItem.Axis1Define.UserInputVal.ToString()+","+ this.PositionPlanTableManager.AxisUnitItem.Axis1Define.PLCActPulseNum.ToString() + "," +
                        this.PositionPlanTableManager.AxisUnitItem.Axis1Define.UserInputUnit;
                case "Axis2":
                    return this.PositionPlanTableManager.AxisUnitItem.Axis2Define.UserInputVal.ToString() + "," + this.PositionPlanTableManager.AxisUnitItem.Axis2Define.PLCActPulseNum.ToString() + "," +
                        this.PositionPlanTableManager.AxisUnitItem.Axis2Define.UserInputUnit;
                case "Axis3":
                    return this.PositionPlanTableManager.AxisUnitItem.Axis3Define.UserInputVal.ToString() + "," + this.PositionPlanTableManager.AxisUnitItem.Axis3Define.PLCActPulseNum.ToString() + "," +
                        this.PositionPlanTableManager.AxisUnitItem.Axis3Define.UserInputUnit;
                case "Axis4":
                    return this.PositionPlanTableManager.AxisUnitItem.Axis4Define.UserInputVal.ToString() + "," + this.PositionPlanTableManager.AxisUnitItem.Axis4Define.PLCActPulseNum.ToString() + "," +
                        this.PositionPlanTableManager.AxisUnitItem.Axis4Define.UserInputUnit;
                case "Axis5":
                    return this.PositionPlanTableManager.AxisUnitItem.Axis5Define.UserInputVal.ToString() + "," + this.PositionPlanTableManager.AxisUnitItem.Axis5Define.PLCActPulseNum.ToString() + "," +
                        this.PositionPlanTableManager.AxisUnitItem.Axis5Define.UserInputUnit;
                case "Axis6":
                    return this.PositionPlanTableManager.AxisUnitItem.Axis6Define.UserInputVal.ToString() + "," + this.PositionPlanTableManager.AxisUnitItem.Axis6Define.PLCActPulseNum.ToString() + "," +
                        this.PositionPlanTableManager.AxisUnitItem.Axis6Define.UserInputUnit;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Joins two axis strings with a comma. An unknown name leaves an empty segment, so
        /// "Axis1,Axis9" becomes "val,pulses,unit,".
        /// </summary>
        private string getDistanceData(string axis1, string axis2)
        {
            return getDistanceData(axis1) + "," + getDistanceData(axis2);
        }

        /// <summary>
        /// Each read falls back to a new DelegateCommand while the field is null.
        /// </summary>
        public ICommand ClearCommand => clearCommand ?? DelegateCommandFactory.Create(ClearExecute);

        /// <summary>
        /// Resets rows in place without redrawing: velocity rows go back to their InitialVelocity
        /// and all other rows go to 0. Position rows set to 0 still pass through the position check
        /// in the Value handler.
        /// </summary>
        void ClearExecute()
        {
            foreach (var item in AxisSimulationItemList)
            {
                if (item.Owner.Equals("GoalVelocityString"))
                {
                    item.Value = item.InitialVelocity;
                }
                else
                {
                    item.Value = 0;
                }
            }
        }

        public ICommand DrawCommand => drawCommand ?? DelegateCommandFactory.Create(DrawExecute);

        /// <summary>
        /// Runs the full redraw pipeline in order: clear the traces, push the rows into the plan,
        /// solve, and then reselect channel 0 with its colour.
        /// </summary>
        void DrawExecute()
        {
            Oscilloscope.ClearAllChannelsData();
            SetPositionStrValue();
            AddRealData();
            XAutoRange = AutoRangeType.AutoRoll;
            YAutoRange = AutoRangeType.AutoRoll;
            // If channel 0 is already selected, the old and new names point to the same channel,
            // so it stays highlighted.
            IDListItem = Oscilloscope.GetChannel(0).Name;
            ChanelColor = Oscilloscope.GetChannel(0).Color;
        }

        /// <summary>
        /// Redraws with the current settings. It is skipped while Oscilloscope is null, which is
        /// the case during the constructor's early IsShowAllAxis assignment.
        /// </summary>
        void ChangeAxisSimulate()
        {

            if (Oscilloscope != null)
            {
                Oscilloscope.ClearAllChannelsData();
                AddRealData();
                XAutoRange = AutoRangeType.AutoRoll;
                YAutoRange = AutoRangeType.AutoRoll;
            }
        }
        /// <summary>
        /// Rebuilds all six slots from every step of the current mode's list or lists, and replaces
        /// the previous slot collections.
        /// </summary>
        void AddIDList()
        {
            ObservableCollection<string>[] tempIDList = new ObservableCollection<string>[6];
            for (int i = 0; i < 6; i++)
            {
                tempIDList[i] = new ObservableCollection<string>();
            }

            switch (controlMode)
            {
                case 1:
                    foreach (var item in PositionPlanTableManager.PositionItem.AxisList)
                    {
                        // Mode 1 files each ID under its axis's underlying number and keeps
                        // duplicates.
                        tempIDList[Convert.ToByte(item.AxisNum)].Add(item.ItemNumber.ToString());
                    }
                    break;
                case 2:
                    foreach (var item in PositionPlanTableManager.PositionItem.AxisListMuti)
                    {

                        // Mode 2 maps Axis1 to Axis6 onto slots 0 to 5 by name. Any other axis
                        // value is not filed.
                        switch (item.AxisNum)
                        {
                            case Axis.Axis1:
                                tempIDList[0].Add(item.ItemNumber.ToString());
                                break;
                            case Axis.Axis2:
                                tempIDList[1].Add(item.ItemNumber.ToString());
                                break;
                            case Axis.Axis3:
                                tempIDList[2].Add(item.ItemNumber.ToString());
                                break;
                            case Axis.Axis4:
                                tempIDList[3].Add(item.ItemNumber.ToString());
                                break;

                            case Axis.Axis5:
                                tempIDList[4].Add(item.ItemNumber.ToString());
                                break;
                            case Axis.Axis6:
                                tempIDList[5].Add(item.ItemNumber.ToString());
                                break;
                        }

                    }
                    break;


                // Double-axis and circle IDs from both lists go into slot 0 only, with duplicates
                // removed. For example, double-axis entries 1, 1, 2 and circle entries 2, 3 give
                // slot 0 = "1", "2", "3".
                case 3:
                case 4:
                    foreach (var item in PositionPlanTableManager.PositionItem.DoubleAxisList)
                    {
                        bool IsAdd = false;
                        foreach (var tempID in tempIDList[0])
                        {
                            if (tempID == item.ItemNumber.ToString())
                            {
                                IsAdd = true;
                            }
                        }
                        if (!IsAdd)
                        {
                            tempIDList[0].Add(item.ItemNumber.ToString());
                        }
                    }
                    foreach (var item in PositionPlanTableManager.PositionItem.DoubleAxisCircleList)
                    {
                        bool IsAdd = false;
                        foreach (var tempID in tempIDList[0])
                        {
                            if (tempID == item.ItemNumber.ToString())
                            {
                                IsAdd = true;
                            }
                        }
                        if (!IsAdd)
                        {
                            tempIDList[0].Add(item.ItemNumber.ToString());
                        }
                    }
                    break;
            }


            // Modes other than 1 to 4 leave every slot as a new empty collection.
            for (int i = 0; i < 6; i++)
            {
                axisIDList[i] = new ObservableCollection<string>(tempIDList[i]);
            }
        }

        /// <summary>
        /// Appends to the existing slots the IDs of the focused step and of the steps it continues
        /// into. Chains here are followed only while AfterAction is Continue, whereas FindStream
        /// continues on anything other than Stop.
        /// </summary>
        void AddSelectIDList()
        {
            switch (controlMode)
            {
                case 1:
                    ObservableCollection<SingleAxis> nowAxis = new ObservableCollection<SingleAxis>
                    {
                        PositionPlanTableManager.PositionItem.AxisList[focusRowIndex]
                    };
                    ObservableCollection<SingleAxis> nowAxisList = null;
                    // If the focused step does not continue, the list stays null and only the
                    // focused step is filed.
                    if (PositionPlanTableManager.PositionItem.AxisList[focusRowIndex].AfterAction == ActionEnd.Continue)
                    {
                        nowAxisList = FindNextSingleAxisItemID(PositionPlanTableManager.PositionItem.AxisList[focusRowIndex].NextStep, ref nowAxis);
                    }
                    // The finder returns null only when its first lookup finds an item already in
                    // the seed list. Since the seed holds just the focused row, this means
                    // NextStep names the focused step itself, and again only that step is filed.
                    if (nowAxisList != null)
                    {
                        foreach (var item in nowAxisList)
                        {
                            axisIDList[Convert.ToByte(item.AxisNum)].Add(item.ItemNumber.ToString());
                        }
                    }
                    else
                    {
                        axisIDList[Convert.ToByte(PositionPlanTableManager.PositionItem.AxisList[focusRowIndex].AxisNum)].Add(
                            PositionPlanTableManager.PositionItem.AxisList[focusRowIndex].ItemNumber.ToString());
                        return;
                    }

                    break;

                case 2:
                    ObservableCollection<SingleAxisMutiProcess> nowAxisMutiProcess = new ObservableCollection<SingleAxisMutiProcess>
                    {
                        PositionPlanTableManager.PositionItem.AxisListMuti[focusRowIndex]
                    };
                    ObservableCollection<SingleAxisMutiProcess> nowAxisMutiProcessList = null;
                    if (PositionPlanTableManager.PositionItem.AxisListMuti[focusRowIndex].AfterAction == ActionEnd.Continue)
                    {
                        nowAxisMutiProcessList = FindNextSingleAxisMultiItemID(PositionPlanTableManager.PositionItem.AxisListMuti[focusRowIndex].NextStep, ref nowAxisMutiProcess);
                    }
                    if (nowAxisMutiProcessList != null)
                    {
                        foreach (var item in nowAxisMutiProcessList)
                        {
                            axisIDList[Convert.ToByte(item.AxisNum)].Add(item.ItemNumber.ToString());
                        }
                    }
                    else
                    {
                        axisIDList[Convert.ToByte(PositionPlanTableManager.PositionItem.AxisListMuti[focusRowIndex].AxisNum)].Add(
                            PositionPlanTableManager.PositionItem.AxisListMuti[focusRowIndex].ItemNumber.ToString());
                        return;
                    }
                    break;
                // Each double-axis entry is filed under its own AxisNum slot, unlike AddIDList,
                // which puts every double-axis ID into slot 0.
                case 3:                                 //2軸
                    ObservableCollection<DoubleAxis> nowDoubleAxis = new ObservableCollection<DoubleAxis>
                    {
                        PositionPlanTableManager.PositionItem.DoubleAxisList[focusRowIndex]
                    };
                    ObservableCollection<DoubleAxis> DoubleAxisList = null;
                    if (PositionPlanTableManager.PositionItem.DoubleAxisList[focusRowIndex].AfterAction == ActionEnd.Continue)
                    {
                        DoubleAxisList = FindNextDoubleAxisItemID(PositionPlanTableManager.PositionItem.DoubleAxisList[focusRowIndex].NextStep, ref nowDoubleAxis);
                    }
                    if (DoubleAxisList != null)
                    {
                        foreach (var item in DoubleAxisList)
                        {
                            axisIDList[Convert.ToByte(item.AxisNum)].Add(item.ItemNumber.ToString());
                        }
                    }
                    else
                    {
                        axisIDList[Convert.ToByte(PositionPlanTableManager.PositionItem.DoubleAxisList[focusRowIndex].AxisNum)].Add(
                            PositionPlanTableManager.PositionItem.DoubleAxisList[focusRowIndex].ItemNumber.ToString());
                        return;
                    }
                    break;
                case 4:
                    ObservableCollection<DoubleAxisCircle> nowDoubleAxisCircle = new ObservableCollection<DoubleAxisCircle>
                    {
                        PositionPlanTableManager.PositionItem.DoubleAxisCircleList[focusRowIndex]
                    };
                    ObservableCollection<DoubleAxisCircle> DoubleAxisCircleList = null;
                    if (PositionPlanTableManager.PositionItem.DoubleAxisCircleList[focusRowIndex].AfterAction == ActionEnd.Continue)
                    {
                        DoubleAxisCircleList = FindNextDoubleAxisCircleItemID(PositionPlanTableManager.PositionItem.DoubleAxisCircleList[focusRowIndex].NextStep, ref nowDoubleAxisCircle);
                    }
                    if (DoubleAxisCircleList != null)
                    {
                        foreach (var item in DoubleAxisCircleList)
                        {
                            axisIDList[Convert.ToByte(item.AxisNum)].Add(item.ItemNumber.ToString());
                        }
                    }
                    else
                    {
                        axisIDList[Convert.ToByte(PositionPlanTableManager.PositionItem.DoubleAxisCircleList[focusRowIndex].AxisNum)].Add(
                            PositionPlanTableManager.PositionItem.DoubleAxisCircleList[focusRowIndex].ItemNumber.ToString());
                    }
                    break;
            }

        }

        /// <summary>
        /// Flattens slots 0 to 5 into one list and then sorts it by integer value, so "9" comes
        /// before "10". Duplicates across slots are kept.
        /// </summary>
        void SetIDList()
        {
            IDList = new ObservableCollection<string>();
            // The slots are null only before the constructor creates them. IDList is left empty in
            // that case.
            if (axisIDList[0] == null || axisIDList[1] == null || axisIDList[2] == null || axisIDList[3] == null || axisIDList[4] == null || axisIDList[5] == null)
            {
                return;
            }
            for (int i = 0; i < 6; i++)
            {
                foreach (var item in axisIDList[i])
                {
                    IDList.Add(item);
                }
            }
            if (IDList.Count > 0)
            {
                IDListIndex = 0;
                RaisePropertyChanged("IDListIndex");
            }
            // Assigning through the setter makes the lowest ID the selected IDListItem. int.Parse
            // requires every ID to be numeric text.
            IDList = new ObservableCollection<string>(IDList.OrderBy(x => int.Parse(x)));
        }

        /// <summary>
        /// Adds to iDList each step reached through NextStep while AfterAction is Continue, and
        /// returns the same list. It stops at a missing number or at a number already in the list.
        /// </summary>
        private ObservableCollection<SingleAxis> FindNextSingleAxisItemID(int nextID, ref ObservableCollection<SingleAxis> iDList)
        {
            var nextItems = PositionPlanTableManager.PositionItem.AxisList.Where(x => x.ItemNumber == nextID);
            if (nextItems.Any())
            {
                // Returns null when the next step is already present. Deeper recursive calls
                // discard their return value, so only a loop back at the first hop reaches the
                // caller as null.
                if (iDList.Where(x => x.ItemNumber == nextItems.First().ItemNumber).Any())
                {
                    return null;
                }
                {
                    iDList.Add(nextItems.First());
                    if (nextItems.First().AfterAction == ActionEnd.Continue)
                    {
                        FindNextSingleAxisItemID(nextItems.First().NextStep, ref iDList);
                    }
                }
            }
            return iDList;
        }

        /// <summary>
        /// Same chain walk as FindNextSingleAxisItemID, but over AxisListMuti.
        /// </summary>
        private ObservableCollection<SingleAxisMutiProcess> FindNextSingleAxisMultiItemID(int nextID, ref ObservableCollection<SingleAxisMutiProcess> iDList)
        {
            var nextItems = PositionPlanTableManager.PositionItem.AxisListMuti.Where(x => x.ItemNumber == nextID);
            if (nextItems.Any())
            {
                if (iDList.Where(x => x.ItemNumber == nextItems.First().ItemNumber).Any())
                {
                    return null;
                }
                {
                    iDList.Add(nextItems.First());
                    if (nextItems.First().AfterAction == ActionEnd.Continue)
                    {
                        FindNextSingleAxisMultiItemID(nextItems.First().NextStep, ref iDList);
                    }
                }
            }
            return iDList;
        }

        /// <summary>
        /// Same chain walk as FindNextSingleAxisItemID, but over DoubleAxisList.
        /// </summary>
        private ObservableCollection<DoubleAxis> FindNextDoubleAxisItemID(int nextID, ref ObservableCollection<DoubleAxis> iDList)
        {
            var nextItems = PositionPlanTableManager.PositionItem.DoubleAxisList.Where(x => x.ItemNumber == nextID);
            if (nextItems.Any())
            {
                if (iDList.Where(x => x.ItemNumber == nextItems.First().ItemNumber).Any())
                {
                    return null;
                }
                {
                    iDList.Add(nextItems.First());
                    if (nextItems.First().AfterAction == ActionEnd.Continue)
                    {
                        FindNextDoubleAxisItemID(nextItems.First().NextStep, ref iDList);
                    }
                }
            }
            return iDList;
        }

        /// <summary>
        /// Same chain walk as FindNextSingleAxisItemID, but over DoubleAxisCircleList.
        /// </summary>
        private ObservableCollection<DoubleAxisCircle> FindNextDoubleAxisCircleItemID(int nextID, ref ObservableCollection<DoubleAxisCircle> iDList)
        {
            var nextItems = PositionPlanTableManager.PositionItem.DoubleAxisCircleList.Where(x => x.ItemNumber == nextID);
            if (nextItems.Any())
            {
                if (iDList.Where(x => x.ItemNumber == nextItems.First().ItemNumber).Any())
                {
                    return null;
                }
                {
                    iDList.Add(nextItems.First());
                    if (nextItems.First().AfterAction == ActionEnd.Continue)
                    {
                        FindNextDoubleAxisCircleItemID(nextItems.First().NextStep, ref iDList);
                    }
                }
            }
            return iDList;
        }

        /// <summary>
        /// Seeding Random with the channel index makes each channel's colour repeatable between
        /// redraws. Next with an exclusive upper bound of 256 keeps each component between 123 and
        /// 255.
        /// </summary>
        private Color SetIniColor(int i)
        {
            Random ran = new Random(i);
            int R = ran.Next(123, 256); //R
            int G = ran.Next(123, 256); //G
            int B = ran.Next(123, 256); //B
            return System.Drawing.Color.FromArgb(R, G, B);
        }

        /// <summary>
        /// Colours the first channel whose Name equals the current IDListItem. If the name is empty
        /// it colours channel 0 instead.
        /// </summary>
        private void SetColor(Color color, string IDListItem)
        {
            XyChannel selectChannel;

            if (IDListItem != "")
            {
                // The lookup reads the IDListItem property rather than the parameter, and First
                // throws InvalidOperationException when no channel has that name.
                selectChannel = Oscilloscope.Channels.Where(x => x.Name == this.IDListItem).First();
            }
            else
            {
                selectChannel = Oscilloscope.GetChannel(0);
            }
            selectChannel.Color = color;
        }

        private void AxisSimulationItemList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // On every add or replace, every row in the list is unhooked and hooked again, so each
            // row keeps a single handler.
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (AxisSimulationModel item in (sender as ObservableCollection<AxisSimulationModel>))
                {
                    item.PropertyChanged -= AxisSimulationModel_PropertyChanged;
                    item.PropertyChanged += AxisSimulationModel_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// Checks edits to position rows only. When the checker rejects a Value, a warning is shown
        /// and the row is set back to the value the checker supplies.
        /// </summary>
        private void AxisSimulationModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

            if (sender is AxisSimulationModel)
            {
                if ((sender as AxisSimulationModel)?.Owner != null)
                {
                    if ((sender as AxisSimulationModel).Owner == "GoalPositionString")
                    {
                        if (e.PropertyName == "Value")
                        {
                            string oldValue = string.Empty;
                            var item = (sender as AxisSimulationModel);
                            // The axis enum is shifted to a 1-based number, so underlying value 0
                            // is passed as 1. oldValue is passed by ref, and whatever the checker
                            // leaves in it is both shown and parsed.
                            if (!PositionPlanTableChecker.IsPositionIllegal((int)item.Axis + 1, item.Value.ToString(), ref oldValue, PositionPlanTableManager))
                            {
                                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PositionTable_ByUserDefine") + " " + oldValue, UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning);
                                item.Value = double.Parse(oldValue);
                            }
                        }
                    }
                }
            }
        }
    }
}
