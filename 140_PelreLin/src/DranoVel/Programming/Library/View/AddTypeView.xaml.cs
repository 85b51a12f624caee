/*
 * Code-behind for a WPF user control that, once loaded, gives keyboard focus to the NewItemName
 * element and selects all its text, so typing replaces the current contents.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Library.View
{
    /// <summary>
    /// Interaction logic for AddTypeView.xaml
    /// </summary>
    public partial class AddTypeView : UserControl
    {
        public AddTypeView()
        {
            this.InitializeComponent();
            // Focus is set on Loaded because it cannot take effect before the control is in the
            // visual tree.
            this.Loaded += this.AddTypeView_Loaded;
        }

        private void AddTypeView_Loaded(object sender, RoutedEventArgs e)
        {
            this.NewItemName.Focus();
            this.NewItemName.SelectAll();
        }
    }
}
