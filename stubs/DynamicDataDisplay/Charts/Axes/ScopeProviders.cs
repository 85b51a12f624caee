// Stand-in for DynamicDataDisplay (product fork): the division settings that the oscilloscope gives the
// label and ticks providers (span of one division, whether the vertical axis shows 0/1 values).
namespace Microsoft.Research.DynamicDataDisplay.Charts.Axes
{
    public class IntegerTicksProvider
    {
        /// <summary>The step between two horizontal ticks, kept by the provider while it draws.</summary>
        public static int ScopeStep { get; set; }
    }

    public class ExponentialLabelProvider
    {
        public static double ScopeSpan { get; set; }

        public static bool UsingBoolAxis { get; set; }
    }

    public class GenericLabelProvider<T>
    {
        public static double ScopeSpan { get; set; }
    }
}
