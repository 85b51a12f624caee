using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using SolsaVel.Common.Interface.DeviceBase;

namespace PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// Axis type combo of a WJ axis: a change asks for confirmation and switches the axis type.
    /// </summary>
    internal class VM_GraphicComboParDdfParaAxisTypeChangedWJ : VM_GraphicComboParDdfParaAxisTypeChanged
    {
        internal VM_GraphicComboParDdfParaAxisTypeChangedWJ(IDdfParameterValue axisTypePara, AxisSetting axSetting) : base(axisTypePara, axSetting)
        {
        }
    }

    /// <summary>
    /// Mechanism types offered by the WJ axis form: its ServoAxisFormSetting holds "1" for a
    /// linear axis (see ViewModel_XtraUserControl_AxisFormSelectWJ).
    /// </summary>
    internal class VM_GraphicComboParDdfParaMechanismTypeLinkToMotorTypeWJ : VM_GraphicComboParDdfParaMechanismTypeLinkToMotorType
    {
        internal VM_GraphicComboParDdfParaMechanismTypeLinkToMotorTypeWJ(IDdfParameterValue mechanismTypeParam, IDdfParameterValue axisFormParam)
            : base(mechanismTypeParam, axisFormParam)
        {
        }

        protected override bool IsLinear() => paMotorTypeParamPtr.GetValue() == "1";
    }

    /// <summary>
    /// Units offered by the WJ axis form ("1" linear: length units, else angle units).
    /// </summary>
    internal class VM_GraphicComboPar_UnitSelectWJ : VM_GraphicComboParUnitLinkMotorType
    {
        internal VM_GraphicComboPar_UnitSelectWJ(IDdfParameterValue unitParam, IDdfParameterValue axisFormParam) : base(unitParam, axisFormParam)
        {
        }

        protected override bool IsLinear() => paMotorTypeParamPtr.GetValue() == "1";
    }
}
