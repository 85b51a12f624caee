/*
 * Code-behind for the detail info user control; its constructor only loads the XAML through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    /// <summary>
    /// DetailInfoView.xaml 的交互逻辑
    /// </summary>
    public partial class DetailInfoView : UserControl
    {
        public DetailInfoView()
        {
            InitializeComponent();
        }
    }
}
