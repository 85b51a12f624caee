// Stand-in for DevExpress Diagram.Core: how a diagram scrolls to show the items asked for.
namespace DevExpress.Diagram.Core
{
    public enum BringIntoViewMode
    {
        MinimalScrolling,
        MinimalTwoDimensional,
        TwoDimensional
    }
}
