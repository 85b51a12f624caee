namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    partial class XtraUserControl_UnitAndTransmissionMechanismPage
    {
    }
}
