/*
 * Code-behind for a WPF user control whose only logic is loading its markup-defined content in the
 * constructor.
 */
using System.Windows.Controls;
using DevExpress.Xpf.Editors;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Task
{
    /// <summary>
    /// Interaction logic for AddPOUInstanceView.xaml
    /// </summary>
    public partial class AddPOUInstanceView : UserControl
    {
        public AddPOUInstanceView()
        {
            InitializeComponent();
        }
    }
}
