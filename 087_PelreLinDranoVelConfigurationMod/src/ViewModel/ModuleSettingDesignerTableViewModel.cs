/*
 * Backs a table-style designer panel whose tree list selection is kept in step with the selected
 * module of the manager's selected rack. Selecting an axis maps it to the module whose axis list
 * contains it, and selecting a general module selects it directly. Changes to the rack's
 * SelectModule are echoed back as SelectedTreeListItem notifications. Card setting and parameter
 * editor commands are rerouted to handlers built over the same manager.
 */
namespace PelreLin.DranoVel.Configuration.ModuleSetting.BaseVFD.ViewModel
{
    using CommonModelVFD.Definition;
    using PelreLin.DranoVel.UIFramework.Commands;
    using PelreLin.DranoVel.UIFramework.Modules.Layout;
    using ModelVFD;
    using UIFramework.Mvvm;
    using Product.Function;
    using System.Collections.Generic;
    using System.Linq;
    using UIFramework;

    public class ModuleSettingDesignerTableViewModel : DocumentPanelViewModel, ICommandRerouter
    {
        public ModuleSettingManager ModuleSettingManager
        {
            get { return GetProperty(() => ModuleSettingManager); }
            private set { SetProperty(() => ModuleSettingManager, value); }
        }

        public object SelectedTreeListItem
        {
            // Reads straight from the manager rather than a stored value, so the tree shows
            // whatever module the rack currently has selected.
            get => ModuleSettingManager?.SelectRack?.SelectModule;
            set { DistinguishSelectedItem(value); }
        }

        public VfdContextMenuViewModel QuamevikContextMenuViewModel
        {
            get { return GetProperty(() => QuamevikContextMenuViewModel); }
            private set { SetProperty(() => QuamevikContextMenuViewModel, value); }
        }

        /// <summary>
        /// Other item types are ignored; for an axis, modules without an axis list are filtered out
        /// first so the Any call on each list cannot hit null.
        /// </summary>
        private void DistinguishSelectedItem(object obj)
        {
            if (obj is IAxis selectAxis)
            {
                IEnumerable<IModule> modulelist = ModuleSettingManager?.SelectRack?.ModuleList?.Where(x => x.AxisList != null);

                if (modulelist != null && modulelist.Any())
                {
                    // If no module owns the axis this yields null, which clears the rack's
                    // selection.
                    IModule tempModule = modulelist.Where(x => x.AxisList.Any(y => y == selectAxis))?.FirstOrDefault();
                    ModuleSettingManager.SelectRack.SelectModule = tempModule;
                    // Assigning the property runs this method again with the module itself, which
                    // takes the GeneralModule branch only if the module is of that type.
                    SelectedTreeListItem = tempModule;
                }
            }
            else if (obj is Configuration.CommonModelVFD.Model.GeneralModule)
            {
                var tmp = obj as Configuration.CommonModelVFD.Model.GeneralModule;
                ModuleSettingManager.SelectRack.SelectModule = tmp;
            }
        }

        public ModuleSettingDesignerTableViewModel(ModuleSettingManager moduleManager)
        {
            ModuleSettingManager = moduleManager;
            (ModuleSettingManager.MainRack as Configuration.CommonModelVFD.Model.VfdRack).PropertyChanged += ModuleSettingDesignerTableViewModel_PropertyChanged;
        }

        private void ModuleSettingDesignerTableViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Raising the notification makes the tree binding re-read SelectedTreeListItem, which
            // the getter resolves from the rack.
            if (e.PropertyName == nameof(Configuration.CommonModelVFD.Definition.IRack.SelectModule))
            {
                this.RaisePropertyChanged(nameof(SelectedTreeListItem));
            }
        }

        #region Rerouter

        /// <summary>
        /// Returns null for any command other than the two handled here.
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

        protected override void OnDispose()
        {
            if(ModuleSettingManager?.SelectRack != null)
            {
                (ModuleSettingManager.SelectRack as Configuration.CommonModelVFD.Model.VfdRack).PropertyChanged -= ModuleSettingDesignerTableViewModel_PropertyChanged;
            }

            base.OnDispose();
        }
    }
}
