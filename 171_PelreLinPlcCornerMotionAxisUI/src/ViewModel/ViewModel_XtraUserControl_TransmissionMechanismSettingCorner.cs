/*
 * Builds the transmission-mechanism settings view model for the corner axis from editor view
 * models that the shared GraphicViewControllerCorner already holds, rather than creating its own.
 * When the linked device, circumference or pitch, diameter, gearbox input or gearbox output is
 * set, it asks the servo gear ratio button to refresh its shown value, so the ratio follows its
 * inputs. The diameter editor is visible for only one machine type index. Parameter errors and
 * axis-unit range errors are routed back to the editor that owns the value, so the user can be
 * taken there.
 */
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.Corner.Motion.Axis.Model;
using PelreLin.Plc.Corner.Motion.Axis.Model.Errors;
using System;
namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel {
    /// <summary>
    /// [Class]
    /// 0. 此類別為『UserControl:伺服參數設定之.機構傳動』的ViewModel\n
    /// 1. 依選擇的機構型態(機能動作類型)，其設定參數右邊的圖標不同\n
    /// </summary>
    internal class ViewModel_XtraUserControl_TransmissionMechanismSettingCorner :
        ViewModel_XtraUserControl_TransmissionMechanismSetting
    {
        #region [Variables]
        /// <summary>
        /// Shared controller that supplies every child view model and the axis settings; error
        /// focusing reads it again later.
        /// </summary>
        private GraphicViewControllerCorner _ViewController;
        private AxisSettingCorner _axisPtr;
        private GroupItem_ParaBindingCorner _groupItemPtr;
        #endregion

        #region [Constructor]
        /// <summary>
        /// 類別建構式
        /// </summary>
        /// <param name="viewController">使用者畫面視模型</param>
        internal ViewModel_XtraUserControl_TransmissionMechanismSettingCorner(
            GraphicViewControllerCorner viewController)
        {
            _ViewController = viewController;
            _axisPtr = _ViewController.AxisSettingPtr;
            _ = _axisPtr.SuperManager;
            PelreLin.Component.Motion.Axis.Model.GroupItemsManager groupItemsManager = _axisPtr.GroupItemsMgr;
            // Looks up the binding group by its property name string and casts it; a group of any
            // other type makes the cast throw InvalidCastException.
            _groupItemPtr = (GroupItem_ParaBindingCorner)groupItemsManager.GetGroupItemByPropName(
                    "GroupItem_ParaBindingCorner");

            /*VM_GraphicComboParMachineType_F & VM_GraphicComboParFunctionStageTypeCorner =>
             * 連結 PLC 軸設定 */
            this.Vm_MechineType = _ViewController.Vm_MechineType;
            var linkDevice = viewController.Vm_LinkDevice;
            linkDevice.DoAfterEditValueSetted += new System.Action(() =>
            {
                // The lambda reads Vm_ServoGearRatioBtn when the event fires, not when it is
                // subscribed, so the assignment at the end of this constructor is already in place
                // for later edits; the same pattern repeats for each input below.
                this.Vm_ServoGearRatioBtn.RefreshEditValue(null, null);
            });

            /*VM_GraphicComboParCircumferenceOrPitch*/
            this.Vm_CircumferenceOrPitch = _ViewController.Vm_CircumferenceOrPitch;
            this.Vm_CircumferenceOrPitch.DoAfterEditValueSetted += new System.Action(() =>
            {
                this.Vm_ServoGearRatioBtn.RefreshEditValue(null, null);
            });

            /*VM_GraphicTextEditorDiameter*/
            this.Vm_Diameter = _ViewController.Vm_Diameter;
            this.Vm_Diameter.DoAfterEditValueSetted += new System.Action(() =>
            {
                this.Vm_ServoGearRatioBtn.RefreshEditValue(null, null);
            });
            /*VM_GraphicTextEditorGearBoxInput*/
            this.Vm_GearBoxInput = _ViewController.Vm_GearBoxInput;
            this.Vm_GearBoxInput.DoAfterEditValueSetted += new System.Action(() =>
            {
                this.Vm_ServoGearRatioBtn.RefreshEditValue(null, null);
            });

            /*VM_GraphicTextEditorGearBoxOutput*/
            this.Vm_GearBoxOutput = _ViewController.Vm_GearBoxOutput;
            this.Vm_GearBoxOutput.DoAfterEditValueSetted += new System.Action(() =>
            {
                this.Vm_ServoGearRatioBtn.RefreshEditValue(null, null);
            });

            /*VM_GraphicLabel_UnitDisplay*/
            this.Vm_UnitDisplay = (PelreLin.Component.Common.UI.ViewModel.VM_GraphicLabel)
                _ViewController.Vm_UnitDisplay;

            this.Vm_ServoGearRatioBtn = _ViewController.Vm_ServoGearRatioBtn;
        }
        #endregion

        #region [Properties]
        /// <summary>
        /// 取得Diameter是否有被啟用
        /// </summary>
        public override bool EditDiameterEnabled { get { return true; } }
        /// <summary>
        /// 取得Diameter是否 可視
        /// </summary>
        public override bool EditDiameterVisible {
            // Visible only when the machine type combo has index 2 selected; with index 0 or 1,
            // for example, the diameter editor stays hidden while EditDiameterEnabled still
            // reports true.
            get { return this.Vm_MechineType.SelectedIndex == 2; }
        }
        #endregion

        #region [Methods]
        /// <summary>
        /// override 虛擬函數，處理類別解構相關的事件
        /// </summary>
        protected override void DisposeEvent()
        {
        }
        /// <summary>
        /// 覆寫或新增『由指定的錯誤資訊鏈結至錯誤資訊關聯的控制項』的方法
        /// </summary>
        /// <param name="error">指定的錯誤資訊</param>
        protected override void FocusOnErrorImplement(Component.Common.Utils.Error.IErrorItem error)
        {
            // Without a controller there is no binding group to compare against, so the error is
            // ignored.
            if (this._ViewController == null)
            {
                return;
            }
            // Takes the binding group from the controller at call time; its parameter objects are
            // the ones each ParameterError is compared with.
            GroupItem_ParaBindingCorner groupItems = this._ViewController.AxisSettingPtr.GroupItemBinding;
            if (error is PelreLin.Component.Motion.Axis.Model.Errors.ParameterError)
            {
                var item = (error as PelreLin.Component.Motion.Axis.Model.Errors.ParameterError).Parameter;
                // Only three parameters map to an editor; a ParameterError for any other parameter
                // matches no branch and leaves the focus unchanged.
                if (item.Equals(groupItems.Para_CircumferenceOrPitch))
                {
                    this.RefreshBindingControls(viewIndex: 0, this.Vm_CircumferenceOrPitch);
                }
                else if (item.Equals(groupItems.Para_GearBoxInputC))
                {
                    this.RefreshBindingControls(viewIndex: 0, this.Vm_GearBoxInput);
                }
                else if (item.Equals(groupItems.Para_GearBoxOutputD))
                {
                    this.RefreshBindingControls(viewIndex: 0, this.Vm_GearBoxOutput);
                }
            }
            else if (error is AxisUnitNumeratorOutOfRangeError ||
                    error is AxisUnitDenominatorOutOfRangeError)
            {
                // Both axis-unit range errors lead to the servo gear ratio button, on view index 0
                // like the parameter cases.
                this.RefreshBindingControls(viewIndex: 0, this.Vm_ServoGearRatioBtn);
            }
        }
        #endregion
    }
}
