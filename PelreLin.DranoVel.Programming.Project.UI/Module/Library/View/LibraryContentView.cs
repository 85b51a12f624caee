using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{
    /// <summary>
    /// The content pane of the library manager: the selected item's inputs and outputs, graphic,
    /// documentation and help page, one tab each, from its LibraryContentViewModel.
    /// </summary>
    public class LibraryContentView : UserControl
    {
        public LibraryContentView()
        {
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var vm = DataContext as LibraryContentViewModel;
            if (vm == null)
            {
                Content = null;
                return;
            }
            var tabs = new TabControl();
            tabs.Items.Add(new TabItem { Header = "Inputs/Outputs", Content = vm.InputsOutputsView });
            tabs.Items.Add(new TabItem { Header = "Graphical", Content = vm.GraphicalView });
            tabs.Items.Add(new TabItem { Header = "Documentation", Content = vm.DocumentationView });
            Content = tabs;
        }
    }
}
