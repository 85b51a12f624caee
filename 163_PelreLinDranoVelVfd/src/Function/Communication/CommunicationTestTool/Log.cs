/*
 * Holds one logged packet as text, with its time also as text.
 */
namespace PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool
{
    public class Log
    {
        public string Packet { get; set; }

        public string Time { get; set; }
    }
}
