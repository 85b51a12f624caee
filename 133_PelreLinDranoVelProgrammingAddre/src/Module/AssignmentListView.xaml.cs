/*
 * Code-behind for a user control that loads its markup and gives itself a new
 * AssignmentListViewModel as data context.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    public partial class AssignmentListView : UserControl
    {
        public AssignmentListView()
        {
            InitializeComponent();
            this.DataContext = new AssignmentListViewModel();
        }
    }
}
