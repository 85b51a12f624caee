/*
 * User control whose tree list filter keeps any node visible while its parent node is visible, so
 * children of a matching node stay listed.
 */
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen
{
    /// <summary>
    /// Interaction logic for AddMappingView.xaml
    /// </summary>
    public partial class AddMappingView : UserControl
    {
        public AddMappingView()
        {
            InitializeComponent();
        }

        private void treeListView_CustomNodeFilter(object sender, TreeListNodeFilterEventArgs e)
        {
            TreeListNode node = e.Node;
            // Root nodes and nodes under hidden parents leave Handled unset, so the grid's own
            // filter decides them.
            if (node.ParentNode != null && node.ParentNode.IsVisible)
            {
                e.Handled = true;
                e.Visible = true;
            }
        }
    }
}
