/*
 * Ties the interval of an IEC task to a PLC parameter when the task priority is "601" to "604".
 * Each of those priorities maps to one parameter, 24 to 27, which FindParameter looks up and
 * caches. The constructor loads the interval from that parameter's text and subscribes to
 * parameter changes. Setting IntervalTime writes the value back to the parameter, records an
 * undoable change or sets the interval directly, and raises PropertyChanged. Parameter-change
 * events come back in through the same setter, and OnDispose removes the subscription.
 */
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.UI.Module.Task;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DIAStudio.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DIAStudio.Undo.UndoableAction;
using PelreLin.DranoVel.Undo.UndoableAction;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace PelreLin.DranoVel.Plc.Function.Programming.Task
{
    public class PlcIecTaskViewModel : IecTaskViewModel
    {
        PlcResource plcResource;
        /// <summary>
        /// Parameter that backs the interval for the current priority. FindParameter sets it, and
        /// it stays null for priorities outside 601 to 604.
        /// </summary>
        IParameterItem parameter;

        public PlcIecTaskViewModel(IecTask iecTask, ITaskOptionManager taskOptionManager, PlcResource plcResource) : base(iecTask, taskOptionManager)
        {
            this.plcResource = plcResource;

            // For priorities 601 to 603 the interval comes from the parameter's text. Text "50"
            // passes 50 to the setter. Text that is not an integer passes null, which stores 0.
            if (iecTask.Priority.Equals("601") ||
                iecTask.Priority.Equals("602") ||
                iecTask.Priority.Equals("603"))
            {
                FindParameter();

                if (Int32.TryParse(parameter.BufferValueText, out int value))
                {
                    IntervalTime = (double)value;
                }
                else
                {
                    IntervalTime = null;
                }

                (this.plcResource.ParameterUnit as PlcParameterSetting).OnParameterDataChanged += PlcIecTaskViewModel_OnParameterDataChanged;
            }
            else if (iecTask.Priority.Equals("604"))
            {
                FindParameter();

                // Priority 604 differs from 601 to 603 only in forcing the interval unit to
                // "0.1ms" before the parameter is read.
                iecTask.Interval.TimeUnit = "0.1ms";

                if (Int32.TryParse(parameter.BufferValueText, out int value))
                {
                    IntervalTime = (double)value;
                }
                else
                {
                    IntervalTime = null;
                }

                (this.plcResource.ParameterUnit as PlcParameterSetting).OnParameterDataChanged += PlcIecTaskViewModel_OnParameterDataChanged;
            }

        }

        /// <summary>
        /// Interval Time
        /// </summary>
        override public double? IntervalTime
        {
            get
            {
                return this.iecTask.Interval?.Time;
            }
            set
            {
                double? valTime;

                // A null value becomes an interval of 0, but it is not written to the parameter,
                // which keeps its old text.
                if (value == null)
                {
                    valTime = 0;
                }
                else
                {
                    valTime = value;

                    // The value is written to the mapped parameter before the change check. The
                    // parameter is therefore updated even when the interval already equals the
                    // value.
                    if (iecTask.Priority.Equals("601") || iecTask.Priority.Equals("602") ||
                        iecTask.Priority.Equals("603") || iecTask.Priority.Equals("604"))
                    {
                        FindParameter();

                        SetParameterToParameterSetting(value);
                    }
                }
                
                // When the interval is unchanged, no undo record is made and PropertyChanged is
                // not raised. A null Interval compares as null, which differs from any valTime.
                if (iecTask.Interval?.Time != valTime)
                {
                    // With an undo manager, the change goes to SetTaskIntervalUndoableAction
                    // rather than being assigned here. Without one, the interval is assigned
                    // directly.
                    if (UndoActionManager != null)
                    {
                        UndoActionManager.RecordAction(new SetTaskIntervalUndoableAction(iecTask, valTime));
                    }
                    else
                    {
                        if (valTime != null)
                        {
                            iecTask.Interval.Time = Convert.ToDouble(valTime);
                        }
                    }

                    RaisePropertyChanged(nameof(IntervalTime));
                }
            }
        }

        /// <summary>
        /// Stores the value's default string form in the cached parameter, for example 50.0 becomes
        /// "50". A null value leaves the parameter as it is, and FindParameter must have run first.
        /// </summary>
        private void SetParameterToParameterSetting(double? value)
        {
            double? valTime;

            valTime = value;

            if (valTime != null)
            {
                parameter.BufferValueText = Convert.ToString(valTime);
            }
        }

        /// <summary>
        /// Maps priority to parameter number: 601 to 24, 602 to 25, 603 to 26, and any other
        /// priority to 27. Callers only reach it for 601 to 604, so the last branch serves 604.
        /// </summary>
        private void FindParameter()
        {
            if (iecTask.Priority.Equals("601"))
            {
                parameter = plcResource.ParameterUnit.GetParameter(24);
            }
            else if (iecTask.Priority.Equals("602"))
            {
                parameter = plcResource.ParameterUnit.GetParameter(25);
            }
            else if (iecTask.Priority.Equals("603"))
            {
                parameter = plcResource.ParameterUnit.GetParameter(26);
            }
            else
            {
                parameter = plcResource.ParameterUnit.GetParameter(27);
            }

        }

        /// <summary>
        /// Receives every parameter change in the setting. It only acts on PlcParameter senders
        /// whose description digits equal this task's priority.
        /// </summary>
        private void PlcIecTaskViewModel_OnParameterDataChanged(object sender, EventArgs e)
        {
            
            if (sender is PlcParameter)
            {
                var tempParam = sender as PlcParameter;

                // Keeps only the digit characters of the description, for example "T601 (ms)"
                // yields "601". A description with extra digits does not match.
                var result = new string(tempParam.Description.Where(c => char.IsDigit(c)).ToArray());

                if(result.Equals(iecTask.Priority))
                {
                    // Parses the same way as the constructor. The setter then writes the value
                    // back into the mapped parameter.
                    if (Int32.TryParse(tempParam.BufferValueText, out int value))
                    {
                        IntervalTime = (double)value;
                    }
                    else
                    {
                        IntervalTime = null;
                    }
                }
            }

            
            
        }

        /// <summary>
        /// Detaches the handler attached in the constructor, so the parameter setting stops calling
        /// into this view model.
        /// </summary>
        protected override void OnDispose()
        {
            (plcResource.ParameterUnit as PlcParameterSetting).OnParameterDataChanged -= PlcIecTaskViewModel_OnParameterDataChanged;
        }

    }
}
