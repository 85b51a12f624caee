using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseQUAMEVIK
{
    /// <summary>
    /// The graphical view of the racks: the main rack and the extension rack, one row of modules
    /// each. It shares the table view's commands (cut, copy, paste, delete, parameters) and works
    /// on the rack that has focus.
    /// </summary>
    public partial class ModuleSettingDesignerView : UserControl, IDisposable
    {
        private ModuleSettingManager moduleSettingManager;
        private ModuleSettingDesignerTableViewModel vm;

        public ModuleSettingDesignerView(ModuleSettingManager moduleManager)
        {
            this.InitializeComponent();

            this.moduleSettingManager = moduleManager;
            this.vm = new ModuleSettingDesignerTableViewModel(moduleManager);
            this.DataContext = this.vm;
        }

        private void mainRackListView_GotFocus(object sender, RoutedEventArgs e)
        {
            this.moduleSettingManager.SelectRack = this.moduleSettingManager.MainRack;
        }

        private void extensionRackListView_GotFocus(object sender, RoutedEventArgs e)
        {
            this.moduleSettingManager.SelectRack = this.moduleSettingManager.ExtensionRack;
        }

        public void Dispose()
        {
            this.vm = null;
            this.DataContext = null;
        }
    }
}
