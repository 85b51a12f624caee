/*
 * Supplies option lists to the motion UI as one shared MEF export: CreationPolicy.Shared gives one
 * instance per container. It exposes the supported axes types (Motor, Gantry, Virtual), the used
 * and not-used axis states, and a list of control axes. The control-axes list is an
 * AxesVarWorkSheet collection that callers replace, extend, prune or update from hardware axes.
 * All lists are ObservableCollections, so bound views see additions and removals. DetachProject is
 * empty and does not clear the control-axes list.
 */
using PelreLin.DranoVel.Motion.Definition;
using PelreLin.DranoVel.Motion.Option;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Quamevik.Function.Motion
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(QuamevikMotionOptionManager))]
    public class QuamevikMotionOptionManager : ViewModelBase, IMotionOptionManager, IDetachProject
    {
        public event Action<string> PropertyInstanceChanged;
        private ObservableCollection<AxesType> axesTypeSupportList = new ObservableCollection<AxesType>()
        {
            AxesType.Motor,
            AxesType.Gantry,
            AxesType.Virtual,
        };

        #region SortControlAxis
        /// <summary>
        /// Static, so every instance of this class shares one list.
        /// </summary>
        private static ObservableCollection<AxisUsingState> axisUsingSupportList = new ObservableCollection<AxisUsingState>()
        {
            AxisUsingState.Used,
            AxisUsingState.NotUsed,
        };

        private ObservableCollection<AxesVarWorkSheet> controlAxesList = new ObservableCollection<AxesVarWorkSheet>();
        #endregion

        public QuamevikMotionOptionManager()
        {
        }

        public void DetachProject()
        {
        }

        #region AxesType

        public ObservableCollection<AxesType> AxesTypeSupportList
        {
            get
            {
                return this.axesTypeSupportList;
            }

        }

        #endregion

        #region SortControlAxis

        public ObservableCollection<AxisUsingState> AxisUsingSupportList
        {
            get
            {
                return axisUsingSupportList;
            }
            // The setter is empty, so assignments are ignored and the static list stays as
            // declared.
            set
            {
            }
        }

        public ObservableCollection<AxesVarWorkSheet> ControlAxesList
        {
            get
            {
                return this.controlAxesList;
            }
        }

        /// <summary>
        /// Clears the list before adding, so the result is replaced rather than appended. Each
        /// removal and addition raises its own collection change.
        /// </summary>
        public void SetDriveAxesToDriveList(ObservableCollection<AxesVarWorkSheet> driveAxes)
        {
            this.ControlAxesList.Clear();
            this.AddDriveAxesToDriveList(driveAxes);
        }

        public void AddDriveAxesToDriveList(ObservableCollection<AxesVarWorkSheet> driveAxes)
        {
            foreach (var item in driveAxes)
            {
                this.ControlAxesList.Add(item);
            }
        }

        public void AddDriveAxisToDriveList(AxesVarWorkSheet driveAxis)
        {
            this.ControlAxesList.Add(driveAxis);
        }

        /// <summary>
        /// Matches each hardware axis to a control axis by comparing AxisVariableName with
        /// AxisDisplayName. It then copies the axis PositionCode, as text, into DeviceNodeID.
        /// </summary>
        public void SynchronizeAxisToDriveList(IEnumerable<IAxis> axes)
        {
            foreach (var axisTemp in axes)
            {
                // First throws InvalidOperationException when no control axis matches. Axes
                // earlier in the loop keep the updates they already received.
                var controlAxis = this.ControlAxesList.First(x => x.AxisVariableName == axisTemp.AxisDisplayName);
                controlAxis.DeviceNodeID = axisTemp.PositionCode.ToString();
            }
        }

        public void RemoveDriveAxisFromDriveList(AxesVarWorkSheet driveAxis)
        {
            // ObservableCollection.Remove does nothing and returns false when the worksheet is
            // absent. Only the first equal entry is removed.
            this.ControlAxesList.Remove(driveAxis);
        }
        #endregion

    }
}
