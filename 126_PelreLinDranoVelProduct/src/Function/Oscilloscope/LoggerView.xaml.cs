using System.Windows.Controls;

namespace PelreLin.DranoVel.Product.Function.Oscilloscope
{
    /// <summary>
    /// Interaction logic for LoggerView.xaml
    /// </summary>
    public partial class LoggerView : UserControl
    {
        /// <summary>
        /// Code-behind only builds the XAML; the settings themselves are handled outside this
        /// class.
        /// </summary>
        public LoggerView()
        {
            InitializeComponent();
        }
    }
}
