/*
 * Assembles the view model of the unit and transmission mechanism page from one
 * GraphicViewControllerCorner. It creates the axis form selection and unit selection children only
 * when the axis setting's binding group holds the matching parameter, so their properties can
 * return null. The software limitation and transmission mechanism children are always created from
 * the same controller. Accuracy, modulo limits, cyclic mode and unit display are taken from the
 * controller's existing instances, so this page and its children edit shared objects. On a
 * language change only the unit display is updated here.
 */
using PelreLin.Plc.Corner.Motion.Axis.Model;
namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// [Class]\n
    /// 0. 此類別為『MainForm:【1/2】單位與機構傳動設定』的ViewModel\n
    /// </summary>
    internal class ViewModel_XtraUserControl_UnitAndTransmissionMechanismPage : PelreLin.Component.Common.UI.ViewModelBase
    {
        #region [Variables]
        /// <summary>
        /// Axis settings of the controller; read once in the constructor to reach the binding
        /// group.
        /// </summary>
        private PelreLin.Plc.Corner.Motion.Axis.Model.AxisSettingCorner _axisPtr;
        private GraphicViewControllerCorner _ViewController;
        /// <summary>
        /// 使用者控制項『AxisFormSelect:軸向型態』
        /// </summary>
        private ViewModel_XtraUserControl_AxisFormSelectCorner vModel_XtraUserControl_AxisFormSelect;
        /// <summary>
        /// 使用者控制項『UnitSelect:軸位置單位』
        /// </summary>
        private ViewModel_XtraUserControl_UnitSelectCorner vModel_XtraUserControl_UnitSelect;
        /// <summary>
        /// 使用者控制項『SoftwareLimitationSetting:軟體行程設定』
        /// </summary>
        private ViewModel_XtraUserControl_SoftwareLimitationSettingCorner
            vModel_XtraUserControl_SoftwareLimitationSetting;
        /// <summary>
        /// 使用者控制項『TransmissionMechanismSetting:機構傳動』
        /// </summary>
        private ViewModel_XtraUserControl_TransmissionMechanismSettingCorner
            vModel_XtraUserControl_TransmissionMechanismSetting;
        /// <summary>
        /// Binding group whose parameters decide which child view models exist.
        /// </summary>
        private GroupItem_ParaBindingCorner paraBindingItems;
        #endregion

        #region [variables]
        /// <summary>
        /// VM_GraphicLabel_UnitDisplay
        /// </summary>
        internal PelreLin.Component.Motion.Axis.UI.ViewModel.VM_GraphicLabel_UnitDisplay UnitDisplay { get; }
        #endregion

        #region [Constructor]
        /// <summary>
        /// 類別建構式
        /// </summary>
        /// <param name="viewController">指定的使用者畫面視模型</param>
        internal ViewModel_XtraUserControl_UnitAndTransmissionMechanismPage(
                GraphicViewControllerCorner viewController)
        {
            this._ViewController = viewController;

            this._axisPtr = viewController.AxisSettingPtr;
            _ = _axisPtr.SuperManager;
            this.paraBindingItems = _axisPtr.GroupItemBinding;

            #region 初始化 UserControl's ViewModel
            // When the binding group has no axis form parameter, no child is created and
            // VModel_XtraUserControl_AxisFormSelect returns null.
            if (paraBindingItems.Para_AxisFormSelect != null)
            {
                this.vModel_XtraUserControl_AxisFormSelect = new ViewModel_XtraUserControl_AxisFormSelectCorner(
                    paraItem: this.paraBindingItems.Para_AxisFormSelect);
            }

            // Depends only on the unit parameter; the axis form parameter is passed as it is, so
            // it can be null when this branch runs without the one above.
            if (paraBindingItems.Para_UnitSelect != null)
            {
                this.vModel_XtraUserControl_UnitSelect = new ViewModel_XtraUserControl_UnitSelectCorner(
                   paraAxisFormItem: this.paraBindingItems.Para_AxisFormSelect,
                   paraUbutItem: this.paraBindingItems.Para_UnitSelect);
            }

            // Takes the controller's instances for these editors, so the page works on the same
            // objects the controller holds.
            this.Vm_Accuracy = _ViewController.Vm_Accuracy;
            this.ModuloMaximumPosition = _ViewController.Vm_ModuloMaximumPosition;
            this.ModuloMinimumPosition = _ViewController.Vm_ModuloMinimumPosition;
            this.UnitDisplay = _ViewController.Vm_UnitDisplay;
            this.CyclicModeEnable = _ViewController.Vm_CyclicModeEnable;

            // Created without any null check; both children receive the same controller and wire
            // themselves to its editor view models.
            this.vModel_XtraUserControl_SoftwareLimitationSetting =
            new ViewModel_XtraUserControl_SoftwareLimitationSettingCorner(viewController);

            // The transmission child subscribes its refresh handlers to the controller's editors
            // inside its own constructor.
            this.vModel_XtraUserControl_TransmissionMechanismSetting =
            new ViewModel_XtraUserControl_TransmissionMechanismSettingCorner(viewController);
            #endregion
        }
        #endregion

        #region [properities]
        /// <summary>
        /// UserControl's ViewModel『軸向型態選擇』
        /// </summary>
        internal ViewModel_XtraUserControl_AxisFormSelectCorner VModel_XtraUserControl_AxisFormSelect
        { get { return vModel_XtraUserControl_AxisFormSelect; } }
        /// <summary>
        /// UserControl's ViewModel『軟體行程設定』
        /// </summary>
        internal ViewModel_XtraUserControl_SoftwareLimitationSettingCorner
            VModel_XtraUserControl_SoftwareLimitationSetting
        {
            get { return vModel_XtraUserControl_SoftwareLimitationSetting; }
        }
        /// <summary>
        /// UserControl's ViewModel『軸位置單位』
        /// </summary>
        internal ViewModel_XtraUserControl_UnitSelectCorner VModel_XtraUserControl_UnitSelect
        { get { return vModel_XtraUserControl_UnitSelect; } }
        /// <summary>
        /// UserControl's ViewModel『機構傳動』
        /// </summary>
        internal ViewModel_XtraUserControl_TransmissionMechanismSettingCorner
            VModel_XtraUserControl_TransmissionMechanismSetting
        { get { return vModel_XtraUserControl_TransmissionMechanismSetting; } }

        /// <summary>
        /// Vm_Accuracy
        /// </summary>
        internal PelreLin.Component.Common.UI.ViewModel.VM_GraphicComboPar Vm_Accuracy { get; }
        #endregion

        /// <summary>
        /// Cyclic mode and the modulo bounds are get-only and, like Vm_Accuracy, are assigned once
        /// from the controller in the constructor.
        /// </summary>
        internal PelreLin.Component.Common.UI.ViewModel.VM_GraphicCheckBox CyclicModeEnable { get; }
        internal PelreLin.Component.Common.UI.ViewModel.VM_GraphicTextEditor ModuloMaximumPosition { get; }
        internal PelreLin.Component.Common.UI.ViewModel.VM_GraphicTextEditor ModuloMinimumPosition { get; }

        #region [Methods]
        /// <summary>
        /// override 虛擬函數，提供多國語系回覆初始值的實作
        /// </summary>
        /// <remarks>
        ///1.【目標】需呼叫此方法，讓所屬Controls做多國語系處理，當前端語系改變時，會自動呼叫他；
        ///2.【問題】1)某些實作此Interface為Control(e.g: 自製的LabelControl、Button)，其文字內容是需要Assign給Title；
        ///3.【解】將Title值Assign至Text
        /// </remarks>
        protected override void MultiLanguageImplement()
        {
            // Only the unit display is asked to update its text; the other editors this page
            // exposes are not touched by this method.
            if (UnitDisplay != null)
            {
                (UnitDisplay as PelreLin.Component.Common.UI.IMultiLanguageControl).MultiLangeUpdate();
            }
        }
        /// <summary>
        /// override 虛擬函數，處理類別解構相關的事件
        /// </summary>
        protected override void DisposeEvent()
        {
        }
        #endregion
    }
}
