/*
 * Exposes an IO scan command for the module setting toolbar that forwards to the manager given at
 * construction.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelVFD;
using System.Windows.Input;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.ViewModel
{
    public class ModuleSettingToolBarViewModel
    {
        private ModuleSettingManager moduleSettingManager;

        private ICommand ioScanCommand;
        public ICommand IOScanCommand
        {
            get
            {
                // Created once on first access; its can-execute check always returns true, so the
                // scan is never disabled here.
                return ioScanCommand ?? (ioScanCommand = DelegateCommandFactory.Create(IOScan, CanIOScanCommadExecute));
            }
        }

        public ModuleSettingToolBarViewModel(ModuleSettingManager moduleMgr)
        {
            moduleSettingManager = moduleMgr;
        }

        protected void IOScan()
        {
            moduleSettingManager?.IOScan();
        }

        protected bool CanIOScanCommadExecute()
        {
            return true;
        }

    }
}
