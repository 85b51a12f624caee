/*
 * Composes the unit and transmission mechanism page from child view models, each bound to
 * parameters of the axis's GroupItem_ParaBindingWJ, and exposes them through getters for the view.
 * The second class replaces the unit combo created by its base with a WJ combo that also receives
 * the servo axis form parameter. The page disposes the modulo editor and the unit display itself,
 * and on a language change it updates only the unit display.
 */
using SolsaVel.Common.Interface.DeviceBase;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.Interface;
using PelreLin.Component.Motion.Axis.UI;
using PelreLin.Component.Motion.Axis.UI.View;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using PelreLin.Plc.WJ.Motion.Axis.Model;
using PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel;
using System.Windows.Forms;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// 組合設定頁簽裡面的兩個分頁
    /// </summary>
    class ViewModel_XtraUserControl_UnitAndTransmissionMechanismPage : ViewModelBase
    {
        /// <summary>
        /// Page view model that builds one child view model per section of the unit and
        /// transmission mechanism page from the axis's GALTEVIO parameter binding group.
        /// </summary>
        AxisSettingWJ axisSettingPtr = null;
        GroupItem_ParaBindingWJ gitemParaBindingPtr = null;
        ViewModel_XtraUserControl_AxisFormSelectWJ vModel_AxisFormSelect;
        ViewModel_XtraUserControl_UnitSelectWJ vModel_UnitSelect;
        VM_GraphicTextEditor vModel_TextEdit_Modulo;
        ViewModel_XtraUserControl_SoftwareLimitSettingWJ vModel_SoftwareLimitation;
        ViewModel_XtraUserControl_TransmissionMechanismSettingWJ vModel_TransmissionMechanismSetting;
        VM_GraphicLabel_UnitDisplay unitDisplay;

        internal ViewModel_XtraUserControl_UnitAndTransmissionMechanismPage(AxisSettingWJ axisSetting)
        {
            axisSettingPtr = axisSetting;
            // The group item is fetched once, and every child below reads its parameters. If the
            // lookup or the cast yields null, this constructor fails with a null reference.
            gitemParaBindingPtr = axisSettingPtr.GroupItemsMgr.GetGroupItemByPropName("GroupItem_ParaBindingWJ") as GroupItem_ParaBindingWJ;
            vModel_AxisFormSelect = new ViewModel_XtraUserControl_AxisFormSelectWJ(gitemParaBindingPtr.Para_ServoAxisFormSetting);
            vModel_UnitSelect = new ViewModel_XtraUserControl_UnitSelectWJ(gitemParaBindingPtr.Para_UnitSelect, gitemParaBindingPtr.Para_ServoAxisFormSetting);
            // The modulo editor pairs Para_ModuleSetting with Para_Accuracy and is exposed through
            // the base VM_GraphicTextEditor type.
            vModel_TextEdit_Modulo = new VM_GraphicTextEditor_ParaDoubleAccuracy(gitemParaBindingPtr.Para_ModuleSetting, gitemParaBindingPtr.Para_Accuracy);
            vModel_SoftwareLimitation = new ViewModel_XtraUserControl_SoftwareLimitSettingWJ(gitemParaBindingPtr);
            // This child receives the whole axis setting instead of the group item, because it
            // resolves the pool manager and the group item itself.
            vModel_TransmissionMechanismSetting = new ViewModel_XtraUserControl_TransmissionMechanismSettingWJ(axisSettingPtr);
            // The field is declared as VM_GraphicLabel_UnitDisplay but is built as the Ex variant
            // bound to the group item's UnitDisplay.
            unitDisplay = new VM_GraphicLabel_UnitDisplayEx(gitemParaBindingPtr.UnitDisplay);
        }

        public VM_GraphicLabel_UnitDisplay UnitDisplay
        {
            get
            {
                return unitDisplay;
            }
        }

        internal ViewModel_XtraUserControl_AxisFormSelectWJ VModel_AxisAxisFormSelect
        {
            get
            {
                return vModel_AxisFormSelect;
            }
        }

        internal ViewModel_XtraUserControl_UnitSelectWJ VModel_UnitSelect
        {
            get
            {
                return vModel_UnitSelect;
            }
        }

        internal VM_GraphicTextEditor VModel_TextEdit_Modulo
        {
            get
            {
                return vModel_TextEdit_Modulo;
            }
        }

        internal ViewModel_XtraUserControl_SoftwareLimitSettingWJ VModel_SoftwareLimitation
        {
            get
            {
                return vModel_SoftwareLimitation;
            }
        }

        internal ViewModel_XtraUserControl_TransmissionMechanismSettingWJ VModel_TransmissionMechanismSetting
        {
            get
            {
                return vModel_TransmissionMechanismSetting;
            }
        }

        protected override void DisposeEvent()
        {
            vModel_TextEdit_Modulo?.Dispose();
            unitDisplay?.Dispose();
        }

        protected override void MultiLanguageImplement()
        {
            // Goes through the UnitDisplay property, which returns the same object held in the
            // field.
            UnitDisplay?.MultiLangeUpdate();
        }

        protected override void FocusOnErrorImplement(IErrorItem error)
        {
        }
    }

    /// <summary>
    /// Replaces the base unit combo with the GALTEVIO variant, which also reads the servo axis form
    /// parameter.
    /// </summary>
    class ViewModel_XtraUserControl_UnitSelectWJ : ViewModel_XtraUserControl_UnitSelect
    {
        internal ViewModel_XtraUserControl_UnitSelectWJ(IDdfParameterValue para_UnitSelect, IDdfParameterValue para_MotorType) : base()
        {
            // The GALTEVIO unit combo receives the servo axis form parameter as its second
            // argument.
            vm_UnitParaCombo = new VM_GraphicComboPar_UnitSelectWJ(para_UnitSelect, para_MotorType);
        }
        protected override void DisposeEvent()
        {
            vm_UnitParaCombo?.Dispose();
        }
        protected override void FocusOnErrorImplement(IErrorItem error)
        {
        }
    }
}
