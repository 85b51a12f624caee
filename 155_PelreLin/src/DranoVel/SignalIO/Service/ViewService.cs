using PelreLin.DranoVel.SignalIO.Oscilloscope;

namespace PelreLin.DranoVel.SignalIO.Service
{
    /// <summary>Makes the chart views that the oscilloscope, FFT, XY and cam views place in their grids.</summary>
    public static class ViewService
    {
        public static ICanvasControl CreateView()
        {
            return new XyViewS();
        }
    }
}
