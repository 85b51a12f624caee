namespace PelreLin.DranoVel.AxisComponentAdapter
{
    /// <summary>
    /// The communication an axis adapter offers to the component container (as
    /// IEtherCATCommunication does for EtherCAT adapters).
    /// </summary>
    public interface IAxisCommunication
    {
    }
}
