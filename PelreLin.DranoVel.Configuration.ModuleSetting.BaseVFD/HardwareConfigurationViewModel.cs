using PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.ViewModel
{
    /// <summary>The drive's hardware configuration page: its module setting and the rack designer.</summary>
    public class HardwareConfigurationViewModel : DocumentPanelViewModel
    {
        public HardwareConfigurationViewModel(ModuleSettingManager moduleSettingManager, ModuleSettingDesignerViewModel designer)
        {
            ModuleSettingManager = moduleSettingManager;
            Designer = designer;
        }

        public ModuleSettingManager ModuleSettingManager { get; private set; }

        public ModuleSettingDesignerViewModel Designer { get; private set; }
    }
}
