/*
 * Outcome of a communication step: None (the default value), success or failure.
 */
namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    public enum CommuncationResult
    {
        None,
        Success,
        Failure
    }
}
