/*
 * Code-behind for a WPF user control that only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    public partial class ParameterDownloadView : UserControl
    {
        public ParameterDownloadView()
        {
            InitializeComponent();
        }
    }
}
