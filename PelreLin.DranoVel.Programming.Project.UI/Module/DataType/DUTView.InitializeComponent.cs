using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.DataType
{
    // DUTView.xaml stands nowhere: the view shows the model's text editor.
    public partial class DUTView
    {
        private void InitializeComponent()
        {
            var host = new ContentControl();
            host.SetBinding(ContentControl.ContentProperty, new Binding(nameof(DUTViewModel.TextualEditor)));
            Content = host;
        }
    }
}
