/*
 * Groups several channel settings in a private array, behind Save and Load entry points.
 */
namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    public class PlcXyChannelGroup
    {
        //私有變數
        private PlcXyChannelBase[] XyChannels { get; set; }

        //方法
        //共用方法
        public void Save()
        {
        }


        public void Load() { }

    }
}
