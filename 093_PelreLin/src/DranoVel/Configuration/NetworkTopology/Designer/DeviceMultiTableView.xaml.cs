/*
 * Hosts the multi-table device view: after the XAML components load, it builds a
 * DeviceMultiTableViewModel from the selected network node, its project device and the network
 * line collection, and sets it as the DataContext.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Device;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// Interaction logic for DeviceMultiTableView.xaml
    /// </summary>
    public partial class DeviceMultiTableView : UserControl
    {
        public DeviceMultiTableView(
            NetworkNodeInfo curSelectedDeviceModel,
            IDevice projDevice,
            ObservableCollection<NetworkLineInfo> networklines)
        {
            InitializeComponent();

            base.DataContext = new DeviceMultiTableViewModel(curSelectedDeviceModel, projDevice, networklines);
        }
    }
}
