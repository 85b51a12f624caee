/*
 * Declares a manager of motion options that exposes the supported axis types, axis using states
 * and control axes as observable lists, members that set, add, synchronize or remove drive axes,
 * and an event that carries a string when a property instance changes.
 */
using PelreLin.DranoVel.Motion.Definition;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Motion.Option
{
    public interface IMotionOptionManager
    {
        ObservableCollection<AxesType> AxesTypeSupportList { get; }
        ObservableCollection<AxisUsingState> AxisUsingSupportList { get; set; }
        ObservableCollection<AxesVarWorkSheet> ControlAxesList { get; }

        void SetDriveAxesToDriveList(ObservableCollection<AxesVarWorkSheet> driveAxes);
        void AddDriveAxesToDriveList(ObservableCollection<AxesVarWorkSheet> driveAxes);
        void AddDriveAxisToDriveList(AxesVarWorkSheet driveAxis);
        void SynchronizeAxisToDriveList(IEnumerable<Definition.IAxis> axes);
        void RemoveDriveAxisFromDriveList(AxesVarWorkSheet driveAxis);

        event Action<string> PropertyInstanceChanged;
    }
}
