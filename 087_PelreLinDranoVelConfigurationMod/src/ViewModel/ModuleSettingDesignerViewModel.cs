/*
 * Backs the main hardware configuration designer. It holds the module setting manager and exposes
 * the selected rack, a zoom value, a toolbar and a context menu model. A double click on a module
 * opens its parameter editor. On construction it selects the main rack and that rack's first VFD
 * card module. Card setting and parameter editor commands are rerouted to handlers built over the
 * same manager.
 */
namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.ViewModel
{
    using CommonModelVFD.Definition;
    using PelreLin.DranoVel.UIFramework.Commands;
    using PelreLin.DranoVel.UIFramework.Modules.Layout;
    using ModelVFD;
    using UIFramework.Mvvm;
    using ProjectFile.Latest;
    using System;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Input;
    using UIFramework;
    using View;

    public class ModuleSettingDesignerViewModel : DocumentPanelViewModel, ICommandRerouter
    {
        public event EventHandler<EventArgs> ZoomEvent;
        public event EventHandler<EventArgs> ZoomBarEvent;

        public ModuleSettingToolBarView ModuleSettingToolBar
        {
            get { return GetProperty(() => ModuleSettingToolBar); }
            private set { SetProperty(() => ModuleSettingToolBar, value); }
        }

        public VfdContextMenuViewModel VfdContextMenuViewModel
        {
            get { return GetProperty(() => VfdContextMenuViewModel); }
            private set { SetProperty(() => VfdContextMenuViewModel, value); }
        }

        public ModuleSettingManager ModuleSettingManager
        {
            get { return GetProperty(() => ModuleSettingManager); }
            private set { SetProperty(() => ModuleSettingManager, value); }
        }

        public IRack SelectedRack
        {
            get
            {
                return ModuleSettingManager?.SelectRack;
            }
            set
            {
                // A null rack clears the main rack's module selection before the manager's
                // selected rack is set to null.
                if (value == null)
                {
                    ModuleSettingManager.MainRack.SelectModule = null;
                }
                // The manager holds the selection, and SetProperty then records the value and
                // notifies the binding.
                ModuleSettingManager.SelectRack = value;
                SetProperty<IRack>(() => SelectedRack, value);
            }
        }

        public double ZoomValue
        {
            get { return GetProperty(() => ZoomValue); }
            set
            {
                if (value != ZoomValue)
                {
                    SetProperty(() => ZoomValue, value);
                }
            }
        }

        private ICommand onModuleDoubleClickCommand;
        public ICommand OnModuleDoubleClick
        {
            get
            {
                // Created on first access and cached; a command assigned through the setter
                // replaces it.
                return onModuleDoubleClickCommand ?? (onModuleDoubleClickCommand = DelegateCommandFactory.Create<object>(ModuleDoubleClick, true));
            }
            set
            {
                onModuleDoubleClickCommand = value;
            }
        }

        public ModuleSettingDesignerViewModel(ModuleSettingManager moduleManager)
        {
            this.DisplayName = "HWConfig";
            // Must be set before SelectedRack, whose setter dereferences the manager.
            ModuleSettingManager = moduleManager;
            SelectedRack = ModuleSettingManager.MainRack;
            // Picks the first module of type VFD_CARD, or none when the main rack has no such
            // module.
            SelectedRack.SelectModule = ModuleSettingManager.MainRack.ModuleList.FirstOrDefault(x => x.ModuleType == HWProductFunction.VFD_CARD);
            ModuleSettingToolBar = new ModuleSettingToolBarView(moduleManager);
            VfdContextMenuViewModel = new VfdContextMenuViewModel();
        }

        private void ModuleDoubleClick(object obj)
        {
            // The parameter is expected to be the ListView itself; its selected item is used only
            // if it is a module.
            var model = (obj as ListView).SelectedItem as IModule;

            if (model != null && !model.IsDummyModule)
            {
                model.OpenParameterView?.Invoke();
            }
        }

        #region Rerouter

        /// <summary>
        /// Same mapping as the table view model; other commands get null.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler cmdHandler = null;

            if (command is Command.OpenCardSettingViewCommand)
            {
                cmdHandler = new Command.OpenCardSettingViewCommandHandler(ModuleSettingManager);
            }
            else if (command is Command.OpenParameterViewCommand)
            {
                cmdHandler = new Command.OpenParameterViewCommandHandler(ModuleSettingManager);
            }

            return cmdHandler;
        }

        #endregion Rerouter
    }
}
