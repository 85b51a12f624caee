/*
 * Opens the axis properties dialog for an axis setting node and, when the user confirms with OK,
 * tells the owning manager's application function object that the axis setting content changed.
 * Nothing happens for a null setting or a cancelled dialog. Nothing is reported for a setting that
 * is not an AxisSetting, or when the manager object does not implement
 * ICommponentDataChangedMethod.
 */
using PelreLin.Component.Motion.Axis.Model.AppFuncObjects;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI.Dialog;
using PelreLin.Component.Motion.Axis.UI.DialogViewModel;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.UI.View;
using PelreLin.Component.Common.Utils;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using PelreLin.Component.Motion.Axis.Model.DataChangedAction;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public static class AxisAppFunctionalHandler
    {
        #region bottomControlPanel static function
        public static void ShowPropertiesDialogOnAxisSettingNode(IAxisSetting group)
        {
            if (group == null)
                return;
            XtraForm_AxisProperties dialog =
                new XtraForm_AxisProperties(new ViewModel_XtraForm_AxisProperties(group));
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Only the concrete AxisSetting gives access to SuperManager, so other
                // IAxisSetting implementations are edited but never reported as changed.
                AxisSetting axisSetting = group as AxisSetting;
                if(axisSetting != null)
                {
                    ICommponentDataChangedMethod commponentData = 
                        axisSetting.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod;
                    if(commponentData != null)
                        commponentData?.InformApplicationDataChanged(new AxisSettingContentChanged(axisSetting));
                }              
            }
        }
        #endregion
    }
}
