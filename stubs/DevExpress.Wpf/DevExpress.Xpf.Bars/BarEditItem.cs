// Stand-in for DevExpress Xpf.Bars: a bar item that holds an editor of the given settings and its value.
using System.Windows;
using DevExpress.Xpf.Editors.Settings;

namespace DevExpress.Xpf.Bars
{
    public class BarEditItem : BarItem
    {
        public static readonly DependencyProperty EditValueProperty =
            DependencyProperty.Register(nameof(EditValue), typeof(object), typeof(BarEditItem), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((BarEditItem)d).EditValueChanged?.Invoke(d, new Editors.EditValueChangedEventArgs(e.OldValue, e.NewValue))));

        public event Editors.EditValueChangedEventHandler EditValueChanged;

        public object EditValue
        {
            get => GetValue(EditValueProperty);
            set => SetValue(EditValueProperty, value);
        }

        public BaseEditSettings EditSettings { get; set; }

        public double EditWidth { get; set; }

        public DataTemplate EditTemplate { get; set; }

        /// <summary>The style of the editor the item shows.</summary>
        public Style EditStyle { get; set; }
    }
}
