// Stand-in for DevExpress LookAndFeel: a control whose look-and-feel may pass to its children.
namespace DevExpress.LookAndFeel
{
    public interface ISupportLookAndFeel
    {
        bool IgnoreChildren { get; }
    }
}
