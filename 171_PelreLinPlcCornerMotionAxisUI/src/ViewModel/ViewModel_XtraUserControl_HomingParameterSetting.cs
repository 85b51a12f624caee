/*
 * Feeds the homing parameter panel. The constructor collects the homing mode combo, the speed and
 * acceleration editors in both user-unit and RPM/acceleration-time form, and the unit label from
 * the graphic view controller. It also builds an image view model that follows the homing method
 * parameter. Choosing a homing mode tells the view to re-read IsVelAccEditable, and that flag
 * turns the velocity and acceleration editors off for one combo index. A velocity-limit error on
 * either homing speed moves focus back to the matching editor.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.Corner.Motion.Axis.Model;
using System.ComponentModel;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    internal class ViewModel_XtraUserControl_HomingParameterSetting : ViewModelBase
    {

        #region 私有變數

        GraphicViewControllerCorner _ViewController;

        GroupItem_ParaBindingCorner _groupItemPtr;


        #endregion

        #region constructor of class
        //hmiwidget中直接配置使用
        internal ViewModel_XtraUserControl_HomingParameterSetting(GraphicViewControllerCorner viewController)
        {
            _ViewController = viewController;

            // The binding group is used for the homing image and for matching error parameters in
            // FocusOnErrorImplement.
            _groupItemPtr = _ViewController.AxisSettingPtr.GroupItemBinding;


            HomingModeCombo = _ViewController.HomingModeCombo;
            // After each mode selection, bound controls re-read IsVelAccEditable, because this
            // flag depends on the combo's SelectedIndex.
            HomingModeCombo.DoAfterEditValueSetted += () =>
            {
                OnPropertyChanged(nameof(IsVelAccEditable));
            };
            HomingSpeed1 = _ViewController.HomingSpeed1;
            HomingSpeed2 = _ViewController.HomingSpeed2;
            HomingAcc = _ViewController.HomingAcc;


            // These are the RPM and acceleration-time editors for the same homing values as the
            // three editors above.
            HomingSpeed1RPM = _ViewController.HomingSpeed1RPM;
            HomingSpeed2RPM = _ViewController.HomingSpeed2RPM;
            HomingTAccMS = _ViewController.HomingTAccMS;



            UnitDisplay = _ViewController.Vm_UnitDisplay;


            // The image view model follows Para_HomingMethod and looks in the Corner subfolder.
            // The path is built by plain string concatenation, so SysAxisDir must end with a
            // separator.
            VModel_HomingImgChange = new ViewModel_HomingImgChanged(_groupItemPtr.Para_HomingMethod, AxisSysDataPath.SysAxisDir + @"Corner\");
        }
        #endregion

        #region property


        public bool IsVelAccEditable
        {
            get
            {
                // Index 35 is the only selection that makes this false. Any other index returns
                // true, including -1 when nothing is selected. For example, choosing the 36th
                // entry disables editing.
                if (HomingModeCombo.SelectedIndex == 35)
                {
                    return false;
                }
                return true;
            }
        }
        #endregion

        #region 其它VM要使用到的方法,屬性,數據等等
        internal VM_GraphicComboPar HomingModeCombo { get; }

        internal VM_GraphicTextEditor HomingSpeed1 { get; }

        internal VM_GraphicTextEditor_VelocityUUToRPM HomingSpeed1RPM { get; }

        internal VM_GraphicTextEditor HomingSpeed2 { get; }

        internal VM_GraphicTextEditor_VelocityUUToRPM HomingSpeed2RPM { get; }
        internal VM_GraphicTextEditor HomingAcc { get; }


        internal VM_GraphicTextEditor_AccToTAccms HomingTAccMS { get; }

        internal ViewModel_HomingImgChanged VModel_HomingImgChange { get; }


        internal VM_GraphicLabel_UnitDisplay UnitDisplay { get; }
        #endregion

        #region override method of base
        protected override void MultiLanguageImplement()
        {
            // The combo is checked for null, and UnitDisplay uses ?., so a missing editor is
            // skipped instead of throwing.
            if (HomingModeCombo != null)
            {
                HomingModeCombo.MultiLangeUpdate();
            }

            UnitDisplay?.MultiLangeUpdate();
        }

        protected override void DisposeEvent()
        {

        }



        protected override void FocusOnErrorImplement(Component.Common.Utils.Error.IErrorItem error)
        {
            // Only this velocity-limit error type is handled; any other error leaves the panel
            // unchanged.
            if (error is Plc.Corner.Motion.Axis.Model.Errors.ParameterWithStrokeVelocityMaxError)
            {
                SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue paraTemp = (error as Plc.Corner.Motion.Axis.Model.Errors.ParameterWithStrokeVelocityMaxError).Parameter;


                // The parameter is compared with Equals against the two homing speed parameters. A
                // match refreshes only that editor, and an error for any other parameter is
                // ignored.
                if (paraTemp.Equals(_groupItemPtr.Para_HomingSpeed1))
                {
                    this.RefreshBindingControls(0, HomingSpeed1);
                }
                else if (paraTemp.Equals(_groupItemPtr.Para_HomingSpeed2))
                {
                    this.RefreshBindingControls(0, HomingSpeed2);
                }

            }
        }


        #endregion


    }
}
