/*
 * Code-behind for an encoder filter configuration control; its constructor only loads the
 * XAML-defined content through InitializeComponent.
 */
using System.Windows.Controls;

using PelreLin.DranoVel.Solradex.Function.Configuration;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Configuration
{
    public partial class ConfigEncoderFilterView : UserControl
    {
        public ConfigEncoderFilterView()
        {
            this.InitializeComponent();
        }
    }
}
