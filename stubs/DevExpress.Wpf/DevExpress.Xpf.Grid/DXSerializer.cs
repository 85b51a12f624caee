// Stand-in for DevExpress Xpf.Grid: whether layout saving includes an element (an attached property).
using System.Windows;

namespace DevExpress.Xpf.Grid
{
    public static class DXSerializer
    {
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(DXSerializer), new PropertyMetadata(true));

        public static void SetEnabled(DependencyObject element, bool value) => element.SetValue(EnabledProperty, value);

        public static bool GetEnabled(DependencyObject element) => (bool)element.GetValue(EnabledProperty);
    }
}
