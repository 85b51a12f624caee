/*
 * Backs the designer toolbar: the constructor wraps the given topology view model in a toolbar
 * view model used as DataContext, and the spin handler turns each spin-editor step into a change
 * of the toolbar's zoom value.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Editors;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// Interaction logic for NetworkTopologyDesignerToolBarView.xaml
    /// </summary>
    public partial class NetworkTopologyDesignerToolBarView : UserControl
    {
        public NetworkTopologyDesignerToolBarView(NetworkTopologyViewModel networkTopologyViewModel)
        {
            InitializeComponent();
            DataContext = new NetworkTopologyDesignerToolBarViewModel(networkTopologyViewModel);
        }

        private void SpinEdit_Spin(object sender, SpinEventArgs e)
        {
            NetworkTopologyDesignerToolBarViewModel viewModel = this.DataContext as NetworkTopologyDesignerToolBarViewModel;
            // Each step moves ZoomValue by 5, so 100 becomes 105 on spin up and 95 on spin down;
            // no range is checked here.
            if (e.IsSpinUp)
            {
                viewModel.ZoomValue += 5;
            }
            else
            {
                viewModel.ZoomValue -= 5;
            }
        }
    }
}
