/*
 * Hosts a module-setting table in a user control. The control builds its view model from the
 * hardware info and manager and binds it as the DataContext. The view model creates a
 * ModuleSettingBaseTableView and sets the manager's IsViewLoadingDone_ModuleSettingBaseTableView
 * flag whenever that view raises Loaded. Disposal passes from the control to the view model, which
 * closes itself, detaches the Loaded handler, disposes the inner table view and drops its manager
 * reference. Both classes use a disposedValue flag so that cleanup runs at most once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.Configuration.ModuleSetting.Base;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Designer
{
    /// <summary>
    /// Interaction logic for ModuleSettingDesignerTableView.xaml
    /// </summary>
    public partial class ModuleSettingDesignerTableView : UserControl, IDisposable
    {
        #region Member
        // Manage ViewModel
        private ModuleSettingDesignerTableViewModel vm;

        private bool disposedValue = false; // To detect redundant calls
        #endregion
        public ModuleSettingDesignerTableView(CommonHWinfo commonHWinfo,
                                              ModuleSettingManager moduleSettingManager)
        {
            InitializeComponent();
            // Initialize ViewModel
            vm = new ModuleSettingDesignerTableViewModel(commonHWinfo,
                                               moduleSettingManager);
            // From here on, bindings in the XAML use this view model as their source.
            this.DataContext = vm;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // The disposing argument is not checked here, so the first call disposes the view
                // model whichever value is passed. The reference is then cleared so a repeat call
                // cannot reach it.
                if (vm != null)
                {
                    vm.Dispose();
                    vm = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }

    /// <summary>
    /// VM side of ModuleSetting Table View
    /// </summary>
    public class ModuleSettingDesignerTableViewModel : DocumentPanelViewModel, IDisposable
    {
        #region Properties

        public ModuleSettingBaseTableView ModuleSettingBaseTableView { get; set; }
        private ModuleSettingManager moduleSettingManager;

        private bool disposedValue = false; // To detect redundant calls
        #endregion

        #region Constructor
        public ModuleSettingDesignerTableViewModel(CommonHWinfo hwInfo,
                                                   ModuleSettingManager moduleManager)
        {
            IsEnableDisposeWhenClosed = false;
            moduleSettingManager = moduleManager;
            ModuleSettingBaseTableView = new ModuleSettingBaseTableView(hwInfo, moduleManager);

            // Loaded can fire each time the view enters the visual tree, but the handler only ever
            // sets the flag to true, so repeats change nothing.
            ModuleSettingBaseTableView.Loaded += ModuleSettingBaseTableView_Loaded1;
        }

        #endregion

        private void ModuleSettingBaseTableView_Loaded1(object sender, RoutedEventArgs e)
        {
            moduleSettingManager.IsViewLoadingDone_ModuleSettingBaseTableView = true;
        }


        #region Interface/Abstract/Virtual implement

        protected virtual void Dispose(bool disposing)
        {
            // Both conditions are needed. A call with false, as from the finalizer below, skips
            // all cleanup and leaves disposedValue unset.
            if (!disposedValue && disposing)
            {
                Close();

                if (ModuleSettingBaseTableView != null)
                {
                    // The handler is detached before moduleSettingManager is set to null below, so
                    // a later Loaded event cannot reach a handler whose manager is gone.
                    ModuleSettingBaseTableView.Loaded -= ModuleSettingBaseTableView_Loaded1;
                    ModuleSettingBaseTableView.Dispose();
                    ModuleSettingBaseTableView = null;
                }

                moduleSettingManager = null;

                disposedValue = true;
            }
        }

        ~ModuleSettingDesignerTableViewModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
