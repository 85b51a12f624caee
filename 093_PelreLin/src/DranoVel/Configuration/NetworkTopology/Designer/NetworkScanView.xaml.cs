/*
 * Hosts the network scan screen: each constructor loads the XAML first and then builds a
 * NetworkScanViewModel, which becomes the DataContext for the markup's bindings. The
 * three-argument constructor passes the supported fieldbus types, the project device and the
 * communication process manager to that model, while the parameterless one builds it with no
 * arguments.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.ProjectFile.Latest;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// Interaction logic for NetworkScanView.xaml
    /// </summary>
    public partial class NetworkScanView : UserControl
    {
        /// <summary>
        /// Set once in either constructor; ViewModel returns this same object that DataContext
        /// points to.
        /// </summary>
        private NetworkScanViewModel networkScanViewModel = null;

        /// <summary>
        /// 取得視圖模型
        /// </summary>
        public NetworkScanViewModel ViewModel { get { return networkScanViewModel; } }

        public NetworkScanView()
        {
            InitializeComponent();
            networkScanViewModel = new NetworkScanViewModel();
            this.DataContext = networkScanViewModel;
        }
        public NetworkScanView(ObservableCollection<FieldbusType> supportedFieldbus, IDevice projDevice, CommProcessManager commProcessManager)
        {
            InitializeComponent();
            networkScanViewModel = new NetworkScanViewModel(supportedFieldbus, projDevice, commProcessManager);
            this.DataContext = networkScanViewModel;

        }
    }
}
