/*
 * Code-behind of the system info user control; the constructor only loads its XAML markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    /// <summary>
    /// SystemInfoView.xaml 的互動邏輯
    /// </summary>
    public partial class SystemInfoView : UserControl
    {
        public SystemInfoView()
        {
            InitializeComponent();
        }
    }
}
