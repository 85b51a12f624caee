// Stand-in for DevExpress Diagram.Core: when a diagram item shows its collapse button.
namespace DevExpress.Diagram.Core
{
    public enum CollapseButtonVisibilityMode
    {
        Auto,
        Always,
        Never,
    }
}
