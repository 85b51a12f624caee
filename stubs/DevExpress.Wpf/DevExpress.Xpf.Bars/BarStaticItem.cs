// Stand-in for DevExpress Xpf.Bars: a bar item that shows a static content.
namespace DevExpress.Xpf.Bars
{
    public class BarStaticItem : BarItem
    {
    }
}
