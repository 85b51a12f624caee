/*
 * Code-behind for a control that, once loaded, focuses the name text box and selects its text, so
 * typing replaces it.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Pou
{
    /// <summary>
    /// Interaction logic for NewActionTransView.xaml
    /// </summary>
    public partial class NewActionTransView : UserControl
    {
        public NewActionTransView()
        {
            InitializeComponent();
            // Focus is set on Loaded because the control is not yet shown when the constructor
            // runs.
            this.Loaded += NewActionTransView_Loaded;
        }

        private void NewActionTransView_Loaded(object sender, RoutedEventArgs e)
        {
            ActionTransNameTextBox.Focus();
            ActionTransNameTextBox.SelectAll();
        }
    }
}
