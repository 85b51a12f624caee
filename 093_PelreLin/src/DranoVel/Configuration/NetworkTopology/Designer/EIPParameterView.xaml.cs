using PelreLin.DranoVel.DevExpressExtension.Grid;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Grid.TreeList;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Markup;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// Interaction logic for EIPParameterView.xaml
    /// </summary>
    public partial class EIPParameterView : System.Windows.Controls.UserControl, IComponentConnector
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EIPParameterView"/> class.
        /// </summary>
        public EIPParameterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the CustomNodeFilter event of the TreeListView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="TreeListNodeFilterEventArgs"/> instance containing the event data.</param>
        private void TreeListView_CustomNodeFilter(object sender, TreeListNodeFilterEventArgs e)
        {
            // The method only reads the sender and its view model and changes no filter result, so
            // every node keeps the grid's default visibility.
            var gird = sender as TreeListView;

            if (sender == null)
            {
                return;
            }

            var curSelectedItem = gird.DataContext as EIPParameterViewModel;
        }
    }
}
