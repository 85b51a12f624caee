using System.Windows;
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;


namespace PelreLin.DranoVel.Configuration.ModuleSetting.Base
{
    public partial class ModuleSettingBaseTableView
    {
        /// <summary>
        /// The firmware version chosen in the table for the selected module: the module takes that
        /// device model.
        /// </summary>
        private void FirmwareVersionChanged(object sender, RoutedEventArgs e)
        {
            VirtualRackBase rack = this.ViewModel?.ModuleManager?.VirtualRackList?.SelectedRack as VirtualRackBase;
            IControllerModuleBase module = rack?.SelectedModule;
            if (module != null && (sender as ComboBoxEdit)?.SelectedItem is DeviceModel deviceModel)
            {
                rack.SetDeviceModel(module, deviceModel);
            }
        }
    }
}
