using System;
using System.Windows.Controls;
using PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.ViewModel;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.View
{
    /// <summary>
    /// The drive's hardware configuration page: the rack designer of its module setting. The view
    /// builds and owns its view model.
    /// </summary>
    public class HardwareConfigurationView : UserControl, IDisposable
    {
        private ModuleSettingDesignerView designerView;
        private HardwareConfigurationViewModel vm;

        public HardwareConfigurationView(ModuleSettingManager moduleSettingManager)
        {
            designerView = new ModuleSettingDesignerView(moduleSettingManager);
            vm = new HardwareConfigurationViewModel(moduleSettingManager, designerView.DataContext as ModuleSettingDesignerViewModel);
            Content = designerView;
            DataContext = vm;
        }

        public void Dispose()
        {
            ((IDisposable)designerView)?.Dispose();
            designerView = null;
            vm?.Dispose();
            vm = null;
        }
    }
}
