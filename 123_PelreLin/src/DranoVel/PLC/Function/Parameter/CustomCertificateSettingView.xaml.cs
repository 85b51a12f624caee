/*
 * WPF user control whose code-behind only loads the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    public partial class CustomCertificateSettingView : UserControl
    {
        public CustomCertificateSettingView()
        {
            InitializeComponent();
        }
    }
}
