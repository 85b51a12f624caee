// Stand-in for DevExpress Xpf.Editors.Settings: the settings of a drop-down editor in a bar item or grid column.
namespace DevExpress.Xpf.Editors.Settings
{
    public class ComboBoxEditSettings : BaseEditSettings
    {
        public bool IsTextEditable { get; set; } = true;

        public static readonly System.Windows.DependencyProperty ItemsSourceProperty =
            System.Windows.DependencyProperty.Register("ItemsSource", typeof(System.Collections.IEnumerable), typeof(ComboBoxEditSettings));

        public System.Collections.IEnumerable ItemsSource
        {
            get { return (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
    }
}
