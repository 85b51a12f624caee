/*
 * Code-behind for the connection status view, which only loads its XAML layout.
 */
using System.Windows.Controls;


namespace PelreLin.DranoVel.Communication.UI.Setup
{
    /// <summary>
    /// ConnectionStatusView.xaml 的交互逻辑
    /// </summary>
    public partial class ConnectionStatusView : UserControl
    {
        public ConnectionStatusView()
        {
            InitializeComponent();
        }
    }
}
