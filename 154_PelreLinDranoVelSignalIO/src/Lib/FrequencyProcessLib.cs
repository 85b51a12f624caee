/*
 * FFT takes an XyChannel and returns null for any input, including null.
 */
using PelreLin.DranoVel.SignalIO.Channel;

namespace PelreLin.DranoVel.SignalIO.Lib
{
    public static class FrequencyProcessLib
    {
        public static XyChannel FFT(XyChannel xyChannel)
        { 
            return null;
        }
    }
}
