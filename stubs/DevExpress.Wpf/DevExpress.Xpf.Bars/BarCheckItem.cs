// Stand-in for DevExpress Xpf.Bars: a bar item that stays checked or unchecked; a click toggles it.
namespace DevExpress.Xpf.Bars
{
    public class BarCheckItem : BarItem
    {
        public bool? IsChecked { get; set; }
    }
}
