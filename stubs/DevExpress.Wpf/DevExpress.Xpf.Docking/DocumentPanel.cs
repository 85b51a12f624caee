// Stand-in for DevExpress Xpf.Docking: a document tab.
namespace DevExpress.Xpf.Docking
{
    public class DocumentPanel : LayoutPanel
    {
    }
}
