// Stand-in for DevExpress Xpf.Editors.Settings: the settings of a text editor in a grid column: the input mask and whether it also formats the shown value.
using System.Windows;

namespace DevExpress.Xpf.Editors.Settings
{
    public class TextEditSettings : BaseEditSettings
    {
        public static readonly DependencyProperty MaskProperty =
            DependencyProperty.Register(nameof(Mask), typeof(string), typeof(TextEditSettings));

        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        public MaskType MaskType { get; set; }

        public bool MaskUseAsDisplayFormat { get; set; }
    }
}
