namespace PelreLin.Plc.AH.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// The AH axis monitor's view model; the AH monitor shows nothing of its own yet, so it asks
    /// for no members.
    /// </summary>
    public interface IViewModel_XtraUserControl_AxisMonitor_AH
    {
    }
}
