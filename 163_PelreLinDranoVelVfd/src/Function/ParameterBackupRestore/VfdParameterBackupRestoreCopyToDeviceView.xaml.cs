/*
 * Code-behind for the copy-to-device view; its constructor only loads the layout defined in XAML.
 */
using PelreLin.DranoVel.IO;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Vfd.Function.ParameterBackupRestore
{
    /// <summary>
    /// VfdParameterBackupRestoreCopyToDeviceView.xaml 的交互逻辑
    /// </summary>
    public partial class VfdParameterBackupRestoreCopyToDeviceView : UserControl
    {
        public VfdParameterBackupRestoreCopyToDeviceView()
        {
            InitializeComponent();
        }
    }
}
