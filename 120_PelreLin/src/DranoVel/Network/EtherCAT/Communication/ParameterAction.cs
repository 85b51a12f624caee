/*
 * Direction of a parameter transfer. None is the default value.
 */
namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    public enum ParameterAction
    {
        None,
        Read,
        Write
    }
}
