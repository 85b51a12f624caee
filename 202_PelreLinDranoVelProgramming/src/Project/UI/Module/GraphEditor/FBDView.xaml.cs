/*
 * Code-behind for FBDView: loads the XAML-defined content, then gives each view instance its own
 * new FBDViewModel as data context.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for FBDView.xaml
    /// </summary>
    public partial class FBDView : UserControl
    {
        public FBDView()
        {
            InitializeComponent();
            DataContext = new FBDViewModel();
        }
    }
}
