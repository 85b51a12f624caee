/*
 * Declares an empty group view item type that adds nothing to GroupViewItemBase.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Motion.Axis.Model.GroupViewItem;

namespace PelreLin.Plc.WJ.Motion.Axis.Model {
    public class GroupItem_AutoSdo : GroupViewItemBase {
    }
}
