/*
 * Static methods that each take an XyChannel and return one double. As shown, every method returns
 * 0 without reading the channel, so a null argument does not throw.
 */
using PelreLin.DranoVel.SignalIO.Channel;

namespace PelreLin.DranoVel.SignalIO.Lib
{
    public static class StatisticsLib
    {
        public static double RMS(XyChannel xyChannel)
        { 
            double rms = 0;
            return rms;
        }

        public static double Standard(XyChannel xyChannel)
        {
            double standard = 0;
            return standard;
        }

        public static double Mean(XyChannel xyChannel)
        {
            double mean = 0;
            return mean;
        }

        public static double Min(XyChannel xyChannel)
        {
            double min = 0;
            return min;
        }

        public static double Max(XyChannel xyChannel)
        {
            double max = 0;
            return max;
        }
    }
}
