// Stand-in for DevExpress Xpf.Bars: a bar item that stays checked or unchecked; a click toggles it.
namespace DevExpress.Xpf.Bars
{
    public class BarCheckItem : BarItem
    {
        public static readonly System.Windows.DependencyProperty IsCheckedProperty =
            System.Windows.DependencyProperty.Register(nameof(IsChecked), typeof(bool?), typeof(BarCheckItem), new System.Windows.FrameworkPropertyMetadata(false, System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((BarCheckItem)d).CheckedChanged?.Invoke(d, new ItemClickEventArgs((BarItem)d))));

        /// <summary>Items of one group index above 0 are checked one at a time (kept only: the stand-in draws no bar).</summary>
        public int GroupIndex { get; set; }

        public event ItemClickEventHandler CheckedChanged;

        public bool? IsChecked { get => (bool?)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
    }
}
