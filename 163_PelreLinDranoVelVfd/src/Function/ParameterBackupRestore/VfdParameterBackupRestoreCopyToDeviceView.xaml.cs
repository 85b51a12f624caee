using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Function.ParameterCard;
using PelreLin.DranoVel.Product.Module;
using PelreLin.DranoVel.UIFramework.Resource;
using PelreLin.DranoVel.UIFramework.Resource.View;
using PelreLin.DranoVel.UIFramework.Style;
using PelreLin.DranoVel.Vfd.Resource;
using PelreLin.DranoVel.Vfd.Resource.View;
using System.Windows;
using System.Windows.Controls;
using Output = PelreLin.DranoVel.Product.Function.ParameterCard.ParameterDescriptionOutput;

namespace PelreLin.DranoVel.Vfd.Function.ParameterBackupRestore
{
    /// <summary>
    /// VfdParameterBackupRestoreCopyToDeviceView.xaml 的交互逻辑
    /// </summary>
    public partial class VfdParameterBackupRestoreCopyToDeviceView : UserControl
    {
        /// <summary>
        /// Only loads the XAML. The markup declares the tree list with no columns or bindings.
        /// </summary>
        public VfdParameterBackupRestoreCopyToDeviceView()
        {
            InitializeComponent();
        }
    }
}
