// Stand-in for DevExpress XtraBars: a dock control placed anywhere on a form; the bars that name it are shown in it.
namespace DevExpress.XtraBars
{
    public class StandaloneBarDockControl : BarDockControl
    {
    }
}
