/*
 * Code-behind for a WPF user control: the constructor builds its XAML-defined content, and a load
 * handler then sets a minimum size.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{
    /// <summary>
    /// LibraryRepositoryView.xaml 的交互逻辑
    /// </summary>
    public partial class LibraryRepositoryView : UserControl
    {
        public LibraryRepositoryView()
        {
            InitializeComponent();
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // These limits apply to this control, not its hosting window.
            this.MinWidth = 800;
            this.MinHeight = 500;
        }
    }
}
