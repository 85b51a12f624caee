/*
 * Code-behind for the quick-connection view that creates its own QuickConnectionViewModel as
 * DataContext and lets a checked radio button be unchecked by clicking it again.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// QuickConnectionView.xaml 的交互逻辑
    /// </summary>
    public partial class QuickConnectionView : UserControl
    {
        private QuickConnectionViewModel quickConnectionViewModel;
        public QuickConnectionViewModel ViewModel
        {
            get { return this.quickConnectionViewModel; }
        }

        private System.Boolean JustChecked;

        public QuickConnectionView()
        {
            this.InitializeComponent();

            quickConnectionViewModel = new QuickConnectionViewModel();
            this.DataContext = this.quickConnectionViewModel;
        }

        void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // WPF raises Checked before Click when an unchecked button is clicked, so this flag
            // tells the following Click that the click just checked the button and must leave it
            // checked.
            this.JustChecked = true;
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.JustChecked)
            {
                this.JustChecked = false;
                e.Handled = true;
            }
            else
            {
                // A click on an already checked button finds the flag false and unchecks it, which
                // can leave no button in the group selected.
                RadioButton rb = sender as RadioButton;
                if (rb.IsChecked.HasValue
                    && rb.IsChecked.Value == true)
                {
                    rb.IsChecked = false;
                }
            }
        }
    }
}
