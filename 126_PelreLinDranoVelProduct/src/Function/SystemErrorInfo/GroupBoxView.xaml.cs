/*
 * Code-behind that, once the items control has loaded, applies the width computed by
 * GroupBoxViewModel to the textBox_Content column of each item's subGrid.
 */
using System.Linq;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    /// <summary>
    /// GroupBoxView.xaml 的互動邏輯
    /// </summary>
    public partial class GroupBoxView : UserControl
    {
        /// <summary>
        /// 初始化 GroupBoxView的類別新實例。
        /// </summary>
        public GroupBoxView()
        {
            InitializeComponent();
        }

        private void groupBoxItemCtl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            UpdateTextBoxOfContentWidth();
        }

        private void UpdateTextBoxOfContentWidth()
        {
            // DataContext must be a GroupBoxViewModel; nothing changes when its collection is
            // empty.
            if ((DataContext as GroupBoxViewModel).CalculateTextBoxOfContentWidth(out System.Windows.GridLength gridLength))
            {
                for (int nIndex = 0; nIndex < groupBoxItemCtl.Items.Count; nIndex++)
                {
                    // Each generated item container is searched for the template part named
                    // subGrid; items lacking that grid or the named column are left as they are.
                    ContentPresenter presenter = groupBoxItemCtl.ItemContainerGenerator.ContainerFromItem(groupBoxItemCtl.Items[nIndex]) as ContentPresenter;
                    if (presenter.ContentTemplate.FindName("subGrid", presenter) is Grid grid)
                    {
                        var column = grid.ColumnDefinitions.FirstOrDefault(x => x.Name == "textBox_Content");
                        if (column != null)
                        {
                            column.Width = gridLength;
                        }
                    }
                }
            }
        }
    }
}
