using System;
using System.ComponentModel;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    /// <summary>One step that moves one axis to a goal position, with its own acceleration and deceleration times. A row of the position plan table; the grid binds to its properties.</summary>
    public class SingleAxis : INotifyPropertyChanged
    {
        private int itemNumber;
        private Axis axisNum;
        private OutputMode outPutMode;
        private AddressMode addressModeChoies;
        private double goalPosition;
        private string goalPositionString = string.Empty;
        private int goalVelocity;
        private string goalVelocityString = string.Empty;
        private int initialVelocity;
        private int accelerationTime;
        private string accelerationTimeString = string.Empty;
        private int decelerationTime;
        private string decelerationTimeString = string.Empty;
        private ActionEnd afterAction;
        private string completeFlag = string.Empty;
        private int nextStep;
        private string nullTextStr = string.Empty;

        private readonly ICheck checker;

        public SingleAxis()
        {
        }

        /// <summary>A copy of the row (the template row of the input line), for the table whose axis locks checker keeps.</summary>
        public SingleAxis(SingleAxis source, ICheck checker)
        {
            this.checker = checker;
            itemNumber = source.itemNumber;
            axisNum = source.axisNum;
            outPutMode = source.outPutMode;
            addressModeChoies = source.addressModeChoies;
            goalPosition = source.goalPosition;
            goalPositionString = source.goalPositionString;
            goalVelocity = source.goalVelocity;
            goalVelocityString = source.goalVelocityString;
            initialVelocity = source.initialVelocity;
            accelerationTime = source.accelerationTime;
            accelerationTimeString = source.accelerationTimeString;
            decelerationTime = source.decelerationTime;
            decelerationTimeString = source.decelerationTimeString;
            afterAction = source.afterAction;
            completeFlag = source.completeFlag;
            nextStep = source.nextStep;
            nullTextStr = source.nullTextStr;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int ItemNumber
        {
            get { return itemNumber; }
            set
            {
                itemNumber = value;
                OnPropertyChanged(nameof(ItemNumber));
            }
        }

        /// <summary>Raised after the axis has changed, with the old and the new axis.</summary>
        public event EventHandler<AxisNumChangeEventArgs> AxisNumChange;

        public Axis AxisNum
        {
            get { return axisNum; }
            set
            {
                Axis oldValue = axisNum;
                axisNum = value;
                if (oldValue != value)
                {
                    AxisNumChange?.Invoke(this, new AxisNumChangeEventArgs(oldValue, value));
                }
                OnPropertyChanged(nameof(AxisNum));
            }
        }

        public OutputMode OutPutMode
        {
            get { return outPutMode; }
            set
            {
                outPutMode = value;
                OnPropertyChanged(nameof(OutPutMode));
            }
        }

        public AddressMode AddressModeChoies
        {
            get { return addressModeChoies; }
            set
            {
                addressModeChoies = value;
                OnPropertyChanged(nameof(AddressModeChoies));
            }
        }

        public double GoalPosition
        {
            get { return goalPosition; }
            set
            {
                goalPosition = value;
                OnPropertyChanged(nameof(GoalPosition));
            }
        }

        public string GoalPositionString
        {
            get { return goalPositionString; }
            set
            {
                goalPositionString = value;
                OnPropertyChanged(nameof(GoalPositionString));
            }
        }

        public int GoalVelocity
        {
            get { return goalVelocity; }
            set
            {
                goalVelocity = value;
                OnPropertyChanged(nameof(GoalVelocity));
            }
        }

        public string GoalVelocityString
        {
            get { return goalVelocityString; }
            set
            {
                goalVelocityString = value;
                OnPropertyChanged(nameof(GoalVelocityString));
            }
        }

        public int InitialVelocity
        {
            get { return initialVelocity; }
            set
            {
                initialVelocity = value;
                OnPropertyChanged(nameof(InitialVelocity));
            }
        }

        public int AccelerationTime
        {
            get { return accelerationTime; }
            set
            {
                accelerationTime = value;
                OnPropertyChanged(nameof(AccelerationTime));
            }
        }

        public string AccelerationTimeString
        {
            get { return accelerationTimeString; }
            set
            {
                accelerationTimeString = value;
                OnPropertyChanged(nameof(AccelerationTimeString));
            }
        }

        public int DecelerationTime
        {
            get { return decelerationTime; }
            set
            {
                decelerationTime = value;
                OnPropertyChanged(nameof(DecelerationTime));
            }
        }

        public string DecelerationTimeString
        {
            get { return decelerationTimeString; }
            set
            {
                decelerationTimeString = value;
                OnPropertyChanged(nameof(DecelerationTimeString));
            }
        }

        public ActionEnd AfterAction
        {
            get { return afterAction; }
            set
            {
                afterAction = value;
                OnPropertyChanged(nameof(AfterAction));
            }
        }

        public string CompleteFlag
        {
            get { return completeFlag; }
            set
            {
                completeFlag = value;
                OnPropertyChanged(nameof(CompleteFlag));
            }
        }

        public int NextStep
        {
            get { return nextStep; }
            set
            {
                nextStep = value;
                OnPropertyChanged(nameof(NextStep));
            }
        }

        public string NullTextStr
        {
            get { return nullTextStr; }
            set
            {
                nullTextStr = value;
                OnPropertyChanged(nameof(NullTextStr));
            }
        }

        /// <summary>Set by the simulation once the step has been drawn.</summary>
        public bool IsBuild { get; set; }

        /// <summary>The next step applies only when the step goes on to it.</summary>
        public bool IsContinue
        {
            get { return afterAction == ActionEnd.Continue; }
        }

        /// <summary>The completion flag applies only when the step stops and waits.</summary>
        public bool IsCompleteLock
        {
            get { return afterAction == ActionEnd.NonContinue; }
        }

        /// <summary>The value tried for the device in GoalPositionString in the simulation; null when none is.</summary>
        public string GoalPositionStringSimValue { get; set; }

        /// <summary>The value tried for the device in GoalVelocityString in the simulation; null when none is.</summary>
        public string GoalVelocityStringSimValue { get; set; }

        /// <summary>The value tried for the device in AccelerationTimeString in the simulation; null when none is.</summary>
        public string AccelerationTimeStringSimValue { get; set; }

        /// <summary>The value tried for the device in DecelerationTimeString in the simulation; null when none is.</summary>
        public string DecelerationTimeStringSimValue { get; set; }

        /// <summary>Shows the row again with the current NullTextStr: every cell is raised as changed.</summary>
        public void SetNullText()
        {
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Takes the value tried in the simulation for one of this step's devices: simulation.Owner
        /// names the cell's text property, whose SimValue is set.
        /// </summary>
        public void SetAxisSimulation(AxisSimulationModel simulation)
        {
            var property = GetType().GetProperty(simulation.Owner + "SimValue");
            if (property != null)
            {
                property.SetValue(this, simulation.Value.ToString());
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>One section of a single-axis move made of several speed sections; an interrupt signal may end the section. A row of the position plan table; the grid binds to its properties.</summary>
    public class SingleAxisMutiProcess : INotifyPropertyChanged
    {
        private int itemNumber;
        private Axis axisNum;
        private OutputMode outPutMode;
        private AddressMode addressModeChoies;
        private double goalPosition;
        private string goalPositionString = string.Empty;
        private int goalVelocity;
        private string goalVelocityString = string.Empty;
        private int accelerationDecelerationTime;
        private string accelerationDecelerationTimeString = string.Empty;
        private string interruptSignal = string.Empty;
        private ActionEnd afterAction;
        private string completeFlag = string.Empty;
        private int nextStep;
        private string nullTextStr = string.Empty;

        private readonly ICheck checker;

        public SingleAxisMutiProcess()
        {
        }

        /// <summary>A copy of the row (the template row of the input line), for the table whose axis locks checker keeps.</summary>
        public SingleAxisMutiProcess(SingleAxisMutiProcess source, ICheck checker)
        {
            this.checker = checker;
            itemNumber = source.itemNumber;
            axisNum = source.axisNum;
            outPutMode = source.outPutMode;
            addressModeChoies = source.addressModeChoies;
            goalPosition = source.goalPosition;
            goalPositionString = source.goalPositionString;
            goalVelocity = source.goalVelocity;
            goalVelocityString = source.goalVelocityString;
            accelerationDecelerationTime = source.accelerationDecelerationTime;
            accelerationDecelerationTimeString = source.accelerationDecelerationTimeString;
            interruptSignal = source.interruptSignal;
            afterAction = source.afterAction;
            completeFlag = source.completeFlag;
            nextStep = source.nextStep;
            nullTextStr = source.nullTextStr;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int ItemNumber
        {
            get { return itemNumber; }
            set
            {
                itemNumber = value;
                OnPropertyChanged(nameof(ItemNumber));
            }
        }

        /// <summary>Raised after the axis has changed, with the old and the new axis.</summary>
        public event EventHandler<AxisNumChangeEventArgs> AxisNumChange;

        public Axis AxisNum
        {
            get { return axisNum; }
            set
            {
                Axis oldValue = axisNum;
                axisNum = value;
                if (oldValue != value)
                {
                    AxisNumChange?.Invoke(this, new AxisNumChangeEventArgs(oldValue, value));
                }
                OnPropertyChanged(nameof(AxisNum));
            }
        }

        public OutputMode OutPutMode
        {
            get { return outPutMode; }
            set
            {
                outPutMode = value;
                OnPropertyChanged(nameof(OutPutMode));
            }
        }

        public AddressMode AddressModeChoies
        {
            get { return addressModeChoies; }
            set
            {
                addressModeChoies = value;
                OnPropertyChanged(nameof(AddressModeChoies));
            }
        }

        public double GoalPosition
        {
            get { return goalPosition; }
            set
            {
                goalPosition = value;
                OnPropertyChanged(nameof(GoalPosition));
            }
        }

        public string GoalPositionString
        {
            get { return goalPositionString; }
            set
            {
                goalPositionString = value;
                OnPropertyChanged(nameof(GoalPositionString));
            }
        }

        public int GoalVelocity
        {
            get { return goalVelocity; }
            set
            {
                goalVelocity = value;
                OnPropertyChanged(nameof(GoalVelocity));
            }
        }

        public string GoalVelocityString
        {
            get { return goalVelocityString; }
            set
            {
                goalVelocityString = value;
                OnPropertyChanged(nameof(GoalVelocityString));
            }
        }

        public int AccelerationDecelerationTime
        {
            get { return accelerationDecelerationTime; }
            set
            {
                accelerationDecelerationTime = value;
                OnPropertyChanged(nameof(AccelerationDecelerationTime));
            }
        }

        public string AccelerationDecelerationTimeString
        {
            get { return accelerationDecelerationTimeString; }
            set
            {
                accelerationDecelerationTimeString = value;
                OnPropertyChanged(nameof(AccelerationDecelerationTimeString));
            }
        }

        public string InterruptSignal
        {
            get { return interruptSignal; }
            set
            {
                interruptSignal = value;
                OnPropertyChanged(nameof(InterruptSignal));
            }
        }

        public ActionEnd AfterAction
        {
            get { return afterAction; }
            set
            {
                afterAction = value;
                OnPropertyChanged(nameof(AfterAction));
            }
        }

        public string CompleteFlag
        {
            get { return completeFlag; }
            set
            {
                completeFlag = value;
                OnPropertyChanged(nameof(CompleteFlag));
            }
        }

        public int NextStep
        {
            get { return nextStep; }
            set
            {
                nextStep = value;
                OnPropertyChanged(nameof(NextStep));
            }
        }

        public string NullTextStr
        {
            get { return nullTextStr; }
            set
            {
                nullTextStr = value;
                OnPropertyChanged(nameof(NullTextStr));
            }
        }

        /// <summary>Set by the simulation once the step has been drawn.</summary>
        public bool IsBuild { get; set; }

        /// <summary>The next step applies only when the step goes on to it.</summary>
        public bool IsContinue
        {
            get { return afterAction == ActionEnd.Continue; }
        }

        /// <summary>The completion flag applies only when the step stops and waits.</summary>
        public bool IsCompleteLock
        {
            get { return afterAction == ActionEnd.NonContinue; }
        }

        /// <summary>The value tried for the device in GoalPositionString in the simulation; null when none is.</summary>
        public string GoalPositionStringSimValue { get; set; }

        /// <summary>The value tried for the device in GoalVelocityString in the simulation; null when none is.</summary>
        public string GoalVelocityStringSimValue { get; set; }

        /// <summary>The value tried for the device in AccelerationDecelerationTimeString in the simulation; null when none is.</summary>
        public string AccelerationDecelerationTimeStringSimValue { get; set; }

        /// <summary>Shows the row again with the current NullTextStr: every cell is raised as changed.</summary>
        public void SetNullText()
        {
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Takes the value tried in the simulation for one of this step's devices: simulation.Owner
        /// names the cell's text property, whose SimValue is set.
        /// </summary>
        public void SetAxisSimulation(AxisSimulationModel simulation)
        {
            var property = GetType().GetProperty(simulation.Owner + "SimValue");
            if (property != null)
            {
                property.SetValue(this, simulation.Value.ToString());
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>One coordinate (X or Y) of a straight two-axis move. A row of the position plan table; the grid binds to its properties.</summary>
    public class DoubleAxis : INotifyPropertyChanged
    {
        private int itemNumber;
        private Axis axisNum;
        private OutputMode outPutMode;
        private AddressMode addressModeChoies;
        private double goalPosition;
        private string goalPositionString = string.Empty;
        private string coordinate = string.Empty;
        private int goalVelocity;
        private string goalVelocityString = string.Empty;
        private int accelerationDecelerationTime;
        private string accelerationDecelerationTimeString = string.Empty;
        private ActionEnd afterAction;
        private string completeFlag = string.Empty;
        private int nextStep;
        private string nullTextStr = string.Empty;

        private readonly ICheck checker;

        public DoubleAxis()
        {
        }

        /// <summary>A copy of the row (the template row of the input line), for the table whose axis locks checker keeps.</summary>
        public DoubleAxis(DoubleAxis source, ICheck checker)
        {
            this.checker = checker;
            itemNumber = source.itemNumber;
            axisNum = source.axisNum;
            outPutMode = source.outPutMode;
            addressModeChoies = source.addressModeChoies;
            goalPosition = source.goalPosition;
            goalPositionString = source.goalPositionString;
            coordinate = source.coordinate;
            goalVelocity = source.goalVelocity;
            goalVelocityString = source.goalVelocityString;
            accelerationDecelerationTime = source.accelerationDecelerationTime;
            accelerationDecelerationTimeString = source.accelerationDecelerationTimeString;
            afterAction = source.afterAction;
            completeFlag = source.completeFlag;
            nextStep = source.nextStep;
            nullTextStr = source.nullTextStr;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int ItemNumber
        {
            get { return itemNumber; }
            set
            {
                itemNumber = value;
                OnPropertyChanged(nameof(ItemNumber));
            }
        }

        /// <summary>Raised when the axis is changed; the change stands only where every handler accepts it.</summary>
        public event Func<object, AxisNumChangeEventArgs, bool> AxisNumChange;

        public Axis AxisNum
        {
            get { return axisNum; }
            set
            {
                if (axisNum != value && (AxisNumChange == null || AxisNumChange(this, new AxisNumChangeEventArgs(axisNum, value))))
                {
                    axisNum = value;
                }
                OnPropertyChanged(nameof(AxisNum));
            }
        }

        public OutputMode OutPutMode
        {
            get { return outPutMode; }
            set
            {
                outPutMode = value;
                OnPropertyChanged(nameof(OutPutMode));
            }
        }

        public AddressMode AddressModeChoies
        {
            get { return addressModeChoies; }
            set
            {
                addressModeChoies = value;
                OnPropertyChanged(nameof(AddressModeChoies));
            }
        }

        public double GoalPosition
        {
            get { return goalPosition; }
            set
            {
                goalPosition = value;
                OnPropertyChanged(nameof(GoalPosition));
            }
        }

        public string GoalPositionString
        {
            get { return goalPositionString; }
            set
            {
                goalPositionString = value;
                OnPropertyChanged(nameof(GoalPositionString));
            }
        }

        public string Coordinate
        {
            get { return coordinate; }
            set
            {
                coordinate = value;
                OnPropertyChanged(nameof(Coordinate));
            }
        }

        public int GoalVelocity
        {
            get { return goalVelocity; }
            set
            {
                goalVelocity = value;
                OnPropertyChanged(nameof(GoalVelocity));
            }
        }

        public string GoalVelocityString
        {
            get { return goalVelocityString; }
            set
            {
                goalVelocityString = value;
                OnPropertyChanged(nameof(GoalVelocityString));
            }
        }

        public int AccelerationDecelerationTime
        {
            get { return accelerationDecelerationTime; }
            set
            {
                accelerationDecelerationTime = value;
                OnPropertyChanged(nameof(AccelerationDecelerationTime));
            }
        }

        public string AccelerationDecelerationTimeString
        {
            get { return accelerationDecelerationTimeString; }
            set
            {
                accelerationDecelerationTimeString = value;
                OnPropertyChanged(nameof(AccelerationDecelerationTimeString));
            }
        }

        public ActionEnd AfterAction
        {
            get { return afterAction; }
            set
            {
                afterAction = value;
                OnPropertyChanged(nameof(AfterAction));
            }
        }

        public string CompleteFlag
        {
            get { return completeFlag; }
            set
            {
                completeFlag = value;
                OnPropertyChanged(nameof(CompleteFlag));
            }
        }

        public int NextStep
        {
            get { return nextStep; }
            set
            {
                nextStep = value;
                OnPropertyChanged(nameof(NextStep));
            }
        }

        public string NullTextStr
        {
            get { return nullTextStr; }
            set
            {
                nullTextStr = value;
                OnPropertyChanged(nameof(NullTextStr));
            }
        }

        /// <summary>Set by the simulation once the step has been drawn.</summary>
        public bool IsBuild { get; set; }

        /// <summary>The next step applies only when the step goes on to it.</summary>
        public bool IsContinue
        {
            get { return afterAction == ActionEnd.Continue; }
        }

        /// <summary>The completion flag applies only when the step stops and waits.</summary>
        public bool IsCompleteLock
        {
            get { return afterAction == ActionEnd.NonContinue; }
        }

        /// <summary>Speed and times are set on the locked (X) row of a pair; the Y row takes them from it.</summary>
        public bool IsLock { get; set; } = true;

        /// <summary>The value tried for the device in GoalPositionString in the simulation; null when none is.</summary>
        public string GoalPositionStringSimValue { get; set; }

        /// <summary>The value tried for the device in GoalVelocityString in the simulation; null when none is.</summary>
        public string GoalVelocityStringSimValue { get; set; }

        /// <summary>The value tried for the device in AccelerationDecelerationTimeString in the simulation; null when none is.</summary>
        public string AccelerationDecelerationTimeStringSimValue { get; set; }

        /// <summary>Shows the row again with the current NullTextStr: every cell is raised as changed.</summary>
        public void SetNullText()
        {
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Takes the value tried in the simulation for one of this step's devices: simulation.Owner
        /// names the cell's text property, whose SimValue is set.
        /// </summary>
        public void SetAxisSimulation(AxisSimulationModel simulation)
        {
            var property = GetType().GetProperty(simulation.Owner + "SimValue");
            if (property != null)
            {
                property.SetValue(this, simulation.Value.ToString());
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>One coordinate (X or Y) of a two-axis arc, with the centre offset and the turning direction. A row of the position plan table; the grid binds to its properties.</summary>
    public class DoubleAxisCircle : INotifyPropertyChanged
    {
        private int itemNumber;
        private Axis axisNum;
        private OutputMode outPutMode;
        private AddressMode addressModeChoies;
        private double goalPosition;
        private string goalPositionString = string.Empty;
        private string coordinate = string.Empty;
        private int tangentialVelocity;
        private string tangentialVelocityString = string.Empty;
        private int circleOffset;
        private MovingDirection direction;
        private ActionEnd afterAction;
        private string completeFlag = string.Empty;
        private int nextStep;
        private string nullTextStr = string.Empty;

        private readonly ICheck checker;

        public DoubleAxisCircle()
        {
        }

        /// <summary>A copy of the row (the template row of the input line), for the table whose axis locks checker keeps.</summary>
        public DoubleAxisCircle(DoubleAxisCircle source, ICheck checker)
        {
            this.checker = checker;
            itemNumber = source.itemNumber;
            axisNum = source.axisNum;
            outPutMode = source.outPutMode;
            addressModeChoies = source.addressModeChoies;
            goalPosition = source.goalPosition;
            goalPositionString = source.goalPositionString;
            coordinate = source.coordinate;
            tangentialVelocity = source.tangentialVelocity;
            tangentialVelocityString = source.tangentialVelocityString;
            circleOffset = source.circleOffset;
            direction = source.direction;
            afterAction = source.afterAction;
            completeFlag = source.completeFlag;
            nextStep = source.nextStep;
            nullTextStr = source.nullTextStr;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int ItemNumber
        {
            get { return itemNumber; }
            set
            {
                itemNumber = value;
                OnPropertyChanged(nameof(ItemNumber));
            }
        }

        /// <summary>Raised when the axis is changed; the change stands only where every handler accepts it.</summary>
        public event Func<object, AxisNumChangeEventArgs, bool> AxisNumChange;

        public Axis AxisNum
        {
            get { return axisNum; }
            set
            {
                if (axisNum != value && (AxisNumChange == null || AxisNumChange(this, new AxisNumChangeEventArgs(axisNum, value))))
                {
                    axisNum = value;
                }
                OnPropertyChanged(nameof(AxisNum));
            }
        }

        public OutputMode OutPutMode
        {
            get { return outPutMode; }
            set
            {
                outPutMode = value;
                OnPropertyChanged(nameof(OutPutMode));
            }
        }

        public AddressMode AddressModeChoies
        {
            get { return addressModeChoies; }
            set
            {
                addressModeChoies = value;
                OnPropertyChanged(nameof(AddressModeChoies));
            }
        }

        public double GoalPosition
        {
            get { return goalPosition; }
            set
            {
                goalPosition = value;
                OnPropertyChanged(nameof(GoalPosition));
            }
        }

        public string GoalPositionString
        {
            get { return goalPositionString; }
            set
            {
                goalPositionString = value;
                OnPropertyChanged(nameof(GoalPositionString));
            }
        }

        public string Coordinate
        {
            get { return coordinate; }
            set
            {
                coordinate = value;
                OnPropertyChanged(nameof(Coordinate));
            }
        }

        public int TangentialVelocity
        {
            get { return tangentialVelocity; }
            set
            {
                tangentialVelocity = value;
                OnPropertyChanged(nameof(TangentialVelocity));
            }
        }

        public string TangentialVelocityString
        {
            get { return tangentialVelocityString; }
            set
            {
                tangentialVelocityString = value;
                OnPropertyChanged(nameof(TangentialVelocityString));
            }
        }

        public int CircleOffset
        {
            get { return circleOffset; }
            set
            {
                circleOffset = value;
                OnPropertyChanged(nameof(CircleOffset));
            }
        }

        public MovingDirection Direction
        {
            get { return direction; }
            set
            {
                direction = value;
                OnPropertyChanged(nameof(Direction));
            }
        }

        public ActionEnd AfterAction
        {
            get { return afterAction; }
            set
            {
                afterAction = value;
                OnPropertyChanged(nameof(AfterAction));
            }
        }

        public string CompleteFlag
        {
            get { return completeFlag; }
            set
            {
                completeFlag = value;
                OnPropertyChanged(nameof(CompleteFlag));
            }
        }

        public int NextStep
        {
            get { return nextStep; }
            set
            {
                nextStep = value;
                OnPropertyChanged(nameof(NextStep));
            }
        }

        public string NullTextStr
        {
            get { return nullTextStr; }
            set
            {
                nullTextStr = value;
                OnPropertyChanged(nameof(NullTextStr));
            }
        }

        /// <summary>Set by the simulation once the step has been drawn.</summary>
        public bool IsBuild { get; set; }

        /// <summary>The next step applies only when the step goes on to it.</summary>
        public bool IsContinue
        {
            get { return afterAction == ActionEnd.Continue; }
        }

        /// <summary>The completion flag applies only when the step stops and waits.</summary>
        public bool IsCompleteLock
        {
            get { return afterAction == ActionEnd.NonContinue; }
        }

        /// <summary>Speed and times are set on the locked (X) row of a pair; the Y row takes them from it.</summary>
        public bool IsLock { get; set; } = true;

        /// <summary>The value tried for the device in GoalPositionString in the simulation; null when none is.</summary>
        public string GoalPositionStringSimValue { get; set; }

        /// <summary>The value tried for the device in TangentialVelocityString in the simulation; null when none is.</summary>
        public string TangentialVelocityStringSimValue { get; set; }

        /// <summary>Shows the row again with the current NullTextStr: every cell is raised as changed.</summary>
        public void SetNullText()
        {
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Takes the value tried in the simulation for one of this step's devices: simulation.Owner
        /// names the cell's text property, whose SimValue is set.
        /// </summary>
        public void SetAxisSimulation(AxisSimulationModel simulation)
        {
            var property = GetType().GetProperty(simulation.Owner + "SimValue");
            if (property != null)
            {
                property.SetValue(this, simulation.Value.ToString());
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
