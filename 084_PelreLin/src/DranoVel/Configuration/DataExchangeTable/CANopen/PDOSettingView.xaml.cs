/*
 * Keeps the PDO mapping tree easy to use: a newly added node's parent is expanded, focus returns
 * to the node after a sort, and the Delete key runs the view model's DeleteCommand when a
 * PDOMappingItem is selected.
 */
using DevExpress.Xpf.Grid.TreeList;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.CANopen
{
    /// <summary>
    /// PDOSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class PDOSettingView : UserControl
    {
        public PDOSettingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// BeginInvoke defers the expand and focus steps until the tree has finished handling the
        /// node change that raised this event.
        /// </summary>
        private void treeListView_NodeChanged(object sender, TreeListNodeChangedEventArgs e)
        {
            if (e.ChangeType == NodeChangeType.Add)
            {
                //Switch to ui thread.
                this.Dispatcher.BeginInvoke(new Action(() => {
                   if (e.Node.ParentNode != null)
                   {
                       e.Node.ParentNode.IsExpanded = true;
                   }
                }));
            }

            if (e.ChangeType == NodeChangeType.Sort)
            {
                //Switch to ui thread.
                this.Dispatcher.BeginInvoke(new Action(() => {
                    // 排序後保持焦點在指定node
                    treeListView.FocusedNode = e.Node;
                }));
            }

        }

        private void TreeListControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Delete)
            {
                // Delete acts only when a PDOMappingItem is selected; any other selection is left
                // to the control's default key handling.
                if (treeListControl.SelectedItem is PDOMappingItem)
                {
                    var viewModel = this.DataContext as PDOSettingViewModel;

                    // The view model is taken from DataContext, and DeleteCommand is run with a
                    // null parameter.
                    viewModel.DeleteCommand.Execute(null);
                }
            }
        }
    }
}
