using PelreLin.Component.Common.Utils.Interface;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction
{
    /// <summary>
    /// Members are numbered explicitly from 1, so a default zero value matches no action. Keep the
    /// existing numbers when adding members, and give new ones unused values so stored or compared
    /// codes keep their meaning. Control point edits cover 3 to 13, tappet group and tappet point
    /// edits cover 14 to 24, and whole-cam add, remove and content change sit at 1, 2 and 25.
    /// </summary>
    public enum ECamActionType
    {
        /// <summary>
        /// E-Cam DataAdd 
        /// </summary>
        ECamDataAdd = 1,

        /// <summary>
        /// E-Cam DataRemove 
        /// </summary>
        ECamDataRemove = 2,

        /// <summary>
        /// Control Point Insert 
        /// </summary>
        ControlPointInsert = 3,

        /// <summary>
        /// Control Point Remove 
        /// </summary>
        ControlPointRemove = 4,

        /// <summary>
        /// Control Point Moved 
        /// </summary>
        ControlPointMoved = 5,

        /// <summary>
        /// Control Point Posotion Changed 
        /// </summary>
        ControlPointMasterPositionChanged = 6,

        /// <summary>
        /// Control Point Slave Posotion Changed 
        /// </summary>
        ControlPointSlavePositionChanged = 7,

        /// <summary>
        /// Control Point Slave Velocity Speed Changed
        /// </summary>
        ControlPointSlaveVelocityChanged = 8,

        /// <summary>
        /// Control Point Slave Acceleration Speed Changed
        /// </summary>
        ControlPointSlaveAccelerationChanged = 9,

        /// <summary>
        /// Control Point Slave Jerk Speed Changed
        /// </summary>
        ControlPointSlaveJerkChanged = 10,

        /// <summary>
        /// Control Point Resolution Changed
        /// </summary>
        ControlPointResolutionChanged = 11,

        /// <summary>
        /// Control Point Cam Curve Changed
        /// </summary>
        ControlPointCamCurveChanged = 12,

        /// <summary>
        /// Control Point Symmetry Changed
        /// </summary>
        ControlPointSymmetryChanged = 13,

        /// <summary>
        /// Tappet Group Add 
        /// </summary>
        TappetGroupAdd = 14,

        /// <summary>
        /// Tappet Group Insert
        /// </summary>
        TappetGroupInsert = 15,

        /// <summary>
        /// Tappet Group Remove 
        /// </summary>
        TappetGroupRemove = 16,

        /// <summary>
        /// Tappet Point Add 
        /// </summary>
        TappetPointAdd = 17,

        /// <summary>
        /// Tappet Point Insert
        /// </summary>
        TappetPointInsert = 18,

        /// <summary>
        /// Tappet Point Remove 
        /// </summary>
        TappetPointRemove = 19,

        /// <summary>
        /// Tappet Point Moved 
        /// </summary>
        TappetPointMoved = 20,

        /// <summary>
        /// Tappet Point Posotion Changed 
        /// </summary>
        TappetPointMasterPositionChanged = 21,

        /// <summary>
        /// Tappet Point Pass Positive Direction Changed 
        /// </summary>
        TappetPointPassPositiveDirectionChanged = 22,

        /// <summary>
        /// Tappet Point Pass Negative Direction Changed 
        /// </summary>
        TappetPointPassNegativeDirectionChanged = 23,

        /// <summary>
        /// Tappet Anchor Point Changed 
        /// </summary>
        AnchorPointMoved = 24,

        /// <summary>
        /// E-Cam DataChanged
        /// </summary>
        CamDataContentChanged = 25,

        /// <summary>
        /// ECam Identifier Name Changed
        /// </summary>
        ChangeIdentifierName = 26,
        // Members the motion controller (117) uses, beside the ones above.
        ChangeECamDataPeriod, ModifyControlPointType, ModifyControlPointValue, ModifyTappetPointType, ModifyTappetPointValue, MoveControlPoint, MoveControlPointXTimeAxis, MoveControlPointYDistanceAxis, MoveMultiControlPointMode1YDistanceAxis, MoveMultiControlPointMode2YDistanceAxis, MoveMultiControlPointMode3YDistanceAxis, MoveMultiSelectControlPointMode1YDistanceAxis, MoveMultiSelectControlPointMode1YDistanceAxisAndAddControlPoint, MoveMultiSelectControlPointMode2YDistanceAxis, MoveMultiSelectControlPointMode3YDistanceAxis, MoveMultiTappetPointXTimeAxis, MoveMultiTappetPointYDistanceAxis, MoveTappetPoint, MoveTappetPointXTimeAxis, MoveTappetPointYDistanceAxis, SmoothAllControlPoint
    }

    /// <summary>
    /// Tags a generic data change with the kind of cam edit it records, so listeners can pick a
    /// handler by action type instead of inspecting the payload.
    /// </summary>
    public interface IECamChangedAction : IDataChangeAction
    {
        /// <summary>
        /// Returns one of the ECamActionType members described above.
        /// </summary>
        ECamActionType GetAction();
    }
}
