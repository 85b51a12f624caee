/*
 * Wraps a Windows Forms routing tree control in a WPF user control. One control instance is shared
 * by the view model and by the host that is added on load.
 */
using PelreLin.DranoVel.Communication.UI.RoutingTree.Component;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace PelreLin.DranoVel.Communication.UI.RoutingTree
{
    /// <summary>
    /// RoutingTreeView.xaml 的互動邏輯
    /// </summary>
    public partial class RoutingTreeView : UserControl
    {
        RoutingTreeControl routingTreeControl = new RoutingTreeControl();

        /// <summary>
        /// The host that wraps routingTreeControl; created on the first load and kept afterwards.
        /// </summary>
        WindowsFormsHost routingTreeHost;

        public RoutingTreeView()
        {
            InitializeComponent();
            // The view model gets the same instance that the host wraps later, so both act on one
            // tree.
            this.DataContext = new RoutingTreeViewModel(routingTreeControl, true);
        }

        private void RoutungTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once. This guard stops a second host from being added to
            // the panel.
            if (routingTreeHost != null)
                return;
            WindowsFormsHost host = new WindowsFormsHost();
            host.Child = routingTreeControl;
            this.routingTreeMainDockPanel.Children.Add(host);
            routingTreeHost = host;

        }
    }
}
