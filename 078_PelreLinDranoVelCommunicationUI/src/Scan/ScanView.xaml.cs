/*
 * Code-behind for the scan view. Each instance gets its own new ScanViewModel as its data context.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Communication.UI.Scan
{
    public partial class ScanView : UserControl
    {
        public ScanView()
        {
            InitializeComponent();

            this.DataContext = new ScanViewModel();
        }
    }
}
