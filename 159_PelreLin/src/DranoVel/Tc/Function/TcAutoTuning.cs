/*
 * Marks the auto-tuning node of a device, passing its resource to TcNodeBase and naming the node.
 */
namespace PelreLin.DranoVel.Tc.Function
{
    public class TcAutoTuning: TcNodeBase
    {
        public const string NODE_NAME = "AutoTuning";
        public TcAutoTuning(ITcResource deviceInfor)
            : base(deviceInfor)
        {
        }
    }
}
