/*
 * Marks the parameter monitor node of a device by passing its resource to TcNodeBase.
 */
namespace PelreLin.DranoVel.Tc.Function
{
    public class TcMonitor : TcNodeBase
    {
        public const string NODE_NAME = "ParameterMonitor";
        public TcMonitor(ITcResource deviceInfor)
            : base(deviceInfor)
        {

        }
    }
}
