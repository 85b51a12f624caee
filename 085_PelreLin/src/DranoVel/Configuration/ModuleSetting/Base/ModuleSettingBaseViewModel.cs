using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Base
{
    /// <summary>
    /// The view model of the graphical rack view: the racks of the module setting manager, the
    /// zoom of the diagram in percent, and the application's undo and redo commands, which the
    /// view runs in place of the diagram's own.
    /// </summary>
    public class ModuleSettingBaseViewModel : DocumentPanelViewModel, IDisposable
    {
        private double zoomValue = 100;
        private bool disposedValue;

        public ModuleSettingBaseViewModel()
        {
        }

        public ModuleSettingBaseViewModel(CommonHWinfo hwInfo, ModuleSettingManager moduleManager, bool isToolBarVisible)
        {
            HwInfo = hwInfo;
            ModuleSettingManager = moduleManager;
            IsToolBarVisible = isToolBarVisible;
        }

        public CommonHWinfo HwInfo { get; private set; }

        public ModuleSettingManager ModuleSettingManager { get; private set; }

        public bool IsToolBarVisible { get; private set; }

        /// <summary>
        /// The main rack and the remote racks, as the rack list holds them.
        /// </summary>
        public ObservableCollection<IVirtualRack> Racks
        {
            get { return ModuleSettingManager?.VirtualRackList?.RackList; }
        }

        /// <summary>
        /// Zoom of the diagram in percent.
        /// </summary>
        public double ZoomValue
        {
            get { return zoomValue; }
            set { Set(ref zoomValue, value); }
        }

        public ICommand UndoCommand
        {
            get { return ApplicationCommand(typeof(UndoCommand)); }
        }

        public ICommand RedoCommand
        {
            get { return ApplicationCommand(typeof(RedoCommand)); }
        }

        /// <summary>
        /// The command that the application registered for the type; one that never runs when
        /// there is none.
        /// </summary>
        private static ICommand ApplicationCommand(Type commandType)
        {
            return UIFrameworkManager.CommandManager?.GetCommand(commandType)?.Command
                ?? PelreLin.DranoVel.UIFramework.Mvvm.DelegateCommandFactory.Create(() => { }, () => false);
        }

        protected override LayoutPanelPosition WorkspaceName => LayoutPanelPosition.Document;

        public new void Dispose()
        {
            if (!disposedValue)
            {
                ModuleSettingManager = null;
                HwInfo = null;
                disposedValue = true;
            }
        }
    }
}
