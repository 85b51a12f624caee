using System.Windows.Controls;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    /// <summary>The page's view; its view model is set as DataContext by the plug-in.</summary>
    public partial class ConfigAnalogMonitoringOutputView : UserControl
    {
        public ConfigAnalogMonitoringOutputView()
        {
            this.InitializeComponent();
        }
    }
}
