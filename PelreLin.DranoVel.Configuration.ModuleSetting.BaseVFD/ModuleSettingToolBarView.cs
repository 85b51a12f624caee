using PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.ViewModel;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD
{
    /// <summary>
    /// The toolbar of the drive's hardware configuration: the I/O scan button of its view model.
    /// </summary>
    public class ModuleSettingToolBarView : UserControl
    {
        public ModuleSettingToolBarView(ModuleSettingManager moduleSettingManager)
        {
            DataContext = new ModuleSettingToolBarViewModel(moduleSettingManager);
            Button scanButton = new Button { Content = "I/O Scan" };
            scanButton.SetBinding(Button.CommandProperty, new Binding(nameof(ModuleSettingToolBarViewModel.IOScanCommand)));
            Content = scanButton;
        }
    }
}
