/*
 * View model that keeps the GroupItem_AutoSdo given to its constructor; its overrides for event
 * disposal and language updates have empty bodies.
 */
using PelreLin.Plc.WJ.Motion.Axis.Model;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils.Error;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
    public class ViewModel_XtraUserControl_AutoSdo : ViewModelBase
    {
        GroupItem_AutoSdo GroupItemPtr = null;

        public ViewModel_XtraUserControl_AutoSdo(GroupItem_AutoSdo groupItem)
        {
            GroupItemPtr = groupItem;
        }

        protected override void DisposeEvent()
        {

        }

        protected override void MultiLanguageImplement()
        {

        }
    }

}
