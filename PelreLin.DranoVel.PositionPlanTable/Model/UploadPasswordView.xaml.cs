using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    public partial class UploadPasswordView : UserControl
    {
        public UploadPasswordView()
        {
            InitializeComponent();
        }

        /// <summary>A password box does not bind, so the typed password is handed to the model here.</summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is UploadPasswordViewModel viewModel)
            {
                viewModel.Password = passwordBox.Password;
            }
        }
    }
}
