using PelreLin.Component.Motion.Axis.Model.GroupViewItem;

namespace PelreLin.Plc.WJ.Motion.Axis.Model
{
    /// <summary>
    /// The group of the parameter editing page of a WJ axis.
    /// </summary>
    public class GroupItem_ParameterEditing : GroupViewItemBase
    {
    }
}
