// Stand-in for DevExpress Xpf.Editors.Settings: the settings of a drop-down editor in a bar item or grid column.
namespace DevExpress.Xpf.Editors.Settings
{
    public class ComboBoxEditSettings : BaseEditSettings
    {
        public bool IsTextEditable { get; set; } = true;

        public System.Collections.IEnumerable ItemsSource { get; set; }
    }
}
