// Stand-in for DynamicDataDisplay (product fork): the value span of one vertical division, kept by the ticks
// provider while it draws; 0 until ticks are drawn.
namespace Microsoft.Research.DynamicDataDisplay.Charts
{
    public class NumericTicksProvider
    {
        public static double ScopeSpan { get; set; }
    }
}
