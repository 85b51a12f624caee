/*
 * Code-behind of the system error panel user control; the constructor only loads its XAML markup
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    /// <summary>
    /// SystemErrorPanelView.xaml 的互動邏輯
    /// </summary>
    public partial class SystemErrorPanelView : UserControl
    {
        public SystemErrorPanelView()
        {
            InitializeComponent();
        }
    }
}
