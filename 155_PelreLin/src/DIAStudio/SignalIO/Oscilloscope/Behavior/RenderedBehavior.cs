using System.Windows;
using System.Windows.Interactivity;

namespace PelreLin.DIAStudio.SignalIO.Oscilloscope.Behavior
{
    /// <summary>
    /// The zoom-pan behaviour that XyViewS attaches to itself: where the axes sit and how they shift.
    /// </summary>
    public class RenderedBehavior : Behavior<FrameworkElement>
    {
        public double XAxisPosition { get; set; }

        public double YAxisPosition { get; set; }

        public ShiftingMode XMode { get; set; }

        public ShiftingMode YMode { get; set; }
    }
}
