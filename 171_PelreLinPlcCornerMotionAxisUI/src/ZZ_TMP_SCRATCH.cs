namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public class VM_GraphicTextEditor_VelocityUUToRPM : VM_GraphicTextEditDdfPara { public VM_GraphicTextEditor_VelocityUUToRPM(SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue a, SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue b, SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue c, SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue d):base(a){} protected double GetRpm(double v)=>v; }
    public class VM_GraphicTextEditor_AccToTAccms : VM_GraphicTextEditDdfPara { public VM_GraphicTextEditor_AccToTAccms(SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue a, SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue b, SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue c, SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue d):base(a){} }
    public class VM_GraphicTextEditor_ParaDoubleAccuracy : VM_GraphicTextEditDdfPara { public VM_GraphicTextEditor_ParaDoubleAccuracy(SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue a, SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue b):base(a){} }
    public class VM_GraphicTextEditor_ParamDouble : VM_GraphicTextEditDdfPara { public VM_GraphicTextEditor_ParamDouble(SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue a):base(a){} }
}
namespace PelreLin.Component.Motion.Axis.UI
{
    public class XtraUserControl_MotionParameterCurves : DevExpress.XtraEditors.XtraUserControl { public void SetModel(ViewModel_XtraUserControl_MotionParameterCurves m){} }
}
