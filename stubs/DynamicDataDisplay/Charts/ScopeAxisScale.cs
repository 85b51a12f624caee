// Stand-in for DynamicDataDisplay (product fork): the scale of one channel's axis. Div units of the
// channel make one unit of the reference (parent) axis; ShiftDivs moves the channel by whole divisions.
namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    public class ScopeAxisScale
    {
        /// <summary>Divisions shown on an axis.</summary>
        private const double Divisions = 10.0;

        private readonly ScopeAxisScale parent;

        public ScopeAxisScale(ScopeAxisScale parent)
        {
            this.parent = parent;
        }

        public double Div { get; set; } = 1.0;

        public int ShiftDivs { get; set; }

        /// <summary>The range shown: ten divisions of Div units from 0.</summary>
        public double TransformMin => 0.0;

        public double TransformMax => Divisions * Div;
    }
}
