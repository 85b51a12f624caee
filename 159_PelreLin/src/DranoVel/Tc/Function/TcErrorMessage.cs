/*
 * Marks the error information node of a device by passing its resource to TcNodeBase.
 */
namespace PelreLin.DranoVel.Tc.Function
{
    public class TcErrorMessage : TcNodeBase
    {
        public const string NODE_NAME = "ErrorInformation";
        public TcErrorMessage(ITcResource deviceInfor)
            : base(deviceInfor)
        {

        }
    }
}
