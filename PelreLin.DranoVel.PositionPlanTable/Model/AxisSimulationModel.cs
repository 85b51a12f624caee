using System.ComponentModel;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    /// <summary>
    /// A row of the simulation's device table: one device (Name) that a step (ID, on Axis) takes a
    /// value from, for the cell that Owner names (the step's text property, e.g. GoalPositionString).
    /// Value is the number tried for it in the simulation; SetAxisSimulation of the step takes it.
    /// </summary>
    public class AxisSimulationModel : INotifyPropertyChanged
    {
        private double value;

        public AxisSimulationModel(dynamic axisItem, string name, string owner)
        {
            ID = axisItem.ItemNumber;
            Axis = axisItem.AxisNum;
            Name = name;
            Owner = owner;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int ID { get; }

        public Axis Axis { get; }

        public string Name { get; }

        public string Owner { get; }

        public OutputMode OutputMode { get; set; }

        public int InitialVelocity { get; set; }

        public double Value
        {
            get { return value; }
            set
            {
                this.value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
        }
    }
}
