/*
 * Code-behind for the network configuration control: the constructor builds the view model from
 * the optional topology node and toolbox items and makes it the DataContext. Drag handlers accept
 * toolbox items onto the topology area and, on drop, run the item's own drag-drop action.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Network.Configuration
{
    /// <summary>
    /// NetworkConfigurationView.xaml 的互動邏輯
    /// </summary>
    public partial class NetworkConfigurationView : UserControl
    {
        public NetworkConfigurationView(ITreeNodeItem topologyNodeItem = null, List<ProdListToolBoxItem> toolboxItems = null)
        {
            this.InitializeComponent();
            this.DataContext = new NetworkConfigurationViewModel(topologyNodeItem, toolboxItems);
        }

        /// <summary>
        /// Returns null once the DataContext has been set to an object of another type.
        /// </summary>
        public NetworkConfigurationViewModel NetworkConfigurationViewModel => this.DataContext as NetworkConfigurationViewModel;

        private void NetworkTopology_DragOver(object sender, DragEventArgs e)
        {
            // Only data stored under the "ToolBoxItem" format shows the move cursor; anything else
            // shows none. Both paths set Handled so outer elements cannot change the effect.
            if (e.Data.GetDataPresent("ToolBoxItem"))
            {
                e.Effects = DragDropEffects.Move;
                e.Handled = true;
                return;
            }

            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        private void NetworkTopology_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("ToolBoxItem"))
            {
                // The drop does something only when the item is a ProdListToolBoxItem with a
                // DragDrop delegate; other items are silently ignored.
                var _toolboxItem = e.Data.GetData("ToolBoxItem") as ToolBoxItem;
                (_toolboxItem as ProdListToolBoxItem)?.DragDrop?.Invoke();
            }
        }
    }
}
