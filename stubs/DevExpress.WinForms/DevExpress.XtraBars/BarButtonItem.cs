// Stand-in for DevExpress XtraBars: a push button item.
namespace DevExpress.XtraBars
{
    public class BarButtonItem : BarItem
    {
    }
}
