/*
 * Declares the contracts for axis variables, each with an axes type, axes ID, variable name and
 * servo node ID, plus a settings dictionary of them and an enum selecting axis parameters.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Motion.Definition;

namespace PelreLin.DranoVel.Motion.AxesTag.Definition {
    public interface IAxisVar {
        AxesType AxesType { get; }

        uint AxesID { get; }

        string AxisVariableName { get; }

        uint ServoNodeID { get; }
    }

    public interface IAxesVarSettingResource {
        /// <summary>
        /// The meaning of the unsigned integer key is left to each implementer.
        /// </summary>
        Dictionary<UInt32, IAxisVar> AxesVarsSetting { get; }
    }

    /// <summary>
    /// Axis parameter for drive or system.
    /// (AXIS_REF.AxisType., or AXIS_REF.DrivePositionCode)
    /// </summary>
    public enum AXIS_VAR_PARAMETER {
        AXIS_TYPE,
        DRIVE_POSITION_CODE,
    }

}
