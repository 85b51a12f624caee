/*
 * Numbers the kinds of axis change notices and requires each notice to report its kind.
 */
using PelreLin.Component.Common.Utils.Interface;

namespace PelreLin.Component.Motion.Axis.Model.DataChangedAction
{
    /// <summary>
    /// Explicit values run from 1 to 8; Update has none, so it takes 9, one past DeletePartialNode.
    /// </summary>
    public enum AxisActionType : int
    {
        AxisSettingAdd = 1,
        AxisSettingRemove = 2,
        AxisSettingTypeChanged = 3,
        AxisSettingContentChanged = 4,
        AxisSettingParamChanged = 5,
        Paste = 6,
        Cut = 7,
        DeletePartialNode = 8,
        // added for 117 (motion controller)
        Update
    }

    public interface IAxisChangedAction : IDataChangeAction
    {
        AxisActionType GetAction();
    }
}
